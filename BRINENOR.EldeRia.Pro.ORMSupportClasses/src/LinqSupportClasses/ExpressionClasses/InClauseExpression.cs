using System;
using System.Collections;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which stands for Contains on an in-memory list of values: the operand is in the list (an IN clause).
	/// </summary>
	public class InClauseExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="operand">The element looked for in the list.</param>
		/// <param name="values">The values of the list.</param>
		public InClauseExpression(Expression operand, IList values) : base((ExpressionType)EldeRiaProExpressionType.InClause, typeof(bool))
		{
			this.Operand = operand;
			this.Values = values;
		}

		/// <summary>Called when the visitor visits this element: an IN clause holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("{0} IN ({1} values)", LinqUtils.SafeExpressionToString(this.Operand), this.Values.Count);
		}

		#region Class Property Declarations
		/// <summary>Gets the element looked for in the list.</summary>
		public Expression Operand { get; private set; }
		/// <summary>Gets the values of the list.</summary>
		public IList Values { get; private set; }
		#endregion
	}
}
