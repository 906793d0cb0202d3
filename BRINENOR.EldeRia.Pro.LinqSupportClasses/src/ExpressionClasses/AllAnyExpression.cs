using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ScopeHandlers;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// Custom expression which represents an All or Any expression on a set.
	/// </summary>
	public class AllAnyExpression : CommonExpression
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="isAll">indicates whether this is to make an All expression or an Any expression.</param>
		public AllAnyExpression(bool isAll) : base((ExpressionType)(isAll ? EldeRiaProExpressionType.All : EldeRiaProExpressionType.Any), typeof(bool))
		{
		}
		
		/// <summary>
		/// Gets or sets the filter for this all/any expression
		/// </summary>
		public LambdaExpression FilterLambda { get; set; }
		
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
			string anyAll = "Any";

			// The node type is set in the constructor from isAll, so anything other than All
			// prints as Any.
			if(this.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.All)
			{
				anyAll = "All";
			}

			return string.Format("{0}.{1}({2})", LinqUtils.SafeExpressionToString(this.Source), anyAll, LinqUtils.SafeExpressionToString(this.FilterLambda));
		}
	}
}
