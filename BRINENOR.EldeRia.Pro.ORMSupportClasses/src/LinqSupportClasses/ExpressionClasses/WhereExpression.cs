using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Set expression which defines a filter on a set.
	/// </summary>
	public class WhereExpression : SetExpression
	{
		#region Class Member Declarations
		#endregion

		/// <summary>CTor</summary>
		/// <param name="setElementType">Type of the set elements.</param>
		public WhereExpression(Type setElementType) : base(setElementType, (ExpressionType)EldeRiaProExpressionType.FilterClause)
		{
		}


		/// <summary>Called when the visitor visits this element. Implementation calls the handle method of the scope handler supplied</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			// This resolves to the handler overload for WhereExpression, so filters get their own
			// handling rather than generic set handling.
			handler.Handle(this);
		}


		/// <summary>
		/// Debug helper, converting this instance to a string representation
		/// </summary>
		public override string ToString()
		{
			// The safe string calls keep debug output usable when the source or FilterLambda is
			// still unset, since FilterLambda is not set by the constructor.
			return string.Format("{0}.Where({1})", LinqUtils.SafeExpressionToString(this.Source), LinqUtils.SafeExpressionToString(this.FilterLambda));
		}

		#region Class Property Declarations
		/// <summary>Gets or sets the element to filter lambda expression</summary>
		public LambdaExpression FilterLambda {get;set;}
		#endregion
	}
}
