using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// A query of the LINQ provider, executable as is (the result of the query's expression) or asynchronously.
	/// </summary>
	public interface IEldeRiaProQuery
	{
		/// <summary>Executes the query.</summary>
		/// <returns>the result</returns>
		object Execute();
		/// <summary>Executes the query.</summary>
		/// <returns>the result, as TResult</returns>
		TResult Execute<TResult>();
		/// <summary>Executes the query asynchronously.</summary>
		/// <returns>the task with the result</returns>
		Task<object> ExecuteAsync();
		/// <summary>Executes the query asynchronously.</summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task with the result</returns>
		Task<object> ExecuteAsync(CancellationToken cancellationToken);
		/// <summary>Executes the query asynchronously.</summary>
		/// <returns>the task with the result, as TResult</returns>
		Task<TResult> ExecuteAsync<TResult>();
		/// <summary>Executes the query asynchronously.</summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>the task with the result, as TResult</returns>
		Task<TResult> ExecuteAsync<TResult>(CancellationToken cancellationToken);
	}
}
