using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind;
using Northwind.FactoryClasses;
using Northwind.DaoClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.EntityClasses;


namespace Northwind.DaoClasses {
	/// <summary>
	/// EmployeesDAO class for the persistence of all entities of type 'EmployeesEntity'.
	/// </summary>
	public class EmployeesDAO : DaoBase
	{
		#region Class Constructor
		/// <summary>
		/// Binds this DAO to the SQL Server query engine, to an entity with no inheritance
		/// hierarchy, and to the EmployeesEntity factory. The name "EmployeesEntity" and the
		/// factory must both refer to the same entity, or fetched rows are materialized as the
		/// wrong type.
		/// </summary>
		public EmployeesDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), InheritanceHierarchyType.None, "EmployeesEntity", new EmployeesEntityFactory())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EmployeesDAO"/> class. Used for unit tests.
		/// </summary>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="dqeToUse">The DQE to use.</param>
		/// <param name="typeOfInheritance">The type of inheritance.</param>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="entityFactory">The factory for the entity targeted by this DAO.</param>
		internal EmployeesDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory) 
		    : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}
		#endregion

		#region Custom DAO Code

        #region GetMulti overloads
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'N:1' with the passed in EmployeesEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>		
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>		
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>				
		/// <param name="filter">Extra filter to limit the resultset. Predicate expression can be null, in which case it will be ignored.</param>
		/// <param name="employeesInstance">The source EmployeesEntity object to be used as a filter in the WHERE clause</param>
		/// <param name="pageNumber"></param>
		/// <param name="pageSize"></param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity employeesInstance, int pageNumber, int pageSize)
        {
            // This factory is stored on the DAO itself, not passed along with this one call. It
            // therefore stays in effect for later calls on the same DAO instance until it is set
            // again. Null selects the DAO's own factory.
            base.EntityFactoryToUse = entityFactoryToUse;
            // The field set is created fresh for each call. CreateFilterUsingForeignKeys reads the
            // ReportsTo field from it by index, so it must be built for EmployeesEntity for that
            // index to point at the right field.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // Starts from the manager filter: employees whose ReportsTo equals the given
            // instance's EmployeeId. When employeesInstance is null, this expression holds no
            // condition.
            IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(employeesInstance, fieldsToSelect);
            // A null extra filter is skipped rather than added, so the expression never receives a
            // null element.
            if(filter != null)
            {
                // Combines the caller's filter with AND. A row must satisfy both the ReportsTo
                // match and the extra filter. Adding the filter with OR would widen the result
                // instead of narrowing it.
                selectFilter.AddWithAnd(filter);
            }

            // No relations, grouping or prefetch are passed, so only the Employees table is
            // queried. pageNumber and pageSize are forwarded as they are.
            return base.PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, selectFilter, null, null, null, pageNumber, pageSize);
        }

        /// <summary>Retrieves entities of the type 'EmployeesEntity' in a datatable which match the specified filter.</summary>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
        /// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied.</param>
        /// <param name="selectFilter">A predicate or predicate expression which should be used as filter for the entities to retrieve.</param>
        /// <param name="relations">The set of relations to walk to construct to total query.</param>
        /// <param name="pageNumber">The page number to retrieve.</param>
        /// <param name="pageSize">The page size of the page to retrieve.</param>
        /// <returns>DataTable with the rows requested.</returns>
        public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
        {
            // A thin pass-through. Unlike the collection fetches, no foreign-key filter is built
            // here, so selectFilter and relations alone decide which rows are returned.
            return base.PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
        }

        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in CustomersEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>		
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="customersInstance">CustomersEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="pageNumber"></param>
		/// <param name="pageSize"></param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingCustomersCollectionViaOrders(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity customersInstance, int pageNumber, int pageSize)
        {
            // Only the field count of this set matters for the result type. The filter below is
            // built from fields of customersInstance, not from this set.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // The Orders table is joined under the alias "Orders_". The next join must use exactly
            // the same alias to start from this joined Orders instance. With a different alias,
            // the join would start from a separate, unjoined Orders instance.
            relations.Add(EmployeesEntity.Relations.OrdersEntityUsingEmployeeId, "Orders_");
            // The start side takes the alias "Orders_". The Customers side has an empty alias
            // because the filter below compares an unaliased Customers field. Giving Customers an
            // alias here would leave that field referring to a table that is not in the join.
            relations.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId, "Orders_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // Matches on the CustomerId field, at index 0 of CustomersFieldIndex, read from the
            // passed-in customer entity. customersInstance must not be null and must carry the
            // Customers fields, or indexing the field fails.
            filter.Add(new FieldCompareValuePredicate(customersInstance.Fields[(int)CustomersFieldIndex.CustomerId], ComparisonOperator.Equal));

            // Paged variant. An employee who handled several orders for this customer yields one
            // joined row per order. The base GetMulti decides whether such duplicates reach the
            // collection.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, pageNumber, pageSize);
        }
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in CustomersEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>		
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="customersInstance">CustomersEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="prefetchPathToUse">The (graph) hierarchy of elements to prefetch</param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingCustomersCollectionViaOrders(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity customersInstance, IPrefetchPath prefetchPathToUse)
        {
            // Same preparation as the paged overload. The two overloads differ only in the last
            // argument of the base call.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // The alias "Orders_" must match the start alias of the next relation, so both joins
            // use the same Orders instance.
            relations.Add(EmployeesEntity.Relations.OrdersEntityUsingEmployeeId, "Orders_");
            // The Customers side keeps an empty alias, matching the unaliased CustomerId field
            // used in the filter.
            relations.Add(OrdersEntity.Relations.CustomersEntityUsingCustomerId, "Orders_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // customersInstance must be non-null and carry the Customers fields.
            // CustomersFieldIndex.CustomerId is index 0.
            filter.Add(new FieldCompareValuePredicate(customersInstance.Fields[(int)CustomersFieldIndex.CustomerId], ComparisonOperator.Equal));

            // Prefetch variant. Related elements named in prefetchPathToUse are fetched for the
            // returned employees, and no paging is applied.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, prefetchPathToUse);
        }
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in ShippersEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="shippersInstance">ShippersEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="pageNumber"></param>
		/// <param name="pageSize"></param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingShippersCollectionViaOrders(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity shippersInstance, int pageNumber, int pageSize)
        {
            // Only the relation walk and the filter below decide which employees are selected.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // Joins Orders under "Orders_", the alias the Shippers relation below starts from.
            relations.Add(EmployeesEntity.Relations.OrdersEntityUsingEmployeeId, "Orders_");
            // Shippers are reached through the ShipVia field of Orders, not through a field named
            // after shippers. So an employee appears when one of the employee's orders was shipped
            // by this shipper.
            relations.Add(OrdersEntity.Relations.ShippersEntityUsingShipVia, "Orders_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // Compares ShipperId, at index 0 of ShippersFieldIndex, taken from shippersInstance,
            // which must not be null.
            filter.Add(new FieldCompareValuePredicate(shippersInstance.Fields[(int)ShippersFieldIndex.ShipperId], ComparisonOperator.Equal));

            // Paged variant. Several orders with the same shipper produce several joined rows for
            // one employee.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, pageNumber, pageSize);
        }
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in ShippersEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>		
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="shippersInstance">ShippersEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="prefetchPathToUse">The (graph) hierarchy of elements to prefetch</param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingShippersCollectionViaOrders(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity shippersInstance, IPrefetchPath prefetchPathToUse)
        {
            // Same preparation as the paged Shippers overload. The two overloads differ only in
            // the final argument.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // The alias "Orders_" is shared with the start side of the ShipVia relation below.
            relations.Add(EmployeesEntity.Relations.OrdersEntityUsingEmployeeId, "Orders_");
            // Joins Orders.ShipVia to Shippers. Shippers keeps an empty alias so the unaliased
            // ShipperId field in the filter resolves.
            relations.Add(OrdersEntity.Relations.ShippersEntityUsingShipVia, "Orders_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // shippersInstance must be non-null. ShipperId is index 0 of ShippersFieldIndex.
            filter.Add(new FieldCompareValuePredicate(shippersInstance.Fields[(int)ShippersFieldIndex.ShipperId], ComparisonOperator.Equal));

            // Prefetch variant of the shipper lookup, with no paging.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, prefetchPathToUse);
        }
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in TerritoriesEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="territoriesInstance">TerritoriesEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="pageNumber"></param>
		/// <param name="pageSize"></param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingTerritoriesCollectionViaEmployeeTerritories(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity territoriesInstance, int pageNumber, int pageSize)
        {
            // Only the relation walk and the filter below decide which employees are selected.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // Walks the EmployeeTerritories link table, aliased "EmployeeTerritories_". Orders
            // play no part in this lookup.
            relations.Add(EmployeesEntity.Relations.EmployeeTerritoriesEntityUsingEmployeeId, "EmployeeTerritories_");
            // Starts from the same link-table alias as the previous join. Territories keeps an
            // empty alias so the unaliased filter field matches.
            relations.Add(EmployeeTerritoriesEntity.Relations.TerritoriesEntityUsingTerritoryId, "EmployeeTerritories_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // Compares TerritoryId, at index 0 of TerritoriesFieldIndex, taken from
            // territoriesInstance, which must not be null.
            filter.Add(new FieldCompareValuePredicate(territoriesInstance.Fields[(int)TerritoriesFieldIndex.TerritoryId], ComparisonOperator.Equal));

            // Paged variant. Each link row gives one employee-territory pair.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, pageNumber, pageSize);
        }
        /// <summary>Retrieves in the calling EmployeesCollection object all EmployeesEntity objects which are related via a relation of type 'n:m' with the passed in TerritoriesEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
        /// <param name="collectionToFill">the collection to fill with the targeted entities</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When set to 0, no limitation is specified. Mainly usefull for Scalar queries.</param>
        /// <param name="sortClauses">Sort clauses to sort the resultset. This parameter can be left empty</param>
        /// <param name="entityFactoryToUse">The entity factory to use for materializing the results. This parameter can be set to null, in that case the factory stored in the current
        /// DAO it self is used. This factory is the factory of the top-most entity in the inheritance hierarchy, which usually isn't the entity referenced by the EntityName property
        /// of this DAO.</param>
        /// <param name="territoriesInstance">TerritoriesEntity which is related to the requested EmployeesEntity objects</param>
		/// <param name="prefetchPathToUse">The (graph) hierarchy of elements to prefetch</param>
        /// <returns>true if succeeded, false otherwise</returns>
        public bool GetMultiUsingTerritoriesCollectionViaEmployeeTerritories(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity territoriesInstance, IPrefetchPath prefetchPathToUse)
        {
            // Same preparation as the paged Territories overload.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // generate the relation collection needed to walk the relations specified
            RelationCollection relations = new RelationCollection();
            // The link-table alias must equal the start alias of the next relation.
            relations.Add(EmployeesEntity.Relations.EmployeeTerritoriesEntityUsingEmployeeId, "EmployeeTerritories_");
            // Joins the link table to Territories. Territories has an empty alias to match the
            // filter field.
            relations.Add(EmployeeTerritoriesEntity.Relations.TerritoriesEntityUsingTerritoryId, "EmployeeTerritories_", string.Empty, JoinHint.None);

            IPredicateExpression filter = new PredicateExpression();
            // territoriesInstance must be non-null. TerritoryId is index 0 of
            // TerritoriesFieldIndex.
            filter.Add(new FieldCompareValuePredicate(territoriesInstance.Fields[(int)TerritoriesFieldIndex.TerritoryId], ComparisonOperator.Equal));

            // Prefetch variant of the territory lookup, with no paging.
            return base.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, filter, relations, prefetchPathToUse);
        }
        #endregion

        #region DeleteMulti overloads
        /// <summary>Deletes all EmployeesEntity objects from the persistent storage using as its filter the relation represented by the passed in EmployeesEntity object</summary>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
		/// <param name="employeesInstance">The source EmployeesEntity object to be used as a filter in the WHERE clause</param>
        /// <returns>Amount of deleted entities</returns>
        public int DeleteMulti(ITransaction containingTransaction, IEntity employeesInstance)
        {
            // The field set supplies the ReportsTo field that the filter compares against.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // Targets the employees who report to employeesInstance. When employeesInstance is
            // null, the expression holds no condition at all, so the deletion is limited by
            // nothing from this method.
            IPredicateExpression filter = CreateFilterUsingForeignKeys(employeesInstance, fieldsToSelect);

            // Returns the number of rows the delete affected. Zero means no employee reported to
            // the given instance.
            return base.DeleteMulti(containingTransaction, filter);
        }
        #endregion

        #region UpdateMulti overloads
        /// <summary>Updates objects in the persistent storage using a predicate and new values supplied in the entity specified. The predicate filter used is the relation represented by the passed in EmployeesEntity object</summary>
        /// <param name="entityWithNewValues">Entity instance which holds the new values for entities to update</param>
        /// <param name="containingTransaction">A transaction object instance or null. If a transaction object instance is passed the query will run under the transaction, otherwise the query will run using its own connection.</param>
		/// <param name="employeesInstance">The source EmployeesEntity object to be used as a filter in the WHERE clause</param>
        /// <returns>The amount of rows updated</returns>
        public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity employeesInstance)
        {
            // The field set supplies the ReportsTo field that the filter compares against.
            IEntityFields fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.EmployeesEntity);

            // Targets the employees who report to employeesInstance. A null instance gives a
            // filter with no condition.
            IPredicateExpression filter = CreateFilterUsingForeignKeys(employeesInstance, fieldsToSelect);

            // The changed fields of entityWithNewValues are written to every row the filter
            // matches. The return value is the count of rows updated.
            return base.UpdateMulti(entityWithNewValues, containingTransaction, filter);
        }
        #endregion

        /// <summary>
        /// Determines the connection to use based on the connection available to the caller and the transaction object
        /// specified.
        /// </summary>
        /// <param name="transactionToUse">The transaction to use.</param>
        /// <returns>A valid IDbConnection object.</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
        {
			// The choice of connection lives in DbUtils, so every DAO resolves a transaction to a
			// connection in the same way.
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}
		
        /// <summary>
        /// Creates a data adapter object. If a transaction is to be used you have cast the DataAdapter class to IDbDataAdapter and
        /// set its InsertCommand, DeleteCommand and UpdateCommand to the appropriate command objects of the transaction.
        /// </summary>
        /// <returns>DbDataAdapter object</returns>
		protected override DbDataAdapter CreateDataAdapter()
        {
			// The adapter is created by DbUtils, so all DAOs use the same adapter type.
			return DbUtils.CreateDataAdapter();
		}

        /// <summary>
        /// Creates a filter (IPredicateExpression) which represents a filter based on a related entity fetch. The fieldcollection passed in is used to construct the filter
        /// in order to obtain a fill set.
        /// </summary>
        /// <param name="employeesInstance">Entity instance which holds the PK field values to use to construct the filter</param>
		/// <param name="fieldsToReturn">Fields to process as foreign keys</param>
		/// <returns>IPredicateExpression instance to be used as a filter for the fill set</returns>
        private IPredicateExpression CreateFilterUsingForeignKeys(IEntity employeesInstance, IEntityFields fieldsToReturn)
        {
            // A new expression is created on every call, because callers such as GetMulti add
            // further predicates to it. A shared instance would collect conditions from earlier
            // calls.
            IPredicateExpression filter = new PredicateExpression();
            // A null instance yields an empty expression rather than an exception.
            if(employeesInstance != null)
            {
				// The cast requires an EmployeesEntity. Any other entity type throws
				// InvalidCastException. The comparison uses that employee's EmployeeId against the
				// ReportsTo field, so the filter selects the employee's direct reports, not the
				// employee itself.
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[(int)EmployeesFieldIndex.ReportsTo], ComparisonOperator.Equal,((EmployeesEntity)employeesInstance).EmployeeId));
            }
            return filter;
        }
		#endregion

	}
}
