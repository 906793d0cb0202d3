using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;
using Northwind.DaoClasses;
using Northwind.HelperClasses;
using Northwind;


using System.Data;

namespace Northwind.CollectionClasses
{
	/// <summary>Collection of type <see cref="EmployeeTerritoriesEntity"/>. This is a collection for use with linq to elderia pro.</summary>
	[Serializable]
	public class EmployeeTerritoriesCollection : EntityCollectionBase<EmployeeTerritoriesEntity>
	{
		/// <summary>CTor.</summary>		
		public EmployeeTerritoriesCollection():
			base(new EmployeeTerritoriesEntityFactory())
		{
		}
		
		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection</param>
		public EmployeeTerritoriesCollection(IList<EmployeeTerritoriesEntity> initialContents):
			base(new EmployeeTerritoriesEntityFactory())
		{
			// The base constructor has already set up an EmployeeTerritoriesEntityFactory, so the
			// entities from initialContents are added to a collection that has its factory in
			// place. They are added in list order.
			AddRange(initialContents);
		}		
		
		/// <summary>CTor. Using this CTor will result in a collection which will use the ActualType of entities to create typed instances, if available.</summary>		
		/// <param name="entityFactoryToUse">The factory to use to construct entities for this collection.</param>
		public EmployeeTerritoriesCollection(IEntityFactory entityFactoryToUse):
				base(entityFactoryToUse)
		{
		}

		/// <summary>Protected CTor for deserialization</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected EmployeeTerritoriesCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}


		/// <summary> Retrieves in this EmployeeTerritoriesCollection a set of Entities related to the Passed in Entity instance, using the relation EmployeeTerritoriesEntityUsingEmployeeID and EmployeeTerritoriesEntityUsingTerritoryID</summary>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the retrieval</param>
		/// <returns>true if succeeded</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance, IEntity territoriesInstance)
		{
			// Uses this collection's own MaxNumberOfItemsToReturn and SortClauses properties
			// rather than fixed values. No extra filter is applied, and the fetch is unpaged (0,
			// 0).
			return GetMultiManyToOne(employeesInstance, territoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, null, 0, 0);
		}
			
		/// <summary> Retrieves in this EmployeeTerritoriesCollection a set of Entities related to the Passed in Entity instance, using the relation EmployeeTerritoriesEntityUsingEmployeeID and EmployeeTerritoriesEntityUsingTerritoryID</summary>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="filter">Additional filter to limit the results set</param>
		/// <returns>true if succeeded</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance, IEntity territoriesInstance, IPredicateExpression filter)
		{
			// Same as above, but the caller's filter is combined with the employee and territory
			// restriction.
			return GetMultiManyToOne(employeesInstance, territoriesInstance, this.MaxNumberOfItemsToReturn, this.SortClauses, filter, 0, 0);
		}

		/// <summary> Retrieves in this EmployeeTerritoriesCollection a set of Entities related to the Passed in Entity instance, using the relation EmployeeTerritoriesEntityUsingEmployeeID and EmployeeTerritoriesEntityUsingTerritoryID</summary>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. Pass null to ignore.</param>
		/// <param name="filter">Additional filter to limit the results set</param>
		/// <returns>true if succeeded</returns>
		public bool GetMultiManyToOne(IEntity employeesInstance, IEntity territoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter)
		{
			// The caller's limit and sort replace the collection's properties. The fetch stays
			// unpaged.
			return GetMultiManyToOne(employeesInstance, territoriesInstance, maxNumberOfItemsToReturn, sortClauses, filter, 0, 0);
		}

