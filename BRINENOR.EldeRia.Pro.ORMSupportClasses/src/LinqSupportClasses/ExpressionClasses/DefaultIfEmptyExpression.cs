using System;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Set which stands for DefaultIfEmpty() on its source: the source is the right side of a left join, so its elements may be missing.
	/// </summary>
	public class DefaultIfEmptyExpression : SetExpression
	{
		/// <summary>CTor</summary>
		/// <param name="setType">The type of the set.</param>
		/// <param name="source">The set DefaultIfEmpty is called on.</param>
		public DefaultIfEmptyExpression(Type setType, SetExpression source) : base(setType, (ExpressionType)EldeRiaProExpressionType.DefaultIfEmpty)
		{
			this.Source = source;
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("{0}.DefaultIfEmpty()", LinqUtils.SafeExpressionToString(this.Source));
		}
	}
}
