using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Base of the handlers the provider runs over an expression tree, one pass each: it visits the .NET nodes as the visitor does and hands the
	/// provider's own nodes to the Handle method of their kind. All passes of one tree share the element creators, the tracked mappings and the
	/// function mappings.
	/// </summary>
	public abstract class GenericExpressionHandler : GenericExpressionVisitor
	{
		/// <summary>CTor</summary>
		/// <param name="generatedCodeElementCreator">The element creator of the generated code.</param>
		/// <param name="frameworkElementCreator">The query object factory of the flavour of the generated code.</param>
		/// <param name="trackedMappings">The mappings shared by the passes.</param>
		/// <param name="functionMappings">The function mappings.</param>
		protected GenericExpressionHandler(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
										   MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
		{
			this.GeneratedCodeElementCreator = generatedCodeElementCreator;
			this.FrameworkElementCreator = frameworkElementCreator;
			this.TrackedMappings = trackedMappings;
			this.FunctionMappings = functionMappings;
		}

		/// <summary>Handles the expression specified.</summary>
		/// <param name="expressionToHandle">The expression.</param>
		/// <returns>the handled expression</returns>
		public virtual Expression HandleExpression(Expression expressionToHandle)
		{
			return this.VisitExpression(expressionToHandle);
		}

		/// <summary>Hands the provider's own nodes to the Handle method of their kind.</summary>
		protected override Expression VisitUnknownExpression(Expression expressionToHandle)
		{
			switch(expressionToHandle.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.Entity:
					return this.HandleEntityExpression((EntityExpression)expressionToHandle);
				case EldeRiaProExpressionType.Select:
					return this.HandleSelectExpression((SelectExpression)expressionToHandle);
				case EldeRiaProExpressionType.Query:
					return this.HandleQueryExpression((QueryExpression)expressionToHandle);
				case EldeRiaProExpressionType.FilterClause:
					return this.HandleWhereExpression((WhereExpression)expressionToHandle);
				case EldeRiaProExpressionType.SortClause:
					return this.HandleSortClauseExpression((SortClauseExpression)expressionToHandle);
				case EldeRiaProExpressionType.Join:
					return this.HandleJoinExpression((JoinExpression)expressionToHandle);
				case EldeRiaProExpressionType.GroupJoin:
					return this.HandleGroupJoinExpression((GroupJoinExpression)expressionToHandle);
				case EldeRiaProExpressionType.DefaultIfEmpty:
					return this.HandleDefaultIfEmptyExpression((DefaultIfEmptyExpression)expressionToHandle);
				case EldeRiaProExpressionType.EldeRiaProExpression:
					return this.HandleEldeRiaProExpressionExpression((EldeRiaProExpressionExpression)expressionToHandle);
				case EldeRiaProExpressionType.DbFunctionCall:
					return this.HandleDbFunctionCallExpression((DbFunctionCallExpression)expressionToHandle);
				case EldeRiaProExpressionType.Projection:
					return this.HandleProjectionExpression((ProjectionExpression)expressionToHandle);
				case EldeRiaProExpressionType.GroupByKeyReference:
					return this.HandleGroupByKeyReferenceExpression((GroupByKeyReferenceExpression)expressionToHandle);
				case EldeRiaProExpressionType.GroupBy:
					return this.HandleGroupByExpression((GroupByExpression)expressionToHandle);
				case EldeRiaProExpressionType.InClause:
					return this.HandleInClauseExpression((InClauseExpression)expressionToHandle);
				case EldeRiaProExpressionType.Like:
					return this.HandleLikeExpression((LikeExpression)expressionToHandle);
				case EldeRiaProExpressionType.Except:
				case EldeRiaProExpressionType.Intersect:
					return this.HandleExceptIntersectExpression((ExceptIntersectExpression)expressionToHandle);
				case EldeRiaProExpressionType.Contains:
					return this.HandleContainsExpression((ContainsExpression)expressionToHandle);
				case EldeRiaProExpressionType.EntityField:
					return this.HandleEntityFieldExpression((EntityFieldExpression)expressionToHandle);
				default:
					return expressionToHandle;
			}
		}

		/// <summary>Handles an entity set.</summary>
		protected virtual Expression HandleEntityExpression(EntityExpression expressionToHandle)
		{
			return expressionToHandle;
		}

		/// <summary>Handles a select: the tree of its projection lambda.</summary>
		protected internal virtual Expression HandleSelectExpression(SelectExpression expressionToHandle)
		{
			if(expressionToHandle.Projection != null)
			{
				var lambda = (LambdaExpression)this.HandleExpression(expressionToHandle.Projection.ProjectionLambda);
				if(lambda != expressionToHandle.Projection.ProjectionLambda)
				{
					expressionToHandle.Projection = new ProjectionExpression(expressionToHandle.Projection.Type, lambda);
				}
			}
			return expressionToHandle;
		}

		/// <summary>Handles a query.</summary>
		protected virtual Expression HandleQueryExpression(QueryExpression expressionToHandle)
		{
			return expressionToHandle;
		}

		/// <summary>Handles a Where set: its source and its filter.</summary>
		protected virtual Expression HandleWhereExpression(WhereExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			expressionToHandle.FilterLambda = (LambdaExpression)this.HandleExpression(expressionToHandle.FilterLambda);
			return expressionToHandle;
		}

		/// <summary>Handles an OrderBy/ThenBy set: its source and the lambda of the element to sort on.</summary>
		protected virtual Expression HandleSortClauseExpression(SortClauseExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			expressionToHandle.ElementToSortLambda = (LambdaExpression)this.HandleExpression(expressionToHandle.ElementToSortLambda);
			return expressionToHandle;
		}

		/// <summary>Handles a join: both sides, the key selectors and the result projection.</summary>
		protected virtual Expression HandleJoinExpression(JoinExpression expressionToHandle)
		{
			expressionToHandle.Left = this.HandleSource(expressionToHandle.Left);
			expressionToHandle.Right = this.HandleSource(expressionToHandle.Right);
			expressionToHandle.LeftSelector = (LambdaExpression)this.HandleExpression(expressionToHandle.LeftSelector);
			expressionToHandle.RightSelector = (LambdaExpression)this.HandleExpression(expressionToHandle.RightSelector);
			expressionToHandle.ResultProjection = (ProjectionExpression)this.HandleExpression(expressionToHandle.ResultProjection);
			return expressionToHandle;
		}

		/// <summary>Handles a group join: both sides, the key selectors and the result projection.</summary>
		protected virtual Expression HandleGroupJoinExpression(GroupJoinExpression expressionToHandle)
		{
			expressionToHandle.Left = this.HandleSource(expressionToHandle.Left);
			expressionToHandle.Right = this.HandleSource(expressionToHandle.Right);
			expressionToHandle.LeftSelector = this.HandleExpression(expressionToHandle.LeftSelector);
			expressionToHandle.RightSelector = this.HandleExpression(expressionToHandle.RightSelector);
			expressionToHandle.ResultProjection = (ProjectionExpression)this.HandleExpression(expressionToHandle.ResultProjection);
			return expressionToHandle;
		}

		/// <summary>Handles a DefaultIfEmpty set: its source.</summary>
		protected virtual Expression HandleDefaultIfEmptyExpression(DefaultIfEmptyExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			return expressionToHandle;
		}

		/// <summary>Handles a wrapped expression object of the runtime: it holds no .NET nodes.</summary>
		protected virtual Expression HandleEldeRiaProExpressionExpression(EldeRiaProExpressionExpression expressionToHandle)
		{
			return expressionToHandle;
		}

		/// <summary>Handles a database function call: its arguments.</summary>
		protected virtual Expression HandleDbFunctionCallExpression(DbFunctionCallExpression expressionToHandle)
		{
			expressionToHandle.Arguments = this.VisitExpressionList(expressionToHandle.Arguments);
			return expressionToHandle;
		}

		/// <summary>Handles a group by: its source set.</summary>
		protected virtual Expression HandleGroupByExpression(GroupByExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			return expressionToHandle;
		}

		/// <summary>Handles an IN clause over a list of values: its operand.</summary>
		protected virtual Expression HandleInClauseExpression(InClauseExpression expressionToHandle)
		{
			var operand = this.HandleExpression(expressionToHandle.Operand);
			return operand == expressionToHandle.Operand ? expressionToHandle : new InClauseExpression(operand, expressionToHandle.Values);
		}

		/// <summary>Handles a LIKE: the string searched in and the string searched for.</summary>
		protected virtual Expression HandleLikeExpression(LikeExpression expressionToHandle)
		{
			var source = this.HandleExpression(expressionToHandle.Source);
			var operand = this.HandleExpression(expressionToHandle.Operand);
			if((source == expressionToHandle.Source) && (operand == expressionToHandle.Operand))
			{
				return expressionToHandle;
			}
			return new LikeExpression(source, operand, expressionToHandle.OperationToPerform);
		}

		/// <summary>Handles an Except / Intersect: its source set and its operand.</summary>
		protected virtual Expression HandleExceptIntersectExpression(ExceptIntersectExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			expressionToHandle.Operand = this.HandleExpression(expressionToHandle.Operand);
			return expressionToHandle;
		}

		/// <summary>Handles a Contains on a set: its source set and its operand.</summary>
		protected virtual Expression HandleContainsExpression(ContainsExpression expressionToHandle)
		{
			expressionToHandle.Source = this.HandleSource(expressionToHandle.Source);
			expressionToHandle.Operand = this.HandleExpression(expressionToHandle.Operand);
			return expressionToHandle;
		}

		/// <summary>Handles a field node: it holds no .NET nodes.</summary>
		protected virtual Expression HandleEntityFieldExpression(EntityFieldExpression expressionToHandle)
		{
			return expressionToHandle;
		}

		/// <summary>Handles a projection: the lambda of the projection.</summary>
		protected virtual Expression HandleProjectionExpression(ProjectionExpression expressionToHandle)
		{
			var lambda = (LambdaExpression)this.HandleExpression(expressionToHandle.ProjectionLambda);
			return lambda == expressionToHandle.ProjectionLambda ? expressionToHandle : new ProjectionExpression(expressionToHandle.Type, lambda);
		}

		/// <summary>Handles a reference to the key of a group: it holds no .NET nodes.</summary>
		protected virtual Expression HandleGroupByKeyReferenceExpression(GroupByKeyReferenceExpression expressionToHandle)
		{
			return expressionToHandle;
		}

		/// <summary>Hands a binary expression with an arithmetic or bit operator to HandleBinaryExpressionArithmeticOrBitOperator, any other to
		/// HandleBinaryExpression.</summary>
		protected override Expression VisitBinaryExpression(BinaryExpression expressionToHandle)
		{
			if(IsArithmeticOrBitOperator(expressionToHandle))
			{
				return this.HandleBinaryExpressionArithmeticOrBitOperator(expressionToHandle);
			}
			return this.HandleBinaryExpression(expressionToHandle);
		}

		/// <summary>Handles a binary expression with an arithmetic or bit operator (+, -, *, /, %, &amp;, |, ^, &lt;&lt;, &gt;&gt; on values).</summary>
		protected virtual Expression HandleBinaryExpressionArithmeticOrBitOperator(BinaryExpression expressionToHandle)
		{
			return base.VisitBinaryExpression(expressionToHandle);
		}

		/// <summary>Handles a binary expression with another operator (compares, logical operators, ??).</summary>
		protected virtual Expression HandleBinaryExpression(BinaryExpression expressionToHandle)
		{
			return base.VisitBinaryExpression(expressionToHandle);
		}

		/// <summary>Checks whether the operator of the binary expression specified is an arithmetic or bit operator. &amp;, | and ^ on booleans are
		/// logical operators.</summary>
		/// <param name="toCheck">The binary expression.</param>
		/// <returns>true if the operator is arithmetic or works on bits</returns>
		protected internal static bool IsArithmeticOrBitOperator(BinaryExpression toCheck)
		{
			switch(toCheck.NodeType)
			{
				case ExpressionType.Add:
				case ExpressionType.AddChecked:
				case ExpressionType.Subtract:
				case ExpressionType.SubtractChecked:
				case ExpressionType.Multiply:
				case ExpressionType.MultiplyChecked:
				case ExpressionType.Divide:
				case ExpressionType.Modulo:
				case ExpressionType.LeftShift:
				case ExpressionType.RightShift:
					return true;
				case ExpressionType.And:
				case ExpressionType.Or:
				case ExpressionType.ExclusiveOr:
					return !toCheck.Type.IsOfType(typeof(bool));
				default:
					return false;
			}
		}

		/// <summary>Writes the start of the handling of the scope specified to the trace, on the LinqExpressionHandlers switch at verbose level.</summary>
		/// <param name="scopeName">The name of the scope (handler::method).</param>
		protected void TraceScopeStart(string scopeName)
		{
			System.Diagnostics.Trace.WriteLineIf(_handlerTraceSwitch.TraceVerbose, "Start", scopeName);
		}

		/// <summary>Writes the end of the handling of the scope specified to the trace, on the LinqExpressionHandlers switch at verbose level.</summary>
		/// <param name="scopeName">The name of the scope (handler::method).</param>
		protected void TraceScopeEnd(string scopeName)
		{
			System.Diagnostics.Trace.WriteLineIf(_handlerTraceSwitch.TraceVerbose, "End", scopeName);
		}

		/// <summary>Finds the function mapping of the function name specified, defined on the type specified.</summary>
		/// <param name="functionName">The name of the function (the method name in the mapping).</param>
		/// <param name="definingType">The type defining the function.</param>
		/// <param name="numberOfParameters">The number of parameters.</param>
		/// <returns>the mapping or null</returns>
		protected FunctionMapping FindFunctionMapping(string functionName, Type definingType, int numberOfParameters)
		{
			return this.FindFunctionMapping(definingType, functionName, numberOfParameters);
		}

		/// <summary>Finds the function mapping of the property or method specified: a property has no parameters.</summary>
		/// <param name="member">The property or method.</param>
		/// <returns>the mapping or null</returns>
		protected FunctionMapping FindFunctionMapping(System.Reflection.MemberInfo member)
		{
			var asMethod = member as System.Reflection.MethodInfo;
			return this.FindFunctionMapping(member.DeclaringType, member.Name, asMethod == null ? 0 : asMethod.GetParameters().Length);
		}

		/// <summary>Handles the source set of a set, if any.</summary>
		private SetExpression HandleSource(SetExpression source)
		{
			return source == null ? null : (SetExpression)this.HandleExpression(source);
		}

		/// <summary>Finds the function mapping of the method or property specified.</summary>
		/// <param name="definingType">The type defining the member.</param>
		/// <param name="memberName">The name of the member.</param>
		/// <param name="numberOfParameters">The number of parameters, the instance counting as one.</param>
		/// <returns>the mapping or null</returns>
		protected FunctionMapping FindFunctionMapping(Type definingType, string memberName, int numberOfParameters)
		{
			return this.FunctionMappings == null ? null : this.FunctionMappings.FindFunctionMapping(definingType, memberName, numberOfParameters);
		}

		#region Class Member Declarations
		private static readonly System.Diagnostics.TraceSwitch _handlerTraceSwitch =
			TraceHelper.RegisterSwitch(new System.Diagnostics.TraceSwitch("LinqExpressionHandlers", "Tracer for the handlers of the LINQ provider"));
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the element creator of the generated code.</summary>
		protected IElementCreatorCore GeneratedCodeElementCreator { get; private set; }
		/// <summary>Gets the query object factory.</summary>
		protected ITemplateGroupSpecificCreator FrameworkElementCreator { get; private set; }
		/// <summary>Gets the mappings shared by the passes.</summary>
		protected MappingTracker TrackedMappings { get; private set; }
		/// <summary>Gets the function mappings.</summary>
		protected FunctionMappingsContainer FunctionMappings { get; private set; }
		#endregion
	}
}
