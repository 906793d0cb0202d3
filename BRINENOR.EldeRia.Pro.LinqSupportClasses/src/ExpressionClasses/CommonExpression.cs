using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	#region Class CommonExpression
	/// <summary>
	/// Base class for expression types in this framework.
	/// </summary>
	public abstract class CommonExpression : Expression
	{
		#region Interfaces
		/// <summary>
		/// Method to process the current node, implemented by all derived Expressions, using a ScopeHandler
		/// </summary>
		/// <param name="handler">Handler to use to process this expression</param>
		public abstract void Handle(LinqSupportClasses.ScopeHandlers.ScopeHandlerBase handler);
		#endregion
		#region Class Member Methods
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="nodeType">Type of the node.</param>
		/// <param name="typeToUse">The type to use.</param>
		protected CommonExpression(ExpressionType nodeType, Type typeToUse) : base(nodeType, typeToUse)
		{
		}
		#endregion
	}
	#endregion
}
