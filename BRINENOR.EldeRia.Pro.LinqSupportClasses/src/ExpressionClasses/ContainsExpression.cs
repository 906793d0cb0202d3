using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents a contains expression on a set.
	/// </summary>
	public class ContainsExpression : CommonExpression
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="source">The current source.</param>
		/// <param name="operand">The item to find in the set source.</param>
		public ContainsExpression(SetExpression source, Expression operand) : base((ExpressionType)EldeRiaProExpressionType.Contains, typeof(bool))
		{
			// The node type is always bool, because the expression tells whether the operand is in
			// the source set.
			this.Operand = operand;
			this.Source = source;
		}

		/// <summary>
		/// Gets or sets the item to find in this set.
		/// </summary>
		/// <value>The operand.</value>
		public Expression Operand { get; set; }
		
		/// <summary>
		/// Gets or sets the current source.
		/// </summary>
		/// <value>The source.</value>
		public SetExpression Source { get; set; }		


		/// <summary>
		/// Handles the specified <see cref="ScopeHandlerBase"/> instance using Acyclic  Visitor .
		/// </summary>
		/// <param name="handler">The ScopeHandlerBase instance to use</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			handler.Handle(this);
		}


		/// <summary>
		/// Returns the <see cref="System.String"/> equivalent of this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> equivalent of this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("{0}.Contains({1})", LinqUtils.SafeExpressionToString(this.Source), LinqUtils.SafeExpressionToString(this.Operand));
		}
	}
}
