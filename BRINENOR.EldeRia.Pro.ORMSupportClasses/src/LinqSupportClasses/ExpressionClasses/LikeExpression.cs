using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which stands for StartsWith, EndsWith or Contains on a string: a LIKE with the operand as pattern.
	/// </summary>
	public class LikeExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="source">The string searched in.</param>
		/// <param name="operand">The string searched for.</param>
		/// <param name="operationToPerform">The kind of search.</param>
		public LikeExpression(Expression source, Expression operand, LikeOperation operationToPerform) : base((ExpressionType)EldeRiaProExpressionType.Like, typeof(bool))
		{
			this.Source = source;
			this.Operand = operand;
			this.OperationToPerform = operationToPerform;
		}

		/// <summary>Called when the visitor visits this element: a LIKE holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("{0}.{1}({2})", LinqUtils.SafeExpressionToString(this.Source), this.OperationToPerform, LinqUtils.SafeExpressionToString(this.Operand));
		}

		#region Class Property Declarations
		/// <summary>Gets the string searched in.</summary>
		public Expression Source { get; private set; }
		/// <summary>Gets the string searched for.</summary>
		public Expression Operand { get; private set; }
		/// <summary>Gets the kind of search.</summary>
		public LikeOperation OperationToPerform { get; private set; }
		#endregion
	}
}
