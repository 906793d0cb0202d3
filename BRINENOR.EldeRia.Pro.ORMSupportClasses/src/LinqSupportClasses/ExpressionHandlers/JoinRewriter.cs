using System;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Pass of the provider which rewrites the joins over navigators: a SelectMany over the related entities of a 1:n navigator
	/// (from c in customers from o in c.Orders ...) becomes a Join of the entity set with the set of the related entities on the fields of the
	/// navigator's relation, which the query expression builder turns into a relation of the query.
	/// </summary>
	public class JoinRewriter : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public JoinRewriter(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
							MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}

		/// <summary>Rewrites a SelectMany over a navigator into a Join.</summary>
		protected override Expression VisitMethodCallExpression(MethodCallExpression expressionToHandle)
		{
			var handled = (MethodCallExpression)base.VisitMethodCallExpression(expressionToHandle);
			if((handled.Method.DeclaringType != typeof(Queryable)) || (handled.Method.Name != "SelectMany") || (handled.Arguments.Count < 2))
			{
				return handled;
			}
			var collectionSelector = (LambdaExpression)handled.Arguments[1].RemoveUnaryQuoteExpressionWrappers();
			var navigator = collectionSelector.Body.RemoveConvertExpressionWrappers() as MemberExpression;
			if((collectionSelector.Parameters.Count != 1) || (navigator == null) || (navigator.Expression != collectionSelector.Parameters[0]) ||
			   !typeof(IEntityCollectionCore).IsAssignableFrom(navigator.Type))
			{
				return handled;
			}
			var outerType = collectionSelector.Parameters[0].Type;
			var outerFactory = LinqUtils.GetFactoryInstanceForEntityType(outerType, this.GeneratedCodeElementCreator);
			var relation = (outerFactory == null) ? null : outerFactory.Create().GetAllRelations().FirstOrDefault(r => r.MappedFieldName == navigator.Member.Name);
			if(relation == null)
			{
				return handled;
			}
			var innerType = ((IEntityCollectionCore)Activator.CreateInstance(navigator.Type)).EntityFactoryToUse.Create().GetType();
			var outer = Expression.Parameter(outerType, "outer");
			var inner = Expression.Parameter(innerType, "inner");
			var outerKeys = relation.GetAllPKEntityFieldCoreObjects().Select(f => (Expression)Expression.Property(outer, f.Name)).ToArray();
			var innerKeys = relation.GetAllFKEntityFieldCoreObjects().Select(f => (Expression)Expression.Property(inner, f.Name)).ToArray();
			for(int i = 0; i < outerKeys.Length; i++)
			{
				// the key of both sides has one type: the nullable one if either is nullable.
				var keyType = (Nullable.GetUnderlyingType(innerKeys[i].Type) != null) ? innerKeys[i].Type : outerKeys[i].Type;
				outerKeys[i] = Expression.Convert(outerKeys[i], keyType);
				innerKeys[i] = Expression.Convert(innerKeys[i], keyType);
			}
			var outerKey = (outerKeys.Length == 1) ? outerKeys[0] : Expression.Call(typeof(Tuple), "Create", outerKeys.Select(k => k.Type).ToArray(), outerKeys);
			var innerKey = (innerKeys.Length == 1) ? innerKeys[0] : Expression.Call(typeof(Tuple), "Create", innerKeys.Select(k => k.Type).ToArray(), innerKeys);
			var resultSelector = (handled.Arguments.Count > 2) ? (LambdaExpression)handled.Arguments[2].RemoveUnaryQuoteExpressionWrappers() :
															   Expression.Lambda(inner, outer, inner);
			return Expression.Call(typeof(Queryable), "Join", new[] { outerType, innerType, outerKey.Type, resultSelector.ReturnType },
								   handled.Arguments[0], new EntityExpression(innerType), Expression.Quote(Expression.Lambda(outerKey, outer)),
								   Expression.Quote(Expression.Lambda(innerKey, inner)), Expression.Quote(resultSelector));
		}
	}
}
