using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The root of a LINQ query over the entities of type T: a queryable whose expression is a constant of itself, so the provider finds the
	/// entity type the query starts from.
	/// </summary>
	/// <typeparam name="T">The type of the entities.</typeparam>
	public abstract class DataSourceBase<T> : IOrderedQueryable<T>
		where T : class
	{
		/// <summary>CTor</summary>
		protected DataSourceBase()
		{
		}

		/// <summary>Gets the provider which runs the queries started from this data source.</summary>
		public abstract IQueryProvider Provider { get; }

		/// <summary>Gets the expression of this data source: a constant of itself.</summary>
		public Expression Expression
		{
			get { return Expression.Constant(this); }
		}

		/// <summary>Gets the type of the elements.</summary>
		public Type ElementType
		{
			get { return typeof(T); }
		}

		/// <summary>Fetches all entities of the type.</summary>
		public IEnumerator<T> GetEnumerator()
		{
			return this.Provider.Execute<IEnumerable<T>>(this.Expression).GetEnumerator();
		}

		/// <summary>Fetches all entities of the type.</summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
