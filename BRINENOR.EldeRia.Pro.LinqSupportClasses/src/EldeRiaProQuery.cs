using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Specialized query class to support the EldeRia Pro runtime framework. Has code to work with queries in the EldeRia Pro query engine. 
	/// </summary>
	/// <typeparam name="T">Type to query for</typeparam>
	public class EldeRiaProQuery<T> : IOrderedQueryable<T>, IEldeRiaProQuery
	{
		#region Class Member Declarations
		private readonly IQueryProvider _provider;
		private readonly Expression _expression;
		#endregion


		#region Class Prototype Declarations
		/// <summary>Initializes a new instance of the <see cref="EldeRiaProQuery&lt;T&gt;"/> class.</summary>
		/// <param name="provider">The provider.</param>
		/// <param name="expression">The expression.</param>
		public EldeRiaProQuery(IQueryProvider provider, Expression expression)
		{
			_provider = provider;
			_expression = expression;
		}


		/// <summary>Actual execution method, passing the query instance to execute through
		/// to the query provider instance we're using</summary>
		/// <returns>the query results</returns>
		private object Execute()
		{
			// Each call executes the query again through the provider. Nothing is cached, so every
			// enumeration hits the data source.
			object toReturn = _provider.Execute(_expression);
			return toReturn;
		}


		/// <summary>
		/// Singles the enumerator
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static IEnumerator<T> SingleEnumerator(T value)
		{
			// This wraps a single non-enumerable result, so a scalar result can still be
			// enumerated like a sequence.
			yield return value;
		}


		/// <summary>
		/// Empties the enumerator
		/// </summary>
		/// <returns></returns>
		private static IEnumerator<T> EmptyEnumerator()
		{
			yield break;
		}


		#endregion


		#region IEldeRiaProQuery Members

		object IEldeRiaProQuery.Execute()
		{
			return Execute();
		}


		TResult IEldeRiaProQuery.Execute<TResult>()
		{
			// The cast fails with InvalidCastException when the provider's result isn't TResult.
			return (TResult)Execute();
		}

		#endregion


		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			object results = Execute();
			// A null result enumerates as an empty sequence, not as an error.
			if(results == null)
			{
				return EmptyEnumerator();
			}
			else
			{
				// A string is IEnumerable<char>. Enumerating it directly would yield characters,
				// so it is returned as a single element instead. Any other result must implement
				// IEnumerable<T>, or the cast throws.
				if(!(results is string))
				{
					// use the enumerable instance in the results directly.
					return ((IEnumerable<T>)results).GetEnumerator();
				}
				else
				{
					// create an enumerator yielding the string
					return SingleEnumerator((T)results);
				}
			}
		}

		#endregion


		#region IEnumerable Members


		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			object results = Execute();
			if(results == null)
			{
				return EmptyEnumerator();
			}
			else
			{
				// A string result is wrapped as a single element, as in the generic enumerator,
				// not enumerated character by character.
				if(!(results is string))
				{
					// use the enumerable instance in the results directly.
					return ((IEnumerable)results).GetEnumerator();
				}
				else
				{
					// create an enumerator yielding the string
					return SingleEnumerator((T)results);
				}
			}
		}

		#endregion


		#region IQueryable Members

		/// <summary>Gets the element type of the System.Linq.IQueryable`1"/> that is returned when the query represented by this System.Linq.IQueryable object is executed.
		/// </summary>
		/// <value></value>
		/// <returns>A System.Type that represents the type of the element(s) that are returned when this System.Linq.IQueryable object is executed.</returns>
		Type IQueryable.ElementType
		{
			get { return typeof(T); }
		}


		/// <summary>Gets the expression tree that is associated with the instance of System.Linq.IQueryable`1".
		/// </summary>
		/// <value></value>
		/// <returns>The System.Linq.Expressions.Expression that is associated with this instance of System.Linq.IQueryable`1".</returns>
		Expression IQueryable.Expression
		{
			get { return _expression; }
		}


		/// <summary>Gets the query provider that is associated with this data source.
		/// </summary>
		/// <value></value>
		/// <returns>The System.Linq.IQueryProvider that is associated with this data source.</returns>
		IQueryProvider IQueryable.Provider
		{
			get { return _provider; }
		}
		#endregion
	}
}
