using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec.SelfServicing
{
	/// <summary>Class which contains extension methods for self servicing queries</summary>
	public static class AsyncSelfServicingExtensionMethods
	{
		/// <summary>Fetches into the EntityCollection passed in the query specified.</summary>
		/// <typeparam name="TEntity">Type of the entities in the entitycollection</typeparam>
		/// <param name="toFill">The entity collection to fill</param>
		/// <param name="query">The query to use to retrieve the entities to put in the collection specified</param>
		/// <returns>
		/// The IEntityCollection instance specified with its content reloaded with the results of the query specified.
		/// </returns>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<IEntityCollection> GetMultiAsync<TEntity>(this IEntityCollection toFill, EntityQuery<TEntity> query)
			where TEntity : IEntity
		{
			return GetMultiAsync<TEntity>(toFill, query, CancellationToken.None);
		}

		/// <summary>Fetches into the EntityCollection passed in the query specified.</summary>
		/// <typeparam name="TEntity">Type of the entities in the entitycollection</typeparam>
		/// <param name="toFill">The entity collection to fill</param>
		/// <param name="query">The query to use to retrieve the entities to put in the collection specified</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// The IEntityCollection instance specified with its content reloaded with the results of the query specified.
		/// </returns>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<IEntityCollection> GetMultiAsync<TEntity>(this IEntityCollection toFill, EntityQuery<TEntity> query, CancellationToken cancellationToken)
			where TEntity : IEntity
		{
			// The cast to the internal query interface routes this call to the internal
			// GetMultiAsync, which performs the validation.
			return toFill.GetMultiAsync((IEntityQueryInternal)query, cancellationToken);
		}


		/// <summary>Retrieves the entity of the type of the query, which is mapped on the first element found in the query resultset. The query will be limited to only
		/// return 1 element for reasons of performance.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetFirstAsync<TEntity>(this EntityQuery<TEntity> query) where TEntity : EntityBase, IEntity
		{
			return query.GetFirstAsync<TEntity>((ITransaction)null, CancellationToken.None);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the first element found in the query resultset. The query will be limited to only
		/// return 1 element for reasons of performance.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetFirstAsync<TEntity>(this EntityQuery<TEntity> query, CancellationToken cancellationToken) where TEntity : EntityBase, IEntity
		{
			return query.GetFirstAsync<TEntity>((ITransaction)null, cancellationToken);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the first element found in the query resultset. The query will be limited to only
		/// return 1 element for reasons of performance. The transaction specified has to be used to add the entity to the entitycollection which will contain its results.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="transactionToUse">transaction to use during the action</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetFirstAsync<TEntity>(this EntityQuery<TEntity> query, ITransaction transactionToUse) where TEntity : EntityBase, IEntity
		{
			return query.GetFirstAsync<TEntity>(transactionToUse, CancellationToken.None);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the first element found in the query resultset. The query will be limited to only
		/// return 1 element for reasons of performance. The transaction specified has to be used to add the entity to the entitycollection which will contain its results.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="transactionToUse">transaction to use during the action</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static async Task<TEntity> GetFirstAsync<TEntity>(this EntityQuery<TEntity> query, ITransaction transactionToUse, CancellationToken cancellationToken) where TEntity : EntityBase, IEntity
		{
			ArgumentVerifier.CantBeNull(query, "query");
			// The creator must implement IElementCreator, because the entity factory is obtained
			// from it. Any other creator type, or none at all, fails here before any database
			// access.
			var queryImpl = query.Creator as IElementCreator;
			if(queryImpl == null)
			{
				throw new ORMQueryConstructionException("The ElementCreator in the query specified is either null or of the wrong type.");
			}
			// fill a list of TEntity objects, then return the first.
			IEntityCollection results = queryImpl.GetFactory(typeof(TEntity)).CreateEntityCollection();
			if(transactionToUse != null)
			{
				// The collection, not the entity, is added to the transaction before the fetch, so
				// the fetch runs on that transaction's connection. With a null transaction the
				// fetch runs outside any transaction.
				transactionToUse.Add(results);
			}
			// Limit(1) keeps the database from returning more than one row, since only the first
			// entity is used. Cancellation stops the fetch, and the fault surfaces through the
			// returned task.
			await results.GetMultiAsync(query.Limit(1), cancellationToken).ConfigureAwait(false);
			// Returns null when the query found no row, so callers must handle a null entity. The
			// "as" cast also yields null if the collection holds an entity that is not a TEntity.
			return ((results.Count <= 0) ? null : results[0] as TEntity);
		}
		

		/// <summary>Retrieves the first element of the type contained in the query specified</summary>
		/// <typeparam name="T">Type of the element to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <returns>Instance of the type T specified, containing the first element in the query resultset. If the resultset is empty, and empty instance of T will be returned (default(T))</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		public static Task<T> GetFirstAsync<T>(this IDao dao, DynamicQuery<T> query)
		{
			return dao.GetFirstAsync<T>(query, null, CancellationToken.None);
		}

		/// <summary>Retrieves the first element of the type contained in the query specified</summary>
		/// <typeparam name="T">Type of the element to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of the type T specified, containing the first element in the query resultset. If the resultset is empty, and empty instance of T will be returned (default(T))</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		public static Task<T> GetFirstAsync<T>(this IDao dao, DynamicQuery<T> query, CancellationToken cancellationToken)
		{
			return dao.GetFirstAsync<T>(query, null, cancellationToken);
		}

		/// <summary>Retrieves the first element of the type contained in the query specified</summary>
		/// <typeparam name="T">Type of the element to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>Instance of the type T specified, containing the first element in the query resultset. If the resultset is empty, and empty instance of T will be returned (default(T))</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		public static Task<T> GetFirstAsync<T>(this IDao dao, DynamicQuery<T> query, ITransaction transactionToUse)
		{
			return dao.GetFirstAsync<T>(query, transactionToUse, CancellationToken.None);
		}

		/// <summary>Retrieves the first element of the type contained in the query specified</summary>
		/// <typeparam name="T">Type of the element to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of the type T specified, containing the first element in the query resultset. If the resultset is empty, and empty instance of T will be returned (default(T))</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		public static async Task<T> GetFirstAsync<T>(this IDao dao, DynamicQuery<T> query, ITransaction transactionToUse, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");

			// limit the query to return 1 element.
			var toReturn = (await dao.FetchQueryAsync(query.Limit(1), transactionToUse, cancellationToken).ConfigureAwait(false)).FirstOrDefault();
			return toReturn;
		}


		/// <summary>Retrieves the entity of the type of the query, which is mapped on the only element found in the query resultset.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't result in exactly 1 element</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetSingleAsync<TEntity>(this EntityQuery<TEntity> query) where TEntity : EntityBase, IEntity
		{
			return query.GetSingleAsync<TEntity>(null, CancellationToken.None);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the only element found in the query resultset.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't result in exactly 1 element</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetSingleAsync<TEntity>(this EntityQuery<TEntity> query, CancellationToken cancellationToken) where TEntity : EntityBase, IEntity
		{
			return query.GetSingleAsync<TEntity>(null, cancellationToken);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the only element found in the query resultset. 
		/// The entity is added to the TransactionToUse specified, which allows the caller to do the transaction.Commit() method call.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't result in exactly 1 element</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static Task<TEntity> GetSingleAsync<TEntity>(this EntityQuery<TEntity> query, ITransaction transactionToUse) where TEntity : EntityBase, IEntity
		{
			return query.GetSingleAsync<TEntity>(transactionToUse, CancellationToken.None);
		}

		/// <summary>Retrieves the entity of the type of the query, which is mapped on the only element found in the query resultset. 
		/// The entity is added to the TransactionToUse specified, which allows the caller to do the transaction.Commit() method call.</summary>
		/// <typeparam name="TEntity">Type of the entity to retrieve</typeparam>
		/// <param name="query">The query to use when retrieving the entity using the context in the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of TEntity with the data inside it.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't result in exactly 1 element</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		public static async Task<TEntity> GetSingleAsync<TEntity>(this EntityQuery<TEntity> query, ITransaction transactionToUse, CancellationToken cancellationToken) where TEntity : EntityBase, IEntity
		{
			ArgumentVerifier.CantBeNull(query, "query");
			var queryImpl = query.Creator as IElementCreator;
			if(queryImpl == null)
			{
				throw new ORMQueryConstructionException("The ElementCreator in the query specified is either null or of the wrong type.");
			}
			// fill a list of TEntity objects, then return the first.
			IEntityCollection results = queryImpl.GetFactory(typeof(TEntity)).CreateEntityCollection();
			if(transactionToUse != null)
			{
				// As in GetFirstAsync, the collection joins the transaction before the fetch so
				// that the read takes part in it.
				transactionToUse.Add(results);
			}
			// Unlike GetFirstAsync, this fetch is not limited. All matching rows are loaded so
			// that the count check below can detect more than one.
			await results.GetMultiAsync(query, cancellationToken).ConfigureAwait(false);
			// Both zero rows and two or more rows throw. For example, 0 rows gives "resulted in 0
			// elements", and 3 rows gives "resulted in 3 elements".
			if(results.Count != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.", results.Count));
			}

			return results[0] as TEntity;
		}


		/// <summary>Retrieves a single element, of type T, as defined in the DynamicQuery specified. 
		/// This query is checked at runtime for the projection type, any grouping and aggragating elements and limit elements. 
		/// Please note that this method requires a DAO to be specified, for querying the database. Please don't pass in
		/// any projection class when using this method, it will clash with the type T you specify with this method.</summary>
		/// <typeparam name="T">Type to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <returns>Instance of type T with the data of the single element fetched.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't give back 1 element</exception>
		public static Task<T> GetSingleAsync<T>(this IDao dao, DynamicQuery<T> query)
		{
			return dao.GetSingleAsync<T>(query, null, CancellationToken.None);
		}

		/// <summary>Retrieves a single element, of type T, as defined in the DynamicQuery specified. 
		/// This query is checked at runtime for the projection type, any grouping and aggragating elements and limit elements. 
		/// Please note that this method requires a DAO to be specified, for querying the database. Please don't pass in
		/// any projection class when using this method, it will clash with the type T you specify with this method.</summary>
		/// <typeparam name="T">Type to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of type T with the data of the single element fetched.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't give back 1 element</exception>
		public static Task<T> GetSingleAsync<T>(this IDao dao, DynamicQuery<T> query, CancellationToken cancellationToken)
		{
			return dao.GetSingleAsync<T>(query, null, cancellationToken);
		}

		/// <summary>Retrieves a single element, of type T, as defined in the DynamicQuery specified. 
		/// This query is checked at runtime for the projection type, any grouping and aggragating elements and limit elements. 
		/// Please note that this method requires a DAO to be specified, for querying the database. Please don't pass in
		/// any projection class when using this method, it will clash with the type T you specify with this method.</summary>
		/// <typeparam name="T">Type to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>Instance of type T with the data of the single element fetched.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't give back 1 element</exception>
		public static Task<T> GetSingleAsync<T>(this IDao dao, DynamicQuery<T> query, ITransaction transactionToUse)
		{
			return dao.GetSingleAsync<T>(query, transactionToUse, CancellationToken.None);
		}

		/// <summary>Retrieves a single element, of type T, as defined in the DynamicQuery specified. 
		/// This query is checked at runtime for the projection type, any grouping and aggragating elements and limit elements. 
		/// Please note that this method requires a DAO to be specified, for querying the database. Please don't pass in
		/// any projection class when using this method, it will clash with the type T you specify with this method.</summary>
		/// <typeparam name="T">Type to fetch</typeparam>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Instance of type T with the data of the single element fetched.</returns>
		/// <exception cref="ArgumentNullException">Thrown when query or dao is null.</exception>
		/// <exception cref="NotSupportedException">Thrown when the query didn't give back 1 element</exception>
		public static async Task<T> GetSingleAsync<T>(this IDao dao, DynamicQuery<T> query, ITransaction transactionToUse, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");
			// The fetch is not limited, so a query that matches many rows loads all of them before
			// the count check rejects the result.
			var toReturn = await dao.FetchQueryAsync(query, transactionToUse, cancellationToken).ConfigureAwait(false);
			// Exactly one row is required. An empty result throws here rather than returning
			// default(T).
			if(toReturn.Count != 1)
			{
				throw new NotSupportedException(string.Format("The query executed should have resulted in 1 element due to the usage of FetchSingle(), though resulted in {0} elements being returned.", toReturn.Count));
			}
			
			return toReturn[0];
		}



		/// <summary>Fetches the resultset of the query specified into the list of T instances specified.</summary>
		/// <typeparam name="TElement">The type of the element specified in the query specified. This type returned in the list.</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <returns>A list of T instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for scalar queries, otherwise the mapping might not work as expected. If you need to query
		/// other types than scalar types, use FetchProjectionAsList or for reflective mapping FetchReflectiveProjectionAsList</remarks>
		public static Task<List<TElement>> FetchQueryAsync<TElement>(this IDao dao, DynamicQuery<TElement> query)
		{
			return dao.FetchQueryAsync<TElement>(query, null, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the query specified into the list of T instances specified.</summary>
		/// <typeparam name="TElement">The type of the element specified in the query specified. This type returned in the list.</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of T instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for scalar queries, otherwise the mapping might not work as expected. If you need to query
		/// other types than scalar types, use FetchProjectionAsList or for reflective mapping FetchReflectiveProjectionAsList</remarks>
		public static Task<List<TElement>> FetchQueryAsync<TElement>(this IDao dao, DynamicQuery<TElement> query, CancellationToken cancellationToken)
		{
			return dao.FetchQueryAsync<TElement>(query, null, cancellationToken);
		}

		/// <summary>Fetches the resultset of the query specified into the list of T instances specified.</summary>
		/// <typeparam name="TElement">The type of the element specified in the query specified. This type returned in the list.</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>A list of T instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for scalar queries, otherwise the mapping might not work as expected. If you need to query
		/// other types than scalar types, use FetchProjectionAsList or for reflective mapping FetchReflectiveProjectionAsList</remarks>
		public static Task<List<TElement>> FetchQueryAsync<TElement>(this IDao dao, DynamicQuery<TElement> query, ITransaction transaction)
		{
			return dao.FetchQueryAsync<TElement>(query, transaction, CancellationToken.None);
		}


		/// <summary>Fetches the resultset of the query specified into the list of T instances specified.</summary>
		/// <typeparam name="TElement">The type of the element specified in the query specified. This type returned in the list.</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of T instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for scalar queries, otherwise the mapping might not work as expected. If you need to query
		/// other types than scalar types, use FetchProjectionAsList or for reflective mapping FetchReflectiveProjectionAsList</remarks>
		public static async Task<List<TElement>> FetchQueryAsync<TElement>(this IDao dao, DynamicQuery<TElement> query, ITransaction transaction, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");

			// Why is this here? The QueryExecutioner will do the exact same thing. It also prepares its projector, pre-doing it 
			// here so the nested query specifications can be retrieved to do hierarchical projections.
			query.PrepareForExecution(dao.FunctionMappings);

			List<TElement> toReturn;
			// With one or more nested queries, the result is built as a hierarchy and the parent
			// and child sets are merged. Otherwise one flat projection fills the list directly.
			if(query.NestedQueries.Count > 0)
			{
				// The hierarchical fetch returns an untyped IList, which is cast back to the list
				// type this overload promises.
				toReturn = ((await FetchQueryAsHierarchicalProjectionAsync(dao, transaction, query, cancellationToken).ConfigureAwait(false)) as List<TElement>);
			}
			else
			{
				toReturn = new List<TElement>();
				// The name-to-index map lets the projector function find each projected value by
				// name in the row.
				await FetchQueryAsProjectionAsync(dao, transaction, query,
									new DataProjectorToObjectList<TElement>(toReturn, query.ProjectorFunc,
																			query.GetProjectionNameToIndexMap()),
									false, cancellationToken).ConfigureAwait(false);
			}
			return toReturn;
		}


		/// <summary>Fetches the resultset of the query specified into the TValue instance specified, which is the data of the first element of the resultset of the query. The
		/// rest of the resultset is ignored. This method is meant for single-value returning queries, i.e. aggregates like SUM or COUNT.</summary>
		/// <typeparam name="TValue">The type of the values to return, i.e. int for COUNT(*)</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute</param>
		/// <returns>
		/// A TValue instance with the data from the resultset. If no data was found, the instance will contain its initialized values, or null in case
		/// the value is a reference type value.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<TValue> GetScalarAsync<TValue>(this IDao dao, DynamicQuery query)
		{
			return dao.GetScalarAsync<TValue>(query, null, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the query specified into the TValue instance specified, which is the data of the first element of the resultset of the query. The
		/// rest of the resultset is ignored. This method is meant for single-value returning queries, i.e. aggregates like SUM or COUNT.</summary>
		/// <typeparam name="TValue">The type of the values to return, i.e. int for COUNT(*)</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// A TValue instance with the data from the resultset. If no data was found, the instance will contain its initialized values, or null in case
		/// the value is a reference type value.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<TValue> GetScalarAsync<TValue>(this IDao dao, DynamicQuery query, CancellationToken cancellationToken)
		{
			return dao.GetScalarAsync<TValue>(query, null, cancellationToken);
		}

		/// <summary>Fetches the resultset of the query specified into the TValue instance specified, which is the data of the first element of the resultset of the query. The
		/// rest of the resultset is ignored. This method is meant for single-value returning queries, i.e. aggregates like SUM or COUNT.</summary>
		/// <typeparam name="TValue">The type of the values to return, i.e. int for COUNT(*)</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>
		/// A TValue instance with the data from the resultset. If no data was found, the instance will contain its initialized values, or null in case
		/// the value is a reference type value.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<TValue> GetScalarAsync<TValue>(this IDao dao, DynamicQuery query, ITransaction transactionToUse)
		{
			return dao.GetScalarAsync<TValue>(query, transactionToUse, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the query specified into the TValue instance specified, which is the data of the first element of the resultset of the query. The
		/// rest of the resultset is ignored. This method is meant for single-value returning queries, i.e. aggregates like SUM or COUNT.</summary>
		/// <typeparam name="TValue">The type of the values to return, i.e. int for COUNT(*)</typeparam>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// A TValue instance with the data from the resultset. If no data was found, the instance will contain its initialized values, or null in case
		/// the value is a reference type value.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static async Task<TValue> GetScalarAsync<TValue>(this IDao dao, DynamicQuery query, ITransaction transactionToUse, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");
			// Only the first row is fetched, and ToScalarValue takes its value from that row. Any
			// other rows the query would have produced are never read.
			var toReturn = await dao.FetchQueryAsync(query.Limit(1), transactionToUse, cancellationToken).ConfigureAwait(false);
			return toReturn.ToScalarValue<TValue>();
		}


		/// <summary>Fetches the resultset of the query specified into the list of object[] instances specified.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <returns>A list of object[] instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for queries which return simple types, not entities. </remarks>
		public static Task<List<object[]>> FetchQueryAsync(this IDao dao, DynamicQuery query)
		{
			return dao.FetchQueryAsync(query, null, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the query specified into the list of object[] instances specified.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of object[] instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for queries which return simple types, not entities. </remarks>
		public static Task<List<object[]>> FetchQueryAsync(this IDao dao, DynamicQuery query, CancellationToken cancellationToken)
		{
			return dao.FetchQueryAsync(query, null, cancellationToken);
		}

		/// <summary>Fetches the resultset of the query specified into the list of object[] instances specified.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <returns>A list of object[] instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for queries which return simple types, not entities. </remarks>
		public static Task<List<object[]>> FetchQueryAsync(this IDao dao, DynamicQuery query, ITransaction transactionToUse)
		{
			return dao.FetchQueryAsync(query, transactionToUse, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the query specified into the list of object[] instances specified.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>A list of object[] instances, with the results of the query applied. If the query resultset was empty, an empty list will be returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		/// <remarks>Please note: only use this method for queries which return simple types, not entities. </remarks>
		public static async Task<List<object[]>> FetchQueryAsync(this IDao dao, DynamicQuery query, ITransaction transactionToUse, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");

			// As in the typed overload, preparation must run first so that NestedQueries reflects
			// the final query.
			query.PrepareForExecution(dao.FunctionMappings);
			List<object[]> toReturn;
			if(query.NestedQueries.Count > 0)
			{
				toReturn = ((await FetchQueryAsHierarchicalProjectionAsync(dao, transactionToUse, query, cancellationToken).ConfigureAwait(false)) as List<object[]>);
			}
			else
			{
				toReturn = new List<object[]>();
				await FetchQueryAsProjectionAsync(dao, transactionToUse, query,
												 new DataProjectorToObjectRowList(toReturn), true, cancellationToken).ConfigureAwait(false);
			}
			return toReturn;
		}


		/// <summary>Fetches the resultset of the dynamic query specified, using the projector specified. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="projector">The projector to use for projecting elements into the result.</param>
		/// <exception cref="ArgumentNullException">Thrown when dao, query or projector is null.</exception>
		public static Task FetchAsProjectionAsync(this IDao dao, ITransaction transactionToUse, DynamicQuery query, IGeneralDataProjector projector)
		{
			return dao.FetchAsProjectionAsync(transactionToUse, query, projector, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified, using the projector specified. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="projector">The projector to use for projecting elements into the result.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <exception cref="ArgumentNullException">Thrown when dao, query or projector is null.</exception>
		public static Task FetchAsProjectionAsync(this IDao dao, ITransaction transactionToUse, DynamicQuery query, IGeneralDataProjector projector, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(projector, "projector");
			// The query is prepared before projection because the private helper reads its fields
			// and parameters without preparing it itself.
			query.PrepareForExecution(dao.FunctionMappings);
			return FetchQueryAsProjectionAsync(dao, transactionToUse, query, projector, false, cancellationToken);
		}

		/// <summary>Fetches the resultset of the dynamic query specified, as a datareader. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="behavior">Command specific behaviors to use when fetching the datareader.</param>
		/// <returns>IDataReader instance with the data</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<IDataReader> FetchAsDataReaderAsync(this IDao dao, ITransaction transactionToUse, DynamicQuery query, CommandBehavior behavior)
		{
			return dao.FetchAsDataReaderAsync(transactionToUse, query, behavior, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified, as a datareader. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transactionToUse">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="behavior">Command specific behaviors to use when fetching the datareader.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>IDataReader instance with the data</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<IDataReader> FetchAsDataReaderAsync(this IDao dao, ITransaction transactionToUse, DynamicQuery query, CommandBehavior behavior, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");
			// The returned reader is handed to the caller, so closing or disposing it is the
			// caller's job. The behavior flags pass through to the command unchanged.
			query.PrepareForExecution(dao.FunctionMappings);
			return FetchQueryAsDataReaderAsync(dao, transactionToUse, query, behavior, cancellationToken);
		}


		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query)
		{
			// Overloads without a destination each create a new DataTable, so every call returns a
			// separate table.
			return dao.FetchAsDataTableAsync(query, new DataTable(), null, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, ITransaction transaction)
		{
			return dao.FetchAsDataTableAsync(query, new DataTable(), transaction, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="destination">Existing DataTable to use to project the query result into. The table contents will be cleared first.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, DataTable destination)
		{
			return dao.FetchAsDataTableAsync(query, destination, null, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="destination">Existing DataTable to use to project the query result into. The table contents will be cleared first.</param>
		/// <param name="transaction">The transaction to use.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, DataTable destination, ITransaction transaction)
		{
			return dao.FetchAsDataTableAsync(query, destination, transaction, CancellationToken.None);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, CancellationToken cancellationToken)
		{
			return dao.FetchAsDataTableAsync(query, new DataTable(), null, cancellationToken);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, ITransaction transaction, CancellationToken cancellationToken)
		{
			return dao.FetchAsDataTableAsync(query, new DataTable(), transaction, cancellationToken);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="destination">Existing DataTable to use to project the query result into. The table contents will be cleared first.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, DataTable destination, CancellationToken cancellationToken)
		{
			return dao.FetchAsDataTableAsync(query, destination, null, cancellationToken);
		}

		/// <summary>Fetches the resultset of the dynamic query specified as a DataTable. No transaction parameter, only usable with the QuerySpec API.</summary>
		/// <param name="dao">The DAO to use to execute the query</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="destination">Existing DataTable to use to project the query result into. The table contents will be cleared first.</param>
		/// <param name="transaction">The transaction to use.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>DataTable instance with the resultset of the query specified</returns>
		/// <exception cref="ArgumentNullException">Thrown when dao or query is null.</exception>
		public static async Task<DataTable> FetchAsDataTableAsync(this IDao dao, DynamicQuery query, DataTable destination, ITransaction transaction, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(query, "query");
			ArgumentVerifier.CantBeNull(destination, "destination");
			// The destination is filled in place and then returned, so the returned table is the
			// same instance the caller passed in.
			query.PrepareForExecution(dao.FunctionMappings);
			await FetchQueryAsProjectionAsync(dao, transaction, query, new DataProjectorToDataTable(destination), false, cancellationToken).ConfigureAwait(false);
			return destination;
		}
		

		/// <summary>Fetch queries at runtime a list of TElement objects as defined by the dynamic query passed in, using the source (query) as the base query to use to fetch the queresults.</summary>
		/// <typeparam name="TElement">The type to fetch, based on the projection definition</typeparam>
		/// <param name="dao">The DAO to use for database access</param>
		/// <param name="projectionDefinition">the projection definition to use in the generated query</param>
		/// <param name="source">Source query instance to use which is the base query for the projection</param>
		/// <exception cref="ArgumentNullException">Thrown when dao or projectionDefinition or source is null.</exception>
		/// <returns>Filled List of instances with the data, based on the projection definition passed in</returns>
		public static Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDao dao, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source)
		{
			return dao.FetchQueryFromSourceAsync<TElement>(projectionDefinition, source, null, CancellationToken.None);
		}

		/// <summary>Fetch queries at runtime a list of TElement objects as defined by the dynamic query passed in, using the source (query) as the base query to use to fetch the queresults.</summary>
		/// <typeparam name="TElement">The type to fetch, based on the projection definition</typeparam>
		/// <param name="dao">The DAO to use for database access</param>
		/// <param name="projectionDefinition">the projection definition to use in the generated query</param>
		/// <param name="source">Source query instance to use which is the base query for the projection</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <exception cref="ArgumentNullException">Thrown when dao or projectionDefinition or source is null.</exception>
		/// <returns>Filled List of instances with the data, based on the projection definition passed in</returns>
		public static Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDao dao, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source, CancellationToken cancellationToken)
		{
			return dao.FetchQueryFromSourceAsync<TElement>(projectionDefinition, source, null, cancellationToken);
		}

		/// <summary>Fetch queries at runtime a list of TElement objects as defined by the dynamic query passed in, using the source (query) as the base query to use to fetch the queresults.</summary>
		/// <typeparam name="TElement">The type to fetch, based on the projection definition</typeparam>
		/// <param name="dao">The DAO to use for database access</param>
		/// <param name="projectionDefinition">the projection definition to use in the generated query</param>
		/// <param name="source">Source query instance to use which is the base query for the projection</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <exception cref="ArgumentNullException">Thrown when dao or projectionDefinition or source is null.</exception>
		/// <returns>Filled List of instances with the data, based on the projection definition passed in</returns>
		public static Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDao dao, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source, ITransaction transaction)
		{
			return dao.FetchQueryFromSourceAsync<TElement>(projectionDefinition, source, transaction, CancellationToken.None);
		}

		/// <summary>Fetch queries at runtime a list of TElement objects as defined by the dynamic query passed in, using the source (query) as the base query to use to fetch the queresults.</summary>
		/// <typeparam name="TElement">The type to fetch, based on the projection definition</typeparam>
		/// <param name="dao">The DAO to use for database access</param>
		/// <param name="projectionDefinition">the projection definition to use in the generated query</param>
		/// <param name="source">Source query instance to use which is the base query for the projection</param>
		/// <param name="transaction">Transaction to use or null if no transaction is to be used.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <exception cref="ArgumentNullException">Thrown when dao or projectionDefinition or source is null.</exception>
		/// <returns>Filled List of instances with the data, based on the projection definition passed in</returns>
		public static async Task<List<TElement>> FetchQueryFromSourceAsync<TElement>(this IDao dao, DynamicQuery<TElement> projectionDefinition, IRetrievalQuery source, ITransaction transaction, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(dao, "dao");
			ArgumentVerifier.CantBeNull(projectionDefinition, "projectionDefinition");
			ArgumentVerifier.CantBeNull(source, "source");
			// The projection must be prepared before its projector list, projector function and
			// field list are read below.
			projectionDefinition.PrepareForExecution(dao.FunctionMappings);

			var toReturn = new List<TElement>();
			// A DaoBase gets the longer overload, which also receives the projection's fields.
			// Other IDao implementations get the shorter one, with no field list.
			var daoAsDaoBase = dao as DaoBase;
			if(daoAsDaoBase == null)
			{
				await dao.GetAsProjectionAsync(projectionDefinition.GetProjectionAsProjectorsList(),
											 new DataProjectorToObjectList<TElement>(toReturn, projectionDefinition.ProjectorFunc,
																					 projectionDefinition.
																						GetProjectionNameToIndexMap()), transaction, source, cancellationToken).ConfigureAwait(false);
			}
			else
			{
				await daoAsDaoBase.GetAsProjectionAsync(projectionDefinition.GetProjectionAsProjectorsList(),
													 new DataProjectorToObjectList<TElement>(toReturn,
																							 projectionDefinition.
																								ProjectorFunc,
																							 projectionDefinition.
																								GetProjectionNameToIndexMap
																								()), transaction, source, projectionDefinition.GetAllFieldsFromProjection(), false, cancellationToken).ConfigureAwait(false);
			}
			return toReturn;
		}
		
		#region Class Member Declarations
		/// <summary>Retrieves a single EntityCollection with the entities retrieved by the query specified. This method can be used to retrieve a 
		/// related set of entities from a parent entity, for example in a OneToMany relation. The entities which are 
		/// created by this call will be contained in the entity collection object specified. This collection can be used
		/// to present the entities as a list or just to do OO oriented things with it. This same method of querying is available using DaoBase, with
		/// additional sorting, paging support. Please see the IDao.GetMulti overloads which use 3 parameters to supply sorting information.
		/// The query specified has to return only entities of type toFill.EntityFactoryToUse.CreatedEntityType.</summary>
		/// <param name="toFill">The entity collection to fill</param>
		/// <param name="query">The query to use to retrieve the entities to put in the collection specified</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>The IEntityCollection instance specified with its content reloaded with the results of the query specified.</returns>
		/// <exception cref="ArgumentNullException">When toFill is null or query is null</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when the elementcreator inside the query is null</exception>
		internal static async Task<IEntityCollection> GetMultiAsync(this IEntityCollection toFill, IEntityQueryInternal query, CancellationToken cancellationToken)
		{
			ArgumentVerifier.CantBeNull(toFill, "toFill");
			ArgumentVerifier.CantBeNull(query, "query");

			var queryImpl = query.Creator as IElementCreator;
			if(queryImpl == null)
			{
				throw new ORMQueryConstructionException("The ElementCreator in the query specified is either null or of the wrong type.");
			}
			// When the query has a context, the collection joins it before fetching, so the
			// fetched entities are tracked by that context.
			if (query.ContextToUse != null)
			{
				query.ContextToUse.Add(toFill);
			}

			// Function mappings come from the creator's typed-list DAO. Preparation has to happen
			// before GetQueryParameters so that the parameters reflect the prepared query.
			query.PrepareForExecution(queryImpl.GetTypedListDao().FunctionMappings);
			// The collection itself is filled and then returned, so the caller's reference and the
			// result are the same object.
			await toFill.PerformGetMultiAsync(query.GetQueryParameters(), cancellationToken).ConfigureAwait(false);
			return toFill;
		}
		

		/// <summary>Fetches the results of the query specified into the projector passed in.</summary>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="transactionToUse">The transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute</param>
		/// <param name="projector">The projector to project the results of the query as an IList</param>
		/// <param name="requireDBNullPostProcessing">if set to <c>true</c> the query will be executing requiring null postprocessing.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		private static async Task FetchQueryAsProjectionAsync(IDao dao, ITransaction transactionToUse, DynamicQuery query, IGeneralDataProjector projector, bool requireDBNullPostProcessing, CancellationToken cancellationToken)
		{
			var queryParameters = query.GetQueryParameters();
			// The projected fields replace the parameters' fields, so the SELECT list follows the
			// projection rather than the entity's own fields.
			queryParameters.FieldsForQuery = query.GetProjectionAsEntityFields();
			// This flag decides whether DBNull values are post-processed. Callers set it to true
			// only for object[] row results.
			queryParameters.PostProcessDBNullValues = requireDBNullPostProcessing;
			await dao.GetAsProjectionAsync(query.GetProjectionAsProjectorsList(), projector,
										transactionToUse, queryParameters, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>Fetches the query as datareader.</summary>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="transactionToUse">The transaction to use.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="behavior">Command specific behaviors to use when fetching the datareader.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		private static async Task<IDataReader> FetchQueryAsDataReaderAsync(IDao dao, ITransaction transactionToUse, DynamicQuery query, CommandBehavior behavior, CancellationToken cancellationToken)
		{
			var queryParameters = query.GetQueryParameters();
			// As with projections, the reader's columns come from the query's projection.
			queryParameters.FieldsForQuery = query.GetProjectionAsEntityFields();
			return await dao.GetAsDataReaderAsync(transactionToUse, behavior, queryParameters, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>Fetches the query as projection and returns it in a hierarchical manner.</summary>
		/// <param name="dao">The DAO to use for the fetch</param>
		/// <param name="transactionToUse">The transaction to use or null if no transaction is to be used.</param>
		/// <param name="query">The query to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>The materialized objects of the hierarchical fetch.</returns>
		private static async Task<IList> FetchQueryAsHierarchicalProjectionAsync(IDao dao, ITransaction transactionToUse, DynamicQuery query, CancellationToken cancellationToken)
		{
			// The fetcher is bound to this DAO and transaction, so nested queries run on the same
			// connection and transaction as the parent.
			var fetcher = new HierarchicalFetcherSelfServicing(dao, transactionToUse);
			// Passing null as the second argument starts the hierarchy with no parent context.
			var results = await fetcher.ExecuteHierarchicalValueListProjectionAsync(query, null, cancellationToken).ConfigureAwait(false);
			return results.MaterializedObjects;
		}
		#endregion Class Member Declarations
	}
}
