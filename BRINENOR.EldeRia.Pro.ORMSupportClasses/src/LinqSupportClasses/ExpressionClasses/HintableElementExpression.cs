using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Base of the sets which can carry query hints (the directives emitted with an element of the FROM clause, e.g. table hints): queries and
	/// typed views. Hints of the sets a query is made of are merged into that query.
	/// </summary>
	public class HintableElementExpression : SetExpression
	{
		#region Class Member Declarations
		private readonly List<FromClauseElementDirective> _queryHints;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="setElementType">The type of the set.</param>
		/// <param name="typeOfExpression">The node type of the set.</param>
		protected HintableElementExpression(Type setElementType, ExpressionType typeOfExpression) : base(setElementType, typeOfExpression)
		{
			_queryHints = new List<FromClauseElementDirective>();
		}

		/// <summary>Adds the hints specified which aren't already present.</summary>
		/// <param name="toMerge">The hints to merge, can be null.</param>
		public void MergeQueryHints(IEnumerable<FromClauseElementDirective> toMerge)
		{
			if(toMerge == null)
			{
				return;
			}
			foreach(var hint in toMerge)
			{
				if(!_queryHints.Contains(hint))
				{
					_queryHints.Add(hint);
				}
			}
		}

		#region Class Property Declarations
		/// <summary>Gets the query hints of this set.</summary>
		public List<FromClauseElementDirective> QueryHints
		{
			get { return _queryHints; }
		}
		#endregion
	}
}
