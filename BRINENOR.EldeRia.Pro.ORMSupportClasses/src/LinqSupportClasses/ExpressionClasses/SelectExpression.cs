using System;
using System.Linq.Expressions;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// A set made by a projection (Select), or, on top of the tree, the wrapper of a result which isn't a set (e.g. Count()).
	/// </summary>
	public class SelectExpression : SetExpression
	{
		/// <summary>CTor</summary>
		/// <param name="setType">The type of the set.</param>
		public SelectExpression(Type setType) : base(setType, (ExpressionType)EldeRiaProExpressionType.Select)
		{
		}

		/// <summary>CTor for a select of another node type</summary>
		/// <param name="setType">The type of the set.</param>
		/// <param name="typeOfExpression">The node type.</param>
		protected SelectExpression(Type setType, ExpressionType typeOfExpression) : base(setType, typeOfExpression)
		{
		}

		/// <summary>Gets / sets the projection.</summary>
		public ProjectionExpression Projection { get; set; }

		/// <summary>Returns the text of this node.</summary>
		public override string ToString()
		{
			return string.Format("Select({0})", this.Projection);
		}
	}
}
