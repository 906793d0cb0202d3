using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which models a linq query to elderia pro. Serves as a query source when processing linq expressions. 
	/// </summary>
	/// <typeparam name="T">type</typeparam>
	public class EldeRiaProQuery<T> : IOrderedQueryable<T>, IEldeRiaProQuery
	{
		private readonly IQueryProvider _provider;
		private readonly Expression _expression;


		/// <summary>CTor</summary>
		/// <param name="provider">The provider.</param>
		/// <param name="expression">The expression.</param>
		public EldeRiaProQuery(IQueryProvider provider, Expression expression)
		{
			_provider = provider;
			_expression = expression;
		}


		/// <summary>Executes the query</summary>
		/// <returns></returns>
		private object Execute()
		{
			return _provider.Execute(_expression);
		}

		
		/// <summary>
		/// Single value enumerator. For resultsets consisting of 1 value.
		/// </summary>
		/// <param name="value">The value.</param>
		private static IEnumerator<T> SingleEnumerator(T value)
		{
			yield return value;
		}


		/// <summary>
		/// Empty enumerator. For resultset consisting of 0 values
		/// </summary>
		private static IEnumerator<T> EmptyEnumerator()
		{
			yield break;
		}


		#region Interface implementation
		object IEldeRiaProQuery.Execute()
		{
			return this.Execute();
		}


		TResult IEldeRiaProQuery.Execute<TResult>()
		{
			return (TResult)this.Execute();
		}


		/// <summary>
		/// A null result enumerates as empty. A string result is one value, not a sequence of
		/// characters, so it is wrapped.
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			var resultSet = this.Execute();
			if(resultSet == null)
			{
				return EmptyEnumerator();
			}
			if(!(resultSet is string))
			{
				// Any other result must implement IEnumerable<T> or the cast throws.
				return ((IEnumerable<T>)resultSet).GetEnumerator();
			}
			return SingleEnumerator((T)resultSet);
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			var resultSet = this.Execute();
			if(resultSet == null)
			{
				return EmptyEnumerator();
			}
			if(!(resultSet is string))
			{
				return ((IEnumerable)resultSet).GetEnumerator();
			}
			return SingleEnumerator((T)resultSet);
		}


		Task<object> IEldeRiaProQuery.ExecuteAsync()
		{
			return this.ExecuteAsync<object>(CancellationToken.None);
		}


		Task<object> IEldeRiaProQuery.ExecuteAsync(CancellationToken cancellationToken)
		{
			return this.ExecuteAsync<object>(cancellationToken);
		}


		Task<TResult> IEldeRiaProQuery.ExecuteAsync<TResult>()
		{
			return this.ExecuteAsync<TResult>(CancellationToken.None);
		}


		Task<TResult> IEldeRiaProQuery.ExecuteAsync<TResult>(CancellationToken cancellationToken)
		{
			return this.ExecuteAsync<TResult>(cancellationToken);
		}


		/// <summary>Executes the query asynchronously.</summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns></returns>
		private async Task<TResult> ExecuteAsync<TResult>(CancellationToken cancellationToken)
		{
			// Async execution requires the provider to derive from EldeRiaProProviderBase; another
			// IQueryProvider makes the cast throw.
			return await ((EldeRiaProProviderBase)_provider).ExecuteAsync<TResult>(_expression, cancellationToken).ConfigureAwait(false);
		}


		Type IQueryable.ElementType
		{
			get { return typeof(T); }
		}


		Expression IQueryable.Expression
		{
			get { return _expression; }
		}


		IQueryProvider IQueryable.Provider
		{
			get { return _provider; }
		}
		#endregion
	}
}
