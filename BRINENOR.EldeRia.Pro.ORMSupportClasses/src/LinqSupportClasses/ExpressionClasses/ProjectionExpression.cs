using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// A projection: the lambda which makes an element of a set, and the projection definition made of it.
	/// </summary>
	public class ProjectionExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="projectionType">The type of the projected element.</param>
		/// <param name="projectionLambda">The projection lambda.</param>
		public ProjectionExpression(Type projectionType, LambdaExpression projectionLambda) : base((ExpressionType)EldeRiaProExpressionType.Projection, projectionType)
		{
			this.ProjectionLambda = projectionLambda;
		}

		/// <summary>Handles this node with the handler specified.</summary>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Gets the projection lambda.</summary>
		public LambdaExpression ProjectionLambda { get; private set; }
		/// <summary>Gets / sets the projection definition made of the lambda.</summary>
		public ProjectionDefinition ProjectionToUse { get; set; }
		/// <summary>Gets / sets the body of the projection lambda as handled by the query expression builder.</summary>
		public Expression HandledProjectionLambdaBody { get; set; }
		/// <summary>Gets / sets the relations the handled projection needs.</summary>
		public ORMSupportClasses.IRelationCollection RelationsToUse { get; set; }
		/// <summary>Gets / sets whether the projection is left out when the join result it projects is merged into a query (only its relations count).</summary>
		public bool IgnoreWhenMergingInJoinResultScenarios { get; set; }

		/// <summary>Returns the text of this node.</summary>
		public override string ToString()
		{
			return string.Format("Projection({0})", this.ProjectionLambda);
		}
	}
}
