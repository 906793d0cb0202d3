namespace Northwind.DaoClasses {
    /// <summary>General DAO for ORM Framework</summary>
    public class CategoriesDAO : BRINENOR.EldeRia.Pro.ORMSupportClasses.DaoBase {
        /// <summary>CTor</summary>
        public CategoriesDAO() : base(Northwind.HelperClasses.InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType.None, "CategoriesEntity", new Northwind.FactoryClasses.CategoriesEntityFactory()) { }

        /// <summary>CTor</summary>
        internal CategoriesDAO(BRINENOR.EldeRia.Pro.ORMSupportClasses.IInheritanceInfoProvider inheritanceInfoProviderToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.DynamicQueryEngineBase dqeToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType typeOfInheritance, string entityName, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory){ }

		/// <summary> Creates a new DataTable with the schema loaded, so the PK constraint and all other constraints are known to that table.</summary>
		/// <param name="maxNumberOfItemsToReturn"> The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
		/// <param name="selectFilter">Predicate to use as filter for the SELECT operation</param>
		/// <param name="relations">Set of relations which have to be used to join to related entities. </param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <remarks>Gets a datatable with the schema set, filled with the CategoriesEntity rows matching the filter.</remarks>
		public virtual System.Data.DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations, int pageNumber, int pageSize)
		{
            // Delegates to the base class, which builds the query, applies paging and fills a
            // table that already carries the schema and constraints. No entity collection is
            // involved, so no factory or transaction is passed here.
            return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}


        /// <summary>Retrieves in the collection passed in the CategoriesEntity objects related to the SuppliersEntity object passed as a parameter, via the relations CategoriesEntity.Products and ProductsEntity.FK_Products_Suppliers</summary>
        /// <param name="containingTransaction">The IN-Memory transaction the object has to participate in or null</param>
        /// <param name="collectionToFill">IEntityCollection to retrieve Entity objects of type 'CategoriesEntity' in</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
        /// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
        /// <param name="entityFactoryToUse">The Entity Factory to be used when retrieving each instance in the IEntityCollection</param>
        /// <param name="suppliersInstance">IEntity of type 'SuppliersEntity' which is related to the Entity of type 'CategoriesEntity'</param>
        /// <param name="pageNumber">The page number to retrieve.</param>
        /// <param name="pageSize">The page size of the page to retrieve.</param>
        /// <remarks>Retrieves in the collection passed in the CategoriesEntity objects related to the SuppliersEntity object passed as a parameter, via the relations CategoriesEntity.Products and ProductsEntity.FK_Products_Suppliers</remarks>
		public bool GetMultiUsingSuppliersCollectionViaProducts(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity suppliersInstance, int pageNumber, int pageSize)
		{
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields fields = Northwind.FactoryClasses.EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CategoriesEntity);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection relations = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();
			// The "Products_" alias is given to the Products end of this join. The next relation
			// starts from the same alias, so both joins run through one Products row instead of
			// two separate copies of the table.
			relations.Add(Northwind.EntityClasses.CategoriesEntity.Relations.ProductsEntityUsingCategoryId, "Products_");
			// This must stay after the join above and reuse "Products_" as its start alias, or
			// Suppliers would not be chained through the same Products row. The Suppliers end gets
			// no alias, so the filter below can name Suppliers fields without an alias.
			relations.Add(Northwind.EntityClasses.ProductsEntity.Relations.SuppliersEntityUsingSupplierId, "Products_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The filter compares the first field of the passed entity against the value that
			// field holds in that instance. A null suppliersInstance throws here, before any query
			// is built or run.
			selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(suppliersInstance.Fields[0], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// Paged overload: pageNumber and pageSize go to the base retrieval, and the result is
			// written into collectionToFill.
			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, pageNumber, pageSize);
		}

        /// <summary>Retrieves in the collection passed in the CategoriesEntity objects related to the SuppliersEntity object passed as a parameter, via the relations CategoriesEntity.Products and ProductsEntity.FK_Products_Suppliers</summary>
        /// <param name="containingTransaction">The IN-Memory transaction the object has to participate in or null</param>
        /// <param name="collectionToFill">IEntityCollection to retrieve Entity objects of type 'CategoriesEntity' in</param>
        /// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
        /// <param name="sortClauses">The order by specifications for the sorting of the resultset. When not specified, no sorting is applied. </param>
        /// <param name="entityFactoryToUse">The Entity Factory to be used when retrieving each instance in the IEntityCollection</param>
        /// <param name="suppliersInstance">IEntity of type 'SuppliersEntity' which is related to the Entity of type 'CategoriesEntity'</param>
        /// <param name="prefetchPathToUse">Prefetch path to use</param>
        /// <remarks>Retrieves in the collection passed in the CategoriesEntity objects related to the SuppliersEntity object passed as a parameter, via the relations CategoriesEntity.Products and ProductsEntity.FK_Products_Suppliers</remarks>
		public bool GetMultiUsingSuppliersCollectionViaProducts(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity suppliersInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// Same joins and filter as the paged overload. Only the final call differs, taking a
			// prefetch path instead of page settings.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields fields = Northwind.FactoryClasses.EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CategoriesEntity);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection relations = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();
			relations.Add(Northwind.EntityClasses.CategoriesEntity.Relations.ProductsEntityUsingCategoryId, "Products_");
			relations.Add(Northwind.EntityClasses.ProductsEntity.Relations.SuppliersEntityUsingSupplierId, "Products_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// Relies on Fields[0] of the passed instance, and a null instance throws before the
			// query runs.
			selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(suppliersInstance.Fields[0], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// Non-paged overload: related entities named in prefetchPathToUse are loaded along
			// with the categories.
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
