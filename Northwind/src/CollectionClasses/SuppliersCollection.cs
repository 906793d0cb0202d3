using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Northwind.FactoryClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.EntityClasses;
using Northwind.DaoClasses;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection which is meant to hold instances of type 'SuppliersEntity'.<br/><br/></summary>
	[Serializable]
	public class SuppliersCollection : BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityCollectionBase<SuppliersEntity>
	{
		/// <summary>CTor</summary>
		public SuppliersCollection() : base(new SuppliersEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection.</param>
		public SuppliersCollection(IList<SuppliersEntity> initialContents) : base (new SuppliersEntityFactory())
		{
			// The initial entities are added after the base has been given a new default factory.
			// That factory is only used for entities the collection creates itself.
			this.AddRange(initialContents);
		}

		/// <summary>CTor. Using this constructor will make the collection use a more light-weight instantiation process, however with less initial features. Entities added to this collection using AddNew() or by adding PK-only existing entities or by calling GetMulti with an empty entity.</summary>
		/// <param name="entityFactoryToUse">The factory to use to create new entity objects.</param>
		/// <remarks>This constructor requires an already instantiated EntityFactory object. This constructor is equal in behavior like the other ones, except that sorting is disabled by default and AddNew() / Add using PK values / GetMulti with empty entity instances will delay the creation of the entity object within the collection till it's really needed. This greatly reduces the overhead of creation of a collection.</remarks>
		public SuppliersCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}


		/// <summary>Protected constructor for deserialization.</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SuppliersCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}




		/// <summary>Retrieves a set of entities involved in the many:many relation between the SuppliersEntity and the CategoriesEntity using the intermediate relation between SuppliersEntity and CategoriesEntity
		/// </summary>
		/// <param name="categoriesInstance"></param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCategoriesCollectionViaProducts(IEntity categoriesInstance)
		{
			// The collection's own limit and sort settings are used. Page 0 with size 0 fetches
			// the whole limited result without paging.
			return this.GetMultiManyToManyUsingCategoriesCollectionViaProducts(categoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Retrieves a set of entities involved in the many:many relation between the SuppliersEntity and the CategoriesEntity using the intermediate relation between SuppliersEntity and CategoriesEntity
		/// </summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset on retrieval, if any.</param>
		public bool GetMultiManyToManyUsingCategoriesCollectionViaProducts(IEntity categoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Only the limit and sort are taken from the caller. Paging stays off, with page 0 and
			// size 0.
			return this.GetMultiManyToManyUsingCategoriesCollectionViaProducts(categoriesInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Retrieves a set of entities involved in the many:many relation between the SuppliersEntity and the CategoriesEntity using the intermediate relation between SuppliersEntity and CategoriesEntity
		/// </summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset on retrieval, if any.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		public virtual bool GetMultiManyToManyUsingCategoriesCollectionViaProducts(IEntity categoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// Unless SuppressClearInGetMulti is set, the current contents are dropped first.
			// Otherwise the fetched suppliers are added to the ones already held.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}

			SuppliersDAO dao = DAOFactory.CreateSuppliersDAO();
			// The suppliers are those linked to the given category through products. There is no
			// null check on categoriesInstance here, so it goes to the DAO as given. The read
			// joins this collection's transaction.
			return dao.GetMultiUsingCategoriesCollectionViaProducts(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, categoriesInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves a set of entities involved in the many:many relation between the SuppliersEntity and the CategoriesEntity using the intermediate relation between SuppliersEntity and CategoriesEntity, using a prefetch path.
		/// </summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this query</param>
		public bool GetMultiManyToManyUsingCategoriesCollectionViaProducts(IEntity categoriesInstance, IPrefetchPath prefetchPathToUse)
		{
			// The prefetch overloads have no page number or page size. A prefetch fetch is never
			// paged through these methods.
			return this.GetMultiManyToManyUsingCategoriesCollectionViaProducts(categoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Retrieves a set of entities involved in the many:many relation between the SuppliersEntity and the CategoriesEntity using the intermediate relation between SuppliersEntity and CategoriesEntity, using a prefetch path.
		/// </summary>
		/// <param name="categoriesInstance"></param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset on retrieval, if any.</param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this query</param>
		public bool GetMultiManyToManyUsingCategoriesCollectionViaProducts(IEntity categoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			// The clear rule is the same as in the paged overload, so both forms of this fetch
			// behave alike with respect to earlier contents.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}

			SuppliersDAO dao = DAOFactory.CreateSuppliersDAO();
			// The prefetch path is handed to the DAO, which loads the related entities described
			// by it together with the suppliers.
			return dao.GetMultiUsingCategoriesCollectionViaProducts(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, categoriesInstance, prefetchPathToUse);
		}


		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search with.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// This is static, so no collection transaction applies and the read runs on its own.
			// Page 0 with size 0 means no paging.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search with.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// This is the same as the overload above, with the caller's relations added to the
			// query.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search on.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			SuppliersDAO dao = DAOFactory.CreateSuppliersDAO();
			// The DAO expects limit, sort and then filter, which differs from this method's
			// parameter order. Keep them aligned when editing.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(SuppliersFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// All GetScalar overloads funnel into the six-argument one. Parts that are not given
			// become null.
			return this.GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(SuppliersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(SuppliersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <param name="groupByClause">Group by to apply on the total query</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(SuppliersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// The group by goes in the sixth position, and relations stay null in the fifth.
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <param name="relations">The relation collection used to specify the relations to execute</param>
		/// <param name="groupByClause">Group by to apply on the total query</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public virtual System.Object GetScalar(SuppliersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// A single field is requested, so the DAO returns one value for the chosen supplier
			// field.
			EntityFields fieldsToPass = new EntityFields(1);
			fieldsToPass[0] = EntityFieldFactory.Create(fieldIndex);
			// A null expression from the caller keeps any expression the field already has. A
			// non-null one always replaces it.
			if(fieldsToPass[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fieldsToPass[0].ExpressionToApply = expressionToExecute;
			}
			// None from the caller keeps an existing aggregate. For example, with Max already set
			// and None passed, Max is used.
			if(fieldsToPass[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToPass[0].AggregateFunctionToApply = aggregateToApply;
			}
			SuppliersDAO dao = DAOFactory.CreateSuppliersDAO();
			// The value is computed in the database and does not depend on the suppliers loaded in
			// this collection.
			return dao.GetScalar(fieldsToPass, this.Transaction, filter, relations, groupByClause);
		}
		
		/// <summary>Creates a new DAO instance so code which is in the base class can still use the proper DAO object.</summary>
		/// <returns>Returns a new instance of the DAO object associated with the entity this collection is for.</returns>
		protected override IDao CreateDAOInstance()
		{
			// The base class relies on this to reach the Suppliers DAO for its own data access.
			return DAOFactory.CreateSuppliersDAO();
		}

		/// <summary>Creates a new transaction object.</summary>
		/// <returns>Returns a new transaction with the given isolation level and name.</returns>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// A new transaction object is created on each call.
			return new Transaction(levelOfIsolation, name);
		}

	}
}
