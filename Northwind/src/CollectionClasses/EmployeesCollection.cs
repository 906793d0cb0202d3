using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind.DaoClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection class for storing EmployeesEntity objects.</summary>
	[Serializable]
	public class EmployeesCollection : EntityCollectionBase<EmployeesEntity>
	{
		/// <summary>CTor</summary>
		public EmployeesCollection() : base(new EmployeesEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection.</param>
		public EmployeesCollection(IList<EmployeesEntity> initialContents) : base(new EmployeesEntityFactory())
		{
			AddRange(initialContents);
		}

		/// <summary>CTor</summary>
		/// <param name="entityFactoryToUse">The factory to use to create new entities which are stored in this collection when they are fetched from a persistent storage.</param>
		public EmployeesCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		/// <summary>Deserialization constructor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		protected EmployeesCollection(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related to the entities passed in (m:1).</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance)
		{
			return GetMultiManyToOne(employeesInstance, MaxNumberOfItemsToReturn, SortClauses, null, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related to the entities passed in (m:1), using the filter specified.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance, IPredicateExpression filter)
		{
			return GetMultiManyToOne(employeesInstance, MaxNumberOfItemsToReturn, SortClauses, filter, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related to the entities passed in (m:1), using the filter, limit and sort specified.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			return GetMultiManyToOne(employeesInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related to the entities passed in (m:1), using the filter, limit, sort and page specified.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToOne(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			if(!((employeesInstance != null)))
			{
				// no related entity: a plain fetch with the filter
				return this.GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, filter, employeesInstance, pageNumber, pageSize);
		}

		/// <summary>Deletes from the persistent storage all EmployeesEntity objects related to the entities passed in.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <returns>the number of entities deleted</returns>
		public int DeleteMultiManyToOne(IEntity employeesInstance)
		{
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.DeleteMulti(this.Transaction, employeesInstance);
		}

		/// <summary>Updates in the persistent storage all EmployeesEntity objects related to the entities passed in, with the changed values of the entity specified.</summary>
		/// <param name="entityWithNewValues">Entity with the new values: its changed fields are set in every related entity.</param>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <returns>the number of entities updated</returns>
		public int UpdateMultiManyToOne(EmployeesEntity entityWithNewValues, IEntity employeesInstance)
		{
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, employeesInstance);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the CustomersEntity passed in (m:n).</summary>
		/// <param name="customersInstance">Current entity of type 'CustomersEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance)
		{
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the CustomersEntity passed in (m:n), with the limit and sort specified.</summary>
		/// <param name="customersInstance">Current entity of type 'CustomersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the CustomersEntity passed in (m:n), with the limit, sort and page specified.</summary>
		/// <param name="customersInstance">Current entity of type 'CustomersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingCustomersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, customersInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the CustomersEntity passed in (m:n), with the prefetch path specified.</summary>
		/// <param name="customersInstance">Current entity of type 'CustomersEntity'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, IPrefetchPath prefetchPathToUse)
		{
			return GetMultiManyToManyUsingCustomersCollectionViaOrders(customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the CustomersEntity passed in (m:n), with the limit, sort and prefetch path specified.</summary>
		/// <param name="customersInstance">Current entity of type 'CustomersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingCustomersCollectionViaOrders(IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingCustomersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, customersInstance, prefetchPathToUse);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the ShippersEntity passed in (m:n).</summary>
		/// <param name="shippersInstance">Current entity of type 'ShippersEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(IEntity shippersInstance)
		{
			return GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the ShippersEntity passed in (m:n), with the limit and sort specified.</summary>
		/// <param name="shippersInstance">Current entity of type 'ShippersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(IEntity shippersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the ShippersEntity passed in (m:n), with the limit, sort and page specified.</summary>
		/// <param name="shippersInstance">Current entity of type 'ShippersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToManyUsingShippersCollectionViaOrders(IEntity shippersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingShippersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, shippersInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the ShippersEntity passed in (m:n), with the prefetch path specified.</summary>
		/// <param name="shippersInstance">Current entity of type 'ShippersEntity'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(IEntity shippersInstance, IPrefetchPath prefetchPathToUse)
		{
			return GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over Orders to the ShippersEntity passed in (m:n), with the limit, sort and prefetch path specified.</summary>
		/// <param name="shippersInstance">Current entity of type 'ShippersEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(IEntity shippersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingShippersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, shippersInstance, prefetchPathToUse);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over EmployeeTerritories to the TerritoriesEntity passed in (m:n).</summary>
		/// <param name="territoriesInstance">Current entity of type 'TerritoriesEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(IEntity territoriesInstance)
		{
			return GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(territoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over EmployeeTerritories to the TerritoriesEntity passed in (m:n), with the limit and sort specified.</summary>
		/// <param name="territoriesInstance">Current entity of type 'TerritoriesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(IEntity territoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(territoriesInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over EmployeeTerritories to the TerritoriesEntity passed in (m:n), with the limit, sort and page specified.</summary>
		/// <param name="territoriesInstance">Current entity of type 'TerritoriesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(IEntity territoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingTerritoriesCollectionViaEmployeeTerritories(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, territoriesInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over EmployeeTerritories to the TerritoriesEntity passed in (m:n), with the prefetch path specified.</summary>
		/// <param name="territoriesInstance">Current entity of type 'TerritoriesEntity'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(IEntity territoriesInstance, IPrefetchPath prefetchPathToUse)
		{
			return GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(territoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}

		/// <summary>Retrieves in this collection the EmployeesEntity objects related over EmployeeTerritories to the TerritoriesEntity passed in (m:n), with the limit, sort and prefetch path specified.</summary>
		/// <param name="territoriesInstance">Current entity of type 'TerritoriesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="prefetchPathToUse">Prefetch path to use.</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingTerritoriesCollectionViaEmployeeTerritories(IEntity territoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiUsingTerritoriesCollectionViaEmployeeTerritories(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, territoriesInstance, prefetchPathToUse);
		}

		/// <summary>Retrieves all EmployeesEntity rows matching the filter into a DataTable.</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements should be returned.</param>
		/// <returns>A datatable with the rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Retrieves all EmployeesEntity rows matching the filter into a DataTable, over the relations specified.</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements should be returned.</param>
		/// <param name="relations">RelationCollection to specify additional relations to execute the query over.</param>
		/// <returns>A datatable with the rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary>Retrieves a page of the EmployeesEntity rows matching the filter into a DataTable, over the relations specified.</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements should be returned.</param>
		/// <param name="relations">RelationCollection to specify additional relations to execute the query over.</param>
		/// <param name="pageNumber">Page number to retrieve</param>
		/// <param name="pageSize">Page size of the result page</param>
		/// <returns>A datatable with the rows.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Performs a scalar query on the field specified, with the aggregate function specified.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <returns>the scalar value</returns>
		public object GetScalar(EmployeesFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Performs a scalar query on the field specified, with the expression and aggregate function specified.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <returns>the scalar value</returns>
		public object GetScalar(EmployeesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Performs a scalar query on the field specified, with the expression, aggregate function and filter specified.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <returns>the scalar value</returns>
		public object GetScalar(EmployeesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>Performs a scalar query on the field specified, with the expression, aggregate function, filter and group by specified.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <param name="groupByClause">Optional GROUP BY clause, can be null.</param>
		/// <returns>the scalar value</returns>
		public object GetScalar(EmployeesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <summary>Performs a scalar query on the field specified, with the expression, aggregate function, filter, relations and group by specified.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <param name="relations">Optional set of relations to walk, can be null.</param>
		/// <param name="groupByClause">Optional GROUP BY clause, can be null.</param>
		/// <returns>the scalar value</returns>
		public virtual object GetScalar(EmployeesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			EntityFields fields = new EntityFields(1);
			fields[0] = EntityFieldFactory.Create(fieldIndex);
			if(fields[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fields[0].ExpressionToApply = expressionToExecute;
			}
			if(fields[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fields[0].AggregateFunctionToApply = aggregateToApply;
			}
			EmployeesDAO dao = DAOFactory.CreateEmployeesDAO();
			return dao.GetScalar(fields, this.Transaction, filter, relations, groupByClause);
		}

		/// <summary>Creates a new transaction object</summary>
		/// <param name="levelOfIsolation">The level of isolation.</param>
		/// <param name="name">The name.</param>
		/// <returns>A new ITransaction implementation</returns>
		protected override ITransaction CreateTransaction(IsolationLevel levelOfIsolation, string name)
		{
			return new Transaction(levelOfIsolation, name);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			return DAOFactory.CreateEmployeesDAO();
		}
	}
}
