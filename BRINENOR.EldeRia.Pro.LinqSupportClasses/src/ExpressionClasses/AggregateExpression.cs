using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents an aggregate function expression. 
	/// </summary>
	public class AggregateExpression : SetExpression
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="function">The function.</param>
		/// <param name="typeOfReturnValue">The type of return value.</param>
		public AggregateExpression(AggregateFunction function, System.Type typeOfReturnValue) : this(function, typeOfReturnValue, null, null)
		{
		}
		

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="function">The function.</param>
		/// <param name="typeOfReturnValue">The type of return value.</param>
		/// <param name="source">The current source.</param>
		/// <param name="argument">The argument.</param>
		public AggregateExpression(AggregateFunction function, System.Type typeOfReturnValue, SetExpression source, Expression argument) : base(typeOfReturnValue, (ExpressionType)EldeRiaProExpressionType.Aggregate)
		{
			// Source and argument may be null, as the short constructor passes null for both.
			this.Function = function;
			this.FunctionArgument = argument;
			this.Source = source;
		}
		
		
		/// <summary>
		/// Gets the aggregate function
		/// </summary>
		public AggregateFunction Function { get; set; }
		
		/// <summary>
		/// Gets the argument provided with the function. Null if no argument is required.
		/// </summary>
		public Expression FunctionArgument { get; set; }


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
			// A null Source or argument goes through SafeExpressionToString, so ToString also
			// works for an aggregate without them.
			return string.Format("{0}.Aggregate({1}({2}))", LinqUtils.SafeExpressionToString(this.Source), this.Function, LinqUtils.SafeExpressionToString(this.FunctionArgument));
		}
	}
}
