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
	/// <summary>DAO class for the Orders table</summary>
	[Serializable]
	public class OrdersDAO : BRINENOR.EldeRia.Pro.ORMSupportClasses.DaoBase
	{
		/// <summary>CTor</summary>
		public OrdersDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new DynamicQueryEngine(), InheritanceHierarchyType.None, "OrdersEntity", new OrdersEntityFactory())
		{
		}
	
		/// <summary>CTor</summary>
		internal OrdersDAO(IInheritanceInfoProvider inheritanceInfoProviderToUse, DynamicQueryEngineBase dqeToUse, InheritanceHierarchyType typeOfInheritance, string entityName, IEntityFactory entityFactory)
			: base(inheritanceInfoProviderToUse, dqeToUse, typeOfInheritance, entityName, entityFactory)
		{
		}

		/// <summary>Retrieves in a parameterless way a set of OrdersEntity objects using the passed in filter. This method won't check if the filter is constructed in the right way: this is already done in the method that calls this method. 
		/// </summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		public bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IPredicateExpression filter, IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance, int pageNumber, int pageSize)
		{
			// This sets the factory on the shared base before the fetch, so the fill builds
			// entities with the caller's factory.
			base.EntityFactoryToUse = entityFactoryToUse;
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			// Each non-null instance among customer, employee and shipper adds one key condition.
			// These conditions are combined by the predicate expression, so passing two instances
			// narrows the result to orders matching both.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(customersInstance, employeesInstance, shippersInstance, fieldsObject);

			// append extra filter if specified
			if(filter!=null)
			{
				// The extra filter is ANDed after the FK conditions and does not replace them.
				selectFilter.AddWithAnd(filter);
			}

			// No relations are passed, so the filter may only reference columns of the Orders
			// table.
			return PerformGetMultiAction(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, selectFilter, null, null, null, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a dynamic way a set of OrdersEntity objects using the passed in filter, relations and fields to retrieve. This method won't check if the filter, relations and fields to retrieve are constructed in the right way: this is already done in the method that calls this method.</summary>
		/// <remarks>It returns the found set as a DataTable object.</remarks>
		public virtual DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a parameterless way a set of ProductsCollection objects, related to OrdersEntity over the relation(s) specified, using the passed in filter. This method will use the passed in Entity to find the collection(s) to fill.</summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		/// <param name="containingTransaction">A transaction object which contains the connection to execute the query on. If needed the method will rollback the transaction.</param>
		/// <param name="collectionToFill">Collection object to fill with the queried data</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the retrieval will return. If set to 0, no limitations are specified.</param>
		/// <param name="sortClauses">The sort clauses which will sort the resultset. If left empty no sorting is applied.</param>
		/// <param name="entityFactoryToUse">The factory to use when instantiating a new Entity</param>
		/// <param name="productsInstance">Related Entity ProductsEntity to use as a filter</param>
		/// <param name="pageNumber">The page number to fetch</param>
		/// <param name="pageSize">The page size to fetch</param>
		public bool GetMultiUsingProductsCollectionViaOrderDetails(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity productsInstance, int pageNumber, int pageSize)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			RelationCollection relations = new RelationCollection();
			// The link table gets the alias "OrderDetails_" so the Products join starts from that
			// same aliased instance.
			relations.Add(OrdersEntity.Relations.OrderDetailsEntityUsingOrderId, "OrderDetails_");
			// The start alias matches the one set on the previous relation and the end alias is
			// left empty. This yields Orders to OrderDetails to Products with one link-table
			// instance.
			relations.Add(OrderDetailsEntity.Relations.ProductsEntityUsingProductId, "OrderDetails_", string.Empty, JoinHint.None);
			IPredicateExpression selectFilter = new PredicateExpression();
			// No value is passed, so the current value of the first field of productsInstance is
			// used and must be set. A null productsInstance throws here.
			selectFilter.Add(new FieldCompareValuePredicate(productsInstance.Fields[0], ComparisonOperator.Equal));

			// The filter references a Products field and depends on the joins above to make that
			// table part of the query.
			return GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Retrieves in a parameterless way a set of ProductsCollection objects, related to OrdersEntity over the relation(s) specified, using the passed in filter and sort expression. This method will use the passed in Entity to find the collection(s) to fill.</summary>
		/// <remarks>Used for fallthrough to this overload from methodXX calls on the entity. This method will use the passed in Entity to find the collection(s) to fill.</remarks>
		/// <param name="containingTransaction">A transaction object which contains the connection to execute the query on. If needed the method will rollback the transaction.</param>
		/// <param name="collectionToFill">Collection object to fill with the queried data</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items the retrieval will return. If set to 0, no limitations are specified.</param>
		/// <param name="sortClauses">The sort clauses which will sort the resultset. If left empty no sorting is applied.</param>
		/// <param name="entityFactoryToUse">The factory to use when instantiating a new Entity</param>
		/// <param name="productsInstance">Related Entity ProductsEntity to use as a filter</param>
		/// <param name="prefetchPathToUse">This prefetch path is the definition of which related Entities will be retrieved in the same query when this entity doesn't have a collection of related entities as requested.</param>
		public bool GetMultiUsingProductsCollectionViaOrderDetails(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IEntityFactory entityFactoryToUse, IEntity productsInstance, IPrefetchPath prefetchPathToUse)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			RelationCollection relations = new RelationCollection();
			relations.Add(OrdersEntity.Relations.OrderDetailsEntityUsingOrderId, "OrderDetails_");
			// The start alias matches the one set on the previous relation, so the Products join
			// chains from the aliased link table.
			relations.Add(OrderDetailsEntity.Relations.ProductsEntityUsingProductId, "OrderDetails_", string.Empty, JoinHint.None);
			IPredicateExpression selectFilter = new PredicateExpression();
			// The compared value is the current value of the first field of productsInstance, and
			// a null instance throws here.
			selectFilter.Add(new FieldCompareValuePredicate(productsInstance.Fields[0], ComparisonOperator.Equal));

			// This overload takes a prefetch path instead of paging, so the whole matching set is
			// fetched.
			return GetMulti(containingTransaction, collectionToFill, maxNumberOfItemsToReturn, sortClauses, entityFactoryToUse, selectFilter, relations, prefetchPathToUse);
		}

		/// <summary>Removes the set of objects which have the same FK to the passed in entity from the persistent storage, using the passed in filter. </summary>
		/// <remarks>It uses a direct db call to remove. The entity is not read into memory first.</remarks>
		/// <param name="containingTransaction">the transaction to use for this action</param>
		/// <param name="customersInstance">a referenced Entity instance which is the target of the relation.</param>
		/// <param name="employeesInstance">a referenced Entity instance which is the target of the relation.</param>
		/// <param name="shippersInstance">a referenced Entity instance which is the target of the relation.</param>
		public int DeleteMulti(ITransaction containingTransaction, IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			// Orders are removed directly in the database without being loaded. Each null instance
			// drops its key condition from the filter.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(customersInstance, employeesInstance, shippersInstance, fieldsObject);

			return DeleteMulti(containingTransaction, selectFilter);
		}

		/// <summary>Updates in bulk all entityproperties specified in the passed in updateValues entity using the passed in filter. Each entity of type OrdersEntity which is targeted by the filter will be updated.</summary>
		/// <remarks>It uses a direct db call to perform the update. All entities which are targeted by the filter, are not read into memory as part of this action.</remarks>
		/// <param name="entityWithNewValues">must be an instance of OrdersEntity and should have only the new values set for those fields which have to be updated. Use the SetNewFieldValue method for this.</param>
		/// <param name="containingTransaction">the transaction to use for this action</param>
		/// <param name="customersInstance">a referenced Entity instance which is the target of the relation.</param>
		/// <param name="employeesInstance">a referenced Entity instance which is the target of the relation.</param>
		/// <param name="shippersInstance">a referenced Entity instance which is the target of the relation.</param>
		public int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance)
		{
			IEntityFields fieldsObject = EntityFieldsFactory.CreateEntityFieldsObject(EntityType.OrdersEntity);
			// Only the key conditions of the non-null instances limit which orders get the new
			// values.
			IPredicateExpression selectFilter = CreateFilterUsingForeignKeys(customersInstance, employeesInstance, shippersInstance, fieldsObject);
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

		/// <summary>Creates an IPredicateExpression instance which represents the filter to be used for retrieval/deletion/update actions on OrdersDAO using the fields of this Entity which represent the foreign keys to the passed in related entities.</summary>
		/// <param name="customersInstance">Instance of entity which represents the target of the relation</param>
		/// <param name="employeesInstance">Instance of entity which represents the target of the relation</param>
		/// <param name="shippersInstance">Instance of entity which represents the target of the relation</param>
		/// <param name="fieldsToReturn">resultset container</param>
		private IPredicateExpression CreateFilterUsingForeignKeys(IEntity customersInstance, IEntity employeesInstance, IEntity shippersInstance, IEntityFields fieldsToReturn)
		{
			// Each non-null related instance adds one equality predicate to this expression, and
			// null instances add nothing.
			IPredicateExpression filter = new PredicateExpression();

			if(customersInstance!=null)
			{
				// Index 1 is the Orders field compared with CustomerId, and the cast throws unless
				// customersInstance is a CustomersEntity.
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[1], ComparisonOperator.Equal, ((CustomersEntity)customersInstance).CustomerId));
			}

			if(employeesInstance!=null)
			{
				// Index 2 is the Orders field compared with EmployeeId, and the cast throws unless
				// employeesInstance is an EmployeesEntity.
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[2], ComparisonOperator.Equal, ((EmployeesEntity)employeesInstance).EmployeeId));
			}

			if(shippersInstance!=null)
			{
				// Index 6 is the Orders field compared with ShipperId, the ShipVia side of the
				// Shippers relation. The cast throws unless shippersInstance is a ShippersEntity.
				filter.Add(new FieldCompareValuePredicate(fieldsToReturn[6], ComparisonOperator.Equal, ((ShippersEntity)shippersInstance).ShipperId));
			}

			return filter;
		}

		#endregion
	}
}