		/// <summary> Retrieves in this EmployeeTerritoriesCollection a set of Entities related to the Passed in Entity instance, using the relation EmployeeTerritoriesEntityUsingEmployeeID and EmployeeTerritoriesEntityUsingTerritoryID</summary>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the retrieval</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. Pass null to ignore.</param>
		/// <param name="filter">Additional filter to limit the results set</param>
		/// <param name="pageNumber">The page number that should be returned from the results set</param>
		/// <param name="pageSize">The size of the page that should be returned from the results set</param>
		/// <returns>true if succeeded</returns>
		public virtual bool GetMultiManyToOne(IEntity employeesInstance, IEntity territoriesInstance, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicateExpression filter, int pageNumber, int pageSize)
		{
			// Starts false and is OR-ed below, so it ends true when at least one of the two
			// instances is non-null. For example, an employee with a null territory still counts
			// as valid.
			bool parametersAreOk = false;
			
			parametersAreOk |= (employeesInstance!=null);
			parametersAreOk |= (territoriesInstance!=null);

			// Only when both instances are null does the fetch ignore the many-to-one relation.
			if(!parametersAreOk)
			{
				// Falls back to a plain fetch with only the caller's filter and no relations. The
				// Clear below is skipped on this path and left to GetMulti.
				return GetMulti(filter, maxNumberOfItemsToReturn, sortClauses, null, pageNumber, pageSize);
			}
			
			// By default the collection is emptied first, so the fetched rows replace its
			// contents. With SuppressClearInGetMulti set, the new rows are appended to the
			// entities already held.
			if(!SuppressClearInGetMulti)
			{
				Clear();
			}
			
			// A fresh DAO for this fetch.
			EmployeeTerritoriesDAO dao = DAOFactory.CreateEmployeeTerritoriesDAO();
			// This collection is passed as the target to fill. The collection's Transaction and
			// EntityFactoryToUse decide the transaction and the entity types that are built.
			return dao.GetMulti(Transaction, this, maxNumberOfItemsToReturn, sortClauses, EntityFactoryToUse, filter, employeesInstance, territoriesInstance, pageNumber, pageSize);
		}
		/// <summary> Deletes in one go, all entities from the database which are related to the passed in entity</summary>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the DELETE action</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the DELETE action</param>
		/// <returns>The amount of deleted rows.</returns>
		public int DeleteMultiManyToOne(IEntity employeesInstance, IEntity territoriesInstance)
		{
			// Unlike GetMultiManyToOne, there is no fallback when both instances are null: they go
			// to the DAO as given. The delete runs in the collection's Transaction and works on
			// the database only. Entities already held in this collection are left in memory.
			EmployeeTerritoriesDAO dao = DAOFactory.CreateEmployeeTerritoriesDAO();
			return dao.DeleteMulti(Transaction, employeesInstance, territoriesInstance);
		}

		/// <summary> Updates in one go, all entities in the datasource which are related to the passed in entity</summary>
		/// <param name="entityWithNewValues">Entity with new values for the update</param>
		/// <param name="employeesInstance">EmployeesEntity instance to be used as a filter in the UPDATE action</param>
		/// <param name="territoriesInstance">TerritoriesEntity instance to be used as a filter in the UPDATE action</param>
		/// <returns>The amount of updated rows.</returns>
		public int UpdateMultiManyToOne(EmployeeTerritoriesEntity entityWithNewValues, IEntity employeesInstance, IEntity territoriesInstance)
		{
			// The values to write come from entityWithNewValues. The rows to change are chosen by
			// the employee and territory instances. It runs in the collection's Transaction and
			// does not touch the entities already loaded in this collection.
			EmployeeTerritoriesDAO dao = DAOFactory.CreateEmployeeTerritoriesDAO();
			return dao.UpdateMulti(entityWithNewValues, Transaction, employeesInstance, territoriesInstance);
		}

		/// <summary> Gets all objects of the requested type and creates a DataTable based on those objects. The DataTable will contain
		/// all fields which have a field mapping to objects of the requested type and will contain rows for all entities of the requested
		/// entity type which were fetched.
		/// </summary>
		/// <param name="selectFilter">The filter to filter out entities which should not be fetched</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. Pass null to ignore</param>
		/// <returns>
		/// A filled DataTable with all entities of type TEntity.
		/// </returns>
		/// <remarks>Be aware that using this method to fetch a complete hierarchy of a certain type, including its subtypes, will result
		/// in a fetch of a full hierarchy. This might not be what is intended.
		/// </remarks>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses)
		{
			// Passes no relations and 0 for both page number and page size, which is an unpaged
			// fetch.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, null, 0, 0);
		}
		
		
		
