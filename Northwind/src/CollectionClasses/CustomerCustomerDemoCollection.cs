using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Northwind.FactoryClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind.HelperClasses;
using Northwind.RelationClasses;
using Northwind.EntityClasses;
using Northwind.DaoClasses;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection which is meant to hold instances of type 'CustomerCustomerDemoEntity'.<br/><br/></summary>
	[Serializable]
	public class CustomerCustomerDemoCollection : BRINENOR.EldeRia.Pro.ORMSupportClasses.EntityCollectionBase<CustomerCustomerDemoEntity>
	{
		/// <summary>CTor</summary>
		public CustomerCustomerDemoCollection() : base(new CustomerCustomerDemoEntityFactory())
		{
		}

		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection.</param>
		public CustomerCustomerDemoCollection(IList<CustomerCustomerDemoEntity> initialContents) : base (new CustomerCustomerDemoEntityFactory())
		{
			// The entities are added after the base has been set up with a new default factory.
			// That factory is used only for entities the collection creates itself.
			this.AddRange(initialContents);
		}

		/// <summary>CTor. Using this constructor will make the collection use a more light-weight instantiation process, however with less initial features. Entities added to this collection using AddNew() or by adding PK-only existing entities or by calling GetMulti with an empty entity.</summary>
		/// <param name="entityFactoryToUse">The factory to use to create new entity objects.</param>
		/// <remarks>This constructor requires an already instantiated EntityFactory object. This constructor is equal in behavior like the other ones, except that sorting is disabled by default and AddNew() / Add using PK values / GetMulti with empty entity instances will delay the creation of the entity object within the collection till it's really needed. This greatly reduces the overhead of creation of a collection.</remarks>
		public CustomerCustomerDemoCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}


		/// <summary>Protected constructor for deserialization.</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected CustomerCustomerDemoCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}




		/// <summary>Retrieves a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <returns>True if succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity customerDemographicsInstance, IEntity customersInstance)
		{
			// The defaults come from the collection's own MaxNumberOfItemsToReturn and
			// SortClauses. No extra filter is used, and the chain ends with page 0, size 0, which
			// means no paging.
			return this.GetMultiManyToOne(customerDemographicsInstance, customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, null);
		}

		/// <summary>Retrieves a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		/// <returns>True if succeeded, false otherwise</returns>
		public bool GetMultiManyToOne(IEntity customerDemographicsInstance, IEntity customersInstance, IPredicateExpression filter)
		{
			// The same defaults apply as in the overload without a filter. Only the extra filter
			// is passed through, and there is no paging.
			return this.GetMultiManyToOne(customerDemographicsInstance, customersInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, filter, 0, 0);
		}

		/// <summary>Retrieves a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <returns>True if succeeded, false otherwise</returns>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset on retrieval, if any.</param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		public bool GetMultiManyToOne(IEntity customerDemographicsInstance, IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			// Page number and page size are both 0, so the whole limited result is fetched as one
			// set.
			return this.GetMultiManyToOne(customerDemographicsInstance, customersInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary>Retrieves a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <returns>True if succeeded, false otherwise</returns>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset on retrieval, if any.</param>
		/// <param name="filter">Extra filter to limit the resultset</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		public virtual bool GetMultiManyToOne(IEntity customerDemographicsInstance, IEntity customersInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			// isFiltered becomes true when at least one related instance is non-null. Once it is
			// true, the "isFiltered ||" test keeps it true, so the order of these two checks does
			// not change the result.
			bool isFiltered = false;
			if(isFiltered || customerDemographicsInstance!=null) {isFiltered = true;}
			if(isFiltered || customersInstance!=null) {isFiltered = true;}
			
			// With both instances null there is no foreign-key row to match. The fetch then goes
			// through the base class with only the extra filter, no relations, and the given
			// paging.
			if(!isFiltered)
			{
				return base.GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}

			// Unless SuppressClearInGetMulti is set, the current contents are dropped before the
			// fetch. With it set, entities already in the collection stay, and the fetched ones
			// are added to them.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}
			
			CustomerCustomerDemoDAO dao = DAOFactory.CreateCustomerCustomerDemoDAO();
			// This collection is both the target and the source of the transaction and entity
			// factory. The fetch therefore joins any transaction the collection takes part in, and
			// entities are created with the factory chosen at construction.
			return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, this.EntityFactoryToUse, filter, customerDemographicsInstance, customersInstance, pageNumber, pageSize);
		}

		/// <summary>Deletes a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <returns>amount of affected entities.</returns>
		public int DeleteMultiManyToOne(IEntity customerDemographicsInstance, IEntity customersInstance)
		{
			CustomerCustomerDemoDAO dao = DAOFactory.CreateCustomerCustomerDemoDAO();
			// This works directly on the database and leaves this collection's contents untouched.
			// Unlike GetMultiManyToOne, there is no null check here, and both instances go to the
			// DAO as given.
			return dao.DeleteMulti(this.Transaction, customerDemographicsInstance, customersInstance);
		}

		/// <summary>Updates a set of entities which all have the same foreign key(s) towards the same row of the same entity</summary>
		/// <param name="entityWithNewValues">Entity with the fields that have to be updated to new values. The PK fields however, are used in the WHERE clause of the update query
		/// and will not be updated itself.</param>
		/// <param name="customerDemographicsInstance"></param>
		/// <param name="customersInstance"></param>
		/// <returns>amount of affected entities.</returns>
		public int UpdateMultiManyToOne(CustomerCustomerDemoEntity entityWithNewValues, IEntity customerDemographicsInstance, IEntity customersInstance)
		{
			CustomerCustomerDemoDAO dao = DAOFactory.CreateCustomerCustomerDemoDAO();
			// This is a direct update in the database, so entities already loaded in this
			// collection keep their old field values. It runs in this collection's transaction, if
			// it has one.
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, customerDemographicsInstance, customersInstance);
		}


		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search with.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// This is static, so it has no collection transaction and the read runs on its own.
			// Page 0 with size 0 means the result is not paged.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}

		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search with.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// This is the same as the overload without relations, except that the given relations
			// are walked when the query is built.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary>Gets all entities directly, without setting them in the current collection instance. Useful if you just want to read a set of entities once</summary>
		/// <returns>A datatable with all values read in the mentioned collection</returns>
		/// <param name="selectFilter">The filter to search on.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return.</param>
		/// <param name="sortClauses">The sort fields and directions specified with this query.</param>
		/// <param name="relations">The set of relations to walk to construct to total query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		public static System.Data.DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			CustomerCustomerDemoDAO dao = DAOFactory.CreateCustomerCustomerDemoDAO();
			// The DAO takes the limit and sort first and the filter third, which is a different
			// order from this method. Keep the argument order when editing.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(CustomerCustomerDemoFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// Every GetScalar overload ends in the six-argument one. Whatever the caller leaves
			// out is passed as null, with no expression, filter, relations or group by.
			return this.GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(CustomerCustomerDemoFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(CustomerCustomerDemoFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <param name="groupByClause">Group by to apply on the total query</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public System.Object GetScalar(CustomerCustomerDemoFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// The group by goes in the sixth position. The fifth, relations, is null.
			return this.GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <summary>Gets a scalar value for the fieldIndex passed in</summary>
		/// <param name="fieldIndex">Field to apply the aggregate to</param>
		/// <param name="aggregateToApply">The aggregate to apply</param>
		/// <param name="expressionToExecute">Expression to execute to produce the aggregate value</param>
		/// <param name="filter">Filter to apply to the total resultset. If an entity collection is used to execute this method, please note that the filter renders the entity collection for the greater part useless. </param>
		/// <param name="relations">The relation collection used to specify the relations to execute</param>
		/// <param name="groupByClause">Group by to apply on the total query</param>
		/// <returns>scalar value calculated by the aggregate</returns>
		public virtual System.Object GetScalar(CustomerCustomerDemoFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// A one-field set is built, so the DAO computes exactly one value, for the requested
			// field.
			EntityFields fieldsToPass = new EntityFields(1);
			fieldsToPass[0] = EntityFieldFactory.Create(fieldIndex);
			// An expression already on the field is kept when the caller passes null. A caller's
			// non-null expression always replaces it.
			if(fieldsToPass[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fieldsToPass[0].ExpressionToApply = expressionToExecute;
			}
			// A caller's None never removes an aggregate the field already carries. For example,
			// if the field already has Sum and the caller passes None, Sum stays; if the field has
			// None and the caller passes Count, Count is used.
			if(fieldsToPass[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToPass[0].AggregateFunctionToApply = aggregateToApply;
			}
			CustomerCustomerDemoDAO dao = DAOFactory.CreateCustomerCustomerDemoDAO();
			// The value comes from the database and not from the entities held in this collection.
			// It runs in the collection's transaction, if it has one.
			return dao.GetScalar(fieldsToPass, this.Transaction, filter, relations, groupByClause);
		}
		
		/// <summary>Creates a new DAO instance so code which is in the base class can still use the proper DAO object.</summary>
		/// <returns>Returns a new instance of the DAO object associated with the entity this collection is for.</returns>
		protected override IDao CreateDAOInstance()
		{
			// The base class calls this whenever it needs data access of its own. It must return
			// the DAO for this entity type, or the base would query the wrong table.
			return DAOFactory.CreateCustomerCustomerDemoDAO();
		}

		/// <summary>Creates a new transaction object.</summary>
		/// <returns>Returns a new transaction with the given isolation level and name.</returns>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// Each call creates a new transaction with the requested isolation level and name.
			return new Transaction(levelOfIsolation, name);
		}

	}
}
