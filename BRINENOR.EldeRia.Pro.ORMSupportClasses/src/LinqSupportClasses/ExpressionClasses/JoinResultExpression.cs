using System;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Select which stands for the result of a join: the projection of the joined elements over the relations of the join (its source, a
	/// RelationCollectionExpression).
	/// </summary>
	public class JoinResultExpression : SelectExpression
	{
		/// <summary>CTor</summary>
		/// <param name="setType">The type of the set.</param>
		/// <param name="source">The relations of the join.</param>
		/// <param name="projection">The projection of the joined elements, can be null.</param>
		public JoinResultExpression(Type setType, RelationCollectionExpression source, ProjectionExpression projection)
			: base(setType, (ExpressionType)EldeRiaProExpressionType.JoinResult)
		{
			this.Source = source;
			this.Projection = projection;
		}
	}
}
