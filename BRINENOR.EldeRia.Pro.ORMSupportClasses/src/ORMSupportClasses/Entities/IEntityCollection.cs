using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of SelfServicing entities.
	/// </summary>
	public interface IEntityCollection : IEntityCollectionCore, IList, ITransactionalElement, IActiveContextParticipant
	{		/// <summary>
		/// Gets the entity at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		new IEntity this[int index] { get; }


		/// <summary>
		/// Fetches the entities matching the filter specified into this collection.
		/// </summary>
		/// <param name="selectFilter">The filter. Can be null.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of entities; 0 means all.</param>
		/// <param name="sortClauses">The sort clauses. Can be null.</param>
		/// <param name="relations">The relations the filter uses. Can be null.</param>
		/// <param name="pageNumber">The page number (1-based); 0 means no paging.</param>
		/// <param name="pageSize">The page size; 0 means no paging.</param>
		/// <returns>true if the fetch succeeded</returns>
		bool GetMulti(IPredicate selectFilter, long maxNumberOfItemsToReturn, ISortExpression sortClauses, IRelationCollection relations, int pageNumber, int pageSize);

		/// <summary>
		/// Gets or sets the factory of the entities in the collection.
		/// </summary>
		new IEntityFactory EntityFactoryToUse { get; set; }
		/// <summary>
		/// Gets the number of entities.
		/// </summary>
		new int Count { get; }
		/// <summary>
		/// Gets or sets a value indicating whether GetMulti leaves the entities already in the collection.
		/// </summary>
		bool SuppressClearInGetMulti { get; set; }
		/// <summary>
		/// Fetches the entities of the query the parameters specified describe into this collection, asynchronously.
		/// </summary>
		/// <param name="parameters">The query parameters, with the fields of the entity type.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		System.Threading.Tasks.Task PerformGetMultiAsync(QueryParameters parameters, System.Threading.CancellationToken cancellationToken);
		/// <summary>
		/// Deletes the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="deleteFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of deleted rows</returns>
		int DeleteMulti(IPredicate deleteFilter);
		/// <summary>
		/// Sets the changed fields of the entity specified in the rows of the entity type matching the filter specified, without loading them.
		/// </summary>
		/// <param name="entityWithNewValues">The entity with the new values.</param>
		/// <param name="updateFilter">The filter. Can be null (all rows).</param>
		/// <returns>the number of updated rows</returns>
		int UpdateMulti(IEntity entityWithNewValues, IPredicate updateFilter);
	}
}