		/// <summary> Gets all objects of the requested type and creates a DataTable based on those objects. The DataTable will contain
		/// all fields which have a field mapping to objects of the requested type and will contain rows for all entities of the requested
		/// entity type which were fetched.
		/// </summary>
		/// <param name="selectFilter">The filter to filter out entities which should not be fetched</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of items to return with this retrieval query.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. Pass null to ignore</param>
		/// <param name="relations">Related entities for the passed in query, when received the fields of this entity type are
		/// added to the DataTable containing the order query, when applicable. TableName strings are used to filter the DataTable to 
		/// only contain the tables which were directly related to the related entity.</param>
		/// <returns>
		/// A filled DataTable with all entities of type TEntity.
		/// </returns>
		/// <remarks>Be aware that using this method to fetch a complete hierarchy of a certain type, including its subtypes, will result
		/// in a fetch of a full hierarchy. This might not be what is intended.
		/// </remarks>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations)
		{
			// Keeps the caller's relations so the filter can refer to related entities. The fetch
			// stays unpaged.
			return GetMultiAsDataTable(selectFilter, maxNumberOfItemsToReturn, sortClauses, relations, 0, 0);
		}
		
	
		
		/// <summary> Gets all objects of the requested type and creates a DataTable based on those objects. The DataTable will contain
		/// all fields which have a field mapping to objects of the requested type and will contain rows for all entities of the requested
		/// entity type which were fetched.
		/// </summary>
		/// <param name="selectFilter">The filter to filter out entities which should not be fetched</param>
		/// <param name="maxNumberOfItemsToReturn">Maximum amount of rows to return in the datatable.</param>
		/// <param name="sortClauses">The order by specifications for the sorting of the resultset. Pass null to ignore</param>
		/// <param name="relations">Related entities for the passed in query, when received the fields of this entity type are
		/// added to the DataTable containing the order query, when applicable. TableName strings are used to filter the DataTable to 
		/// only contain the tables which were directly related to the related entity.</param>
		/// <param name="pageNumber">The page number that should be returned from the dataset resulting from this fetch</param>
		/// <param name="pageSize">The size of the page that should be returned from the dataset resulting from this fetch</param>
		/// <returns>
		/// A filled DataTable with all entities of type TEntity.
		/// </returns>
		/// <remarks>
		/// Be aware that using this method to fetch a complete hierarchy of a certain type, including its subtypes, will result
		/// in a fetch of a full hierarchy. This might not be what is intended.
		/// </remarks>
		public static DataTable GetMultiAsDataTable(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize)
		{
			// This is a static method, so no collection Transaction is involved. A fresh DAO runs
			// the fetch on its own.
			EmployeeTerritoriesDAO dao = (EmployeeTerritoriesDAO)DAOFactory.CreateEmployeeTerritoriesDAO();
			// The DAO expects maxNumberOfItemsToReturn and sortClauses before selectFilter, which
			// is a different order from this method's parameters.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}
		


		/// <inheritdoc/>
		protected override IDao CreateDAOInstance()
		{
			// A new DAO is built every time the base class asks for one.
			return DAOFactory.CreateEmployeeTerritoriesDAO();
		}
		
		/// <inheritdoc/>
		protected override ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name)
		{
			// Builds the transaction type this layer uses, with the isolation level and name the
			// base class passes in.
			return new Transaction(levelOfIsolation, name);
		}

		/// <summary>
		/// Performs a scalar query based on data in the table this object points to (and optionally any related tables in relations). Based on the value of
		/// parameter 'aggregateToApply' this method will either pass back a scalar value which is calculated based on a field in the table to which this
		/// object points to or which is calculated based on a related entity (and a calculated value at the db also). For example, a field in the entity
		/// which maps onto a field in the table to which the current object points, like ShippingMethods.Id;2 might be MAX(ShippingMethods.Id), or 
		/// a value based on a related entity, for example 'ShippingMethods.Id;2 FROM ShippingMethods INNER JOIN Account on ShippingMethods.Id = Account.Id WHERE 
		/// Account.SomeValue = 2' might result in Sum(ShippingMethods.Id). No group by clause is supported in this query so aggregates over groups are not possile.
		/// It returns the value first field in the first row returned by the query. 
		/// </summary>
		/// <param name="fieldIndex">FieldIndex object which represents the field in the table to which this object points, on which the aggregate 
		/// is to be calculated.</param>
		/// <param name="aggregateToApply">Aggregate function to apply. </param>
		/// <returns>Scalar value calculated by the database.</returns>
		/// <remarks>If you wish to have the number of rows in the table to which this object points to, you can use
		/// the RowCount behavior on any entity field mapped on the table you want to count rows from.</remarks>
		public object GetScalar(EmployeeTerritoriesFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// No expression, filter, relations or group by, so this computes one aggregate over
			// the whole EmployeeTerritories table.
			return GetScalar(fieldIndex, null, aggregateToApply, null, null, null);
		}

