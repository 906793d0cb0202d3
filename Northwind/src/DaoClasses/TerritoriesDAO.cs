using System;
using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;

using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.EntityClasses;


namespace Northwind.DaoClasses
{
	/// <summary>DAO class for the Territories table</summary>
	[Serializable]
	public class TerritoriesDAO : BRINENOR.EldeRia.Pro.ORMSupportClasses.DaoBase
	{
		/// <summary>CTor</summary>
		public TerritoriesDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new DynamicQueryEngine(), InheritanceHierarchyType.None, "TerritoriesEntity", new TerritoriesEntityFactory())
		{
		}
	
		/// <summary>CTor</summary>
		internal TerritoriesDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory)
			: base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}

		/// <summary>Retrieves in a parameterless way a set of TerritoriesEntity objects using the passed in filter. This method won't check if the filter is constructed in the right way: this is already done in the method that calls this method. 
		/// </summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity regionInstance, int pageNumber, int pageSize)
		{
			// This sets the factory on the shared base before the fetch, so the fill uses the
			// caller's factory rather than the one passed to the constructor.
			base.EntityFactoryToUse = entityFactoryToUse;
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.TerritoriesEntity);
			// With a null regionInstance the FK filter stays empty, so only the extra filter, if
			// any, limits the rows.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(regionInstance, fieldsObject);

			// append extra filter if specified
			if(filter!=null)
			{
				// The extra filter is ANDed after the FK conditions, so a row must match both the
				// region key and the caller's filter.
				selectFilter.AddWithAnd(filter);
			}

			// No relations, prefetch path or context are passed, so only columns of the
			// Territories table can be used in the filter.
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, selectFilter, null, null, null, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a dynamic way a set of TerritoriesEntity objects using the passed in filter, relations and fields to retrieve. This method won't check if the filter, relations and fields to retrieve are constructed in the right way: this is already done in the method that calls this method.</summary>
		/// <remarks>It returns the found set as a DataTable object.</remarks>
		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a parameterless way a set of EmployeesCollection objects, related to TerritoriesEntity over the relation(s) specified, using the passed in filter. This method will use the passed in Entity to find the collection(s) to fill.</summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		/// <param name="containingTransaction">A transaction object which contains the connection to execute the query on. If needed the method will rollback the transaction.</param>
		/// <param name="collectionToFill">Collection object to fill with the queried data</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the retrieval will return. If set to 0, no limitations are specified.</param>
		/// <param name="sortClauses">The sort clauses which will sort the resultset. If left empty no sorting is applied.</param>
		/// <param name="entityFactoryToUse">The factory to use when instantiating a new Entity</param>
		/// <param name="employeesInstance">Related Entity EmployeesEntity to use as a filter</param>
		/// <param name="pageNumber">The page number to fetch</param>
		/// <param name="pageSize">The page size to fetch</param>
		public bool GetMultiUsingEmployeesCollectionViaEmployeeTerritories(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity employeesInstance, int pageNumber, int pageSize)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.TerritoriesEntity);
			RelationCollection relations = new RelationCollection();
			// The link table gets the alias "EmployeeTerritories_" so the next relation can join
			// from that same aliased instance.
			relations.Add(TerritoriesEntity.Relations.EmployeeTerritoriesEntityUsingTerritoryId, "EmployeeTerritories_");
			// The start alias matches the one set on the previous relation and the end alias is
			// left empty. This chains Territories to the link table to Employees as one path
			// instead of joining the link table twice.
			relations.Add(EmployeeTerritoriesEntity.Relations.EmployeesEntityUsingEmployeeId, "EmployeeTerritories_", string.Empty, JoinHint.None);
			IPredicateExpression selectFilter = new PredicateExpression();
			// No value is passed, so the predicate compares against the current value of the first
			// field of employeesInstance. That field must therefore be set, or the filter matches
			// nothing useful. A null employeesInstance throws here.
			selectFilter.Add(new FieldCompareValuePredicate(employeesInstance.Fields[0], ComparisonOperator.Equal));

			// The filter targets a field of the Employees entity and is only valid because the
			// relations above bring that table into the query.
			return GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a parameterless way a set of EmployeesCollection objects, related to TerritoriesEntity over the relation(s) specified, using the passed in filter and sort expression. This method will use the passed in Entity to find the collection(s) to fill.</summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		/// <param name="containingTransaction">A transaction object which contains the connection to execute the query on. If needed the method will rollback the transaction.</param>
		/// <param name="collectionToFill">Collection object to fill with the queried data</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the retrieval will return. If set to 0, no limitations are specified.</param>
		/// <param name="sortClauses">The sort clauses which will sort the resultset. If left empty no sorting is applied.</param>
		/// <param name="entityFactoryToUse">The factory to use when instantiating a new Entity</param>
		/// <param name="employeesInstance">Related Entity EmployeesEntity to use as a filter</param>
		/// <param name="prefetchPathToUse">This prefetch path is the definition of which related Entities will be retrieved in the same query when this entity doesn't have a collection of related entities as requested.</param>
		public bool GetMultiUsingEmployeesCollectionViaEmployeeTerritories(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity employeesInstance, IPrefetchPath prefetchPathToUse)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.TerritoriesEntity);
			RelationCollection relations = new RelationCollection();
			relations.Add(TerritoriesEntity.Relations.EmployeeTerritoriesEntityUsingTerritoryId, "EmployeeTerritories_");
			// The start alias matches the one set on the previous relation and the end alias is
			// left empty, so the joins chain through a single link-table instance.
			relations.Add(EmployeeTerritoriesEntity.Relations.EmployeesEntityUsingEmployeeId, "EmployeeTerritories_", string.Empty, JoinHint.None);
			IPredicateExpression selectFilter = new PredicateExpression();
			// The current value of the first field of employeesInstance is the compared value, and
			// a null instance throws here.
			selectFilter.Add(new FieldCompareValuePredicate(employeesInstance.Fields[0], ComparisonOperator.Equal));

			// Unlike the paged overload, this passes a prefetch path, and no page number or page
			// size is given.
			return GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, prefetchPathToUse);
		}

		/// <summary>Removes the set of objects which have the same FK to the passed in entity from the persistent storage, using the passed in filter. </summary>
		/// <remarks>It uses a direct db call to remove. The entity is not read into memory first.</remarks>
		/// <param name="containingTransaction">the transaction to use for this action</param>
		/// <param name="regionInstance">a referenced Entity instance which is the target of the relation.</param>
		public int DeleteMulti(ITransaction containingTransaction, IEntity regionInstance)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.TerritoriesEntity);
			// Rows are removed straight in the database without loading them first, and a null
			// regionInstance adds no region condition to the filter.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(regionInstance, fieldsObject);

			return DeleteMulti(containingTransaction, selectFilter);
		}

		/// <summary>Updates in bulk all entityproperties specified in the passed in updateValues entity using the passed in filter. Each entity of type TerritoriesEntity which is targeted by the filter will be updated.</summary>
		/// <remarks>It uses a direct db call to perform the update. All entities which are targeted by the filter, are not read into memory as part of this action.</remarks>
		/// <param name="entityWithNewValues">must be an instance of TerritoriesEntity and should have only the new values set for those fields which have to be updated. Use the SetNewFieldValue method for this.</param>
		/// <param name="containingTransaction">the transaction to use for this action</param>
		/// <param name="regionInstance">a referenced Entity instance which is the target of the relation.</param>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity regionInstance)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.TerritoriesEntity);
			// Only the region key limits which rows get the new values, and a null regionInstance
			// adds no condition for it.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(regionInstance, fieldsObject);
			return UpdateMulti(entityWithNewValues, containingTransaction, selectFilter);
		} 
	
		#region Custom DAO code

		/// <summary>Determines which connection to use for an action, based on the presence of the transaction to use.</summary>
		/// <param name="transactionToUse">The transaction to use. Can be null.</param>
		/// <returns>the connection to use for the action</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}

		/// <summary>Creates the concrete data adapter object.</summary>
		/// <returns>A new DbDataAdapter instance</returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			return DbUtils.CreateDataAdapter();
		}

		#endregion

		#region Included Code

		/// <summary>Creates an IPredicateExpression instance which represents the filter to be used for retrieval/deletion/update actions on TerritoriesDAO using the fields of this Entity which represent the foreign keys to the passed in related entities.</summary>
		/// <param name="regionInstance">Instance of entity which represents the target of the relation</param>
		/// <param name="fieldsToReturn">resultset container</param>
		private IPredicateExpression CreateFilterUsingForeignKeys(IEntity regionInstance, IEntityFields fieldsToReturn)
		{
			// Each non-null related instance adds one equality predicate, and a null instance adds
			// nothing.
			IPredicateExpression filter = new PredicateExpression();

			if(regionInstance!=null)
			{
				// Index 2 is the Territories field compared with RegionId. The cast throws an
				// InvalidCastException if regionInstance is not a RegionEntity.
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[2], ComparisonOperator.Equal, ((RegionEntity)regionInstance).RegionId));
			}

			return filter;
		}

		#endregion
	}
}
