namespace Northwind.DaoClasses {
    /// <summary>General DAO for ORM Framework</summary>
    public class CustomerDemographicsDAO : BRINENOR.EldeRia.Pro.ORMSupportClasses.DaoBase {
        /// <summary>CTor</summary>
        public CustomerDemographicsDAO() : base(Northwind.HelperClasses.InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType.None, "CustomerDemographicsEntity", new Northwind.FactoryClasses.CustomerDemographicsEntityFactory()) { }

        /// <summary>CTor</summary>
        internal CustomerDemographicsDAO(BRINENOR.EldeRia.Pro.ORMSupportClasses.IInheritanceInfoProvider inheritanceInfoProviderToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.DynamicQueryEngineBase dqeToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType typeOfInheritance, string entityName, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory){ }

		/// <summary> Creates a new DataTable with the schema loaded, so the PK constraint and all other constraints are known to that table.</summary>
		/// <param name="maxNumberOfItemsToReturn"> The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
		/// <param name="selectFilter">Predicate to use as filter for the SELECT operation</param>
		/// <param name="relations">Set of relations which have to be used to join to related entities. </param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <remarks>Gets a datatable with the schema set, filled with the CustomerDemographicsEntity rows matching the filter.</remarks>
		public virtual System.Data.DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations, int pageNumber, int pageSize)
		{
            // Delegates to the base class, which builds the query, applies paging and fills a
            // table that already carries the schema and constraints. No transaction or entity
            // factory is passed on this path.
            return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}


        /// <summary>Retrieves in the collection passed in the CustomerDemographicsEntity objects related to the CustomersEntity object passed as a parameter, via the relations CustomerDemographicsEntity.CustomerCustomerDemo and CustomerCustomerDemoEntity.FK_CustomerCustomerDemo_Customers</summary>
        /// <param name="containingTransaction">The IN-Memory transaction the object has to participate in or null</param>
        /// <param name="collectionToFill">IEntityCollection to retrieve Entity objects of type 'CustomerDemographicsEntity' in</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
        /// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
        /// <param name="entityFactoryToUse">The Entity Factory to be used when retrieving each instance in the IEntityCollection</param>
        /// <param name="customersInstance">IEntity of type 'CustomersEntity' which is related to the Entity of type 'CustomerDemographicsEntity'</param>
        /// <param name="pageNumber">The page number to retrieve.</param>
        /// <param name="pageSize">The page size of the page to retrieve.</param>
        /// <remarks>Retrieves in the collection passed in the CustomerDemographicsEntity objects related to the CustomersEntity object passed as a parameter, via the relations CustomerDemographicsEntity.CustomerCustomerDemo and CustomerCustomerDemoEntity.FK_CustomerCustomerDemo_Customers</remarks>
		public bool GetMultiUsingCustomersCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customersInstance, int pageNumber, int pageSize)
		{
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields fields = Northwind.FactoryClasses.EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomerDemographicsEntity);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection relations = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();
			// The link table CustomerCustomerDemo is aliased "CustomerCustomerDemo_" at the end of
			// this join. The second relation below must start from that same alias so both joins
			// share one link row.
			relations.Add(Northwind.EntityClasses.CustomerDemographicsEntity.Relations.CustomerCustomerDemoEntityUsingCustomerTypeId, "CustomerCustomerDemo_");
			// Must follow the join above. The Customers end is left unaliased, which is what the
			// unaliased filter field below matches. JoinHint.None leaves the join type to the
			// relation itself.
			relations.Add(Northwind.EntityClasses.CustomerCustomerDemoEntity.Relations.CustomersEntityUsingCustomerId, "CustomerCustomerDemo_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// Matches on the first field of the passed customer, using the value it holds in that
			// instance. A null customersInstance throws here, before any query runs.
			selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(customersInstance.Fields[0], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// Paged overload: page settings and the row limit are handed to the base retrieval,
			// which fills collectionToFill.
			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, pageNumber, pageSize);
		}

        /// <summary>Retrieves in the collection passed in the CustomerDemographicsEntity objects related to the CustomersEntity object passed as a parameter, via the relations CustomerDemographicsEntity.CustomerCustomerDemo and CustomerCustomerDemoEntity.FK_CustomerCustomerDemo_Customers</summary>
        /// <param name="containingTransaction">The IN-Memory transaction the object has to participate in or null</param>
        /// <param name="collectionToFill">IEntityCollection to retrieve Entity objects of type 'CustomerDemographicsEntity' in</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
        /// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
        /// <param name="entityFactoryToUse">The Entity Factory to be used when retrieving each instance in the IEntityCollection</param>
        /// <param name="customersInstance">IEntity of type 'CustomersEntity' which is related to the Entity of type 'CustomerDemographicsEntity'</param>
        /// <param name="prefetchPathToUse">Prefetch path to use</param>
        /// <remarks>Retrieves in the collection passed in the CustomerDemographicsEntity objects related to the CustomersEntity object passed as a parameter, via the relations CustomerDemographicsEntity.CustomerCustomerDemo and CustomerCustomerDemoEntity.FK_CustomerCustomerDemo_Customers</remarks>
		public bool GetMultiUsingCustomersCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customersInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// Builds the same join chain and filter as the paged overload. Keep the two in step
			// when changing either.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields fields = Northwind.FactoryClasses.EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomerDemographicsEntity);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection relations = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();
			relations.Add(Northwind.EntityClasses.CustomerDemographicsEntity.Relations.CustomerCustomerDemoEntityUsingCustomerTypeId, "CustomerCustomerDemo_");
			relations.Add(Northwind.EntityClasses.CustomerCustomerDemoEntity.Relations.CustomersEntityUsingCustomerId, "CustomerCustomerDemo_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// Relies on Fields[0] of the passed customer, and a null instance throws before the
			// query runs.
			selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(customersInstance.Fields[0], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// Non-paged overload: the prefetch path loads related entities along with the customer
			// demographics.
			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, prefetchPathToUse);
		}

	
		/// <summary>Determines the connection to use for actions called in this DAO instance.</summary>
		/// <param name="transactionToUse">Transaction to use.</param>
		/// <returns>connection to use</returns>
        protected override System.Data.IDbConnection DetermineConnectionToUse(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction transactionToUse) {
            // Connection choice goes through the shared helper, so that one rule decides whether a
            // connection comes from the transaction or is newly made.
            return Northwind.HelperClasses.DbUtils.DetermineConnectionToUse(transactionToUse);
        }
    
		/// <summary>Creates a new DataAdapter object and returns it. </summary>
		/// <returns>A new IDataAdapter implementation.</returns>
        protected override System.Data.Common.DbDataAdapter CreateDataAdapter() {
            // The adapter is built by the shared helper, so every DAO gets the same
            // provider-specific adapter type.
            return Northwind.HelperClasses.DbUtils.CreateDataAdapter();
        }
    }
}
