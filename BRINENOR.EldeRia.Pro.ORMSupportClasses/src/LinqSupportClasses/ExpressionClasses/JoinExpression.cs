using System;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// A join of two sets on equal keys (Join), with the projection of a joined pair.
	/// </summary>
	public class JoinExpression : SetExpression
	{
		/// <summary>CTor</summary>
		public JoinExpression(Type setType, SetExpression left, SetExpression right, LambdaExpression leftSelector, LambdaExpression rightSelector,
							  ProjectionExpression resultProjection, ORMSupportClasses.JoinHint hintForJoinType)
			: base(setType, (ExpressionType)EldeRiaProExpressionType.Join)
		{
			this.Left = left;
			this.Right = right;
			this.LeftSelector = leftSelector;
			this.RightSelector = rightSelector;
			this.ResultProjection = resultProjection;
			this.HintForJoinType = hintForJoinType;
		}

		/// <summary>Gets the left (outer) set.</summary>
		public SetExpression Left { get; internal set; }
		/// <summary>Gets the right (inner) set.</summary>
		public SetExpression Right { get; internal set; }
		/// <summary>Gets the key selector of the left set.</summary>
		public LambdaExpression LeftSelector { get; internal set; }
		/// <summary>Gets the key selector of the right set.</summary>
		public LambdaExpression RightSelector { get; internal set; }
		/// <summary>Gets the projection of a joined pair.</summary>
		public ProjectionExpression ResultProjection { get; internal set; }
		/// <summary>Gets the kind of join.</summary>
		public ORMSupportClasses.JoinHint HintForJoinType { get; private set; }
	}
}
