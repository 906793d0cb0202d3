using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents either a Key-set Except operation or a Key-set Intersect operation.
	/// </summary>
	public class ExceptIntersectExpression : SetExpression
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="source">The current source.</param>
		/// <param name="operand">The operand.</param>
		/// <param name="isExcept">if set to <c>true</c> [is except].</param>
		public ExceptIntersectExpression(SetExpression source, Expression operand, bool isExcept) : 
			base(source.Type, (ExpressionType)(isExcept ? EldeRiaProExpressionType.Except : EldeRiaProExpressionType.Intersect))
		{
			// The element type is taken from the source, so source must not be null when this is
			// constructed.
			this.Operand = operand;
			this.Source = source;
		}
		
		/// <summary>
		/// Gets or sets the operand for this except/intersect.
		/// </summary>
		public Expression Operand { get; set; }
		

		/// <summary>
		/// Returns the <see cref="System.String"/> equivalent of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> equivalent of this instance.
		/// </returns>
		public override string ToString()
		{
			string exceptIntersect = "Except";

			// Only Except and Intersect node types come from the constructor, so anything other
			// than Intersect prints as Except.
			if(this.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Intersect)
			{
				exceptIntersect = "Intersect";
			}

			return string.Format("{0}.{1}({2})", LinqUtils.SafeExpressionToString(this.Source), exceptIntersect, LinqUtils.SafeExpressionToString(this.Operand));
		}


		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}
	}
}
