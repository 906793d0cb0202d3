/*
 * Rewrites .NET expression trees by walking them depth first. VisitExpression switches on the node
 * type and either rebuilds the node inline (conditional, array creation, invocation, member and
 * list initialization) or calls a virtual per-kind method, which visits the children back through
 * VisitExpression. Each visit compares the returned children by reference with the originals and
 * returns the original node when all match, so an unchanged subtree keeps its identity. When an
 * override replaces a node, every ancestor sees a changed child and builds a new node with the
 * Expression factory methods. Binary nodes are found by class, and any other node goes to
 * VisitUnknownExpression.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Visitor over a .NET expression tree: every node is visited through VisitExpression, which dispatches to the method of the node's kind. A
	/// method returns its node unchanged unless a child changed, then a new node with the new children.
	/// </summary>
	public abstract class GenericExpressionVisitor
	{
		#region Class Methods
		/// <summary>Visits the expression specified through the method for its node kind.</summary>
		/// <param name="expressionToHandle">The expression to visit. Can be null.</param>
		/// <returns>the expression, or its replacement</returns>
		public virtual LinqExpression VisitExpression(LinqExpression expressionToHandle)
		{
			// Children are often null (the Object of a static call, the Conversion of most binary
			// nodes), so null passes through and then compares equal to the original null child.
			if(expressionToHandle == null)
			{
				return null;
			}
			switch(expressionToHandle.NodeType)
			{
				case ExpressionType.Negate:
				case ExpressionType.NegateChecked:
				case ExpressionType.Not:
				case ExpressionType.Convert:
				case ExpressionType.ConvertChecked:
				case ExpressionType.ArrayLength:
				case ExpressionType.Quote:
				case ExpressionType.TypeAs:
				case ExpressionType.UnaryPlus:
					return this.VisitUnaryExpression((UnaryExpression)expressionToHandle);
				case ExpressionType.TypeIs:
					return this.VisitTypeBinaryExpression((TypeBinaryExpression)expressionToHandle);
				case ExpressionType.Conditional:
					var conditional = (ConditionalExpression)expressionToHandle;
					var test = this.VisitExpression(conditional.Test);
					var ifTrue = this.VisitExpression(conditional.IfTrue);
					var ifFalse = this.VisitExpression(conditional.IfFalse);
					// A new node is built only when at least one of the three parts changed;
					// Condition takes its result type from the branches.
					return (test == conditional.Test) && (ifTrue == conditional.IfTrue) && (ifFalse == conditional.IfFalse) ? conditional : LinqExpression.Condition(test, ifTrue, ifFalse);
				case ExpressionType.Constant:
					return this.VisitConstantExpression((ConstantExpression)expressionToHandle);
				case ExpressionType.Parameter:
					return this.VisitParameterExpression((ParameterExpression)expressionToHandle);
				case ExpressionType.MemberAccess:
					return this.HandleMemberExpression((MemberExpression)expressionToHandle);
				case ExpressionType.Call:
					return this.VisitMethodCallExpression((MethodCallExpression)expressionToHandle);
				case ExpressionType.Lambda:
					return this.VisitLambdaExpression((LambdaExpression)expressionToHandle);
				case ExpressionType.New:
					return this.VisitNewExpression((NewExpression)expressionToHandle);
				case ExpressionType.NewArrayInit:
				case ExpressionType.NewArrayBounds:
					var newArray = (NewArrayExpression)expressionToHandle;
					// The element list holds the initial values for NewArrayInit and the bounds
					// for NewArrayBounds; an unchanged list comes back as the same instance, so
					// the reference check below is enough.
					var elements = this.VisitExpressionList(newArray.Expressions);
					if(elements == newArray.Expressions)
					{
						return newArray;
					}
					// The element type is taken from the array type, so the new node has the same
					// element type; for bounds the number of expressions gives the rank.
					return newArray.NodeType == ExpressionType.NewArrayInit ? LinqExpression.NewArrayInit(newArray.Type.GetElementType(), elements) :
								LinqExpression.NewArrayBounds(newArray.Type.GetElementType(), elements);
				case ExpressionType.Invoke:
					var invocation = (InvocationExpression)expressionToHandle;
					var invocationArguments = this.VisitExpressionList(invocation.Arguments);
					var invoked = this.VisitExpression(invocation.Expression);
					return (invocationArguments == invocation.Arguments) && (invoked == invocation.Expression) ? invocation : LinqExpression.Invoke(invoked, invocationArguments);
				case ExpressionType.MemberInit:
					var memberInit = (MemberInitExpression)expressionToHandle;
					// The cast requires an override of VisitNewExpression to return a
					// NewExpression here; any other node kind throws InvalidCastException.
					var newExpression = (NewExpression)this.VisitNewExpression(memberInit.NewExpression);
					var bindings = new List<MemberBinding>();
					bool bindingChanged = false;
					foreach(var binding in memberInit.Bindings)
					{
						var visitedBinding = this.VisitMemberBinding(binding);
						// The list is filled with every binding whether or not it changed, so it
						// can be used as is. Example: three bindings where only the second changes
						// gives the first, the new second and the third, with bindingChanged true.
						bindingChanged |= (visitedBinding != binding);
						bindings.Add(visitedBinding);
					}
					return (newExpression == memberInit.NewExpression) && !bindingChanged ? memberInit : LinqExpression.MemberInit(newExpression, bindings);
				case ExpressionType.ListInit:
					var listInit = (ListInitExpression)expressionToHandle;
					var listNew = (NewExpression)this.VisitNewExpression(listInit.NewExpression);
					var initializers = new List<ElementInit>();
					bool initializerChanged = false;
					foreach(var initializer in listInit.Initializers)
					{
						var visitedInitializer = this.VisitElementInitializer(initializer);
						initializerChanged |= (visitedInitializer != initializer);
						initializers.Add(visitedInitializer);
					}
					return (listNew == listInit.NewExpression) && !initializerChanged ? listInit : LinqExpression.ListInit(listNew, initializers);
				default:
					// Binary operators (Add, Equal, AndAlso, Coalesce, ArrayIndex and the like)
					// aren't listed as cases; they are recognized by their expression class
					// instead.
					var asBinary = expressionToHandle as BinaryExpression;
					if(asBinary != null)
					{
						return this.VisitBinaryExpression(asBinary);
					}
					return this.VisitUnknownExpression(expressionToHandle);
			}
		}


		/// <summary>Visits an expression of a kind this visitor has no method for (e.g. an expression class of the caller's own).</summary>
		/// <param name="expressionToHandle">The expression.</param>
		/// <returns>the expression, unchanged</returns>
		protected virtual LinqExpression VisitUnknownExpression(LinqExpression expressionToHandle)
		{
			// The node is returned without visiting its children, so nothing inside it is
			// rewritten unless a derived class does so.
			return expressionToHandle;
		}


		/// <summary>Visits the expressions in the list specified.</summary>
		/// <param name="toVisit">The expressions.</param>
		/// <returns>the same list if nothing changed, otherwise a list with the new expressions</returns>
		protected virtual ReadOnlyCollection<LinqExpression> VisitExpressionList(ReadOnlyCollection<LinqExpression> toVisit)
		{
			// The copy is made lazily and stays null while each visited element is the same
			// instance as the original.
			List<LinqExpression> toReturn = null;
			for(int i = 0; i < toVisit.Count; i++)
			{
				var visited = this.VisitExpression(toVisit[i]);
				// On the first changed element the unchanged elements before it are copied.
				// Example: for [a, b, c] where b becomes b2 at i = 1, a is copied, then b2 and c
				// are added.
				if((toReturn == null) && (visited != toVisit[i]))
				{
					toReturn = new List<LinqExpression>(toVisit.Count);
					for(int j = 0; j < i; j++)
					{
						toReturn.Add(toVisit[j]);
					}
				}
				if(toReturn != null)
				{
					toReturn.Add(visited);
				}
			}
			// The original instance is returned when nothing changed, which is what the callers'
			// reference comparisons rely on.
			return toReturn == null ? toVisit : toReturn.AsReadOnly();
		}


		/// <summary>Visits a unary expression.</summary>
		protected virtual LinqExpression VisitUnaryExpression(UnaryExpression expressionToHandle)
		{
			var operand = this.VisitExpression(expressionToHandle.Operand);
			// Passing the original node type, Type and Method keeps the target type of a
			// conversion and any user-defined operator.
			return operand == expressionToHandle.Operand ? expressionToHandle : LinqExpression.MakeUnary(expressionToHandle.NodeType, operand, expressionToHandle.Type, expressionToHandle.Method);
		}


		/// <summary>Visits a binary expression.</summary>
		protected virtual LinqExpression VisitBinaryExpression(BinaryExpression expressionToHandle)
		{
			var left = this.VisitExpression(expressionToHandle.Left);
			var right = this.VisitExpression(expressionToHandle.Right);
			// Conversion is a lambda only for operators such as coalesce; it is visited like any
			// expression and passed back as a LambdaExpression.
			var conversion = this.VisitExpression(expressionToHandle.Conversion);
			if((left == expressionToHandle.Left) && (right == expressionToHandle.Right) && (conversion == expressionToHandle.Conversion))
			{
				return expressionToHandle;
			}
			// IsLiftedToNull and Method are passed on so lifted nullable comparisons and
			// user-defined operators keep their meaning.
			return LinqExpression.MakeBinary(expressionToHandle.NodeType, left, right, expressionToHandle.IsLiftedToNull, expressionToHandle.Method, conversion as LambdaExpression);
		}


		/// <summary>Visits a type-is expression.</summary>
		protected virtual LinqExpression VisitTypeBinaryExpression(TypeBinaryExpression expressionToHandle)
		{
			var operand = this.VisitExpression(expressionToHandle.Expression);
			return operand == expressionToHandle.Expression ? expressionToHandle : LinqExpression.TypeIs(operand, expressionToHandle.TypeOperand);
		}


		/// <summary>Visits a constant expression.</summary>
		protected virtual LinqExpression VisitConstantExpression(ConstantExpression expressionToHandle)
		{
			return expressionToHandle;
		}


		/// <summary>Visits a parameter expression.</summary>
		protected virtual LinqExpression VisitParameterExpression(ParameterExpression expressionToHandle)
		{
			return expressionToHandle;
		}


		/// <summary>Visits a member access expression.</summary>
		protected virtual LinqExpression HandleMemberExpression(MemberExpression expressionToHandle)
		{
			var instance = this.VisitExpression(expressionToHandle.Expression);
			// For a static member the instance stays null, and MakeMemberAccess builds a static
			// access again.
			return instance == expressionToHandle.Expression ? expressionToHandle : LinqExpression.MakeMemberAccess(instance, expressionToHandle.Member);
		}


		/// <summary>Visits a method call expression.</summary>
		protected virtual LinqExpression VisitMethodCallExpression(MethodCallExpression expressionToHandle)
		{
			var instance = this.VisitExpression(expressionToHandle.Object);
			var arguments = this.VisitExpressionList(expressionToHandle.Arguments);
			// A null instance marks a static method, and Call rebuilds it as static.
			return (instance == expressionToHandle.Object) && (arguments == expressionToHandle.Arguments) ? expressionToHandle : LinqExpression.Call(instance, expressionToHandle.Method, arguments);
		}


		/// <summary>Visits a lambda expression.</summary>
		protected virtual LinqExpression VisitLambdaExpression(LambdaExpression expressionToHandle)
		{
			var body = this.VisitExpression(expressionToHandle.Body);
			// Only the body is visited; the parameters and the delegate type of the original
			// lambda are reused, so references to the parameters inside the body still bind to
			// them.
			return body == expressionToHandle.Body ? expressionToHandle : LinqExpression.Lambda(expressionToHandle.Type, body, expressionToHandle.Parameters);
		}


		/// <summary>Visits a new expression.</summary>
		protected virtual LinqExpression VisitNewExpression(NewExpression expressionToHandle)
		{
			var arguments = this.VisitExpressionList(expressionToHandle.Arguments);
			if(arguments == expressionToHandle.Arguments)
			{
				return expressionToHandle;
			}
			// Members is set for anonymous type creation; passing it on keeps the link between
			// constructor arguments and the properties they fill.
			return expressionToHandle.Members == null ? LinqExpression.New(expressionToHandle.Constructor, arguments) : LinqExpression.New(expressionToHandle.Constructor, arguments, expressionToHandle.Members);
		}


		/// <summary>Visits a member binding of a member init expression.</summary>
		protected virtual MemberBinding VisitMemberBinding(MemberBinding bindingToHandle)
		{
			var assignment = bindingToHandle as MemberAssignment;
			if(assignment == null)
			{
				// Only member assignments are visited; nested member and list bindings are
				// returned unchanged, including the expressions inside them.
				return bindingToHandle;
			}
			var value = this.VisitExpression(assignment.Expression);
			return value == assignment.Expression ? assignment : LinqExpression.Bind(assignment.Member, value);
		}


		/// <summary>Visits an element initializer of a list init expression.</summary>
		protected virtual ElementInit VisitElementInitializer(ElementInit initializerToHandle)
		{
			var arguments = this.VisitExpressionList(initializerToHandle.Arguments);
			// The Add method of the original initializer is reused with the new arguments.
			return arguments == initializerToHandle.Arguments ? initializerToHandle : LinqExpression.ElementInit(initializerToHandle.AddMethod, arguments);
		}
		#endregion
	}
}
