using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing data access object: the object which runs the queries of one entity type.
	/// </summary>
	public interface IDao
	{
		/// <summary>
		/// Fetches the entities matching the filter specified into the collection specified.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="entityFactoryToUse">The factory of the entities.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging.</param>
		/// <returns>true if the fetch succeeded</returns>
		bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses,
					  IEntityFactory entityFactoryToUse, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize);
		/// <summary>
		/// Fetches the entities matching the filter specified into the collection specified, with the related entities of the prefetch path.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="collectionToFill">The collection to fill.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="entityFactoryToUse">The factory of the entities.</param>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <returns>true if the fetch succeeded</returns>
		bool GetMulti(ITransaction containingTransaction, IEntityCollection collectionToFill, long maxNumberOfItemsToReturn, ISortExpression sortClauses,
					  IEntityFactory entityFactoryToUse, IPredicate selectFilter, IRelationCollection relations, IPrefetchPath prefetchPathToUse);
		/// <summary>
		/// Deletes the rows matching the filter specified.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="deleteFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of deleted rows</returns>
		int DeleteMulti(ITransaction containingTransaction, IPredicate deleteFilter);
		/// <summary>
		/// Sets the changed fields of the entity specified in the rows matching the filter specified.
		/// </summary>
		/// <param name="entityWithNewValues">The entity with the new values.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="updateFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of updated rows</returns>
		int UpdateMulti(IEntity entityWithNewValues, ITransaction containingTransaction, IPredicate updateFilter);
		/// <summary>
		/// Fetches the entity with the primary key values the entity specified holds into that entity.
		/// </summary>
		/// <param name="entityToFetch">The entity, with its primary key values set.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="prefetchPathToUse">The prefetch path. Can be null.</param>
		/// <returns>true if the row was found</returns>
		bool FetchExisting(IEntity entityToFetch, ITransaction containingTransaction, IPrefetchPath prefetchPathToUse);
		/// <summary>
		/// Inserts the fields specified as a new row; the identity value is read back into its field.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <returns>true if a row was inserted</returns>
		bool AddNew(IEntityFields fields, ITransaction containingTransaction);
		/// <summary>
		/// Updates the changed fields specified in the row of their primary key.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="updateRestriction">An extra filter (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the row was updated or no field was changed</returns>
		bool UpdateExisting(IEntityFields fields, ITransaction containingTransaction, IPredicate updateRestriction);
		/// <summary>
		/// Deletes the row of the primary key the fields specified hold.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="deleteRestriction">An extra filter (e.g. a concurrency predicate). Can be null.</param>
		/// <returns>true if the row was deleted</returns>
		bool DeleteExisting(IEntityFields fields, ITransaction containingTransaction, IPredicate deleteRestriction);
		/// <summary>
		/// Fetches the rows of the query the parameters specified describe and hands each to the projector specified.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value of a row.</param>
		/// <param name="projector">The projector which receives the rows.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction, QueryParameters parameters,
								  CancellationToken cancellationToken);
		/// <summary>
		/// Fetches the rows of the query specified and hands each to the projector specified.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value of a row.</param>
		/// <param name="projector">The projector which receives the rows.</param>
		/// <param name="containingTransaction">The transaction to run in. Can be null.</param>
		/// <param name="source">The query to run.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		Task GetAsProjectionAsync(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, ITransaction containingTransaction, IRetrievalQuery source,
								  CancellationToken cancellationToken);
		/// <summary>
		/// Runs the query the parameters specified describe and returns an open data reader on its rows.
		/// </summary>
		/// <param name="containingTransaction">The transaction to run in. Can be null: the reader then owns the connection.</param>
		/// <param name="behavior">The command behavior.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the data reader</returns>
		Task<IDataReader> GetAsDataReaderAsync(ITransaction containingTransaction, CommandBehavior behavior, QueryParameters parameters, CancellationToken cancellationToken);
		/// <summary>
		/// Gets the function mappings of the query engine of this DAO.
		/// </summary>
		FunctionMappingStore FunctionMappings { get; }
	}
}
