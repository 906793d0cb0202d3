using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;

namespace Northwind.DaoClasses
{
	/// <summary>DAO class for the table 'CustomerCustomerDemo'. </summary>
	public class CustomerCustomerDemoDAO : DaoBase
	{
		/// <summary>CTor</summary>
		public CustomerCustomerDemoDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new DynamicQueryEngine(), InheritanceHierarchyType.None, "CustomerCustomerDemoEntity", new CustomerCustomerDemoEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="inheritanceInfoProviderToUse">The inheritance info provider to use.</param>
		/// <param name="dqeToUse">The dynamic query engine to use.</param>
		/// <param name="typeOfInheritance">The type of inheritance.</param>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="entityFactory">The entity factory.</param>
		internal CustomerCustomerDemoDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}

		/// <summary>Creates and fills a DataTable with the rows of the entity matching the filter, sorted and paged as specified.</summary>
		/// <param name="maxNumberOfItemsToReturn">The max number of items to return. 0 is unlimited.</param>
		/// <param name="sortClauses">sort specification</param>
		/// <param name="selectFilter">filter to use</param>
		/// <param name="relations">relation collection which defines the relations to the entity so it can be used in the selectFilter, or for sorting.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>A DataTable filled with the rows returned.</returns>
		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Retrieves in the collection specified the entities related to the entities passed in, using the filter specified.</summary>
		/// <param name="containingTransaction">A transaction object to use for this action, or null.</param>
		/// <param name="collectionToFill">Collection to fill with the entities retrieved.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return. 0 is unlimited.</param>
		/// <param name="sortClauses">Specifies the sort clauses to sort the resultset of this query.</param>
		/// <param name="entityFactoryToUse">EntityFactory instance which has to be used for creating new entity objects.</param>
		/// <param name="filter">Extra filter to limit the resultset. Can be null</param>
		/// <param name="customerDemographicsInstance">An instance of CustomerDemographicsEntity which the entities have to be related to, or null.</param>
		/// <param name="customersInstance">An instance of CustomersEntity which the entities have to be related to, or null.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity customerDemographicsInstance, IEntity customersInstance, int pageNumber, int pageSize)
		{
			this.EntityFactoryToUse = entityFactoryToUse;
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.CustomerCustomerDemoEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(customerDemographicsInstance, customersInstance, filterFields);
			if(filter != null)
			{
				filterToUse.AddWithAnd(filter);
			}
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, filterToUse, null, null, null, pageNumber, pageSize);
		}

		/// <summary>Deletes all entities which are related to the entities passed in.</summary>
		/// <param name="containingTransaction">A transaction object to use for this action, or null.</param>
		/// <param name="customerDemographicsInstance">An instance of CustomerDemographicsEntity which the entities have to be related to, or null.</param>
		/// <param name="customersInstance">An instance of CustomersEntity which the entities have to be related to, or null.</param>
		/// <returns>the amount of deleted entities</returns>
		public int DeleteMulti(ITransaction containingTransaction, IEntity customerDemographicsInstance, IEntity customersInstance)
		{
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.CustomerCustomerDemoEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(customerDemographicsInstance, customersInstance, filterFields);
			return DeleteMulti(containingTransaction, filterToUse);
		}

		/// <summary>Updates all entities which are related to the entities passed in with the changed values of the entity specified.</summary>
		/// <param name="entityWithNewValues">Entity with new values.</param>
		/// <param name="containingTransaction">A transaction object to use for this action, or null.</param>
		/// <param name="customerDemographicsInstance">An instance of CustomerDemographicsEntity which the entities have to be related to, or null.</param>
		/// <param name="customersInstance">An instance of CustomersEntity which the entities have to be related to, or null.</param>
		/// <returns>the amount of updated entities</returns>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity customerDemographicsInstance, IEntity customersInstance)
		{
			IEntityFields filterFields = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.CustomerCustomerDemoEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(customerDemographicsInstance, customersInstance, filterFields);
			return UpdateMulti(entityWithNewValues, containingTransaction, filterToUse);
		}

		/// <summary>Creates a predicate expression which filters on the foreign key fields of CustomerCustomerDemoEntity with the primary key values of the entities passed in; a null entity adds no predicate.</summary>
		/// <param name="customerDemographicsInstance">An instance of CustomerDemographicsEntity which the entities have to be related to, or null.</param>
		/// <param name="customersInstance">An instance of CustomersEntity which the entities have to be related to, or null.</param>
		/// <param name="fieldsToReturn">fields of CustomerCustomerDemoEntity, used for the predicates</param>
		/// <returns>the predicate expression</returns>
		private IPredicateExpression CreateFilterUsingForeignKeys(IEntity customerDemographicsInstance, IEntity customersInstance, IEntityFields fieldsToReturn)
		{
			IPredicateExpression toReturn = new PredicateExpression();
			if(customerDemographicsInstance != null)
			{
				toReturn.Add(new FieldCompareValuePredicate(fieldsToReturn[1], ComparisonOperator.Equal, ((CustomerDemographicsEntity)customerDemographicsInstance).CustomerTypeId));
			}
			if(customersInstance != null)
			{
				toReturn.Add(new FieldCompareValuePredicate(fieldsToReturn[0], ComparisonOperator.Equal, ((CustomersEntity)customersInstance).CustomerId));
			}
			return toReturn;
		}

		#region Custom DAO code

		/// <summary>Determines the connection to use. If transaction to use is null, a new connection is created, otherwise the connection of the transaction is used.</summary>
		/// <param name="transactionToUse">transaction to use when this is usage in a transaction</param>
		/// <returns>connection to use</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}

		/// <summary>Creates a new DataAdapter object and returns it</summary>
		/// <returns>ready to use DataAdapter</returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			return DbUtils.CreateDataAdapter();
		}
		#endregion
	}
}
