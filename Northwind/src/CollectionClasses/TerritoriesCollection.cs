using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

using Northwind.DaoClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.HelperClasses;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection class for storing TerritoriesEntity objects.</summary>
	[Serializable]
	public class TerritoriesCollection : EntityCollectionBase<TerritoriesEntity>
	{
		/// <summary>CTor</summary>
		public TerritoriesCollection() : base(new TerritoriesEntityFactory())
		{
		}
		
		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection.</param>
		public TerritoriesCollection(IList<TerritoriesEntity> initialContents) : base(new TerritoriesEntityFactory())
		{
			// AddRange adds the given entities in list order. The list itself is not kept.
			AddRange(initialContents);
		}

		/// <summary>CTor</summary>
		/// <param name="entityFactoryToUse">The factory to use to create new entities which are stored in this collection when they are fetched from a persistent storage.</param>
		public TerritoriesCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		/// <summary>Deserialization constructor</summary>
		/// <param name="info">Serialization Info object</param>
		/// <param name="context">Serialization context information</param>
		/// <remarks>Required when making Entities Serializable</remarks>
		protected TerritoriesCollection(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}

		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'Territories_to_Regions', as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a many:1 related to the other collection</summary>
		/// <param name="regionInstance">Current entity of type 'RegionEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity regionInstance)
		{
			// Uses the collection's own MaxNumberOfItemsToReturn and SortClauses with no extra
			// filter. A page number and size of 0 mean no paging, so the whole result up to the
			// item limit is fetched.
			return GetMultiManyToOne(regionInstance, MaxNumberOfItemsToReturn, SortClauses, null, 0, 0);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'Territories_to_Regions', as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a many:1 related to the other collection</summary>
		/// <param name="regionInstance">Current entity of type 'RegionEntity'</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity regionInstance, IPredicateExpression filter)
		{
			// The same defaults as above, but with the caller's filter narrowing the territories
			// of the region.
			return GetMultiManyToOne(regionInstance, MaxNumberOfItemsToReturn, SortClauses, filter, 0, 0);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'Territories_to_Regions', as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a many:1 related to the other collection</summary>
		/// <param name="regionInstance">Current entity of type 'RegionEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToOne(IEntity regionInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			// Page number and size are 0 here, which means no paging.
			return GetMultiManyToOne(regionInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'Territories_to_Regions', as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a many:1 related to the other collection</summary>
		/// <param name="regionInstance">Current entity of type 'RegionEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="filter">Extra filter to limit the resultset.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToOne(IEntity regionInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			bool wasSuccesful = false;
			// The success flag at this point only means "a region was supplied". It is not the
			// fetch result, which comes from the return values below.
			wasSuccesful |= (regionInstance != null);
			// Without a region instance, the call becomes a plain GetMulti with the same filter,
			// sort and paging. It then fetches territories from every region instead of failing or
			// returning nothing.
			if(!wasSuccesful)
			{
				// Relations are passed as null here, so the extra filter can only refer to fields
				// reachable without joins.
				return this.GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}
			
			// When SuppressClearInGetMulti is set, fetched entities are added to what the
			// collection already holds, so repeated calls can accumulate entries. Otherwise the
			// collection is emptied first and holds only this result.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}

			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// The region instance is passed to the DAO as the relation filter, so only territories
			// whose region matches it are fetched. The extra filter is applied on top of that.
			return dao.GetMulti(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, filter, regionInstance, pageNumber, pageSize);
		}

		/// <summary>Deletes from the persistent storage all Entity objects of type 'TerritoriesEntity' using a relation with the passed in Entity</summary>
		public int DeleteMultiManyToOne(IEntity regionInstance)
		{
			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// Deletes directly in the database within this collection's Transaction and returns
			// the number of rows affected. Entities already loaded in this collection are not
			// removed from it.
			return dao.DeleteMulti(this.Transaction, regionInstance);
		}

		/// <summary>Updates in the persistent storage all Entity objects of type 'TerritoriesEntity' using a relation with the passed in Entity, using the filter specified</summary>
		public int UpdateMultiManyToOne(TerritoriesEntity entityWithNewValues, IEntity regionInstance)
		{
			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// The non-changed fields of entityWithNewValues are not written; only the changed
			// values are applied to every territory related to the region. The return value is the
			// number of rows updated. Loaded entities are not refreshed.
			return dao.UpdateMulti(entityWithNewValues, this.Transaction, regionInstance);
		}




		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'EmployeeTerritories', placing the 'EmployeesCollection'1 into the collection 'EmployeesCollection' if not yet fetched, or to it's related entity, as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a m:n between this collection and the collection returned.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(IEntity employeesInstance)
		{
			// Page number and size of 0 mean the whole result up to the item limit.
			return GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, 0, 0);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'EmployeeTerritories', placing the 'EmployeesCollection'1 into the collection 'EmployeesCollection' if not yet fetched, or to it's related entity, as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a m:n between this collection and the collection returned.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			return GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(employeesInstance, maxNumberOfItemsToReturn, sortClauses, 0, 0);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'EmployeeTerritories', placing the 'EmployeesCollection'1 into the collection 'EmployeesCollection' if not yet fetched, or to it's related entity, as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a m:n between this collection and the collection returned.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="pageNumber">The page number to retrieve.</param>
		/// <param name="pageSize">The page size of the page to retrieve.</param>
		/// <returns>True if succeeded and contents was fetched, false otherwise.</returns>
		public virtual bool GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, int pageNumber, int pageSize)
		{
			// Unlike the region variant, there is no null check on employeesInstance before the
			// DAO call, so a null value goes straight to the DAO.
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}

			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// Fetches through the EmployeeTerritories link table, so a territory appears once for
			// each matching link the DAO resolves for this employee.
			return dao.GetMultiUsingEmployeesCollectionViaEmployeeTerritories(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, employeesInstance, pageNumber, pageSize);
		}




		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'EmployeeTerritories', placing the 'EmployeesCollection'1 into the collection 'EmployeesCollection' if not yet fetched, or to it's related entity, as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a m:n between this collection and the collection returned.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="prefetchPathToUse">Prefetch path to use, within this prefetch path the prefetch paths for the MemberEntities should be specified. All other path steps are ignored</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(IEntity employeesInstance, IPrefetchPath prefetchPathToUse)
		{
			// Uses the collection's own limit and sort, with the prefetch path applied to the
			// fetched territories.
			return GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(employeesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, prefetchPathToUse);
		}


		/// <summary>Gets a collection of EntityCollections using EntityRelationType 'EmployeeTerritories', placing the 'EmployeesCollection'1 into the collection 'EmployeesCollection' if not yet fetched, or to it's related entity, as the instance of the collection to fetch the contents for this collection was related to another using this EntityRelation type. It is a m:n between this collection and the collection returned.</summary>
		/// <param name="employeesInstance">Current entity of type 'EmployeesEntity'</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the entities should be returned with this retrieval query.</param>
		/// <param name="prefetchPathToUse">Prefetch path to use, within this prefetch path the prefetch paths for the MemberEntities should be specified. All other path steps are ignored</param>
		/// <returns>True if succeeded</returns>
		public bool GetMultiManyToManyUsingEmployeesCollectionViaEmployeeTerritories(IEntity employeesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPrefetchPath prefetchPathToUse)
		{
			if(!this.SuppressClearInGetMulti)
			{
				this.Clear();
			}

			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// This overload takes no paging arguments; the prefetch path is passed instead, so
			// related entities are loaded in the same call.
			return dao.GetMultiUsingEmployeesCollectionViaEmployeeTerritories(this.Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, employeesInstance, prefetchPathToUse);
		}
		/// <summary>Retrieves in this TerritoriesCollection all TerritoriesEntity objects which are stored in the persistent storage</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select for this GetMultiAsDatatable query (when only a page is retrieved, indicate the number of items specified by the pageSize value). When no sorting is specified the top'x' number of rows are returned when the sort is specified by the pageNumber page is return. Sorted paging requires maxNumberOfItemsReturned to be set.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements from the persistent storage should be returned with this retrieval query.</param>
		/// <returns>A datatable with all Entity objects which are stored in the persistent storage.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Relations are passed as null and paging as 0, so the table holds all matching rows
			// up to maxNumberOfItemsToReturn.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}
	
		/// <summary>Retrieves in this TerritoriesCollection all TerritoriesEntity objects which are stored in the persistent storage</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select for this GetMultiAsDatatable query (when only a page is retrieved, indicate the number of items specified by the pageSize value). When no sorting is specified the top'x' number of rows are returned when the sort is specified by the pageNumber page is return. Sorted paging requires maxNumberOfItemsReturned to be set.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements from the persistent storage should be returned with this retrieval query.</param>
		/// <param name="relations">RelationCollection to specify additional relations to execute the query over, can't be null. </param>
		/// <returns>A datatable with all Entity objects which are stored in the persistent storage.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}

		/// <summary>Retrieves in this TerritoriesCollection all TerritoriesEntity objects which are stored in the persistent storage</summary>
		/// <param name="selectFilter">FilterClauses (expressions) to specify which elements to select with this fetch query.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of elements to select for this GetMultiAsDatatable query (when only a page is retrieved, indicate the number of items specified by the pageSize value). When no sorting is specified the top'x' number of rows are returned when the sort is specified by the pageNumber page is return. Sorted paging requires maxNumberOfItemsReturned to be set.</param>
		/// <param name="sortClauses">Sort clauses (expressions) to specify in what order the elements from the persistent storage should be returned with this retrieval query.</param>
		/// <param name="relations">RelationCollection to specify additional relations to execute the query over, can't be null.</param>
		/// <param name="pageNumber">Page number to retrieve</param>
		/// <param name="pageSize">Page size of the result page</param>
		/// <returns>A datatable with all Entity objects which are stored in the persistent storage.</returns>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// This is static and takes no transaction, so it cannot see uncommitted changes made
			// in a collection's transaction.
			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// Sorted paging needs maxNumberOfItemsToReturn to be set, as stated in the parameter
			// docs. Without sorting, only the first rows up to that limit are returned.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);		
		}



		/// <summary>Performs a scalar query, which is a query which returns a set of scalar values, not entities. It therefore will return a scalar array.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <returns>an array of scalar values as the result of the projection and / or aggregation specified.</returns>
		public object GetScalar(TerritoriesFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// With no expression, filter, relations or grouping, this aggregates over every
			// territory row. Because None does not override, it keeps any aggregate the field
			// already has.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}


		/// <summary>Performs a scalar query, which is a query which returns a set of scalar values, not entities. It therefore will return a scalar array.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <returns>an array of scalar values as the result of the projection and / or aggregation specified.</returns>
		public object GetScalar(TerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}


		/// <summary>Performs a scalar query, which is a query which returns a set of scalar values, not entities. It therefore will return a scalar array.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <returns>an array of scalar values as the result of the projection and / or aggregation specified.</returns>
		public object GetScalar(TerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}


		/// <summary>Performs a scalar query, which is a query which returns a set of scalar values, not entities. It therefore will return a scalar array.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <param name="groupByClause">Optional GROUP BY clause, can be null.</param>
		/// <returns>an array of scalar values as the result of the projection and / or aggregation specified.</returns>
		public object GetScalar(TerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// Relations are passed as null, so the filter and grouping may only use Territories
			// fields.
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}


		/// <summary>Performs a scalar query, which is a query which returns a set of scalar values, not entities. It therefore will return a scalar array.</summary>
		/// <param name="fieldIndex">The field to gather the scalar of.</param>
		/// <param name="expressionToExecute">The expression to execute for the aggregate.</param>
		/// <param name="aggregateToApply">The aggregate function to apply </param>
		/// <param name="filter">Optional filter predicate, can be null.</param>
		/// <param name="relations">Optional set of relations to walk, can be null.</param>
		/// <param name="groupByClause">Optional GROUP BY clause, can be null.</param>
		/// <returns>an array of scalar values as the result of the projection and / or aggregation specified.</returns>
		public virtual object GetScalar(TerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// Builds a one-field projection, because the scalar query returns the value of exactly
			// this single field, with its expression and aggregate applied.
			EntityFields fields = new EntityFields(1);
			fields[0] = EntityFieldFactory.Create(fieldIndex);
			// The field keeps any expression it already has unless the caller passes one; once a
			// non-null expressionToExecute is given it always replaces the existing one. A null
			// argument only overwrites when there was nothing to lose.
			if(fields[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fields[0].ExpressionToApply = expressionToExecute;
			}
			// Same rule for the aggregate: a field that already has one keeps it when the caller
			// passes AggregateFunction.None. For example, a field with Sum and a caller passing
			// None still queries Sum, while a caller passing Count switches it to Count.
			if(fields[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fields[0].AggregateFunctionToApply = aggregateToApply;
			}
			TerritoriesDAO dao = DAOFactory.CreateTerritoriesDAO();
			// Runs inside this collection's Transaction, so the scalar sees uncommitted changes
			// made in that same transaction. Relations and groupByClause may be null.
			return dao.GetScalar(fields, this.Transaction, filter, relations, groupByClause);
		}
		/// <summary>Creates a new transaction object</summary>
		/// <param name="levelOfIsolation">The level of isolation.</param>
		/// <param name="name">The name.</param>
		/// <returns>A new ITransaction implementation</returns>
		protected override ITransaction CreateTransaction(IsolationLevel levelOfIsolation, string name)
		{
			// Each transaction this collection starts is a new Transaction with the given
			// isolation level and name. The caller owns it and must commit or roll it back.
			return new Transaction(levelOfIsolation, name);
		}

		/// <summary>Creates the DAO instance for this type</summary>
		/// <returns></returns>
		protected override IDao CreateDAOInstance()
		{
			// Every DAO here comes fresh from DAOFactory, so no DAO state is shared between calls.
			return DAOFactory.CreateTerritoriesDAO();
		}
	}
}
