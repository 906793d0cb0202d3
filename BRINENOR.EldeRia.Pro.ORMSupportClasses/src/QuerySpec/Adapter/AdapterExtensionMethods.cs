using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec.Adapter
{
	/// <summary>
	/// Extension methods for the IDataAccessAdapter interface.
	/// </summary>
	public static class AdapterExtensionMethods
	{
		#region Extensions EntityCollection fetch from query

		/// <summary>
		/// Executes the query specified and fills and returns an EntityCollection of the entity type of the query.
		/// </summary>
		/// <typeparam name="TEntity">Type of the entity.</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		/// <remarks>The collection has to be a typed collection</remarks>
		public static IEntityCollection2 FetchQuery<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query)
			where TEntity : IEntity2
		{
			// The cast to IEntityQueryInternal selects the internal overload. With the plain
			// EntityQuery<TEntity> argument, overload resolution would bind to this same generic
			// method again and recurse without end.
			return FetchQuery(adapter, (IEntityQueryInternal)query);
		}
	
		/// <summary>
		/// Executes the query specified and fills the collection passed in. 
		/// </summary>
		/// <typeparam name="TEntity">Type of the in query specified entity.</typeparam>
		/// <typeparam name="TCollection">Type of the collection to fill</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="collectionToFill">The collection to fill with the result set, cleared if already filled</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		public static TCollection FetchQuery<TEntity, TCollection>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, TCollection collectionToFill)
			where TEntity : IEntity2
			where TCollection : IEntityCollection2
		{
			// The cast is needed for the same reason as in FetchQuery<TEntity>. Without it, the
			// call would bind back to this generic overload instead of the internal one.
			return FetchQuery<TCollection>(adapter, (IEntityQueryInternal)query, collectionToFill);
		}

		#endregion

		#region Extension methods SingleEntity / First Entity

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If no objects are found, null is returned.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity mapped onto the fetched entity fields or null if empty resultset.</returns>
		public static TEntity FetchFirst<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query) where TEntity : EntityBase2, IEntity2
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// add limit to query so only one element is fetched
			var toReturn = adapter.FetchQuery(query.Limit(1));
			// TEntity is constrained to EntityBase2, a class, so this default is null. It stays
			// null when the result set is empty.
			TEntity fetchedElement = default(TEntity);
			if(toReturn.Count > 0)
			{
				// The reference is copied out before Clear. The as cast yields null if the element
				// is not a TEntity.
				fetchedElement = toReturn[0] as TEntity;
				// Only the temporary collection is emptied; the entity is returned through
				// fetchedElement.
				toReturn.Clear();
			}

			return fetchedElement;
		}

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If not a single instance is found, null is returned
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity of type T mapped onto the fetched entity fields.</returns>
		public static T FetchFirst<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// add limit to query so only one element is fetched
			var toReturn = adapter.FetchQuery(query.Limit(1));
			// An empty result gives default(T): null for a reference type, but for a value type a
			// value such as 0 for int.
			return toReturn.FirstOrDefault();
		}

		/// <summary>
		/// Fetches a single Entity based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity mapped onto the fetched entity fields.</returns>
		public static TEntity FetchSingle<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query) where TEntity : EntityBase2, IEntity2
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// No Limit is applied here, because the count check must be able to see a second row
			// to reject it. Every matching row is therefore materialized before counting.
			var toReturn = adapter.FetchQuery(query);
			int objectCount = toReturn.Count;
			// Zero rows and two or more rows both throw. For example, three matching rows produce
			// "...though resulted in 3 elements being returned."
			if(objectCount != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.",
															  objectCount));
			}

			// The as cast yields null if the fetched element is not a TEntity.
			TEntity fetchedElement = toReturn[0] as TEntity;
			// The temporary collection is emptied after the reference has been copied out. The
			// entity is returned only through fetchedElement.
			toReturn.Clear();

			return fetchedElement;
		}

		/// <summary>
		/// Fetches a single instance of type T, based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Instance mapped onto the fetched values</returns>
		public static T FetchSingle<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// No limit here either, so more than one row can be detected and rejected.
			var toReturn = adapter.FetchQuery(query);
			int objectCount = toReturn.Count;
			// Exactly one row is required. An empty result and a multi-row result both throw with
			// the row count in the message.
			if(objectCount != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.",
															  objectCount));
			}

			return toReturn[0];
		}

		#endregion

		#region Extensions Scalar values

		/// <summary>
		/// Fetches a scalar value, based on the query specified. If the query resultset is empty, the default value of type
		/// TValue is returned. For example: if TValue is <see cref="Int32"/>, 0 is returned when the resultset is empty. 
		/// </summary>
		/// <typeparam name="TValue">The type of the value to return.</typeparam>
		/// <param name="adapter">The adapter to use for retrieval.</param>
		/// <param name="query">The query to use for the fetch.</param>
		/// <returns>Scalar value found or a TValue default value.</returns>
		public static TValue FetchScalar<TValue>(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// Limit(1) means ToScalarValue never sees more than one row, even when the query would
			// return several.
			var toReturn = adapter.FetchQuery(query.Limit(1));
			return toReturn.ToScalarValue<TValue>();
		}

		#endregion

		#region Extensions object[] fetch from query

		/// <summary>
		/// Fetches the query specified into a List of object[], which is convenient for fetching resultsets which don't
		/// have a suitable class mapping onto them. Uses the DataAccessAdapter passed in to execute the query. If the query has nested queries,
		/// the result is projected as a hierarchical resultset.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>filled list of object^arrays</returns>
		/// <seealso cref="FetchQuery{TElement}(IDataAccessAdapter, DynamicQuery{TElement})"/>
		public static List<object[]> FetchQuery(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// The query is prepared once, with this adapter's function mappings, before
			// NestedQueries is read and before either branch builds query parameters.
			query.PrepareForExecution(adapter.FunctionMappings);

			List<object[]> toReturn = null;
			// Any nested query switches to the hierarchical fetch, which builds its own result
			// list and may be retried by a recovery strategy. A flat query goes to FetchProjection
			// with a row projector.
			if(query.NestedQueries.Count > 0)
			{
				// hierarchical
				toReturn = FetchQueryAsHierarchicalProjection(adapter, query) as List<object[]>;
			}
			else
			{
				// The row projector appends one object[] per row into this list. With no rows, the
				// empty list is returned.
				toReturn = new List<object[]>();
				// sets requireDBNullPostProcessing to true
				FetchQueryAsProjection(adapter, query, new DataProjectorToObjectRowList(toReturn), true);
			}

			return toReturn;
		}

		#endregion

		#region Extensions List fetch from query

		/// <summary>
		/// Fetches the query specified into a List of TElement elements,
		/// based on the DynamicQuery specified, using the adapter specified. 
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>filled List of TElement elements</returns>
		public static List<TElement> FetchQuery<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			query.PrepareForExecution(adapter.FunctionMappings);

			List<TElement> toReturn = null;
			if(query.NestedQueries.Count > 0)
			{
				// The as cast yields null if the hierarchical result is not a List<TElement>. This
				// branch then returns null instead of throwing.
				toReturn = FetchQueryAsHierarchicalProjection(adapter, query) as List<TElement>;
			}
			else
			{
				// The projector appends into this list. An empty result gives an empty list, not
				// null.
				toReturn = new List<TElement>();
				// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
				FetchQueryAsProjection(adapter, query, new DataProjectorToObjectList<TElement>(toReturn, query.ProjectorFunc, query.GetProjectionNameToIndexMap()), false);
			}
			return toReturn;
		}
		
		/// <summary>
		/// Fetches the query specified into a List of TElement elements, which are based on the projection definition specified using the adapter specified. 
		/// The passed in source object is used to fetch the projection from, i.e. this source is used as the element of the From FROM clause.
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the resulting typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="projectionDefinition">the projection definition</param>
		/// <param name="source">The source.</param>
		/// <returns>filled List of TElement elements</returns>
		public static List<TElement> FetchQueryFromSource<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(projectionDefinition, "projectionDefinition");
			ArgumentVerifier.CantBeNull(source, "source");
			// Prepared before the projector list, the name-to-index map and the fields are taken
			// from the projection definition.
			projectionDefinition.PrepareForExecution(adapter.FunctionMappings);

			// The projector appends into this list, and this same list is returned. With no rows,
			// it comes back empty, not null.
			List<TElement> toReturn = new List<TElement>();
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			var da = adapter as DataAccessAdapterBase;
			if(da == null)
			{
				adapter.FetchProjection(projectionDefinition.GetProjectionAsProjectorsList(),
				                        new DataProjectorToObjectList<TElement>(toReturn, projectionDefinition.ProjectorFunc, projectionDefinition.GetProjectionNameToIndexMap()), source);
			}
			else
			{
				da.FetchProjection(projectionDefinition.GetProjectionAsProjectorsList(), 
					new DataProjectorToObjectList<TElement>(toReturn, projectionDefinition.ProjectorFunc, projectionDefinition.GetProjectionNameToIndexMap()), source, projectionDefinition.GetAllFieldsFromProjection(), false);
			}

			return toReturn;
		}

		#endregion

		#region Extensions fetching untyped returning

		/// <summary>
		/// Performs the query specified as an untyped projection. This method will not return any resultset, only fire an event for every element of the resultset
		/// to the projector specified. When the query.Origin element is specified, the first field's mapped on type is his target. If no 
		/// query.Origin has been specified in the query, the adapter will do its best to determine the right source. If the query contains no From clause / cant
		/// be determined, an InvalidOperationException is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="projector">Projector to use</param>
		public static void FetchAsProjection(this IDataAccessAdapter adapter, DynamicQuery query, IGeneralDataProjector projector)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(projector, "projector");
			query.PrepareForExecution(adapter.FunctionMappings);
			
			// resultset isn't hierarchical, IDataReaderHierarchyPopulator compatible or projector isn't a general data projector and Requires post processing
			// so execute the query as projection. 
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			FetchQueryAsProjection(adapter, query, projector, false);
		}


		/// <summary>
		/// Fetches the query as datareader using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="behavior">the command behavior to use for executing the query</param>
		/// <returns>open IDataReader with result set.</returns>
		/// <remarks>This method doesn't take nested queries into account</remarks>
		public static IDataReader FetchAsDataReader(this IDataAccessAdapter adapter, DynamicQuery query, CommandBehavior behavior)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			query.PrepareForExecution(adapter.FunctionMappings);
			// treat the datareader as the source and add projection specific code so it generates the correct queries
			return FetchQueryAsDataReader(adapter, query, behavior);
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <returns>a filled datatable with result set (a new instance where the resultset is filled in to)</returns>
		/// <remarks>This method doesn't take nested queries into account</remarks>
		public static DataTable FetchAsDataTable(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			// it's an anon query, pass in a DataProjectorToDataTable projector
			return FetchAsDataTable(adapter, query, new DataTable());
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="destination">The destination datatable</param>
		/// <returns>a filled datatable with result set (uses the destination datatable to fill with the resultset)</returns>
		/// <remarks>
		/// This method doesn't take nested queries into account.
		/// Using a static schema (schema-first) for a TypedTable in the destination is more efficient, but also slightly more memory consuming.
		/// </remarks>
		public static DataTable FetchAsDataTable(this IDataAccessAdapter adapter, DynamicQuery query, DataTable destination)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(destination, "destination");
			query.PrepareForExecution(adapter.FunctionMappings);
			// it's an anon query, pass in a DataProjectorToDataTable projector
			var projector = new DataProjectorToDataTable(destination);
			// BeginLoadData switches off notifications, index maintenance and constraints while
			// rows are added. They come back at EndLoadData.
			destination.BeginLoadData();
			// treat the projector as a general data projector
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			FetchQueryAsProjection(adapter, query, projector, false);
			// EndLoadData turns constraints back on. A ConstraintException for rows that break the
			// destination's constraints therefore surfaces here, after the fetch.
			destination.EndLoadData();
			return destination;
		}

		#endregion

		#region Async Extensions EntityCollection fetch from query

		/// <summary>
		/// Executes the query specified and fills and returns an EntityCollection of the entity type of the query.
		/// </summary>
		/// <typeparam name="TEntity">Type of the entity.</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		/// <remarks>The collection has to be a typed collection</remarks>
		public static Task<IEntityCollection2> FetchQueryAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query)
			where TEntity : IEntity2
		{
			// CancellationToken.None: this overload cannot be cancelled. The same holds for every
			// overload below that forwards None.
			return FetchQueryAsync(adapter, query, CancellationToken.None);
		}
	
		/// <summary>
		/// Executes the query specified and fills and returns an EntityCollection of the entity type of the query.
		/// </summary>
		/// <typeparam name="TEntity">Type of the entity.</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		/// <remarks>The collection has to be a typed collection</remarks>
		public static Task<IEntityCollection2> FetchQueryAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, CancellationToken cancellationToken)
			where TEntity : IEntity2
		{
			// The cast routes the call to the internal overload. Without it, this method would
			// call itself.
			return FetchQueryAsync(adapter, (IEntityQueryInternal)query, cancellationToken);
		}

		/// <summary>
		/// Executes the query specified and fills the collection passed in. 
		/// </summary>
		/// <typeparam name="TEntity">Type of the in query specified entity.</typeparam>
		/// <typeparam name="TCollection">Type of the collection to fill</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="collectionToFill">The collection to fill with the result set, cleared if already filled</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		public static Task<TCollection> FetchQueryAsync<TEntity, TCollection>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, TCollection collectionToFill)
			where TEntity : IEntity2
			where TCollection : IEntityCollection2
		{
			return FetchQueryAsync(adapter, (IEntityQueryInternal)query, collectionToFill, CancellationToken.None);
		}

		/// <summary>
		/// Executes the query specified and fills the collection passed in. 
		/// </summary>
		/// <typeparam name="TEntity">Type of the in query specified entity.</typeparam>
		/// <typeparam name="TCollection">Type of the collection to fill</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="collectionToFill">The collection to fill with the result set, cleared if already filled</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		public static Task<TCollection> FetchQueryAsync<TEntity, TCollection>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, TCollection collectionToFill, CancellationToken cancellationToken)
			where TEntity : IEntity2
			where TCollection : IEntityCollection2
		{
			// Without the cast to IEntityQueryInternal, this call would resolve to this same
			// method and recurse.
			return FetchQueryAsync(adapter, (IEntityQueryInternal)query, collectionToFill, cancellationToken);
		}

		#endregion

		#region Async Extensions SingleEntity / First Entity

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If no objects are found, null is returned.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity mapped onto the fetched entity fields or null if empty resultset.</returns>
		public static Task<TEntity> FetchFirstAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query) where TEntity : EntityBase2, IEntity2
		{
			return FetchFirstAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If no objects are found, null is returned.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Entity mapped onto the fetched entity fields or null if empty resultset.</returns>
		public static async Task<TEntity> FetchFirstAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, CancellationToken cancellationToken) where TEntity : EntityBase2, IEntity2
		{
			// This method is async, so these argument checks fault the returned task rather than
			// throwing at the call.
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// add limit to query so only one element is fetched
			var toReturn = await FetchQueryAsync(adapter, query.Limit(1), cancellationToken).ConfigureAwait(false);

			TEntity fetchedElement = default(TEntity);
			if(toReturn.Count > 0)
			{
				// The as cast yields null if the element is not a TEntity. Unlike the synchronous
				// form, the collection is left as it is.
				fetchedElement = toReturn[0] as TEntity;
			}

			return fetchedElement;
		}

		/// <summary>
		/// Fetches a single Entity based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity mapped onto the fetched entity fields.</returns>
		public static Task<TEntity> FetchSingleAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query) where TEntity : EntityBase2, IEntity2
		{
			return FetchSingleAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches a single Entity based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Entity mapped onto the fetched entity fields.</returns>
		public static async Task<TEntity> FetchSingleAsync<TEntity>(this IDataAccessAdapter adapter, EntityQuery<TEntity> query, CancellationToken cancellationToken) where TEntity : EntityBase2, IEntity2
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// No limit, so a second row can be counted. ConfigureAwait(false) keeps the
			// continuation off the captured context, so a caller blocking on the task from a UI or
			// request context does not deadlock.
			var toReturn = await FetchQueryAsync(adapter, query, cancellationToken).ConfigureAwait(false);
			int objectCount = toReturn.Count;
			if(objectCount != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.",
															  objectCount));
			}

			// The as cast yields null if the element is not a TEntity.
			return toReturn[0] as TEntity;
		}

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If not a single instance is found, null is returned
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Entity of type T mapped onto the fetched entity fields.</returns>
		public static Task<T> FetchFirstAsync<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query)
		{
			return FetchFirstAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches the first element of the query specified. Uses the DataAccessAdapter object passed in to execute the query. If not a single instance is found, null is returned
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Entity of type T mapped onto the fetched entity fields.</returns>
		public static async Task<T> FetchFirstAsync<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// add limit to query so only one element is fetched
			var toReturn = await FetchQueryAsync(adapter, query.Limit(1), cancellationToken).ConfigureAwait(false);
			// Same as the synchronous form: default(T) on an empty result, which is 0 rather than
			// null when T is int.
			return toReturn.FirstOrDefault();
		}

		/// <summary>
		/// Fetches a single instance of type T, based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Instance mapped onto the fetched values</returns>
		public static Task<T> FetchSingleAsync<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query)
		{
			return FetchSingleAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches a single instance of type T, based on the query specified. Uses the DataAccessAdapter object passed in to execute the query. If the query doesn't result in exactly one instance,
		/// an exception is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Instance mapped onto the fetched values</returns>
		public static async Task<T> FetchSingleAsync<T>(this IDataAccessAdapter adapter, DynamicQuery<T> query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// All rows are fetched so the count below reflects the full result.
			var toReturn = await FetchQueryAsync(adapter, query, cancellationToken).ConfigureAwait(false);
			int objectCount = toReturn.Count;
			if(objectCount != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.",
															  objectCount));
			}

			return toReturn[0];
		}

		#endregion

		#region Async Extensions Scalar values

		/// <summary>
		/// Fetches a scalar value, based on the query specified. If the query resultset is empty, the default value of type
		/// TValue is returned. For example: if TValue is <see cref="Int32"/>, 0 is returned when the resultset is empty. 
		/// </summary>
		/// <typeparam name="TValue">The type of the value to return.</typeparam>
		/// <param name="adapter">The adapter to use for retrieval.</param>
		/// <param name="query">The query to use for the fetch.</param>
		/// <returns>Scalar value found or a TValue default value.</returns>
		public static Task<TValue> FetchScalarAsync<TValue>(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			return FetchScalarAsync<TValue>(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches a scalar value, based on the query specified. If the query resultset is empty, the default value of type
		/// TValue is returned. For example: if TValue is <see cref="Int32"/>, 0 is returned when the resultset is empty. 
		/// </summary>
		/// <typeparam name="TValue">The type of the value to return.</typeparam>
		/// <param name="adapter">The adapter to use for retrieval.</param>
		/// <param name="query">The query to use for the fetch.</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Scalar value found or a TValue default value.</returns>
		public static async Task<TValue> FetchScalarAsync<TValue>(this IDataAccessAdapter adapter, DynamicQuery query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			// At most one row reaches ToScalarValue because of Limit(1).
			var toReturn = await FetchQueryAsync(adapter, query.Limit(1), cancellationToken).ConfigureAwait(false);
			return toReturn.ToScalarValue<TValue>();
		}

		#endregion

		#region Async Extensions object[] fetch from query

		/// <summary>
		/// Fetches the query specified into a List of object[], which is convenient for fetching resultsets which don't
		/// have a suitable class mapping onto them. Uses the DataAccessAdapter passed in to execute the query. If the query has nested queries,
		/// the result is projected as a hierarchical resultset.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>filled list of object^arrays</returns>
		/// <seealso cref="FetchQueryAsync{TElement}(IDataAccessAdapter, DynamicQuery{TElement})"/>
		public static Task<List<object[]>> FetchQueryAsync(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			return FetchQueryAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches the query specified into a List of object[], which is convenient for fetching resultsets which don't
		/// have a suitable class mapping onto them. Uses the DataAccessAdapter passed in to execute the query. If the query has nested queries,
		/// the result is projected as a hierarchical resultset.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>filled list of object^arrays</returns>
		/// <seealso cref="FetchQueryAsync{TElement}(IDataAccessAdapter, DynamicQuery{TElement})"/>
		public static async Task<List<object[]>> FetchQueryAsync(this IDataAccessAdapter adapter, DynamicQuery query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			query.PrepareForExecution(adapter.FunctionMappings);

			List<object[]> toReturn;
			if(query.NestedQueries.Count > 0)
			{
				var t = await FetchQueryAsHierarchicalProjectionAsync(adapter, query, cancellationToken).ConfigureAwait(false);
				// Same conversion as the synchronous version: null when the materialized list is
				// not a List<object[]>.
				toReturn = t as List<object[]>;
			}
			else
			{
				// Filled by the projector and returned as is; empty when there are no rows.
				toReturn = new List<object[]>();
				// sets requireDBNullPostProcessing to true
				await FetchQueryAsProjectionAsync(adapter, query, new DataProjectorToObjectRowList(toReturn), true, cancellationToken).ConfigureAwait(false);
			}

			return toReturn;
		}

		#endregion

		#region Async Extensions List fetch from query

		/// <summary>
		/// Fetches the query specified into a List of TElement elements,
		/// based on the DynamicQuery specified, using the adapter specified. 
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>filled List of TElement elements</returns>
		public static Task<List<TElement>> FetchQueryAsync<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> query)
		{
			return FetchQueryAsync(adapter, query, CancellationToken.None);
		}

		/// <summary>
		/// Fetches the query specified into a List of TElement elements,
		/// based on the DynamicQuery specified, using the adapter specified. 
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>filled List of TElement elements</returns>
		public static async Task<List<TElement>> FetchQueryAsync<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			query.PrepareForExecution(adapter.FunctionMappings);

			List<TElement> toReturn;
			if(query.NestedQueries.Count > 0)
			{
				var t = await FetchQueryAsHierarchicalProjectionAsync(adapter, query, cancellationToken).ConfigureAwait(false);
				// null when the materialized list is not a List<TElement>.
				toReturn = t as List<TElement>;
			}
			else
			{
				// Filled by the projector; empty, not null, when there are no rows.
				toReturn = new List<TElement>();
				// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
				await FetchQueryAsProjectionAsync(adapter, query, new DataProjectorToObjectList<TElement>(toReturn, query.ProjectorFunc, query.GetProjectionNameToIndexMap()), false, cancellationToken).ConfigureAwait(false);
			}
			return toReturn;
		}

		#endregion

		#region Async Extensions fetching untyped returning

		/// <summary>
		/// Performs the query specified as an untyped projection. This method will not return any resultset, only fire an event for every element of the resultset
		/// to the projector specified. When the query.Origin element is specified, the first field's mapped on type is his target. If no 
		/// query.Origin has been specified in the query, the adapter will do its best to determine the right source. If the query contains no From clause / cant
		/// be determined, an InvalidOperationException is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="projector">Projector to use</param>
		public static Task FetchAsProjectionAsync(this IDataAccessAdapter adapter, DynamicQuery query, IGeneralDataProjector projector)
		{
			// The task from this overload cannot be cancelled, since it forwards
			// CancellationToken.None.
			return FetchAsProjectionAsync(adapter, query, projector, CancellationToken.None);
		}

		/// <summary>
		/// Performs the query specified as an untyped projection. This method will not return any resultset, only fire an event for every element of the resultset
		/// to the projector specified. When the query.Origin element is specified, the first field's mapped on type is his target. If no 
		/// query.Origin has been specified in the query, the adapter will do its best to determine the right source. If the query contains no From clause / cant
		/// be determined, an InvalidOperationException is thrown.
		/// </summary>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="projector">Projector to use</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		public static Task FetchAsProjectionAsync(this IDataAccessAdapter adapter, DynamicQuery query, IGeneralDataProjector projector, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(projector, "projector");
			query.PrepareForExecution(adapter.FunctionMappings);

			// resultset isn't hierarchical, IDataReaderHierarchyPopulator compatible or projector isn't a general data projector and Requires post processing
			// so execute the query as projection. 
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			return FetchQueryAsProjectionAsync(adapter, query, projector, false, cancellationToken);
		}

		/// <summary>
		/// Fetches the query as datareader using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="behavior">the command behavior to use for executing the query</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>IDataReader with result set.</returns>
		/// <remarks>This method doesn't take nested queries into account</remarks>
		public static async Task<IDataReader> FetchAsDataReaderAsync(this IDataAccessAdapter adapter, DynamicQuery query, CommandBehavior behavior, CancellationToken cancellationToken)
		{
			// This method is async, so a null argument surfaces as a faulted task when awaited,
			// not as an immediate throw at the call.
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			query.PrepareForExecution(adapter.FunctionMappings);
			// treat the datareader as the source and add projection specific code so it generates the correct queries
			return await FetchQueryAsDataReaderAsync(adapter, query, behavior, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <returns>a filled datatable with result set (a new instance where the resultset is filled in to)</returns>
		/// <remarks>This method doesn't take nested queries into account</remarks>
		public static Task<DataTable> FetchAsDataTableAsync(this IDataAccessAdapter adapter, DynamicQuery query)
		{
			// it's an anon query, pass in a DataProjectorToDataTable projector
			return FetchAsDataTableAsync(adapter, query, new DataTable(), CancellationToken.None);
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="destination">The destination datatable</param>
		/// <returns>a filled datatable with result set (uses the destination datatable to fill with the resultset)</returns>
		/// <remarks>
		/// This method doesn't take nested queries into account.
		/// Using a static schema (schema-first) for a TypedTable in the destination is more efficient, but also slightly more memory consuming.
		/// </remarks>
		public static Task<DataTable> FetchAsDataTableAsync(this IDataAccessAdapter adapter, DynamicQuery query, DataTable destination)
		{
			// it's an anon query, pass in a DataProjectorToDataTable projector
			return FetchAsDataTableAsync(adapter, query, destination, CancellationToken.None);
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>a filled datatable with result set (a new instance where the resultset is filled in to)</returns>
		/// <remarks>This method doesn't take nested queries into account</remarks>
		public static Task<DataTable> FetchAsDataTableAsync(this IDataAccessAdapter adapter, DynamicQuery query, CancellationToken cancellationToken)
		{
			// it's an anon query, pass in a DataProjectorToDataTable projector
			return FetchAsDataTableAsync(adapter, query, new DataTable(), cancellationToken);
		}

		/// <summary>
		/// Fetches the query as a datatable using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="destination">The destination datatable</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>a filled datatable with result set (uses the destination datatable to fill with the resultset)</returns>
		/// <remarks>
		/// This method doesn't take nested queries into account.
		/// Using a static schema (schema-first) for a TypedTable in the destination is more efficient, but also slightly more memory consuming.
		/// </remarks>
		public static async Task<DataTable> FetchAsDataTableAsync(this IDataAccessAdapter adapter, DynamicQuery query, DataTable destination, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(destination, "destination");
			query.PrepareForExecution(adapter.FunctionMappings);
			// it's an anon query, pass in a DataProjectorToDataTable projector
			var projector = new DataProjectorToDataTable(destination);
			// Loading mode is switched on for the whole asynchronous fill and ends only after the
			// fetch completes.
			destination.BeginLoadData();
			// treat the projector as a general data projector
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			await FetchQueryAsProjectionAsync(adapter, query, projector, false, cancellationToken).ConfigureAwait(false);
			// Constraints on the destination are checked again here, after all rows are in.
			destination.EndLoadData();
			return destination;
		}

		/// <summary>
		/// Fetches the query specified into a List of TElement elements, which are based on the projection definition specified using the adapter specified. 
		/// The passed in source object is used to fetch the projection from, i.e. this source is used as the element of the From FROM clause.
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the resulting typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="projectionDefinition">the projection definition</param>
		/// <param name="source">The source.</param>
		/// <returns>filled List of TElement elements</returns>
		public static Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source)
		{
			return FetchQueryFromSourceAsync(adapter, projectionDefinition, source, CancellationToken.None);
		}
		
		/// <summary>
		/// Fetches the query specified into a List of TElement elements, which are based on the projection definition specified using the adapter specified. 
		/// The passed in source object is used to fetch the projection from, i.e. this source is used as the element of the From FROM clause.
		/// </summary>
		/// <typeparam name="TElement">Type of the elements in the resulting typed list.</typeparam>
		/// <param name="adapter">adapter to use for retrieval</param>
		/// <param name="projectionDefinition">the projection definition</param>
		/// <param name="source">The source.</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>filled List of TElement elements</returns>
		public static async Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDataAccessAdapter adapter, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(projectionDefinition, "projectionDefinition");
			ArgumentVerifier.CantBeNull(source, "source");
			projectionDefinition.PrepareForExecution(adapter.FunctionMappings);

			List<TElement> toReturn = new List<TElement>();
			// IMPORTANT: DON'T ASSUME requireDBNullPostProcessing is true here. We still have to be sure about it by checking the projector's Aggregates count.
			var da = adapter as DataAccessAdapterBase;
			if(da == null)
			{
				await adapter.FetchProjectionAsync(projectionDefinition.GetProjectionAsProjectorsList(),
				                              new DataProjectorToObjectList<TElement>(toReturn, projectionDefinition.ProjectorFunc, projectionDefinition.GetProjectionNameToIndexMap()), source, cancellationToken).ConfigureAwait(false);
			}
			else
			{
				await
					da.FetchProjectionAsync(projectionDefinition.GetProjectionAsProjectorsList(),
					                        new DataProjectorToObjectList<TElement>(toReturn, projectionDefinition.ProjectorFunc, projectionDefinition.GetProjectionNameToIndexMap()), source, projectionDefinition.GetAllFieldsFromProjection(), false, cancellationToken).ConfigureAwait(false);
			}

			return toReturn;
		}
		#endregion

		#region Private Members
		
		#region Private Members fetching EntityCollection from query

		/// <summary>
		/// Executes the query specified and fills the collection passed in. 
		/// </summary>
		/// <typeparam name="TCollection">Type of the collection to fill</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="collectionToFill">The collection to fill with the result set, cleared if already filled</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		internal static async Task<TCollection> FetchQueryAsync<TCollection>(this IDataAccessAdapter adapter, IEntityQueryInternal query, TCollection collectionToFill, CancellationToken cancellationToken)
			where TCollection : IEntityCollection2
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(collectionToFill, "collectionToFill");

			// Prepared before the context is touched and before the query parameters are built
			// from the query.
			query.PrepareForExecution(adapter.FunctionMappings);
			if(query.ContextToUse != null)
			{
				// have to add the collection to fill to it as well as the context is used underneath
				query.ContextToUse.Add(collectionToFill);
			}

			// Get the query parameters to execute the query with. Specify null for the entity fields, causing the
			// target to use the fields in the entity type to generate the select clause.
			var parameters = query.GetQueryParameters(null, false);
			// The caller's collection becomes the fetch target, so the same instance is filled and
			// returned.
			parameters.CollectionToFetch = collectionToFill;

			await adapter.FetchEntityCollectionAsync(parameters, cancellationToken).ConfigureAwait(false);
			return collectionToFill;
		}


		/// <summary>
		/// Executes the query specified and fills and returns an EntityCollection of the entity type of the query.
		/// </summary>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		/// <remarks>The collection has to be a typed collection</remarks>
		internal static async Task<IEntityCollection2> FetchQueryAsync(this IDataAccessAdapter adapter, IEntityQueryInternal query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// The query's creator must be an IElementCreator2. A null creator also fails this cast
			// and gets the same exception as a wrong type.
			var ec = query.Creator as IElementCreator2;
			if(ec == null)
			{
				throw new ORMQueryConstructionException("The ElementCreator in the query specified is either null or of the wrong type.");
			}

			// The collection comes from the factory for query.EntityType, so it is created for
			// exactly the queried entity type.
			var collection = ec.GetFactory(query.EntityType).CreateEntityCollection();

			return await FetchQueryAsync(adapter, query, collection, cancellationToken).ConfigureAwait(false);
		}


		/// <summary>
		/// Executes the query specified and fills the collection passed in. 
		/// </summary>
		/// <typeparam name="TCollection">Type of the collection to fill</typeparam>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <param name="collectionToFill">The collection to fill with the result set, cleared if already filled</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		internal static TCollection FetchQuery<TCollection>(this IDataAccessAdapter adapter, IEntityQueryInternal query, TCollection collectionToFill)
			where TCollection : IEntityCollection2
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(collectionToFill, "collectionToFill");

			// The collection's factory type must be the query's entity type or a base of it. For
			// example, a collection for a base entity accepts a query for a subtype, but a subtype
			// collection rejects a base-type query. The check runs before PrepareForExecution, so
			// a mismatch fails without preparing the query.
			if(!collectionToFill.EntityFactoryToUse.ForEntityType.IsAssignableFrom(query.EntityType))
			{
				throw new ORMQueryConstructionException("The collection specified can't contain entities of type '" + query.EntityType.FullName + "'. Did you specify the wrong collection?");
			}

			query.PrepareForExecution(adapter.FunctionMappings);
			if(query.ContextToUse != null)
			{
				// have to add the collection to fill to it as well as the context is used underneath
				query.ContextToUse.Add(collectionToFill);
			}

			// Get the query parameters to execute the query with. Specify null for the entity fields, causing the
			// target to use the fields in the entity type to generate the select clause.
			QueryParameters parameters = query.GetQueryParameters(null, false);
			// The fetch fills the caller's collection in place; the returned value is that same
			// instance.
			parameters.CollectionToFetch = collectionToFill;

			adapter.FetchEntityCollection(parameters);
			return collectionToFill;
		}


		/// <summary>
		/// Executes the query specified and fills and returns an EntityCollection of the entity type of the query. 
		/// </summary>
		/// <param name="adapter">Adapter to use for retrieval</param>
		/// <param name="query">Query to execute</param>
		/// <returns>Collection populated with the entities resulting from the query</returns>
		/// <remarks>The collection has to be a typed collection</remarks>
		internal static IEntityCollection2 FetchQuery(this IDataAccessAdapter adapter, IEntityQueryInternal query)
		{
			ArgumentVerifier.CantBeNull(adapter, "adapter");
			ArgumentVerifier.CantBeNull(query, "query");

			// A null or foreign creator both end up here and throw the same exception.
			var ec = query.Creator as IElementCreator2;
			if(ec == null)
			{
				throw new ORMQueryConstructionException("The ElementCreator in the query specified is either null or of the wrong type.");
			}

			// The collection is built by the factory for query.EntityType, so the type check in
			// the overload below passes for it.
			var collection = ec.GetFactory(query.EntityType).CreateEntityCollection();
			return FetchQuery(adapter, query, collection);
		}

		#endregion

		#region Private Members fetching untyped returning

		/// <summary>
		/// Fetches the query as an untyped list of projected rows, using the adapter and query specified.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <param name="projector">The projector to use.</param>
		/// <param name="requireDBNullPostProcessing">if set to true, the projector's ProcessDBNullValuesInAggregates is set on true.</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns></returns>
		static async Task FetchQueryAsProjectionAsync(IDataAccessAdapter adapter, DynamicQuery query, IGeneralDataProjector projector, bool requireDBNullPostProcessing, CancellationToken cancellationToken)
		{
			// The projection is turned into the select list, and requireDBNullPostProcessing is
			// passed on to the query parameters exactly as the caller set it.
			var parameters = query.GetQueryParameters(q => q.GetProjectionAsEntityFields2(), requireDBNullPostProcessing);
			await adapter.FetchProjectionAsync(query.GetProjectionAsProjectorsList(), projector, parameters, cancellationToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Fetches the query as datareader using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="behavior">the command behavior to use for executing the query</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns>open IDataReader with result set.</returns>
		private static async Task<IDataReader> FetchQueryAsDataReaderAsync(IDataAccessAdapter adapter, DynamicQuery query, CommandBehavior behavior, CancellationToken cancellationToken)
		{
			QueryParameters queryParameters = query.GetQueryParameters(q => q.GetProjectionAsEntityFields2());
			// The reader comes back open and the caller owns it. The behavior value is handed on
			// to FetchDataReaderAsync unchanged.
			return await adapter.FetchDataReaderAsync(behavior, queryParameters, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Fetches the query as an IList using the adapter and query specified.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns></returns>
		private static async Task<IList> FetchQueryAsHierarchicalProjectionAsync(IDataAccessAdapter adapter, DynamicQuery query, CancellationToken cancellationToken)
		{
			// The whole implementation, including opening and closing the connection, is wrapped
			// in a delegate. A recovery strategy can then rerun it from the start on each attempt.
			Func<Task<IList>> actualChainElementToExecute = () => FetchQueryAsHierarchicalProjectionImplAsync(adapter, query, cancellationToken);

			var daba = adapter as DataAccessAdapterBase;
			// A DataAccessAdapterBase is asked for its strategy through
			// ObtainActiveRecoveryStrategyToUse. Any other IDataAccessAdapter only offers its
			// ActiveRecoveryStrategy property.
			var activeRecoveryStrategy = daba == null ? adapter.ActiveRecoveryStrategy : daba.ObtainActiveRecoveryStrategyToUse();
			// A recovery strategy is never used while a transaction is in progress, because a
			// retry would rerun only this fetch and not the work the transaction already did. In
			// that case, and when no strategy is set, the fetch runs exactly once.
			if(activeRecoveryStrategy == null || adapter.IsTransactionInProgress)
			{
				// No recovery strategy active or transaction in progress, invoke directly.
				return await actualChainElementToExecute().ConfigureAwait(false);
			}

			return await activeRecoveryStrategy.ExecuteAsync(actualChainElementToExecute, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// This method actually handles executing the query and return the IList with the projection.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <param name="cancellationToken">A cancellation token which can be signaled to cancel the asynchronous operation.</param>
		/// <returns></returns>
		private static async Task<IList> FetchQueryAsHierarchicalProjectionImplAsync(IDataAccessAdapter adapter, DynamicQuery query, CancellationToken cancellationToken)
		{
			// The connection state is captured before anything changes, because the finally block
			// must restore it exactly. The transaction flag is read here, at the start, so it is
			// the caller's transaction that decides later whether the connection may be closed.
			bool keepConnectionOpenSave = adapter.KeepConnectionOpen;
			bool isTransactionInProgress = adapter.IsTransactionInProgress;
			try
			{
				// we can't use the underlying hierarchy populator of the IDataReaderHierarchyPopulator framework as we have to perform the fetch ourselves, so the connection has to be kept open.
				adapter.KeepConnectionOpen = true;
				// The connection is opened only after KeepConnectionOpen is set to true. This way
				// the adapter keeps it open across every query the hierarchical fetcher runs for
				// the root and its nested queries.
				await adapter.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);
				var hierarchyFetcher = new HierarchicalFetcherAdapter(adapter);
				// Only the materialized objects of the hierarchical result are returned, as the
				// IList the callers convert.
				return (await hierarchyFetcher.ExecuteHierarchicalValueListProjectionAsync(query, null, cancellationToken).ConfigureAwait(false)).MaterializedObjects;
			}
			finally
			{
				// Restored in the finally block, so the caller's setting survives both a normal
				// return and an exception from the hierarchical fetch.
				adapter.KeepConnectionOpen = keepConnectionOpenSave;
				// The connection is closed only when the caller neither kept it open nor had a
				// transaction running when the fetch began. In either of those cases the
				// connection belongs to the caller and must stay open.
				if(!keepConnectionOpenSave && !isTransactionInProgress)
				{
					// This also runs when the fetch throws. Under a recovery strategy, each retry
					// therefore starts from a closed connection and opens it again itself.
					adapter.CloseConnection();
				}
			}
		}

		/// <summary>
		/// Fetches the query as untyped projection, using the adapter and query specified.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <param name="projector">The projector to use.</param>
		/// <param name="requireDBNullPostProcessing">if set to true, the projector's ProcessDBNullValuesInAggregates is set on true.</param>
		private static void FetchQueryAsProjection(IDataAccessAdapter adapter, DynamicQuery query, IGeneralDataProjector projector, bool requireDBNullPostProcessing)
		{
			// The projection is the select list, and the DBNull flag goes to the query parameters
			// unchanged.
			QueryParameters queryParameters = query.GetQueryParameters(q => q.GetProjectionAsEntityFields2(), requireDBNullPostProcessing);
			adapter.FetchProjection(query.GetProjectionAsProjectorsList(), projector, queryParameters);
		}

		/// <summary>
		/// Fetches the query as datareader using the adapter specified
		/// </summary>
		/// <param name="adapter">adapter to use for fetching the data</param>
		/// <param name="query">The query to execute</param>
		/// <param name="behavior">the command behavior to use for executing the query</param>
		/// <returns>open IDataReader with result set.</returns>
		static IDataReader FetchQueryAsDataReader(IDataAccessAdapter adapter, DynamicQuery query, CommandBehavior behavior)
		{
			// Doesn't take nested queries into account!
			QueryParameters queryParameters = query.GetQueryParameters(q => q.GetProjectionAsEntityFields2());
			// The open reader is handed to the caller, who must close it. The behavior value is
			// passed through to FetchDataReader unchanged.
			return adapter.FetchDataReader(behavior, queryParameters);
		}
		
		/// <summary>
		/// Fetches the query as an IList using the adapter and query specified.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		static IList FetchQueryAsHierarchicalProjection(IDataAccessAdapter adapter, DynamicQuery query)
		{
			// A delegate, so the strategy can call the whole implementation again, connection
			// handling included, on every attempt.
			Func<IList> actualChainElementToExecute = () => FetchQueryAsHierarchicalProjectionImpl(adapter, query);

			var daba = adapter as DataAccessAdapterBase;
			var activeRecoveryStrategy = daba == null ? adapter.ActiveRecoveryStrategy : daba.ObtainActiveRecoveryStrategyToUse();
			// This is the same rule as the async path, written the other way round: the strategy
			// wraps the fetch only when one exists and no transaction is in progress.
			if(activeRecoveryStrategy != null && !adapter.IsTransactionInProgress)
			{
				return activeRecoveryStrategy.Execute(actualChainElementToExecute);
			}

			return actualChainElementToExecute();
		}

		/// <summary>
		/// This method actually handles executing the query and return the IList with the projection.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		static IList FetchQueryAsHierarchicalProjectionImpl(IDataAccessAdapter adapter, DynamicQuery query)
		{
			// Same bookkeeping as the async variant: the flags are saved before KeepConnectionOpen
			// is forced on, so the finally block can put them back.
			bool keepConnectionOpenSave = adapter.KeepConnectionOpen;
			bool isTransactionInProgress = adapter.IsTransactionInProgress;
			try
			{
				// we can't use the underlying hierarchy populator of the IDataReaderHierarchyPopulator framework as we have to perform the fetch ourselves, so the connection has to be kept open.
				adapter.KeepConnectionOpen = true;
				// Opened after KeepConnectionOpen is set, so the connection stays open for all
				// queries of the hierarchy.
				adapter.OpenConnection();
				HierarchicalFetcherAdapter hierarchyFetcher = new HierarchicalFetcherAdapter(adapter);
				return hierarchyFetcher.ExecuteHierarchicalValueListProjection(query, null).MaterializedObjects;
			}
			finally
			{
				adapter.KeepConnectionOpen = keepConnectionOpenSave;
				// Close only if the caller neither kept the connection open nor had a transaction
				// when the fetch started.
				if(!keepConnectionOpenSave && !isTransactionInProgress)
				{
					adapter.CloseConnection();
				}
			}
		}
		#endregion

		#endregion
	}
}
