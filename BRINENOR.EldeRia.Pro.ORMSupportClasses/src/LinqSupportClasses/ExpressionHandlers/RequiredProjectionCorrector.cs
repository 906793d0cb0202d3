using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider which drops the projections a set doesn't need: a Select of the element itself (x => x, as query syntax makes of
	/// 'select x' after a join or a where) leaves the set as it is.
	/// </summary>
	public class RequiredProjectionCorrector : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public RequiredProjectionCorrector(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
										   MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}

		/// <summary>Removes a Select of the element itself.</summary>
		protected override Expression VisitMethodCallExpression(MethodCallExpression expressionToHandle)
		{
			var handled = (MethodCallExpression)base.VisitMethodCallExpression(expressionToHandle);
			if((handled.Method.DeclaringType != typeof(Queryable)) || (handled.Method.Name != "Select") || (handled.Arguments.Count != 2))
			{
				return handled;
			}
			var selector = handled.Arguments[1].RemoveUnaryQuoteExpressionWrappers() as LambdaExpression;
			if((selector != null) && (selector.Parameters.Count == 1) && (selector.Body == selector.Parameters[0]) && (handled.Arguments[0].Type == handled.Type))
			{
				return handled.Arguments[0];
			}
			return handled;
		}
	}
}
