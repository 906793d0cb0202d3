namespace Northwind.CollectionClasses
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using Northwind;
	using Northwind.FactoryClasses;
	using Northwind.DaoClasses;
	using Northwind.RelationClasses;
	using Northwind.EntityClasses;
	using Northwind.HelperClasses;
	using BRINENOR.EldeRia.Pro.ORMSupportClasses;
	
	/// <summary>Collection (base type: EntityCollectionBase) of OrderDetailsEntity instances.</summary>
	[Serializable]
	public class OrderDetailsCollection : BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityCollectionBase<OrderDetailsEntity>
	{
		/// <summary>CTor</summary>
		public OrderDetailsCollection() : base(new OrderDetailsEntityFactory())
		{
		}

		/// <summary>Creates a new instance of this collection class using the given collection of entities as the base set of entities for this collection.</summary>
		/// <param name="initialContents">The contents.</param>
		public OrderDetailsCollection(IList<OrderDetailsEntity> initialContents) : base(new OrderDetailsEntityFactory())
		{
			// Each entity in initialContents is added in list order through the base collection,
			// so this collection holds the same entities the caller holds.
			this.AddRange(initialContents);
		}

		/// <summary>CTor</summary>
		/// <param name="entityFactoryToUse">The meta data object factory to use.</param>
		public OrderDetailsCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		/// <summary>Protected CTor for deserialization</summary>
		protected OrderDetailsCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity.</summary>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity ordersInstance, IEntity productsInstance)
		{
			// Passes no extra filter, page number 0 and page size 0, and the collection's own
			// limit and sort clauses.
			return GetMultiManyToOne(ordersInstance, productsInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, null, 0, 0);
		}
		
		/// <summary>Fills itself with all found entities which are related to the passed in entity.</summary>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity ordersInstance, IEntity productsInstance, IPredicateExpression filter)
		{
			// Page number 0 and page size 0 are passed, so only the filter, the collection's limit
			// and its sort clauses apply.
			return GetMultiManyToOne(ordersInstance, productsInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, filter, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, with a limit and an extra filter.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity ordersInstance, IEntity productsInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			// Page number 0 and page size 0 are passed, so only the given limit, sort clauses and
			// filter apply.
			return GetMultiManyToOne(ordersInstance, productsInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToOne(IEntity ordersInstance, IEntity productsInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			// At least one related entity must be non-null for the related fetch to run; when both
			// are null, the call falls back to a plain filtered fetch.
			bool validParameters = false;
			validParameters |= (ordersInstance!=null);
			validParameters |= (productsInstance!=null);
			if(!validParameters)
			{
				// The plain GetMulti passes no relations and is left to handle clearing on its
				// own.
				return this.GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}
			else
			{
				// Unless SuppressClearInGetMulti is set, the collection is emptied first; with it
				// set, the fetched order lines are appended to the current contents.
				if(!this.SuppressClearInGetMulti)
				{
					this.Clear();
				}
				OrderDetailsDAO dao = DAOFactory.CreateOrderDetailsDAO();
				// Either related instance may be null here, and the DAO receives both, along with
				// the extra filter and paging values.
				return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, filter, ordersInstance, productsInstance, pageNumber, pageSize);
			}
		}
		
		/// <summary>Deletes all entities which are related to the passed in entity.</summary>
		/// <returns>The number of entities deleted.</returns>
		public int DeleteMultiManyToOne(IEntity ordersInstance, IEntity productsInstance)
		{
			OrderDetailsDAO dao = DAOFactory.CreateOrderDetailsDAO();
			// Runs the delete directly through the DAO inside this collection's Transaction; the
			// collection's in-memory contents are not changed.
			return dao.DeleteMulti(this.Transaction, ordersInstance, productsInstance);
		}
		
		/// <summary>Updates in bulk all entities which are related to the passed in entity, using a template.</summary>
		/// <param name="entityWithNewValues">Entity which contains all new field values in the fields for which their Value/IsChanged status equals true.</param>
		/// <returns>The number of entities updated.</returns>
		public int UpdateMultiManyToOne(OrderDetailsEntity entityWithNewValues, IEntity ordersInstance, IEntity productsInstance)
		{
			OrderDetailsDAO dao = DAOFactory.CreateOrderDetailsDAO();
			// Only fields changed in entityWithNewValues are written; the collection's in-memory
			// entities are not refreshed by this update.
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, ordersInstance, productsInstance);
		}
		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Passes no relations and page number 0 with page size 0, so only the filter, limit
			// and sort shape the table.
			return OrderDetailsCollection.GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// Page number 0 and page size 0 are passed, so the table is limited only by
			// maxNumberOfItemsToReturn.
			return OrderDetailsCollection.GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}
		
		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// This method is static, so it uses no collection state and no transaction is passed
			// to the DAO.
			OrderDetailsDAO dao = DAOFactory.CreateOrderDetailsDAO();
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}
		
		/// <summary>Calculates a scalar aggregate over the entities of this type.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(OrderDetailsFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// With no expression, filter, relations or grouping, this aggregates over every order
			// line row.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(OrderDetailsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type matching the filter.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(OrderDetailsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type matching the filter, grouped by the group by clause.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="groupByClause">The group by clause to group values.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(OrderDetailsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type matching the filter, grouped by the group by clause.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		/// <param name="groupByClause">The group by clause to group values.</param>
		/// <returns>scalar value</returns>
		public virtual object GetScalar(OrderDetailsFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// Builds a one-field set because a scalar query selects exactly one value.
			EntityFields fieldsToSelect = new EntityFields(1);
			fieldsToSelect[0] = EntityFieldFactory.Create(fieldIndex);
			// An expression already defined on the field is kept unless the caller passes one;
			// passing null never removes it.
			if(fieldsToSelect[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fieldsToSelect[0].ExpressionToApply = expressionToExecute;
			}
			// An aggregate already defined on the field is kept unless the caller passes one other
			// than None; passing None leaves a preset aggregate in place.
			if(fieldsToSelect[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToSelect[0].AggregateFunctionToApply = aggregateToApply;
			}

			OrderDetailsDAO dao = DAOFactory.CreateOrderDetailsDAO();
			// The query runs inside this collection's Transaction, and the result comes back as
			// object for the caller to cast.
			return dao.GetScalar(fieldsToSelect, this.Transaction, filter, relations, groupByClause);
		}
	
		/// <summary>Gets a new IDao instance for general usage of all methods in the EntityCollectionBase</summary>
		protected override IDao CreateDAOInstance()
		{
			// Lets the base collection's general fetch, save and delete methods use the order
			// details DAO.
			return DAOFactory.CreateOrderDetailsDAO();
		}

		/// <summary>Creates a new transaction object with the given isolation level and name.</summary>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// Transactions begun through this collection use the Transaction type with the
			// requested isolation level and name.
			return new Transaction(levelOfIsolation, name);
		}
	}
}
