using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The fetch of the query API (QuerySpec) into a SelfServicing entity collection.
	/// </summary>
	public abstract partial class EntityCollectionBase<TEntity>
	{
		/// <summary>
		/// Fetches the entities of the query the parameters specified describe into this collection, asynchronously, in the collection's transaction.
		/// The collection is cleared first unless SuppressClearInGetMulti is set.
		/// </summary>
		/// <param name="parameters">The query parameters, with the fields of the entity type.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task of the fetch</returns>
		public Task PerformGetMultiAsync(QueryParameters parameters, CancellationToken cancellationToken)
		{
			if(!_suppressClearInGetMulti)
			{
				Clear();
			}
			return ((DaoBase)CreateDAOInstance()).GetMultiAsync(_transaction, this, parameters, cancellationToken);
		}
	}
}
