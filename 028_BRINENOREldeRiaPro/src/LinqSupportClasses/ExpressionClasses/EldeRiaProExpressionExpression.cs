using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Node which wraps an expression object of the runtime (an IExpression: arithmetic on fields, a function call, a scalar query) which a part of
	/// the LINQ tree has been turned into.
	/// </summary>
	public class EldeRiaProExpressionExpression : CommonExpression
	{
		/// <summary>CTor</summary>
		/// <param name="typeOfExpression">The .NET type of the value of the expression.</param>
		/// <param name="expressionObject">The expression object of the runtime.</param>
		public EldeRiaProExpressionExpression(Type typeOfExpression, IExpression expressionObject)
			: base((ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression, typeOfExpression)
		{
			this.ExpressionObject = expressionObject;
			this.QueryHints = new List<FromClauseElementDirective>();
		}

		/// <summary>Called when the visitor visits this element: an expression object holds no set to go on with.</summary>
		/// <param name="handler">Scope handler to call the handler method in, to handle this element</param>
		public override void Handle(ScopeHandlerBase handler)
		{
		}

		/// <summary>Debug helper, converting this instance to a string representation</summary>
		public override string ToString()
		{
			return string.Format("EldeRiaProExpression({0})", this.ExpressionObject);
		}

		#region Class Property Declarations
		/// <summary>Gets the expression object of the runtime.</summary>
		public IExpression ExpressionObject { get; private set; }
		/// <summary>Gets the query hints of the sets the expression object refers to, to be merged into the query which uses it.</summary>
		public List<FromClauseElementDirective> QueryHints { get; private set; }
		#endregion
	}
}
