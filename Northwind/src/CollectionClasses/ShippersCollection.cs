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
	
	/// <summary>Collection (base type: EntityCollectionBase) of ShippersEntity instances.</summary>
	[Serializable]
	public class ShippersCollection : BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityCollectionBase<ShippersEntity>
	{
		/// <summary>CTor</summary>
		public ShippersCollection() : base(new ShippersEntityFactory())
		{
		}

		/// <summary>Creates a new instance of this collection class using the given collection of entities as the base set of entities for this collection.</summary>
		/// <param name="initialContents">The contents.</param>
		public ShippersCollection(IList<ShippersEntity> initialContents) : base(new ShippersEntityFactory())
		{
			// Each entity in initialContents is added in list order through the base collection,
			// so this collection holds the same entities the caller holds, not new ones fetched
			// from the database.
			this.AddRange(initialContents);
		}

		/// <summary>CTor</summary>
		/// <param name="entityFactoryToUse">The meta data object factory to use.</param>
		public ShippersCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		/// <summary>Protected CTor for deserialization</summary>
		protected ShippersCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation.</summary>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance)
		{
			// Passes page number 0 and page size 0 together with the collection's own
			// MaxNumberOfItemsToReturn and SortClauses, so this fetch goes through the paging
			// overload with no page chosen.
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation, with a limit.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Page number and page size are both 0 here, so only maxNumberOfItemsToReturn and
			// sortClauses shape the result of this fetch.
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation, with a limit.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// Unless SuppressClearInGetMulti is set, the collection is emptied first so the
			// fetched rows replace its contents; with it set, new rows are appended to whatever
			// the collection already holds.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			// A new DAO is created on every call, and the collection's own Transaction is handed
			// to it, so the fetch joins any transaction this collection takes part in.
			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			// The customer instance is the related entity whose shippers are loaded through the
			// orders relation; the return value is passed straight back from the DAO fetch.
			return dao.GetMultiUsingCustomersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, customersInstance, pageNumber, pageSize);
		}

		/// <summary>Fills itself with all entities, related to the passed in entity, using a m:n relation, by using a prefetch path.</summary>
		/// <param name="prefetchPathToUse">The prefetch path to use for this fetch</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, IPrefetchPath prefetchPathToUse)
		{
			// Uses the collection's own MaxNumberOfItemsToReturn and SortClauses; this path has no
			// paging parameters at all.
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Fills itself with all entities, related to the passed in entity, using a m:n relation, with a limit. It uses a prefetch path.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this fetch</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			// Same clear rule as the paging overload: the collection is emptied before the fetch
			// unless SuppressClearInGetMulti is set.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			// The prefetch path is passed to the DAO so related entities can be loaded with the
			// shippers in the same fetch.
			return dao.GetMultiUsingCustomersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, customersInstance, prefetchPathToUse);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation.</summary>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(IEntity employeesInstance)
		{
			// Passes page number 0 and page size 0 together with the collection's own limit and
			// sort clauses, the same as the customers overload.
			return GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation, with a limit.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Page number and page size are both 0 here, so only the given limit and sort clauses
			// apply.
			return GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Fills itself with all found entities which are related to the passed in entity, using a m:n relation, with a limit.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// Unless SuppressClearInGetMulti is set, the collection is emptied first; with it set,
			// the fetched shippers are appended to the current contents.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			// The employee instance is the related entity whose shippers are loaded through the
			// orders relation, within this collection's Transaction.
			return dao.GetMultiUsingEmployeesCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, employeesInstance, pageNumber, pageSize);
		}

		/// <summary>Fills itself with all entities, related to the passed in entity, using a m:n relation, by using a prefetch path.</summary>
		/// <param name="prefetchPathToUse">The prefetch path to use for this fetch</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(IEntity employeesInstance, IPrefetchPath prefetchPathToUse)
		{
			// Uses the collection's own limit and sort clauses, with no paging.
			return GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Fills itself with all entities, related to the passed in entity, using a m:n relation, with a limit. It uses a prefetch path.</summary>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <param name="prefetchPathToUse">The prefetch path to use for this fetch</param>
		/// <returns>true if Fill() succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			// The same clear rule applies before the prefetch fetch runs.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			// The prefetch path lets related entities load alongside the shippers fetched for this
			// employee.
			return dao.GetMultiUsingEmployeesCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, employeesInstance, prefetchPathToUse);
		}
		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Passes no relations and page number 0 with page size 0, so only the filter, limit
			// and sort shape the table.
			return ShippersCollection.GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// Page number 0 and page size 0 are passed, so the table is limited only by
			// maxNumberOfItemsToReturn.
			return ShippersCollection.GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}
		
		/// <summary>Creates a new DataTable instance and loads it with the entities matching the filter.</summary>
		/// <returns>Filled datatable</returns>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// This method is static, so it uses no collection state and no transaction is passed
			// to the DAO.
			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}
		
		/// <summary>Calculates a scalar aggregate over the entities of this type.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(ShippersFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// With no expression, filter, relations or grouping, this aggregates over every
			// shipper row.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(ShippersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Calculates a scalar aggregate over the entities of this type matching the filter.</summary>
		/// <param name="fieldIndex">The field index.</param>
		/// <param name="expressionToExecute">The expression to execute.</param>
		/// <param name="aggregateToApply">The aggregate to apply.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>scalar value</returns>
		public object GetScalar(ShippersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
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
		public object GetScalar(ShippersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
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
		public virtual object GetScalar(ShippersFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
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
			// than None. For example, a field preset to Sum with None passed stays Sum, while
			// Count passed overrides it.
			if(fieldsToSelect[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToSelect[0].AggregateFunctionToApply = aggregateToApply;
			}

			ShippersDAO dao = DAOFactory.CreateShippersDAO();
			// The query runs inside this collection's Transaction; the result is returned as
			// object, so callers must cast it.
			return dao.GetScalar(fieldsToSelect, this.Transaction, filter, relations, groupByClause);
		}
	
		/// <summary>Gets a new IDao instance for general usage of all methods in the EntityCollectionBase</summary>
		protected override IDao CreateDAOInstance()
		{
			// Lets the base collection's general fetch, save and delete methods use the shippers
			// DAO.
			return DAOFactory.CreateShippersDAO();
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