		/// <summary>
		/// Performs a scalar query based on data in the table this object points to (and optionally any related tables in relations). Based on the value of
		/// parameter 'aggregateToApply' or the value in 'expressionToExecute' this method will either pass back a scalar value which is calculated based on a 
		/// field in the table to which this object points to or which is calculated based on a related entity (and a calculated value at the db also). 
		/// For example, a field in the entity which maps onto a field in the table to which the current object points, like ShippingMethods.Id;2 might be 
		/// MAX(ShippingMethods.Id), or a value based on a related entity, for example 'ShippingMethods.Id;2 FROM ShippingMethods INNER JOIN Account on ShippingMethods.Id = 
		/// Account.Id WHERE Account.SomeValue = 2' might result in Sum(ShippingMethods.Id). No group by clause is supported in this query so aggregates over groups are not possile.
		/// It returns the value first field in the first row returned by the query. 
		/// </summary>
		/// <param name="fieldIndex">FieldIndex object which represents the field in the table to which this object points, on which the aggregate 
		/// is to be calculated.</param>
		/// <param name="expressionToExecute">The expression to execute. If this expression is specified, it's used instead of the aggregateToApply parameter</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <returns>Scalar value calculated by the database.</returns>
		/// <remarks>If you wish to have the number of rows in the table to which this object points to, you can use
		/// the RowCount behavior on any entity field mapped on the table you want to count rows from.</remarks>
		public object GetScalar(EmployeeTerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
		{
			// The expression, when given, takes precedence over the aggregate, as the overload
			// with relations shows.
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, null, null, null);
		}
		
		/// <summary>
		/// Performs a scalar query based on data in the table this object points to (and any additional tables provided via the filter). Based on the value of
		/// parameter 'aggregateToApply' or the value in 'expressionToExecute' this method will either pass back a scalar value which is calculated based on a 
		/// field in the table to which this object points to or which is calculated based on a related entity (and a calculated value at the db also). 
		/// For example, a field in the entity which maps onto a field in the table to which the current object points, like ShippingMethods.Id;2 might be 
		/// MAX(ShippingMethods.Id), or a value based on a related entity, for example 'ShippingMethods.Id;2 FROM ShippingMethods INNER JOIN Account on ShippingMethods.Id = 
		/// Account.Id WHERE Account.SomeValue = 2' might result in Sum(ShippingMethods.Id). No group by clause is supported in this query so aggregates over groups are not possile.
		/// It returns the value first field in the first row returned by the query. 
		/// </summary>
		/// <param name="fieldIndex">FieldIndex object which represents the field in the table to which this object points, on which the aggregate 
		/// is to be calculated.</param>
		/// <param name="expressionToExecute">The expression to execute. If this expression is specified, it's used instead of the aggregateToApply parameter</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Optional predicate expression (where-clause), which can also contain related fields</param>
		/// <returns>Scalar value calculated by the database.</returns>
		/// <remarks>If you wish to have the number of rows in the table to which this object points to, you can use
		/// the RowCount behavior on any entity field mapped on the table you want to count rows from.</remarks>
		public object GetScalar(EmployeeTerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
		{
			// The filter may name related fields. Relations are left null here.
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, null);
		}

