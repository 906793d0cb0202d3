using System.Data;
using System.Data.Common;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.DaoClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.DaoClasses
{
	/// <summary>DAO class for the table 'EmployeeTerritories'. </summary>
	public class EmployeeTerritoriesDAO : DaoBase
	{
		/// <summary>CTor</summary>
		public EmployeeTerritoriesDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new DynamicQueryEngine(), InheritanceHierarchyType.None, "EmployeeTerritoriesEntity", new EmployeeTerritoriesEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="dqeToUse">The dynamic query engine to use.</param>
		/// <param name="typeOfInheritance">The type of inheritance.</param>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="entityFactory">The entity factory.</param>
		internal EmployeeTerritoriesDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}

		#region CUD methods

		/// <summary>Creates and fills a typed DataTable of the data indicated in maxNumberOfItemsToReturn given the filter indicated in selectFilter and is sorted according
		/// to sortClauses. Named overload.</summary>
		/// <param name="maxNumberOfItemsToReturn">The max number of items to return.</param>
		/// <param name="sortClauses">sort specification</param>
		/// <param name="selectFilter">filter to use</param>
		/// <param name="relations">relation collection which defines the relations to the entity so it can be used in the selectFilter, or for sorting.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>A typed System.Data.DataTable filled with the data returned by the persistence provider. If no data is available, the DataTable will not contain any rows. Will return an empty
		/// datatable if something failed.</returns>
		/// <remarks>It will use the factory object indicated by EntityFactoryToUse.</remarks>
		public virtual System.Data.DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// Forwards all arguments unchanged to the base class.
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		#endregion

		#region Included code

		/// <summary> Retrieves all entities having a parent in entities passed in, which is of type Employees.</summary>
		/// <param name="containingTransaction">A transaction object instance of type Transaction or subclass to use for this action or null if no transaction object is available.</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved from the persistent medium.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return. If this value is 0, all possible items are returned.</param>
		/// <param name="sortClauses">Specifies the sort clauses to sort the resultset of this query.</param>
		/// <param name="entityFactoryToUse">EntityFactory instance which has to be used for creating new entity objects.</param>
		/// <param name="filter">Extra filter to limit the resultset. Can be null</param>
		/// <param name="employeesInstance">A strong typed instance of EmployeesEntity which the entity to fetch has to be related to.</param>
		/// <param name="territoriesInstance">A strong typed instance of TerritoriesEntity which the entity to fetch has to be related to.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity employeesInstance, IEntity territoriesInstance, int pageNumber, int pageSize)
		{
			// The factory is stored on the DAO itself, so it stays set for any later call on the
			// same instance.
			this.EntityFactoryToUse = entityFactoryToUse;
			// This fields object only supplies field references for the key predicates. It is not
			// the select list.
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.EmployeeTerritoriesEntity);
			// Each null instance adds no condition. With both null the expression starts empty.
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(employeesInstance, territoriesInstance, filterFields);
			if(filter!=null)
			{
				// The extra filter is ANDed after the key conditions, so it can only narrow the
				// result. With both instances null it is the sole condition.
				filterToUse.AddWithAnd(filter);
			}
			// Page number and size go through unchanged.
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, filterToUse, null, null, null, pageNumber, pageSize);
		}

		/// <summary> Deletes all entities which have a parent in the entities passed in which are of type Employees</summary>
		/// <param name="containingTransaction">A transaction object instance of type Transaction or subclass to use for this action or null if no transaction object is available.</param>
		/// <param name="employeesInstance">A strong typed instance of EmployeesEntity which has to be related to the entities to delete.</param>
		/// <param name="territoriesInstance">A strong typed instance of TerritoriesEntity which has to be related to the entities to delete.</param>
		/// <returns>the amount of deleted entities</returns>
		public int DeleteMulti(ITransaction containingTransaction, IEntity employeesInstance, IEntity territoriesInstance)
		{
			// Same key filter as GetMulti, but no extra filter can be added here.
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.EmployeeTerritoriesEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(employeesInstance, territoriesInstance, filterFields);
			// When both instances are null, the filter passed to DeleteMulti has no predicates.
			return DeleteMulti(containingTransaction, filterToUse);
		}

		/// <summary>Updates a set of entities which are related to entities passed in which are of type Employees</summary>
		/// <param name="entityWithNewValues">Entity with new values. </param>
		/// <param name="containingTransaction">A transaction object instance of type Transaction or subclass to use for this action or null if no transaction object is available.</param>
		/// <param name="employeesInstance">A strong typed instance of EmployeesEntity which has to be related to the entities to update.</param>
		/// <param name="territoriesInstance">A strong typed instance of TerritoriesEntity which has to be related to the entities to update.</param>
		/// <returns>the amount of updated entities</returns>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity employeesInstance, IEntity territoriesInstance)
		{
			// Same key filter as GetMulti, but no extra filter can be added here.
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.EmployeeTerritoriesEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(employeesInstance, territoriesInstance, filterFields);
			// When both instances are null, the filter passed to UpdateMulti has no predicates.
			return UpdateMulti(entityWithNewValues, containingTransaction, filterToUse);
		}

		#region Custom DAO code

		/// <summary>Determines the connection to use. If transaction to use is null, a new connection is created, otherwise the connection of the transaction is used.</summary>
		/// <param name="transactionToUse">transaction to use when this is usage in a transaction</param>
		/// <returns>connection to use</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			// Inside a transaction the transaction's connection is used. Otherwise DbUtils
			// provides a new one.
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}

		/// <summary>Creates a new DataAdapter object and returns it</summary>
		/// <returns>ready to use DataAdapter</returns>
		/// <remarks>Uses DbUtils.CreateDataAdapter to create the data adapter object.</remarks>
		protected override DbDataAdapter CreateDataAdapter()
		{
			// DbUtils builds the adapter, so every DAO gets the same kind.
			return DbUtils.CreateDataAdapter();
		}
		#endregion

		/// <summary>Creates a predicate expression using the passed in entity instances which are part of various relations with EmployeeTerritoriesEntity</summary>
		/// <param name="employeesInstance">A strong typed instance of EmployeesEntity which the entity to fetch has to be related to.</param>
		/// <param name="territoriesInstance">A strong typed instance of TerritoriesEntity which the entity to fetch has to be related to.</param>
		/// <param name="fieldsToReturn">EntityFields instance which define which fields are active and which not</param>
		/// <returns>the predicate expression filtering on the foreign keys of the passed in instances</returns>
		private IPredicateExpression CreateFilterUsingForeignKeys(IEntity employeesInstance, IEntity territoriesInstance, IEntityFields fieldsToReturn)
		{
			// Both key conditions go into one expression, so when both instances are given a row
			// must match both keys.
			IPredicateExpression toReturn = new PredicateExpression();
			if(employeesInstance !=null)
			{
				// Field 0 is compared with EmployeeId and field 1 with TerritoryId. This relies on
				// that field order in the EmployeeTerritories fields object. The cast throws
				// InvalidCastException if the instance is not an EmployeesEntity.
				toReturn.Add(new FieldCompareValuePredicate(fieldsToReturn[0], ComparisonOperator.Equal, ((EmployeesEntity)employeesInstance).EmployeeId));
			}
			if(territoriesInstance !=null)
			{
				// The cast throws InvalidCastException if the instance is not a TerritoriesEntity.
				toReturn.Add(new FieldCompareValuePredicate(fieldsToReturn[1], ComparisonOperator.Equal, ((TerritoriesEntity)territoriesInstance).TerritoryId));
			}
			return toReturn;
		}
		#endregion
	}
}
