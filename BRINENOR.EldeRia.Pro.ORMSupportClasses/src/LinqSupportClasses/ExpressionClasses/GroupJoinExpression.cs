using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// A group join of two sets on equal keys (GroupJoin): each element of the left set with the elements of the right set with its key.
	/// </summary>
	public class GroupJoinExpression : SetExpression
	{
		/// <summary>CTor</summary>
		public GroupJoinExpression(Type setType, SetExpression left, SetExpression right, Expression leftSelector, Expression rightSelector,
								   ProjectionExpression resultProjection)
			: base(setType, (ExpressionType)EldeRiaProExpressionType.GroupJoin)
		{
			this.Left = left;
			this.Right = right;
			this.LeftSelector = leftSelector;
			this.RightSelector = rightSelector;
			this.ResultProjection = resultProjection;
		}

		/// <summary>Gets the left (outer) set.</summary>
		public SetExpression Left { get; internal set; }
		/// <summary>Gets the right (inner) set.</summary>
		public SetExpression Right { get; internal set; }
		/// <summary>Gets the key selector of the left set.</summary>
		public Expression LeftSelector { get; internal set; }
		/// <summary>Gets the key selector of the right set.</summary>
		public Expression RightSelector { get; internal set; }
		/// <summary>Gets the projection of a left element with its group.</summary>
		public ProjectionExpression ResultProjection { get; internal set; }
		/// <summary>Gets / sets whether the projection is applied by the handler of the group join.</summary>
		public bool UseProjectionInHandler { get; set; }
		/// <summary>Gets / sets the Where and sort clauses extracted from the right side of the group join.</summary>
		public List<SetExpression> ExtractedExpressionsFromRightSide { get; set; }
	}
}
