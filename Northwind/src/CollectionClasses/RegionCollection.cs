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
	/// <summary>Collection of type <see cref="RegionEntity"/>. This is a collection for use with linq to elderia pro.</summary>
	[Serializable]
	public class RegionCollection : EntityCollectionBase<RegionEntity>
	{
		/// <summary>CTor.</summary>		
		public RegionCollection():
			base(new RegionEntityFactory())
		{
		}
		
		/// <summary>CTor</summary>
		/// <param name="initialContents">The initial contents of this collection</param>
		public RegionCollection(IList<RegionEntity> initialContents):
			base(new RegionEntityFactory())
		{
			// The base constructor has already set up a RegionEntityFactory, so the entities from
			// initialContents are added to a collection that has its factory in place. They are
			// added in list order.
			AddRange(initialContents);
		}		
		
		/// <summary>CTor. Using this CTor will result in a collection which will use the ActualType of entities to create typed instances, if available.</summary>		
		/// <param name="entityFactoryToUse">The factory to use to construct entities for this collection.</param>
		public RegionCollection(IEntityFactory entityFactoryToUse):
				base(entityFactoryToUse)
		{
		}

		/// <summary>Protected CTor for deserialization</summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected RegionCollection(SerializationInfo info, StreamingContext context) : base(info, context)
		{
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
			// Passes no relations and 0 for both page number and page size. The overloads in this
			// layer use 0, 0 to ask for an unpaged fetch.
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
			// Same as the overload above, but the caller's relations are kept so the filter can
			// refer to fields of related entities. The fetch stays unpaged.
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
			// This is a static method with no collection instance, so no collection Transaction is
			// involved. The DataTable fetch runs on whatever connection the DAO picks for a call
			// without a transaction.
			RegionDAO dao = (RegionDAO)DAOFactory.CreateRegionDAO();
			// The DAO takes its arguments in a different order from this method:
			// maxNumberOfItemsToReturn and sortClauses come first, selectFilter third. Keep this
			// mapping in mind when adding parameters.
			return dao.GetMultiAsDataTable(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}


		/// <inheritdoc/>
		protected override IDao CreateDAOInstance()
		{
			// A new DAO is built every time the base class asks for one. No DAO state is carried
			// between calls.
			return DAOFactory.CreateRegionDAO();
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
		public object GetScalar(RegionFieldIndex fieldIndex, AggregateFunction aggregateToApply)
		{
			// No expression, filter, relations or group by, so this computes one aggregate over
			// the whole Region table.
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
		public object GetScalar(RegionFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply)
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
		public object GetScalar(RegionFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter)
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
		public object GetScalar(RegionFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IGroupByCollection groupByClause)
		{
			// Relations stay null while the group by clause is passed through. The result is still
			// only the first column of the first row, so with grouping only the first group's
			// value comes back.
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
		public virtual object GetScalar(RegionFieldIndex fieldIndex, IExpression expressionToExecute, AggregateFunction aggregateToApply, IPredicate filter, IRelationCollection relations, IGroupByCollection groupByClause)
		{
			// A scalar query needs exactly one field, and only its first row's value is returned.
			EntityFields fieldsToFetch = new EntityFields(1);
			fieldsToFetch[0] = EntityFieldFactory.Create(fieldIndex);
			// A field may carry its own expression. It is kept only when the caller passes none.
			// For example, if the field has expression E and the caller passes null, E stays. If
			// the caller passes X, X replaces E. If the field has none, the caller's value is set,
			// even when that value is null.
			if(fieldsToFetch[0].ExpressionToApply == null || expressionToExecute != null)
			{
				fieldsToFetch[0].ExpressionToApply = expressionToExecute;
			}
			// Same rule for the aggregate. For example, if the field already has Sum and the
			// caller passes None, Sum stays. If the caller passes Max, Max wins. If the field has
			// None, the caller's value is set.
			if(fieldsToFetch[0].AggregateFunctionToApply == AggregateFunction.None || aggregateToApply != AggregateFunction.None)
			{
				fieldsToFetch[0].AggregateFunctionToApply = aggregateToApply;
			}
			
			// A new DAO for this one query.
			RegionDAO dao = DAOFactory.CreateRegionDAO();
			// The collection's Transaction is passed, so the scalar query runs inside a
			// transaction the collection has started, if any.
			return dao.GetScalar(fieldsToFetch, Transaction, filter, relations, groupByClause);
		}
	}
}
