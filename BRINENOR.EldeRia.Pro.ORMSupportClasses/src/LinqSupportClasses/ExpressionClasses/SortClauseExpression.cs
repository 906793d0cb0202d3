using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// SetExpression which defines a sort clause for a set of items.
	/// </summary>
	public class SortClauseExpression : SetExpression
	{
		#region Class Member Declarations
		#endregion
		
		/// <summary>CTor</summary>
		/// <param name="setType">Set of the data to sort.</param>
		/// <param name="operatorToUse">Operator to use, either ASC or DESC</param>
		/// <param name="elementToSortLambda">lambda expression which defines the part to sort on.</param>
		public SortClauseExpression(Type setType, SortOperator operatorToUse, LambdaExpression elementToSortLambda) : base(setType, (ExpressionType)EldeRiaProExpressionType.SortClause)
		{
			// The operator and lambda are settable later, so handlers must not assume they stay
			// fixed after construction.
			this.OperatorToUse = operatorToUse;
			this.ElementToSortLambda = elementToSortLambda;
		}
	

		/// <summary>Called when the visitor visits this element. Implementation calls the handle method of the scope handler supplied</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
			// This resolves to the handler overload for this exact type, so sort clauses get their
			// own handling.
			handler.Handle(this);
		}


		/// <summary>
		/// Debug helper, converting this instance to a string representation
		/// </summary>
		public override string ToString()
		{
			// Produces text such as source.SortClause(lambda Ascending); the safe string calls
			// keep a missing source or lambda from throwing while debugging.
			return string.Format("{0}.SortClause({1} {2})", LinqUtils.SafeExpressionToString(this.Source), LinqUtils.SafeExpressionToString(this.ElementToSortLambda), this.OperatorToUse);
		}

		#region Class Property Declarations
		/// <summary>Gets or sets the operator to use</summary>
		public SortOperator OperatorToUse {get;set;}

		/// <summary>Gets or sets the element to sort lambda expression</summary>
		public LambdaExpression ElementToSortLambda {get;set;}
		#endregion
	}
}
