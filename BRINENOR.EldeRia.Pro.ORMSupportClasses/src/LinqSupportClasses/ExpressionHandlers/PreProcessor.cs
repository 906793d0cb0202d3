using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// First pass over a tree: the data source constants become entity sets, and every part of the tree which doesn't depend on a lambda parameter
	/// or a set (a captured local, a member of a constant, a method call on constants) is evaluated into a constant, so later passes see values.
	/// </summary>
	public class PreProcessor : GenericExpressionHandler
	{
		/// <summary>CTor</summary>
		public PreProcessor(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
							MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}

		/// <summary>Records the tree as received (for tracing).</summary>
		/// <param name="initialExpression">The tree.</param>
		public void TraceInitialExpression(Expression initialExpression)
		{
			System.Diagnostics.Trace.WriteLine(LinqUtils.SafeExpressionToString(initialExpression), "LINQ query");
		}

		/// <summary>Wraps a tree which yields groups; the query expression builder handles groups in the projection which reads them, so the tree is
		/// returned as is.</summary>
		public Expression WrapIGroupingIfNecessary(Expression toWrap)
		{
			return toWrap;
		}

		/// <summary>Handles the tree: evaluates the independent parts, then replaces the data sources.</summary>
		public override Expression HandleExpression(Expression expressionToHandle)
		{
			var independent = new HashSet<Expression>();
			new IndependentPartFinder(independent).VisitExpression(expressionToHandle);
			return new Evaluator(independent, this).VisitExpression(expressionToHandle);
		}

		/// <summary>Turns a data source constant into the entity set of its element type.</summary>
		protected override Expression VisitConstantExpression(ConstantExpression expressionToHandle)
		{
			var asQueryable = expressionToHandle.Value as IQueryable;
			if((asQueryable != null) && (asQueryable.Expression is ConstantExpression) && (((ConstantExpression)asQueryable.Expression).Value == asQueryable) &&
			   typeof(IEntityCore).IsAssignableFrom(asQueryable.ElementType))
			{
				return new EntityExpression(asQueryable.ElementType);
			}
			return expressionToHandle;
		}

		#region Nested classes
		/// <summary>Finds the nodes which depend on no lambda parameter and no set, and can be evaluated: the largest such parts.</summary>
		private class IndependentPartFinder : GenericExpressionVisitor
		{
			private readonly HashSet<Expression> _independent;
			private bool _dependent;

			internal IndependentPartFinder(HashSet<Expression> independent)
			{
				_independent = independent;
			}

			public override Expression VisitExpression(Expression expressionToHandle)
			{
				if(expressionToHandle == null)
				{
					return null;
				}
				bool saved = _dependent;
				_dependent = false;
				base.VisitExpression(expressionToHandle);
				bool dependent = _dependent || (expressionToHandle.NodeType == ExpressionType.Parameter) || (expressionToHandle.NodeType == ExpressionType.Lambda) ||
								 (expressionToHandle.NodeType == ExpressionType.Quote) || expressionToHandle.NodeType.IsEldeRiaProExpression() ||
								 typeof(IQueryable).IsAssignableFrom(expressionToHandle.Type) ||
								 ((expressionToHandle.NodeType == ExpressionType.Call) && IsSetMethod(((MethodCallExpression)expressionToHandle).Method));
				if(!dependent)
				{
					_independent.Add(expressionToHandle);
				}
				_dependent = saved || dependent;
				return expressionToHandle;
			}

			private static bool IsSetMethod(System.Reflection.MethodInfo method)
			{
				return (method.DeclaringType == typeof(Queryable)) || (method.DeclaringType == typeof(QueryableExtensionMethods));
			}
		}

		/// <summary>Replaces the independent parts found by constants, and the data sources by entity sets.</summary>
		private class Evaluator : GenericExpressionVisitor
		{
			private readonly HashSet<Expression> _independent;
			private readonly PreProcessor _owner;

			internal Evaluator(HashSet<Expression> independent, PreProcessor owner)
			{
				_independent = independent;
				_owner = owner;
			}

			public override Expression VisitExpression(Expression expressionToHandle)
			{
				if(expressionToHandle == null)
				{
					return null;
				}
				if(expressionToHandle.NodeType == ExpressionType.Constant)
				{
					return _owner.VisitConstantExpression((ConstantExpression)expressionToHandle);
				}
				var asMember = expressionToHandle as MemberExpression;
				if((asMember != null) && typeof(IQueryable).IsAssignableFrom(asMember.Type) &&
				   ((asMember.Expression == null) || (asMember.Expression.NodeType == ExpressionType.Constant) || _independent.Contains(asMember.Expression)))
				{
					// a query held in a variable or member: its tree, pre-processed, in its place.
					var query = Expression.Lambda(asMember).Compile().DynamicInvoke() as IQueryable;
					if(query != null)
					{
						return (query.Expression is ConstantExpression) ? _owner.VisitConstantExpression(Expression.Constant(query, asMember.Type))
																		: _owner.HandleExpression(query.Expression);
					}
				}
				if(_independent.Contains(expressionToHandle))
				{
					object value = Expression.Lambda(expressionToHandle).Compile().DynamicInvoke();
					return _owner.VisitConstantExpression(Expression.Constant(value, expressionToHandle.Type));
				}
				return base.VisitExpression(expressionToHandle);
			}
		}
		#endregion
	}
}
