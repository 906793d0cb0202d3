using System.Data;
using System.Data.SqlClient;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using System.Data.Common;
using Northwind.FactoryClasses;
using Northwind.CollectionClasses;
using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.EntityClasses;

namespace Northwind.DaoClasses
{
	/// <summary>
	/// DAO class for the table OrderDetails. General DAO class for OrderDetailsEntity
	/// </summary>
	public class OrderDetailsDAO : DaoBase
	{
		/// <summary>CTor</summary>
		public OrderDetailsDAO() : 
				base(InheritanceInfoProviderSingleton.GetInstance(), new BRINENOR.EldeRia.Pro.DQE.SqlServer.DynamicQueryEngine(), InheritanceHierarchyType.None, "OrderDetailsEntity", new OrderDetailsEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="inheritanceInfoProviderToUse">The inheritanceInfoProvider instance to use as the inheritance info provider in this instance.</param>
		/// <param name="dqeToUse">The DynamicQueryEngineBase implementation to use for all database specific actions.</param>
		/// <param name="typeOfInheritance">The hierarchy type of this DAO</param>
		/// <param name="entityFactory">The entity factory to use for constructing new entity objects, which are supposed to be populated by the actual concrete DAO classes.</param>
		/// <param name="entityName">Name of the entity this DAO instance is for</param>
		internal OrderDetailsDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, 
			InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory) : 
					base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}

		/// <summary> Retrieves in the calling OrderDetailsCollection object all OrderDetailsEntity objects, using the passed in filter</summary>
		/// <param name="containingTransaction">In the event that the retrieve has to take place in a transaction, pass the Transaction object to use into this parameter, otherwise pass in null</param>
		/// <param name="collectionToFill">Collection to be filled with the entities found</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When using paging (pageSize > 0), this parameter is ignored. 0 is unlimited.</param>
		/// <param name="sortClauses">ISortExpression object to use for sorting the resultset fetched, or null if no sorting on resultset is requested.</param>
		/// <param name="filter">A predicate expression object which should be used as the filter for the entities to retrieve</param>
		/// <param name="ordersInstance">row of type OrdersEntity</param>
		/// <param name="productsInstance">row of type ProductsEntity</param>
		/// <param name="entityFactoryToUse">IEntityFactory object to be used for creating the entities to fill</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity ordersInstance, IEntity productsInstance, int pageNumber, int pageSize)
		{
			// The factory is stored on this DAO before the fetch so the base builds entities with
			// it. It stays set on this instance after the call.
			base.EntityFactoryToUse = entityFactoryToUse;

			// The field set only supplies the field objects for the predicates. Index 0 is
			// compared with OrderId and index 1 with ProductId, so the field order must match.
			IEntityFields fieldsToReturn = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrderDetailsEntity);
			IPredicateExpression filterToUse = CreateFilterUsingForeignKeys(ordersInstance, productsInstance, fieldsToReturn);
			// The extra filter is ANDed with the foreign-key predicates. When both instances are
			// null, the extra filter is the only condition.
			if(filter!=null)
			{
				filterToUse.AddWithAnd(filter);
			}
			