		/// <summary>
		/// Performs a scalar query based on data in the table this object points to (and any additional tables provided via the filter). Based on the value of
		/// parameter 'aggregateToApply' or the value in 'expressionToExecute' this method will either pass back a scalar value which is calculated based on a 
		/// field in the table to which this object points to or which is calculated based on a related entity (and a calculated value at the db also). 
		/// For example, a field in the entity which maps onto a field in the table to which the current object points, like ShippingMethods.Id;2 might be 
		/// MAX(ShippingMethods.Id), or a value based on a related entity, for example 'ShippingMethods.Id;2 FROM ShippingMethods INNER JOIN Account on ShippingMethods.Id = 
		/// Account.Id WHERE Account.SomeValue = 2' might result in Sum(ShippingMethods.Id). The group by clause specified can be used to group rows returned by the query. 
		/// It returns the value first field in the first row returned by the query. 
		/// </summary>
		/// <param name="fieldIndex">FieldIndex object which represents the field in the table to which this object points, on which the aggregate 
		/// is to be calculated.</param>
		/// <param name="expressionToExecute">The expression to execute. If this expression is specified, it's used instead of the aggregateToApply parameter</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Optional predicate expression (where-clause), which can also contain related fields</param>
		/// <param name="groupByClause">The group by clause. It is advised that all fields which are specified in expressionToExecute are specified in the
		/// group by clause also if useGroupBy is true. If groupByClause is empty, no group by clause is applied.</param>
		/// <returns>Scalar value calculated by the database.</returns>
		/// <remarks>If you wish to have the number of rows in the table to which this object points to, you can use
		/// the RowCount behavior on any entity field mapped on the table you want to count rows from</remarks>
		public object GetScalar(EmployeeTerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// Relations stay null while the group by clause is passed through. Only the first
			// column of the first row comes back, so only the first group's value is returned.
			return GetScalar(fieldIndex, expressionToExecute, aggregateToApply, filter, null, groupByClause);
		}

		/// <summary>
		/// Performs a scalar query based on data in the table this object points to (and optionally any related tables, and any additional tables in the filter). 
		/// Based on the value of parameter 'aggregateToApply' or the value in 'expressionToExecute' this method will either pass back a scalar 
		/// value which is calculated based on a field in the table to which this object points to or which is calculated based on a related entity (and a 
		/// calculated value at the db also). For example, a field in the entity which maps onto a field in the table to which the current object points, like 
		/// ShippingMethods.Id;2 might be MAX(ShippingMethods.Id), or a value based on a related entity, for example 'ShippingMethods.Id;2 FROM ShippingMethods 
		/// INNER JOIN Account on ShippingMethods.Id = Account.Id WHERE Account.SomeValue = 2' might result in Sum(ShippingMethods.Id). The group by clause specified can 
		/// be used to group rows returned by the query. It returns the value first field in the first row returned by the query. </summary>
		/// <param name="fieldIndex">FieldIndex object which represents the field in the table to which this object points, on which the aggregate 
		/// is to be calculated.</param>
		/// <param name="expressionToExecute">The expression to execute. If this expression is specified, it's used instead of the aggregateToApply parameter</param>
		/// <param name="aggregateToApply">Aggregate function to apply.</param>
		/// <param name="filter">Optional predicate expression (where-clause), which can also contain related fields</param>
		/// <param name="relations">Optional relations set if there are related entities inside filter. If this collection is empty
		/// and there are related entities inside the filter expression, the various database specific DQE's will attempt to generate the necessary 
		/// related fields automatically.</param>
		/// <param name="groupByClause">The group by clause. It is advised that all fields which are specified in expressionToExecute are specified in the
		/// group by clause also if useGroupBy is true. If groupByClause is empty, no group by clause is applied.</param>
		/// <returns>Scalar value calculated by the database.</returns>
		/// <remarks>If you wish to have the number of rows in the table to which this object points to, you can use
		/// the RowCount behavior on any entity field mapped on the table you want to count rows from.</remarks>
		public virtual object GetScalar(EmployeeTerritoriesFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// A scalar query needs exactly one field, and only its first row's value is returned.
			EntityFields fieldsToFetch = new EntityFields(1);
			fieldsToFetch[0] = EntityFieldFactory.Create(fieldIndex);
			// An expression already on the field survives only when the caller passes null. A
			// non-null caller expression replaces it, and a field with no expression takes the
			// caller's value, even when that value is null.
			if(fieldsToFetch[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fieldsToFetch[0].ExpressionToApply = expressionToExecute;
			}
			// An aggregate already on the field, such as Count, is kept when the caller passes
			// None. Any other caller value, such as Max, replaces it.
			if(fieldsToFetch[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToFetch[0].AggregateFunctionToApply = aggregateToApply;
			}
			
			EmployeeTerritoriesDAO dao = DAOFactory.CreateEmployeeTerritoriesDAO();
			// The collection's Transaction is passed, so the query runs inside a transaction the
			// collection has started, if any.
			return dao.GetScalar(fieldsToFetch, Transaction, filter, relations, groupByClause);
		}
	}
}
