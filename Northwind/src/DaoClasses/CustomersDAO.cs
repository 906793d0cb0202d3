using System;
using System.Data;
using System.Data.Common;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind.HelperClasses;
using Northwind.FactoryClasses;
using Northwind.RelationClasses;

using Northwind.EntityClasses;


namespace Northwind.DaoClasses
{
	/// <summary>DAO class for the 'Customers' table. Will hold all code which interacts with the underlying persistent storage media.</summary>
	public class CustomersDAO : DaoBase
	{
		#region Class Constructor
		
		/// <summary>CTor</summary>
		public CustomersDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), InheritanceHierarchyType.None, "CustomersEntity", new CustomersEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <remarks>Used for internal purposes only</remarks>
		internal CustomersDAO(BRINENOR.EldeRia.Pro.ORMSupportClasses.IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.InheritanceHierarchyType typeOfInheritance, string entityName, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactory) : base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}
		#endregion

		/// <summary> Gets a DataTable with entities of the type CustomersEntity, using the filter and parameters specified</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="selectFilter">Predicate to use as filter for the query</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>A DataTable with entities of the requested type, retrieved with the passed in parameters</returns>
 		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations, int pageNumber, int pageSize)
		{
			// All arguments are passed through unchanged. Filtering, sorting, the row limit and
			// paging are applied by the base class, and relations lets selectFilter refer to
			// fields of joined entities.
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}
		

		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in CustomerDemographicsEntity object</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="customerDemographicsInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, int pageNumber, int pageSize)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.CustomerCustomerDemoEntityUsingCustomerId, "CustomerCustomerDemo_");
			// The start alias here must equal the end alias given on the line above, so this join
			// continues from the same aliased CustomerCustomerDemo row. The end alias is
			// string.Empty, which leaves CustomerDemographics unaliased; that matters because the
			// filter below uses a field taken straight from the passed-in entity, and that field
			// carries no alias.
			__relationsToWalk.Add(CustomerCustomerDemoEntity.Relations.CustomerDemographicsEntityUsingCustomerTypeId, "CustomerCustomerDemo_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The predicate gets a field but no explicit value, so it compares against that
			// field's current value in customerDemographicsInstance. The instance must already
			// hold the CustomerTypeId of the group wanted. The filter reaches the far end of the
			// n:m join, so only customers with at least one CustomerCustomerDemo row for that type
			// match.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(customerDemographicsInstance.Fields[(int)CustomerDemographicsFieldIndex.CustomerTypeId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to CustomerDemographicsEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, pageNumber, pageSize);
		}


		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in CustomerDemographicsEntity object. Uses the prefetch path passed in.</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="customerDemographicsInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="prefetchPathToUse">Prefetch path to use to retrieve the graph of entities to fill</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.CustomerCustomerDemoEntityUsingCustomerId, "CustomerCustomerDemo_");
			// This has the same alias rules as the paged overload. "CustomerCustomerDemo_" must
			// match the end alias of the previous join, and the empty end alias keeps
			// CustomerDemographics unaliased for the filter field.
			__relationsToWalk.Add(CustomerCustomerDemoEntity.Relations.CustomerDemographicsEntityUsingCustomerTypeId, "CustomerCustomerDemo_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The value is read from customerDemographicsInstance's CustomerTypeId. Here the
			// result set is also shaped by prefetchPathToUse rather than by paging.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(customerDemographicsInstance.Fields[(int)CustomerDemographicsFieldIndex.CustomerTypeId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to CustomerDemographicsEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, prefetchPathToUse);
		}


		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in EmployeesEntity object</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="employeesInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, int pageNumber, int pageSize)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.OrdersEntityUsingCustomerId, "Orders_");
			// This uses the same alias chain as the demographics query. "Orders_" ends the first
			// join and starts this one, and the Employees side stays unaliased so the EmployeeId
			// field of employeesInstance can filter it directly. Renaming one alias without the
			// other would break the join chain.
			__relationsToWalk.Add(OrdersEntity.Relations.EmployeesEntityUsingEmployeeId, "Orders_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The EmployeeId value is read from employeesInstance when the query is built.
			// Customers are reached only through Orders, so a customer with no orders for this
			// employee is never returned.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(employeesInstance.Fields[(int)EmployeesFieldIndex.EmployeeId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to EmployeesEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, pageNumber, pageSize);
		}


		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in EmployeesEntity object. Uses the prefetch path passed in.</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="employeesInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="prefetchPathToUse">Prefetch path to use to retrieve the graph of entities to fill</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.OrdersEntityUsingCustomerId, "Orders_");
			// The join chain is the same as in the paged employees overload. The aliases on both
			// Add calls must stay in step.
			__relationsToWalk.Add(OrdersEntity.Relations.EmployeesEntityUsingEmployeeId, "Orders_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The filter uses the current EmployeeId of employeesInstance. Related entities are
			// then loaded according to prefetchPathToUse.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(employeesInstance.Fields[(int)EmployeesFieldIndex.EmployeeId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to EmployeesEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, prefetchPathToUse);
		}


		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in ShippersEntity object</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="shippersInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, int pageNumber, int pageSize)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.OrdersEntityUsingCustomerId, "Orders_");
			// Shippers is joined through Orders.ShipVia, not through a ShipperId column on Orders.
			// "Orders_" links this join to the one above, and the empty end alias keeps Shippers
			// unaliased to match the field used in the filter.
			__relationsToWalk.Add(OrdersEntity.Relations.ShippersEntityUsingShipVia, "Orders_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The ShipperId compared here is the one the shippersInstance holds at call time. It
			// is matched against Orders.ShipVia through the join, so only customers who have
			// orders shipped by that shipper qualify.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(shippersInstance.Fields[(int)ShippersFieldIndex.ShipperId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to ShippersEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, pageNumber, pageSize);
		}


		/// <summary> Retrieves in the calling CustomersCollection object all CustomersEntity objects which are related via a relation of type 'n:m' with the passed in ShippersEntity object. Uses the prefetch path passed in.</summary>
		/// <param name="containingTransaction">An ITransaction object which is used as the container for the execution</param>
		/// <param name="collectionToFill">Collection to fill with the entity objects retrieved</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting, ready to use in a SQL statement.</param>
		/// <param name="entityFactoryToUse">The IEntityFactory implementation to use when creating new entity objects which will be added to the collection to fill</param>
		/// <param name="shippersInstance">Instance of an existing server entity linked to the entities to retrieve</param>
		/// <param name="prefetchPathToUse">Prefetch path to use to retrieve the graph of entities to fill</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction containingTransaction, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse, BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// create the parameter for the selection filter, if needed. Will be Null otherwise.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFields __fieldsToSelect = EntityFieldsFactory.CreateEntityFieldsObject(Northwind.EntityType.CustomersEntity);
			// A fresh relation collection is built on each call, so joins added here do not carry
			// over between calls.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection __relationsToWalk = new BRINENOR.EldeRia.Pro.ORMSupportClasses.RelationCollection();

			// Add relation objects to walk to construct the total query
			__relationsToWalk.Add(CustomersEntity.Relations.OrdersEntityUsingCustomerId, "Orders_");
			// The join chain is the same as in the paged shippers overload, through Orders.ShipVia
			// with matching "Orders_" aliases.
			__relationsToWalk.Add(OrdersEntity.Relations.ShippersEntityUsingShipVia, "Orders_", string.Empty, BRINENOR.EldeRia.Pro.ORMSupportClasses.JoinHint.None);

			// add parameters to the parameter array and prepare the expression which will route the parameters to the right query element
			BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicateExpression __selectFilter = new BRINENOR.EldeRia.Pro.ORMSupportClasses.PredicateExpression();
			// The filter uses the current ShipperId of shippersInstance. This overload takes a
			// prefetch path instead of a page number and page size.
			__selectFilter.Add(new BRINENOR.EldeRia.Pro.ORMSupportClasses.FieldCompareValuePredicate(shippersInstance.Fields[(int)ShippersFieldIndex.ShipperId], BRINENOR.EldeRia.Pro.ORMSupportClasses.ComparisonOperator.Equal));
			// anchored to ShippersEntity

			return this.GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, __selectFilter, __relationsToWalk, prefetchPathToUse);
		}




		/// <summary> Determines which connection to use. Either a global connection object is returned or the connection which is present in the containing transaction object is returned.</summary>
		/// <param name="transactionToUse">Transaction object containing the connection to use</param>
		/// <returns>IDbConnection instance</returns>
		protected override IDbConnection DetermineConnectionToUse(BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction transactionToUse)
		{
			// The choice between the transaction's connection and a new one is left to DbUtils. A
			// fetch inside a transaction therefore runs on that transaction's connection.
			return Northwind.HelperClasses.DbUtils.DetermineConnectionToUse(transactionToUse);
		}

		/// <summary> Creates a new DbDataAdapter instance and returns it.</summary>
		/// <returns>New DbDataAdapter instance</returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			// The adapter comes from DbUtils, so it matches the provider used for connections in
			// this project.
			return Northwind.HelperClasses.DbUtils.CreateDataAdapter();
		}
	}
}
