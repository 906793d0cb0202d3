using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A unit of work: actions on entities collected first and then run together in one transaction.
	/// </summary>
	public interface IUnitOfWorkCore
	{
		/// <summary>
		/// Adds the entity specified to the entities to delete.
		/// </summary>
		/// <param name="toDelete">The entity.</param>
		void AddForDelete(IEntityCore toDelete);
		/// <summary>
		/// Runs the work in the transaction the controller specified controls and commits it.
		/// </summary>
		/// <param name="controller">The transaction controller.</param>
		/// <returns>the number of actions run</returns>
		int Commit(ITransactionController controller);
		/// <summary>
		/// Runs the work in the transaction the controller specified controls and commits it, asynchronously.
		/// </summary>
		/// <param name="controller">The transaction controller.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the number of actions run</returns>
		Task<int> CommitAsync(ITransactionController controller, CancellationToken cancellationToken);
	}
}