			// No relations are passed, so the query reads only the OrderDetails table.
			return base.PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, 
				filterToUse, null, null, null, pageNumber, pageSize);
		}


		/// <summary>Creates a resultset datatable with the entity data which is specified in the parameters</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query. When using paging (pageSize > 0), this parameter is ignored. 0 is unlimited.</param>
		/// <param name="sortClauses">The order by clauses which specify how to sort the resultset</param>
		/// <param name="selectFilter">The predicate expression used to filter the retrieved entities</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <param name="relations">The set of relations to walk to build up the query</param>
		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// Page size above 0 makes the limit be ignored. A limit of 0 means unlimited.
			return base.PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, 
				selectFilter, relations, pageNumber, pageSize);
		}


		/// <summary> Deletes all objects in the datasource which met the filter given. </summary>
		/// <param name="ordersInstance">row of type OrdersEntity</param>
		/// <param name="productsInstance">row of type ProductsEntity</param>
		/// <returns>The number of objects deleted. Returns 0 if nothing was deleted.</returns>
		/// <param name="containingTransaction">In the event that the delete action should take place in a transaction, pass in the Transaction object to use, otherwise pass in null</param>
		public int DeleteMulti(ITransaction containingTransaction, IEntity ordersInstance, IEntity productsInstance)
		{
			IEntityFields fieldsToReturn = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrderDetailsEntity);
			// Each non-null instance narrows the delete. The rows matched are those sharing the
			// given order id, product id, or both.
			IPredicateExpression filter = CreateFilterUsingForeignKeys(ordersInstance, productsInstance, fieldsToReturn);
			// The delete runs in containingTransaction when one is given.
			return base.DeleteMulti(containingTransaction, filter);
		}


		/// <summary> Updates all entities directly in the persistent storage, which correspond with the passed in filter. For this method
		/// it is required to pass in an entity as well with the new values.
		/// </summary>
		/// <param name="entityWithNewValues">Entity with the fields that have to be updated to new values. The PK fields however, are used in the WHERE clause of the update query
		/// and will not be updated itself.</param>
		/// <returns>The number of objects updated. Returns 0 if nothing was updated.</returns>
		/// <param name="containingTransaction">In the event that the update action should take place in a transaction, pass in the Transaction object to use, otherwise pass in null</param>
		/// <param name="ordersInstance">row of type OrdersEntity</param>
		/// <param name="productsInstance">row of type ProductsEntity</param>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity ordersInstance, IEntity productsInstance)
		{
			IEntityFields fieldsToReturn = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrderDetailsEntity);
			// The same foreign-key filter as the delete decides which rows take the new values.
			IPredicateExpression filter = CreateFilterUsingForeignKeys(ordersInstance, productsInstance, fieldsToReturn);
			return base.UpdateMulti(entityWithNewValues, containingTransaction, filter);
		}


		/// <summary>Determines the connection to use based on the transaction passed in and the IDao object state</summary>
		/// <param name="transactionToUse">The transaction to use.</param>
		/// <returns>the connection to use, based on the transaction and the state of the IDao object.</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			// The connection choice depends on whether a transaction is passed, and is handled by
			// the shared helper for all DAOs.
			return Northwind.HelperClasses.DbUtils.DetermineConnectionToUse(transactionToUse);
		}


		/// <summary>Creates a DbDataAdapter instance</summary>
		/// <returns>a DbDataAdapter instance </returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			// The adapter comes from the shared helper, so all DAOs get the same adapter type.
			return Northwind.HelperClasses.DbUtils.CreateDataAdapter();
		}


		/// <summary> Builds a predicate filter using the fields of the passed in entity instances objects.</summary>
		/// <param name="ordersInstance">row of type OrdersEntity</param>
		/// <param name="productsInstance">row of type ProductsEntity</param>
		/// <param name="fieldsToReturn">The field collection with the fields what are in use an actual predicate will be build which contains predicates for all fields in this collection</param>
		private IPredicateExpression CreateFilterUsingForeignKeys(IEntity ordersInstance, IEntity productsInstance, IEntityFields fieldsToReturn)
		{
			IPredicateExpression filter = new PredicateExpression();
			// A non-null ordersInstance must be an OrdersEntity, or the cast throws
			// InvalidCastException.
			if(ordersInstance!=null)
			{
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[0], ComparisonOperator.Equal, ((OrdersEntity)ordersInstance).OrderId));
			}
			// A non-null productsInstance must be a ProductsEntity, or the cast throws
			// InvalidCastException.
			if(productsInstance!=null)
			{
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[1], ComparisonOperator.Equal, ((ProductsEntity)productsInstance).ProductId));
			}

			// With both instances null this expression has no predicates at all.
			return filter;
		}

	}
}
