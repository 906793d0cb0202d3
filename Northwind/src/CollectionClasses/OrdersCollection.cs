namespace Northwind.CollectionClasses
{
	using System;
	using System.Data;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using BRINENOR.EldeRia.Pro.ORMSupportClasses;
	using Northwind.HelperClasses;
	using Northwind.FactoryClasses;
	using Northwind.RelationClasses;
	using Northwind.DaoClasses;
	using Northwind.EntityClasses;

	/// <summary>
	/// Collection class for type OrdersEntity which represents a collection of OrdersEntity objects. <br/><br/>
	/// </summary>
	[Serializable]
	public class OrdersCollection : EntityCollectionBase<OrdersEntity>
	{
		#region Class Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OrdersCollection"/> class.
		/// </summary>
		public OrdersCollection() : base(new OrdersEntityFactory())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrdersCollection"/> class.
		/// </summary>
		public OrdersCollection(IList<OrdersEntity> initialContents) : base(new OrdersEntityFactory())
		{
			this.AddRange(initialContents);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrdersCollection"/> class.
		/// </summary>
		/// <param name="entityFactoryToUse">The factory to use to create new entities which are added to the collection.</param>
		public OrdersCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		/// <summary>
		/// let collection know how to init itself to get deserialized
		/// </summary>
#pragma warning disable 628
		protected OrdersCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
#pragma warning restore 628
		#endregion

		#region Class Member Methods
		
		
		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity.</summary>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance)
		{
			// Uses the collection's own MaxNumberOfItemsToReturn and SortClauses, with no extra
			// filter and 0 for page number and page size, the same values the other unpaged
			// overloads pass.
			return GetMultiManyToOne(customersInstance, employeesInstance, shippersInstance, base.MaxNumberOfItemsToReturn, base.SortClauses, null, 0, 0);
		}


		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity. It uses the filter as passed into this method further filtered.</summary>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <param name="filter">IPredicateExpression which is used to filter the entities returned. It will be AND-ed in the WHERE clause of the query, so make sure it doesn't contradict with the FK being passed</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance, IPredicateExpression filter)
		{
			return GetMultiManyToOne(customersInstance, employeesInstance, shippersInstance, base.MaxNumberOfItemsToReturn, base.SortClauses, filter, 0, 0);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity. It uses the sort clauses passed as well as the filter.</summary>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <param name="filter">IPredicateExpression which is used to filter the entities returned. It will be AND-ed in the WHERE clause of the query, so make sure it doesn't contradict with the FK being passed</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			return GetMultiManyToOne(customersInstance, employeesInstance, shippersInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity. It uses the sort clauses passed as well as the filter.</summary>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <param name="filter">IPredicateExpression which is used to filter the entities returned. It will be AND-ed in the WHERE clause of the query, so make sure it doesn't contradict with the FK being passed</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		[MethodImplAttribute(MethodImplOptions.NoOptimization)]
		public virtual bool GetMultiManyToOne(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			// Each flag is true only when its instance is non-null. Starting from false and OR-ing
			// gives the same value as the plain comparison.
			bool customersInstanceDefined = false;
			customersInstanceDefined |= (customersInstance != null);
			bool employeesInstanceDefined = false;
			employeesInstanceDefined |= (employeesInstance != null);
			bool shippersInstanceDefined = false;
			shippersInstanceDefined |= (shippersInstance != null);
			
			// With all three instances null there is no foreign key to match, so this becomes a
			// plain filtered fetch with no relations. Any other combination goes to the DAO, which
			// receives the null ones as given.
			if(!customersInstanceDefined && !employeesInstanceDefined && !shippersInstanceDefined)
			{
				// no related instances given, fetch using the filter only.
				return GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}

			// Clearing first makes the collection hold only this fetch's result. When
			// SuppressClearInGetMulti is set, the current contents stay and the fetched entities
			// go into the same collection.
			if(!base.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			// Runs in this collection's Transaction when one is set. The paging values are passed
			// through unchanged.
			return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, filter, customersInstance, employeesInstance, shippersInstance, pageNumber, pageSize);
		}

		/// <summary>Deletes all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity.</summary>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <returns>Amount of deleted entities</returns>
		public int DeleteMultiManyToOne(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance)
		{
			// Deletes in the database only. This method does not clear or change the entities held
			// in this collection, and the returned count is its only report of what was removed.
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			return dao.DeleteMulti(this.Transaction, customersInstance, employeesInstance, shippersInstance);
		}


		/// <summary>Updates all entities of type 'OrdersEntity' which are related via a relation of type 'many-to-one' with the passed in entity.</summary>
		/// <param name="entityWithNewValues">Entity with new values</param>
		/// <param name="customersInstance">Instance of entity with which this entity has to be related to via 'Customers'</param>
		/// <param name="employeesInstance">Instance of entity with which this entity has to be related to via 'Employees'</param>
		/// <param name="shippersInstance">Instance of entity with which this entity has to be related to via 'Shippers'</param>
		/// <returns>Amount of updated entities</returns>
		public int UpdateMultiManyToOne(OrdersEntity entityWithNewValues, IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance)
		{
			// Like the delete, this changes the database rows matched by the given instances and
			// leaves the entities held in this collection as they are.
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, customersInstance, employeesInstance, shippersInstance);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via 'OrderDetails' to the entity passed. </summary>
		/// <param name="productsInstance">Instance of entity with which this entity has to be related to via 'Products'</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingProductsCollectionViaOrderDetails(IEntity productsInstance)
		{
			// The unpaged form passes 0 for page number and page size and takes the collection's
			// own row limit and sort.
			return GetMultiManyToManyUsingProductsCollectionViaOrderDetails(productsInstance, base.MaxNumberOfItemsToReturn, base.SortClauses, 0, 0);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via 'OrderDetails' to the entity passed. </summary>
		/// <param name="productsInstance">Instance of entity with which this entity has to be related to via 'Products'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingProductsCollectionViaOrderDetails(IEntity productsInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingProductsCollectionViaOrderDetails(productsInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via 'OrderDetails' to the entity passed. </summary>
		/// <param name="productsInstance">Instance of entity with which this entity has to be related to via 'Products'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		[MethodImplAttribute(MethodImplOptions.NoOptimization)]
		public virtual bool GetMultiManyToManyUsingProductsCollectionViaOrderDetails(IEntity productsInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// The same clearing rule as the many-to-one fetch: clearing is skipped only when
			// SuppressClearInGetMulti is set.
			if(!base.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			return dao.GetMultiUsingProductsCollectionViaOrderDetails(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, productsInstance, pageNumber, pageSize);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via 'OrderDetails' to the entity passed. </summary>
		/// <param name="productsInstance">Instance of entity with which this entity has to be related to via 'Products'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use for this fetch</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingProductsCollectionViaOrderDetails(IEntity productsInstance, IPrefetchPath prefetchPathToUse)
		{
			return GetMultiManyToManyUsingProductsCollectionViaOrderDetails(productsInstance, base.MaxNumberOfItemsToReturn, base.SortClauses, prefetchPathToUse);
		}

		/// <summary>Fills the collection with all entities of type 'OrdersEntity' which are related via 'OrderDetails' to the entity passed. </summary>
		/// <param name="productsInstance">Instance of entity with which this entity has to be related to via 'Products'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use for this fetch</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingProductsCollectionViaOrderDetails(IEntity productsInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if(!base.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			// This overload takes no paging arguments, so rows are limited only by
			// maxNumberOfItemsToReturn and the product relation.
			return dao.GetMultiUsingProductsCollectionViaOrderDetails(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, productsInstance, prefetchPathToUse);
		}
		
		/// <summary> Retrieves in a DataTable all existing entities of this type. </summary>
		/// <param name="selectFilter">filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <returns>the DataTable with the entity rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Passes no relations and 0 for page number and page size.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary> Retrieves in a DataTable all existing entities of this type. </summary>
		/// <param name="selectFilter">Filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <param name="relations">IRelationCollection with the relations to walk to define the resultset to fetch. If well set up the SelectSQLStatement which is generated will contain the necessary join clauses</param>
		/// <returns>the DataTable with the entity rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary> Retrieves in a DataTable all existing entities of this type. </summary>
		/// <param name="selectFilter">Filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the SQL query should return. Ignored if 0.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, e.g. (CustomerFields.Name ASC, CustomerFields.Age DESC). Pass null if no sorting is required.</param>
		/// <param name="relations">IRelationCollection with the relations to walk to define the resultset to fetch. If well set up the SelectSQLStatement which is generated will contain the necessary join clauses</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>the DataTable with the entity rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// Static, so there is no collection Transaction here, and the DAO call takes no
			// transaction argument.
			OrdersDAO dao = (OrdersDAO)DAOFactory.CreateOrdersDAO();
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}


		/// <summary>Gets the scalar value of the aggregate given, over the field specified. Only useful for aggregates like MIN, MAX, COUNT, it will return a scalar value.</summary>
		/// <param name="fieldIndex">Field to aggregate over.</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <returns>scalar value as object</returns>
		public object GetScalar(OrdersFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// Null expression, filter, relations and grouping. Under the rule in the full
			// overload, a null expression never removes one the field already carries.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}
		
		
		/// <summary>Gets the scalar value of the aggregate given, over the field specified. Only useful for aggregates like MIN, MAX, COUNT, it will return a scalar value.</summary>
		/// <param name="fieldIndex">Field to aggregate over.</param>
		/// <param name="expressionToExecute">An expression which should be executed over the field</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <returns>scalar value as object</returns>
		public object GetScalar(OrdersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}


		/// <summary>Gets the scalar value of the aggregate given, over the field specified. Only useful for aggregates like MIN, MAX, COUNT, it will return a scalar value.</summary>
		/// <param name="fieldIndex">Field to aggregate over.</param>
		/// <param name="expressionToExecute">An expression which should be executed over the field</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset for the aggregate function.</param>
		/// <returns>scalar value as object</returns>
		public object GetScalar(OrdersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}


		/// <summary>Gets the scalar value of the aggregate given, over the field specified. Only useful for aggregates like MIN, MAX, COUNT, it will return a scalar value.</summary>
		/// <param name="fieldIndex">Field to aggregate over.</param>
		/// <param name="expressionToExecute">An expression which should be executed over the field</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset for the aggregate function.</param>
		/// <param name="groupByClause">Used to create groups of selected data.</param>
		/// <returns>scalar value as object</returns>
		public object GetScalar(OrdersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}


		/// <summary>Gets the scalar value of the aggregate given, over the field specified. Only useful for aggregates like MIN, MAX, COUNT, it will return a scalar value.</summary>
		/// <param name="fieldIndex">Field to aggregate over.</param>
		/// <param name="expressionToExecute">An expression which should be executed over the field</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset for the aggregate function.</param>
		/// <param name="relations">Relations to walk for the aggregate function, in addition to the relations set up in the filter. May be empty</param>
		/// <param name="groupByClause">Used to create groups of selected data.</param>
		/// <returns>scalar value as object</returns>
		[MethodImplAttribute(MethodImplOptions.NoOptimization)]
		public virtual object GetScalar(OrdersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause) 
		{
			// A one-field set, so the DAO aggregates over exactly this field and returns a single
			// object.
			EntityFields fieldsToAggregateOn = new EntityFields(1);
			fieldsToAggregateOn[0] = EntityFieldFactory.Create(fieldIndex);
			
			// only set the expression to execute in the field to aggregate on if it's not null. This is
			// because the field can already have an expression.
			if(fieldsToAggregateOn[0].ExpressionToApply == null || expressionToExecute != null)
			{
				// For example, if the field already has an expression and expressionToExecute is
				// null, the condition is false and the field keeps its own expression. A non-null
				// expressionToExecute always replaces it.
				fieldsToAggregateOn[0].ExpressionToApply = expressionToExecute;
			}
			// The aggregate follows the same rule: AggregateFunction.None never overwrites a
			// function the field already carries. For example, a field preset with Count stays
			// Count when None is passed, and becomes Max when Max is passed.
			if(fieldsToAggregateOn[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToAggregateOn[0].AggregateFunctionToApply=aggregateToApply;
			}
			OrdersDAO dao = DAOFactory.CreateOrdersDAO();
			// Runs in this collection's Transaction when one is set. The group-by clause is passed
			// on as given, and the result is still one object.
			return dao.GetScalar(fieldsToAggregateOn, this.Transaction, filter, relations, groupByClause);
		}

		#endregion
		
		#region Custom CollectionBase code
		#endregion

		/// <summary>
		/// Creates a new DAO instance so code which is in the base class can still use the proper DAO object.
		/// </summary> 
		protected override IDao CreateDAOInstance()
		{
			// The base class calls this to get its DAO, so fetches done in base-class code also go
			// through OrdersDAO.
			return DAOFactory.CreateOrdersDAO();
		}

		/// <summary>
		/// Creates a new Transaction object
		/// </summary> 
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// Transaction creation in the base class goes through this override, so it gets this
			// project's Transaction type with the requested isolation level and name.
			return new Transaction(levelOfIsolation, name);
		}
	}
}
