using System;
using System.Collections.Generic;
using System.Data;

using System.Runtime.Serialization;
using Northwind.FactoryClasses;
using Northwind.DaoClasses;
using Northwind.EntityClasses;
using Northwind.HelperClasses;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection class for storing and retrieving 0..n <see cref="ProductsEntity"/> objects.</summary>
	[Serializable]
	public class ProductsCollection : EntityCollectionBase<ProductsEntity>
	{
		/// <summary> CTor</summary>
		public ProductsCollection()
			: base(new ProductsEntityFactory())
		{
		}

		/// <summary> CTor</summary>
		/// <remarks>The entities will be added by reference, so modification to the entity objects inside the collection will be effective in the db.</remarks>
		/// <param name="initialContents">The initial contents of this collection.</param>
		public ProductsCollection(IList<ProductsEntity> initialContents)
			: base(new ProductsEntityFactory())
		{
			this.AddRange(initialContents);
		}

		/// <summary>CTor</summary>
		/// <param name="entityFactoryToUse">The factory to use to create new Entity objects added to the collection.</param>
		public ProductsCollection(IEntityFactory entityFactoryToUse)	: base(entityFactoryToUse)
		{
		}

		/// <summary>Private CTor for deserialization</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ProductsCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Class Property Declarations

		#endregion

		#region FetchMultiple routines

		/// <summary>Retrieves in this ProductsCollection, all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <returns>true if succeeded and at least 1 row was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity categoriesInstance, IEntity suppliersInstance)
		{
			// Uses the collection's own MaxNumberOfItemsToReturn and SortClauses. There is no
			// extra filter, and the page number and size are both passed as 0.
			return GetMultiManyToOne(categoriesInstance, suppliersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, null, 0, 0);
		}

		/// <summary>Retrieves in this ProductsCollection, all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <param name="filter">Extra filter to limit the resultset. Can be null.</param>
		/// <returns>true if succeeded and at least 1 row was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity categoriesInstance, IEntity suppliersInstance, IPredicateExpression filter)
		{
			// Same defaults as the overload above, with the caller's filter added.
			return GetMultiManyToOne(categoriesInstance, suppliersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, filter, 0, 0);
		}


		/// <summary>Retrieves in this ProductsCollection, all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="filter">Extra filter to limit the resultset. Can be null.</param>
		/// <returns>true if succeeded and at least 1 row was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity categoriesInstance, IEntity suppliersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			// Page number and size are passed as 0, like every overload here that takes no paging
			// arguments.
			return GetMultiManyToOne(categoriesInstance, suppliersInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary>Retrieves in this ProductsCollection, all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="filter">Extra filter to limit the resultset. Can be null.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded and at least 1 row was fetched, false otherwise.</returns>
		/// <remarks>Any previous data in the collection is lost.</remarks>
		public virtual bool GetMultiManyToOne(IEntity categoriesInstance, IEntity suppliersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			bool allOk = false;
			// allOk starts false and each non-null instance ORs it to true. It ends false only
			// when both instances are null.
			allOk |= (categoriesInstance != null);
			allOk |= (suppliersInstance != null);
			// With both instances null there is no relation to filter on, so the call becomes a
			// plain GetMulti on the extra filter alone. The clear below is skipped on this path.
			if(!allOk)
				return GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			
			// Unless SuppressClearInGetMulti is set, existing entities are removed first. With it
			// set, fetched entities are added to what the collection already holds.
			if(!this.SuppressClearInGetMulti)
				this.Clear();

			// Each call gets a new DAO from the factory, and the collection keeps no DAO of its
			// own.
			ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// The fetch runs in this.Transaction when one is set. The collection itself is the
			// target, and EntityFactoryToUse creates each fetched entity.
			return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, filter, categoriesInstance, suppliersInstance, pageNumber, pageSize);
		}

		/// <summary>Deletes in bulk all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <returns>Amount of deleted rows</returns>
		public int DeleteMultiManyToOne(IEntity categoriesInstance, IEntity suppliersInstance)
		{
			// The delete runs in this.Transaction and neither reads nor changes the collection's
			// contents. Both instances go to the DAO as given, with no null check here.
			ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			return dao.DeleteMulti(this.Transaction, categoriesInstance, suppliersInstance);
		}


		/// <summary>Updates in bulk all ProductsEntity objects which are related via a relation of type 'M:1' with the passed in CategoriesEntity.</summary>
		/// <param name="entityWithNewValues">The entity with new values to update.</param>
		/// <param name="categoriesInstance"></param>
		/// <param name="suppliersInstance"></param>
		/// <returns>Amount of updated rows</returns>		
		public int UpdateMultiManyToOne(ProductsEntity entityWithNewValues, IEntity categoriesInstance, IEntity suppliersInstance)
		{
			ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// The DAO takes the entity with new values first and the transaction second. This is
			// the reverse of the order DeleteMulti uses.
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, categoriesInstance, suppliersInstance);
		}


		/// <summary>Retrieves in this ProductsCollection all ProductsEntity objects which are related to the passed in OrdersEntity by means of the passed in relation type, using the relations specified in the parameters.</summary>
		/// <param name="ordersInstance"></param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(IEntity ordersInstance)
		{
			// Uses the collection's own limit and sort, with page number and size both 0.
			return GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(ordersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Retrieves in this ProductsCollection all ProductsEntity objects which are related to the passed in OrdersEntity by means of the passed in relation type, using the relations specified in the parameters.</summary>
		/// <param name="ordersInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(IEntity ordersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(ordersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Retrieves in this ProductsCollection all ProductsEntity objects which are related to the passed in OrdersEntity by means of the passed in relation type, using the relations specified in the parameters.</summary>
		/// <param name="ordersInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		/// <remarks>Any previous data in the collection is lost.</remarks>
		public virtual bool GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(IEntity ordersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// Same clearing rule as GetMultiManyToOne: entities are kept only when
			// SuppressClearInGetMulti is set.
			if(!this.SuppressClearInGetMulti)
				this.Clear();
		
			Northwind.DaoClasses.ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// Products are reached through the order details rows that link them to the given
			// order.
			return dao.GetMultiUsingOrdersCollectionViaOrderDetails(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, ordersInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this ProductsCollection all ProductsEntity objects which are related to the passed in OrdersEntity by means of the passed in relation type, using the relations specified in the parameters.</summary>
		/// <param name="ordersInstance"></param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this query</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(IEntity ordersInstance, IPrefetchPath prefetchPathToUse)
		{
			// The prefetch overloads take no paging arguments, so the collection's limit and sort
			// are the only defaults filled in.
			return GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(ordersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Retrieves in this ProductsCollection all ProductsEntity objects which are related to the passed in OrdersEntity by means of the passed in relation type, using the relations specified in the parameters.</summary>
		/// <param name="ordersInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this query</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingOrdersCollectionViaOrderDetails(IEntity ordersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			// The clear happens before the prefetch fetch as well, so prefetched and previously
			// held entities never mix unless SuppressClearInGetMulti is set.
			if(!this.SuppressClearInGetMulti)
				this.Clear();

			Northwind.DaoClasses.ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// Prefetched related entities are loaded by the same DAO call, inside the same
			// transaction.
			return dao.GetMultiUsingOrdersCollectionViaOrderDetails(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, ordersInstance, prefetchPathToUse);
		}

		#endregion

		#region GetMultiAsDataTable routines

		/// <summary>Gets a datatable with all entities which are specified by the filter in the parameter</summary>
		/// <remarks>Used for databinding purposes e.g. gridcontrols</remarks>
		/// <param name="selectFilter">a predicate expression defining which data is to be retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">sort clause to use</param>
		/// <returns>Filled datatable</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Static, so no collection state is used: no transaction and no entity factory.
			// Relations are null, and page number and size are 0.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}


		/// <summary>Gets a datatable with all entities which are specified by the filter in the parameter</summary>
		/// <remarks>Used for databinding purposes e.g. gridcontrols</remarks>
		/// <param name="selectFilter">a predicate expression defining which data is to be retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">sort clause to use</param>
		/// <param name="relations">relation collection which defines the relations to the entity so it can be used in the selectFilter, or for sorting.</param>
		/// <returns>Filled datatable</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// Same as above, with the caller's relations and without paging.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}


		/// <summary>Gets a datatable with all entities which are specified by the filter in the parameter.</summary>
		/// <remarks>Used for databinding purposes e.g. gridcontrols</remarks>
		/// <param name="selectFilter">a predicate expression defining which data is to be retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">sort clause to use</param>
		/// <param name="relations">relation collection which defines the relations to the entity so it can be used in the selectFilter, or for sorting.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>Filled datatable</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// The DAO takes the filter third, after the limit and sort, not first as this method
			// does.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		#endregion

		#region GetScalar methods

		/// <summary>Retrieves a scalar value using the fieldindex passed in, which represents a field in the Products table and by applying the aggregate function passed in. The filter
		/// specified will be used to limit the resultset size. </summary>
		/// <remarks>For example, to retrieve the Average value of a column X in table Y, the fieldIndex should contain the field of X, the filter should have the criteria to limit x if needed,
		/// and the aggregateToApply should be set to 'Avg'. Call this routine by specifying the type you expect in return and an instance of the typed collection.</remarks>
		/// <param name="fieldIndex">Index in Fields Index Enum (e.g. Fields.CustomerId). Specifies which field to use in the aggregate function call.</param>
		/// <param name="aggregateToApply">Specifies what aggregate function to apply on the specified field.</param>
		/// <returns>The calculated value or null if the value is DBNull or an exception occured. </returns>
		public object GetScalar(ProductsFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// Only the field and the aggregate are given. Expression, filter, relations and
			// group-by are all null.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Retrieves a scalar value using the fieldindex passed in, which represents an expression to execute and by applying the aggregate function passed in. The filter
		/// specified will be used to limit the resultset size.</summary>
		/// <remarks>For example, to retrieve the Average value of a calculation which subtracts a column X from column Y, the fieldIndex should contain the resulting expression of X and Y, the filter should have the criteria to limit x or Y if needed, and the aggregateToApply should be set to 'Avg'.
		/// Call this routine by specifying the type you expect in return and an instance of the typed collection.</remarks>
		/// <param name="fieldIndex">Index in Fields Index Enum (e.g. Fields.CustomerId). Specifies which field will contain the expression.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">Specifies what aggregate function to apply on the expression in the resultset.</param>
		/// <returns>The calculated value or null if the value is DBNull or an exception occured.</returns>
		public object GetScalar(ProductsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}


		/// <summary>Retrieves a scalar value using the fieldindex passed in, which represents an expression to execute and by applying the aggregate function passed in. The filter
		/// specified will be used to limit the resultset size.</summary>
		/// <remarks>For example, to retrieve the Average value of a calculation which subtracts a column X from column Y, the fieldIndex should contain the resulting expression of X and Y, the filter should have the criteria to limit x or Y if needed, and the aggregateToApply should be set to 'Avg'.
		/// Call this routine by specifying the type you expect in return and an instance of the typed collection.</remarks>
		/// <param name="fieldIndex">Index in Fields Index Enum (e.g. Fields.CustomerId). Specifies which field will contain the expression.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">Specifies what aggregate function to apply on the expression in the resultset.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>The calculated value or null if the value is DBNull or an exception occured.</returns>
		public object GetScalar(ProductsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}


		/// <summary>Retrieves a scalar value using the fieldindex passed in, which represents an expression to execute and by applying the aggregate function passed in. The filter
		/// specified will be used to limit the resultset size.</summary>
		/// <remarks>For example, to retrieve the Average value of a calculation which subtracts a column X from column Y, the fieldIndex should contain the resulting expression of X and Y, the filter should have the criteria to limit x or Y if needed, and the aggregateToApply should be set to 'Avg'.
		/// Call this routine by specifying the type you expect in return and an instance of the typed collection.</remarks>
		/// <param name="fieldIndex">Index in Fields Index Enum (e.g. Fields.CustomerId). Specifies which field will contain the expression.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">Specifies what aggregate function to apply on the expression in the resultset.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="groupByClause">Group By part of the command.</param>
		/// <returns>The calculated value or null if the value is DBNull or an exception occured.</returns>
		public object GetScalar(ProductsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// Relations are null here. Group-by goes in the last slot, after relations, in the
			// full overload.
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}


		/// <summary>Retrieves a scalar value using the fieldindex passed in, which represents an expression to execute and by applying the aggregate function passed in. The filter
		/// specified will be used to limit the resultset size.</summary>
		/// <remarks>For example, to retrieve the Average value of a calculation which subtracts a column X from column Y, the fieldIndex should contain the resulting expression of X and Y, the filter should have the criteria to limit x or Y if needed, and the aggregateToApply should be set to 'Avg'.
		/// Call this routine by specifying the type you expect in return and an instance of the typed collection.</remarks>
		/// <param name="fieldIndex">Index in Fields Index Enum (e.g. Fields.CustomerId). Specifies which field will contain the expression.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">Specifies what aggregate function to apply on the expression in the resultset.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="relations">RelationCollection instance which is used to specify joins which have to be used for the query.</param>
		/// <param name="groupByClause">Group By part of the command.</param>
		/// <returns>The calculated value or null if the value is DBNull or an exception occured.</returns>
		public virtual object GetScalar(ProductsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// create a new fields array, so the ones in the entityfields object aren't
			// touched.
			EntityFields fieldsArray = new EntityFields(1);
			// A fresh field is built from the index, so setting its expression and aggregate below
			// never changes fields held by entities in this collection.
			fieldsArray[0] = EntityFieldFactory.Create(fieldIndex);
			if(fieldsArray[0].ExpressionToApply==null)
			{
				// The field has no expression of its own, so the passed one is taken even when it
				// is null.
				fieldsArray[0].ExpressionToApply = expressionToExecute;
			}
			else
			{
				// overwrite the existing expression to apply
				if(expressionToExecute!=null)
				{
					fieldsArray[0].ExpressionToApply = expressionToExecute;
				}
			}
			// AggregateFunction.None plays the role null plays for the expression. A field without
			// an aggregate takes the passed one, even None.
			if(fieldsArray[0].AggregateFunctionToApply == AggregateFunction.None)
			{
				fieldsArray[0].AggregateFunctionToApply = aggregateToApply;
			}
			else
			{
				// overwrite the existing aggregate function to apply
				if(aggregateToApply!=AggregateFunction.None)
				{
					fieldsArray[0].AggregateFunctionToApply = aggregateToApply;
				}
			}
			ProductsDAO dao = Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
			// Runs in this.Transaction when one is set. The single-element fields array is the
			// whole select list.
			return dao.GetScalar(fieldsArray, this.Transaction, filter, relations, groupByClause);
		}
		#endregion

		#region Included code

		#region Included Code for DBTransaction support

		/// <summary>Create an instance of a DAO object. </summary>
		protected override IDao CreateDAOInstance()
		{ 
			// The base class uses this DAO for its own data access, so it must match the entity
			// type the collection holds.
			return Northwind.FactoryClasses.DAOFactory.CreateProductsDAO();
		}

		/// <summary>Create an instance of an ITransaction implementation.</summary>
		/// <param name="levelOfIsolation">The level of isolation.</param>
		/// <param name="name">The name of the transaction.</param>
		/// <returns>ITransaction implementation.</returns>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// The isolation level and name go straight through to the new transaction.
			return new Northwind.HelperClasses.Transaction(levelOfIsolation, name);
		}
		#endregion
		#endregion
	}
}
