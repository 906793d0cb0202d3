using System;
using System.Collections.Generic;

namespace Northwind.CollectionClasses
{
	///<summary>
	/// Collection for storing entities of the type 'CustomersEntity'.<br/><br/>
	/// </summary>
	[Serializable]
	public class CustomersCollection : BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityCollectionBase<Northwind.EntityClasses.CustomersEntity>
	{
		/// <summary>Constructor</summary>
		public CustomersCollection() : base(new Northwind.FactoryClasses.CustomersEntityFactory())
		{
		}

		/// <summary>Initializes a new instance of the <see cref="CustomersCollection"/> class with the specified initial contents.</summary>
		/// <param name="initialContents">Initial contents of this collection.</param>
		public CustomersCollection(IList<Northwind.EntityClasses.CustomersEntity> initialContents) : base(new Northwind.FactoryClasses.CustomersEntityFactory())
		{
			// The base constructor has already installed the customers entity factory by the time
			// the initial entities are added, so the factory is in place before the collection
			// holds any entity.
			this.AddRange(initialContents);
		}
		/// <summary>Initializes a new instance of the <see cref="CustomersCollection"/> class with the specified entity factory to use.</summary>
		/// <param name="entityFactoryToUse">The entity factory to use.</param>
		public CustomersCollection(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}
		/// <summary>Representation constructor.</summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization context.</param>
		protected CustomersCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		#region Custom Collection Functionality
		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in customer demographics entity.</summary>
		/// <param name="customerDemographicsInstance">Customer demographics entity to use as a filter.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance) { return this.GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(customerDemographicsInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in customer demographics entity.</summary>
		/// <param name="customerDemographicsInstance">Customer demographics entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses) { return this.GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(customerDemographicsInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in customer demographics entity.</summary>
		/// <param name="customerDemographicsInstance">Customer demographics entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// The collection is cleared before the fetch starts. A fetch that returns false
			// therefore still leaves it emptied. When SuppressClearInGetMulti is set, fetched
			// customers are added after the entities already held.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			// A new DAO is created on each call, and this class keeps no DAO between fetches.
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The DAO fills this collection in place, builds the entities with EntityFactoryToUse
			// and runs in the collection's Transaction. The one- and three-argument overloads
			// reach here with pageNumber and pageSize both 0. The one-argument overload also
			// supplies the instance MaxNumberOfItemsToReturn and SortClauses.
			return dao.GetMultiUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, customerDemographicsInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in customer demographics entity.</summary>
		/// <param name="customerDemographicsInstance">Customer demographics entity to use as a filter.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse) { return this.GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(customerDemographicsInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in customer demographics entity.</summary>
		/// <param name="customerDemographicsInstance">Customer demographics entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity customerDemographicsInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The prefetch variant takes no page arguments, so a prefetch fetch cannot be paged
			// through this overload set. The limit and sort come from the caller, or from the
			// instance settings in the two-argument overload.
			return dao.GetMultiUsingCustomerDemographicsCollectionViaCustomerCustomerDemo(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, customerDemographicsInstance, prefetchPathToUse);
		}

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in employees entity.</summary>
		/// <param name="employeesInstance">Employees entity to use as a filter.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance) { return this.GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in employees entity.</summary>
		/// <param name="employeesInstance">Employees entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses) { return this.GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in employees entity.</summary>
		/// <param name="employeesInstance">Employees entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// This uses the same clear-before-fetch rule as the demographics fetch. A false result
			// still leaves the collection emptied unless SuppressClearInGetMulti is set.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The employees filter goes to the DAO together with the collection's Transaction and
			// EntityFactoryToUse. The shorter overloads pass 0 for both pageNumber and pageSize.
			return dao.GetMultiUsingEmployeesCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, employeesInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in employees entity.</summary>
		/// <param name="employeesInstance">Employees entity to use as a filter.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse) { return this.GetMultiManyToManyUsingEmployeesCollectionViaOrders(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in employees entity.</summary>
		/// <param name="employeesInstance">Employees entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity employeesInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// The collection is cleared before the prefetch fetch as well, so the old contents are
			// gone whatever the DAO returns, unless clearing is suppressed.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// No paging is passed with a prefetch path. The limit and sort are the only ways to
			// restrict the result here.
			return dao.GetMultiUsingEmployeesCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, employeesInstance, prefetchPathToUse);
		}

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in shippers entity.</summary>
		/// <param name="shippersInstance">Shippers entity to use as a filter.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance) { return this.GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in shippers entity.</summary>
		/// <param name="shippersInstance">Shippers entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses) { return this.GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in shippers entity.</summary>
		/// <param name="shippersInstance">Shippers entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public virtual bool GetMultiManyToManyUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// This is the same ordering rule as in the other fetches: the clear comes first, so a
			// failed fetch does not restore the previous customers.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The shippers filter is handed over with the collection's Transaction and
			// EntityFactoryToUse. The shorter overloads reach here with pageNumber and pageSize
			// both 0.
			return dao.GetMultiUsingShippersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, shippersInstance, pageNumber, pageSize);
		}

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in shippers entity.</summary>
		/// <param name="shippersInstance">Shippers entity to use as a filter.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse) { return this.GetMultiManyToManyUsingShippersCollectionViaOrders(shippersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse); }

		/// <summary>Retrieves in this CustomersCollection all CustomersEntity objects which are related via a relation of type 'm:n' to the passed in shippers entity.</summary>
		/// <param name="shippersInstance">Shippers entity to use as a filter.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="prefetchPathToUse">The paths to prefetch in hierarchical form.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool GetMultiManyToManyUsingShippersCollectionViaOrders(BRINENOR.EldeRia.Pro.ORMSupportClasses.IEntity shippersInstance, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPrefetchPath prefetchPathToUse)
		{
			// The collection is cleared before the prefetch fetch unless SuppressClearInGetMulti
			// is set, in which case new customers are added after the existing ones.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The prefetch path replaces paging here. The limit and sort come from the caller or
			// from the instance properties.
			return dao.GetMultiUsingShippersCollectionViaOrders(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, shippersInstance, prefetchPathToUse);
		}

		/// <summary>Option to use in static methods to be able to specify the filter, maxnumber of items to return and sortclause in the GetMulti query.</summary>
		/// <param name="selectFilter">Filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <returns>DataTable with the result</returns>
		public static System.Data.DataTable GetMultiAsDataTable(BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses) { return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0); }

		/// <summary>Option to use in static methods to be able to specify the filter, maxnumber of items to return, sortclause and relations to walk in the GetMulti query.</summary>
		/// <param name="selectFilter">Filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="relations">The additional relations to walk.</param>
		/// <returns>DataTable with the result</returns>
		public static System.Data.DataTable GetMultiAsDataTable(BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations) { return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0); }

		/// <summary>Option to use in static methods to be able to specify the filter, maxnumber of items to return, sortclause and relations to walk in the GetMulti query.</summary>
		/// <param name="selectFilter">Filter to apply</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset.</param>
		/// <param name="relations">The additional relations to walk.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>DataTable with the result</returns>
		public static System.Data.DataTable GetMultiAsDataTable(BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate selectFilter, long maxNumberOfItemsToReturn, BRINENOR.EldeRia.Pro.ORMSupportClasses.ISortExpression sortClauses, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations, int pageNumber, int pageSize)
		{
			// This method is static, so no collection instance, Transaction or EntityFactoryToUse
			// is involved, and the query runs on its own. Rows come back as a DataTable rather
			// than as entities. The shorter overloads pass null relations and 0 for both paging
			// values.
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The argument order differs from the public signature: the limit and sort come first,
			// then the filter, relations and paging values.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Gets the scalar value for the field specified by fieldIndex.</summary>
		/// <param name="fieldIndex">Index of the field to aggregate on.</param>
		/// <param name="aggregateToApply">Aggregate function to apply, e.g., Avg(), Sum() etc.</param>
		/// <returns>scalar object value</returns>
		public object GetScalar(CustomersFieldIndex fieldIndex, BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction aggregateToApply) { return GetScalar(fieldIndex, null, aggregateToApply, null, null, null); }

		/// <summary>Gets the scalar value for the field specified by fieldIndex.</summary>
		/// <param name="fieldIndex">Index of the field to aggregate on.</param>
		/// <param name="expressionToExecute">The expression to apply on the specified aggregate function.</param>
		/// <param name="aggregateToApply">Aggregate function to apply, e.g., Avg(), Sum() etc.</param>
		/// <returns>scalar object value</returns>
		public object GetScalar(CustomersFieldIndex fieldIndex, BRINENOR.EldeRia.Pro.ORMSupportClasses.IExpression expressionToExecute, BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction aggregateToApply) { return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null); }

		/// <summary>Gets the scalar value for the field specified by fieldIndex.</summary>
		/// <param name="fieldIndex">Index of the field to aggregate on.</param>
		/// <param name="expressionToExecute">The expression to apply on the specified aggregate function.</param>
		/// <param name="aggregateToApply">Aggregate function to apply, e.g., Avg(), Sum() etc.</param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		/// <returns>scalar object value</returns>
		public object GetScalar(CustomersFieldIndex fieldIndex, BRINENOR.EldeRia.Pro.ORMSupportClasses.IExpression expressionToExecute, BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction aggregateToApply, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate filter) { return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null); }

		/// <summary>Gets the scalar value for the field specified by fieldIndex.</summary>
		/// <param name="fieldIndex">Index of the field to aggregate on.</param>
		/// <param name="expressionToExecute">The expression to apply on the specified aggregate function.</param>
		/// <param name="aggregateToApply">Aggregate function to apply, e.g., Avg(), Sum() etc.</param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		/// <param name="groupByClause">A GroupByCollection object which is used to create a GROUP BY clause in the query</param>
		/// <returns>scalar object value</returns>
		public object GetScalar(CustomersFieldIndex fieldIndex, BRINENOR.EldeRia.Pro.ORMSupportClasses.IExpression expressionToExecute, BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction aggregateToApply, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate filter, BRINENOR.EldeRia.Pro.ORMSupportClasses.IGroupByCollection groupByClause) { return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause); }

		/// <summary>Gets the scalar value for the field specified by fieldIndex.</summary>
		/// <param name="fieldIndex">Index of the field to aggregate on.</param>
		/// <param name="expressionToExecute">The expression to apply on the specified aggregate function.</param>
		/// <param name="aggregateToApply">Aggregate function to apply, e.g., Avg(), Sum() etc.</param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		/// <param name="relations">Extra relations to walk for the aggregate query, useful if you have filters which need extra joins.</param>
		/// <param name="groupByClause">A GroupByCollection object which is used to create a GROUP BY clause in the query</param>
		/// <returns>scalar object value</returns>
		public virtual object GetScalar(CustomersFieldIndex fieldIndex, BRINENOR.EldeRia.Pro.ORMSupportClasses.IExpression expressionToExecute, BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction aggregateToApply, BRINENOR.EldeRia.Pro.ORMSupportClasses.IPredicate filter, BRINENOR.EldeRia.Pro.ORMSupportClasses.IRelationCollection relations, BRINENOR.EldeRia.Pro.ORMSupportClasses.IGroupByCollection groupByClause)
		{
			// A field set with exactly one slot, so the scalar query selects only the chosen field
			// and yields a single value.
			BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityFields entityFields = new BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityFields(1);
			entityFields[0] = Northwind.FactoryClasses.EntityFieldFactory.Create(fieldIndex);
			// The field built by the factory may already carry an expression. A non-null
			// expressionToExecute always replaces it. A null one replaces it only when the field
			// has none, so a preset expression survives the shorter overloads, which pass null
			// here.
			if(entityFields[0].ExpressionToApply == null || expressionToExecute != null)
			{
				entityFields[0].ExpressionToApply = expressionToExecute;
			}
			// The aggregate follows the same rule. Passing AggregateFunction.None keeps any
			// aggregate preset on the field, and any other value wins. For example, with a field
			// preset to Sum, passing None runs Sum and passing Count runs Count. When both are
			// None, no aggregate is applied and the query reads the plain field value.
			if(entityFields[0].AggregateFunctionToApply == BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction.None || aggregateToApply != BRINENOR.EldeRia.Pro.ORMSupportClasses.AggregateFunction.None)
			{
				entityFields[0].AggregateFunctionToApply = aggregateToApply;
			}
			Northwind.DaoClasses.CustomersDAO dao = Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
			// The query runs inside this collection's Transaction when one is set. The filter,
			// relations and groupByClause arrive as null from every shorter overload, which leaves
			// the query unfiltered, without extra joins and ungrouped.
			return dao.GetScalar(entityFields, this.Transaction, filter, relations, groupByClause);
		}
		#endregion
		
		#region Custom DAO Code
 		/// <summary>Creates a new DAO instance so code which is in the base class can still use the proper DAO object for the actual type the collection is used with.</summary>
		/// <returns>A new DAO instance of the type needed for the collection class an instance was created for.</returns>
		protected override BRINENOR.EldeRia.Pro.ORMSupportClasses.IDao CreateDAOInstance()
		{
			// Inherited base-class code calls this whenever it needs a DAO. Returning the
			// customers DAO keeps the shared fetch and persistence logic working on the customer
			// entity type instead of a general one.
			return Northwind.FactoryClasses.DAOFactory.CreateCustomersDAO();
		}

		/// <summary>Creates a new Transaction object</summary>
		/// <param name="levelOfIsolation">A member of the IsolationLevel enumeration that specifies the level of isolation for the transaction.</param>
		/// <param name="name">A value that specifies the name for the transaction.</param>
		/// <returns>a new ITransaction implementing object</returns>
		protected override BRINENOR.EldeRia.Pro.ORMSupportClasses.ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// The base class calls this when it starts a transaction for the collection. The
			// isolation level and name are passed through unchanged to the transaction type used
			// by this program.
			return new Northwind.HelperClasses.Transaction(levelOfIsolation, name);
		}
		#endregion
		
	}
}
