using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Text;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A class which creates a key from the vief of an expression tree, consisting of the method calls, members accessed, types and constant values used.
	/// The intended type of keys created by this class are keys which aren't to be cached for future use, so no insurance exists that the key produced is actually 
	/// unique though this is likely to be so, unless handling closures. 
	/// </summary>
	internal class SimpleExpressionTreeKeyCreator : GenericExpressionVisitor
	{
		#region Class member declarations
	
		/// <summary>
		/// Per-call state lives in fields, so one instance cannot build two keys at the same time.
		/// </summary>
		private StringBuilder _keyTemp;
		private bool _localClosureSeen;
		private object _localAcceptableClosure;
		#endregion

		#region Class constructor

		/// <summary>
		/// C'Tor
		/// </summary>
		/// <param name="localAcceptableClosure">The lamdba parameter expression for local variables, which are considered fine to ignore e.g. the &quot;o&quot; in the expression &quot;o => o.FieldA.Equals(_localValue)&quot;</param>
		internal SimpleExpressionTreeKeyCreator(Object localAcceptableClosure)
		{
			// Kept only for the reference comparison in VisitMethodCallExpression.
			_localAcceptableClosure = localAcceptableClosure;
		}

		/// <summary>
		/// Create a key from a given expression. Uses a StringBuilder to collect the key parts. 
		/// </summary>
		/// <param name="expressionToHandle">Expression to create a key for</param>
		/// <returns>The key</returns>
		internal string CreateKeyFromExpression(LinqExpression expressionToHandle)
		{
			_keyTemp = StringBuilderCache.Acquire(512);
			this.VisitExpression(expressionToHandle);
			string toReturn = StringBuilderCache.GetStringAndRelease(_keyTemp);
			// GetStringAndRelease hands the builder back. Clearing the field stops later appends
			// through KeyTemp from reaching that builder.
			_keyTemp = null;
			// A captured local makes the key unusable, so an empty string is returned. Callers
			// must read an empty key as "no key", not as a key for this tree.
			if(_localClosureSeen)
			{
				return String.Empty;
			}
			return toReturn;
		}


		/// <summary>
		/// Main visiting method.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		public override LinqExpression VisitExpression(LinqExpression expressionToHandle)
		{
			// Once a closure is seen the result is empty anyway, so the rest of the tree is
			// skipped. The flag is never cleared, so every later call on this instance also
			// returns an empty key.
			if(_localClosureSeen)
			{
				// in this case visiting is useless, just return the expression
				return expressionToHandle;
			}
			
			// A null child still appends a marker, so trees that differ only in which slot is null
			// get different keys.
			if(expressionToHandle == null)
			{
				// append a character representing null.
				this.KeyTemp.Append("<null>|");
				return expressionToHandle;
			}
			// only non-null expressions are of interest
			AppendExpressionFragment(this.KeyTemp, expressionToHandle);
			// The node type and type fragment go in before base dispatches to the type-specific
			// Visit method. So each node contributes "NT..|T..|" followed by its own part.
			return base.VisitExpression(expressionToHandle);
		}
		#endregion
		
		#region Class Property Declarations
	
		private StringBuilder KeyTemp
		{
			// Falls back to a fresh builder when VisitExpression runs outside
			// CreateKeyFromExpression, so appends never hit null.
			get	{ return _keyTemp ?? (_keyTemp = new StringBuilder(256)); }
			set	{ _keyTemp = value; }
		}
		#endregion

		#region Class static methods

		/// <summary>
		/// Appends the source expression's key fragment, if that expression is available, to the toAppendTo StringBuilder. If source is null, nothing is appended.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendExpressionFragment(StringBuilder toAppendTo, LinqExpression expression)
		{
			if(expression == null)
			{
				return;
			}

			toAppendTo.Append("NT");
			toAppendTo.Append((int)expression.NodeType);
			toAppendTo.Append("|T");
			// Example: an Equal node of type bool gives "NT13|T" followed by the hash of
			// typeof(bool) and "|". Type and member hash codes hold only within one process, so
			// keys must not be stored or compared across processes.
			toAppendTo.Append(expression.Type.GetHashCode()); 
			toAppendTo.Append("|");
		}
		

		/// <summary>
		/// Appends the expression's key fragment, if that expression is available, to the toAppendTo StringBuilder. If source is null, nothing is appended.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendUnaryExpressionFragment(StringBuilder toAppendTo, UnaryExpression expression)
		{
			if(expression == null)
			{
				return;
			}

			if(expression.Method!=null)
			{
				toAppendTo.Append("M");
				toAppendTo.Append(expression.Method.GetHashCode());
				toAppendTo.Append("|");
			}
			// The lifted flags are written as two digits with no separator, e.g. "10" for lifted
			// but not lifted-to-null.
			toAppendTo.Append(expression.IsLifted ? 1 : 0);
			toAppendTo.Append(expression.IsLiftedToNull ? 1 : 0);
		}
		

		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendBinaryExpressionFragment(StringBuilder toAppendTo, BinaryExpression expression)
		{
			if(expression.Method != null)
			{
				toAppendTo.Append("M");
				toAppendTo.Append(expression.Method.GetHashCode());
				toAppendTo.Append("|");
			}
			toAppendTo.Append(expression.IsLifted ? 1 : 0);
			toAppendTo.Append(expression.IsLiftedToNull ? 1 : 0);
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendTypeBinaryExpressionFragment(StringBuilder toAppendTo, TypeBinaryExpression expression)
		{
			toAppendTo.Append("T");
			toAppendTo.Append(expression.TypeOperand.GetHashCode());
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendConstantExpressionFragment(StringBuilder toAppendTo, ConstantExpression expression)
		{
			// Entity fields supply their own key hash instead of the object's hash code.
			IEntityFieldCore asEntityField = expression.Value as IEntityFieldCore;
			if(asEntityField == null)
			{
				object usedValue = expression.Value;
				LinqExpression asExpression = expression.Value as LinqExpression;
				// An expression held as a constant value is hashed after its convert wrappers are
				// removed, not as the wrapper node.
				if(asExpression != null)
				{
					// remove convert wrappers recursively
					usedValue = LinqUtils.RemoveConvertExpressionWrappers(asExpression);
				}
				toAppendTo.Append("V");
				// Both the value hash and the value type hash are written. For example, int 1 and
				// bool true both hash to 1, and only the type hash tells them apart. Hash codes
				// can still collide, so keys are likely but not certainly unique.
				toAppendTo.Append((usedValue == null ? "<null>" : usedValue.GetHashCode().ToString()));
				toAppendTo.Append("|VT");
				toAppendTo.Append((usedValue == null ? "<null>" : usedValue.GetType().GetHashCode().ToString()));
				toAppendTo.Append("|");
			}
			else
			{
				toAppendTo.Append("EF");
				toAppendTo.Append(asEntityField.GetHashCodeForExpressionKey());
				toAppendTo.Append("|");
			}
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendParameterExpressionFragment(StringBuilder toAppendTo, ParameterExpression expression)
		{
			toAppendTo.Append("P");
			// Only the name is written. The parameter's type is already in the fragment that
			// VisitExpression appended.
			toAppendTo.Append(expression.Name);
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendMemberExpressionFragment(StringBuilder toAppendTo, MemberExpression expression)
		{
			toAppendTo.Append("ME");
			toAppendTo.Append((expression.Member == null ? "<null>" : expression.Member.GetHashCode().ToString()));
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendMethodCallExpressionFragment(StringBuilder toAppendTo, MethodCallExpression expression)
		{
			toAppendTo.Append("MC");
			toAppendTo.Append((expression.Method == null ? "<null>" : expression.Method.GetHashCode().ToString()));
			toAppendTo.Append("|O");
			// Expression does not override GetHashCode, so the target node is hashed per instance,
			// not by shape.
			toAppendTo.Append((expression.Object == null ? "<null>" : expression.Object.GetHashCode().ToString()));
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendLambdaExpressionFragment(StringBuilder toAppendTo, LambdaExpression expression)
		{
			toAppendTo.Append("PC");
			// Only the parameter count is written here. The parameters themselves are visited
			// below.
			toAppendTo.Append(expression.Parameters.Count);
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the expression's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Expression to append fragment for</param>
		internal static void AppendNewExpressionFragment(StringBuilder toAppendTo, NewExpression expression)
		{
			toAppendTo.Append("CT");
			toAppendTo.Append((expression.Constructor == null ? "<null>" : expression.Constructor.GetHashCode().ToString()));
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the member binding's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="expression">Member binding to append fragment for</param>
		internal static void AppendMemberBindingFragment(StringBuilder toAppendTo, MemberBinding expression)
		{
			toAppendTo.Append("BT");
			// BindingType is an int-backed enum, so its hash is its numeric value, e.g. 0 for
			// Assignment.
			toAppendTo.Append(expression.BindingType.GetHashCode());
			toAppendTo.Append("|");
			toAppendTo.Append(expression.Member == null ? "<null>" : expression.Member.GetHashCode().ToString());
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the source ElementInit's key fragment to the toAppendTo StringBuilder.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="source">The element initializer to create the fragment of</param>
		internal static void AppendElementInitializerFragment(StringBuilder toAppendTo, ElementInit source)
		{
			toAppendTo.Append("AM");
			toAppendTo.Append(source.AddMethod == null ? "<null>" : source.AddMethod.GetHashCode().ToString());
			toAppendTo.Append("|");
		}


		/// <summary>
		/// Appends the key fragment of each member in source to the toAppendTo StringBuilder. If source is null, nothing is appended.
		/// </summary>
		/// <param name="toAppendTo">StringBuilder to append results to</param>
		/// <param name="source">The members to create the fragment of</param>
		internal static void AppendMemberListFragment(StringBuilder toAppendTo, IEnumerable<MemberInfo> source)
		{
			if(source == null)
			{
				return;
			}

			foreach(var member in source)
			{
				if(member == null)
				{
					toAppendTo.Append("M<null>|");
				}
				else
				{
					toAppendTo.Append("M");
					toAppendTo.Append(member.GetHashCode());
					toAppendTo.Append("|");
				}
			}
		}

		#endregion
		
		#region LinqExpression visiting methods

		/// <summary>
		/// Visits the Unary Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitUnaryExpression(UnaryExpression expressionToHandle)
		{
			AppendUnaryExpressionFragment(this.KeyTemp, expressionToHandle);
			return base.VisitUnaryExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the Binary Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitBinaryExpression(BinaryExpression expressionToHandle)
		{
			AppendBinaryExpressionFragment(this.KeyTemp, expressionToHandle);
			return base.VisitBinaryExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the TypeBinary Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitTypeBinaryExpression(TypeBinaryExpression expressionToHandle)
		{
			AppendTypeBinaryExpressionFragment(this.KeyTemp, expressionToHandle);
			return base.VisitTypeBinaryExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the ConstantExpression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitConstantExpression(ConstantExpression expressionToHandle)
		{
			AppendConstantExpressionFragment(this.KeyTemp, expressionToHandle);
			return base.VisitConstantExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the Parameter Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitParameterExpression(ParameterExpression expressionToHandle)
		{
			AppendParameterExpressionFragment(this.KeyTemp, expressionToHandle);
			return base.VisitParameterExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the Member Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression HandleMemberExpression(MemberExpression expressionToHandle)
		{
			AppendMemberExpressionFragment(this.KeyTemp, expressionToHandle);
			FieldInfo asField = expressionToHandle.Member as FieldInfo;
			if(asField != null)
			{
				// A non-static field access counts as a captured local, because C# stores captured
				// locals as instance fields of a closure object. It makes the final key empty.
				// Static fields are allowed.
				_localClosureSeen |= !asField.IsStatic;
			}
			return base.HandleMemberExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the MethodCall Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitMethodCallExpression(MethodCallExpression expressionToHandle)
		{
			AppendMethodCallExpressionFragment(this.KeyTemp, expressionToHandle);
			// Any call with a target object other than the one given to the constructor counts as
			// a closure. The check is by reference, so an equal but distinct node still empties
			// the key. Static calls have a null Object and never trip it.
			_localClosureSeen |= ((expressionToHandle != null) && (expressionToHandle.Object != null) && ((object)expressionToHandle.Object != _localAcceptableClosure));
			return base.VisitMethodCallExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the Lambda Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitLambdaExpression(LambdaExpression expressionToHandle)
		{
			AppendLambdaExpressionFragment(this.KeyTemp, expressionToHandle);
			// Visiting the parameters before base puts their names in the key right after the "PC"
			// count.
			foreach(ParameterExpression parameter in expressionToHandle.Parameters)
			{
				this.VisitExpression(parameter);
			}
			return base.VisitLambdaExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the New Expression expressionToHandle and returns it.
		/// </summary>
		/// <param name="expressionToHandle">Expression to visit</param>
		/// <returns>expressionToHandle unchanged</returns>
		protected override LinqExpression VisitNewExpression(NewExpression expressionToHandle)
		{
			AppendNewExpressionFragment(this.KeyTemp, expressionToHandle);
			// Members is null when the constructor has no member mapping, and then nothing is
			// appended. Otherwise projections onto different members get different keys.
			AppendMemberListFragment(this.KeyTemp, expressionToHandle.Members);
			return base.VisitNewExpression(expressionToHandle);
		}


		/// <summary>
		/// Visits the MemberBinding expressionToHandle and returns it.
		/// </summary>
		/// <param name="bindingToHandle">Member binding to visit</param>
		/// <returns>bindingToHandle unchanged</returns>
		protected override MemberBinding VisitMemberBinding(MemberBinding bindingToHandle)
		{
			AppendMemberBindingFragment(this.KeyTemp, bindingToHandle);
			return base.VisitMemberBinding(bindingToHandle);
		}


		/// <summary>
		/// Visits the ElementInitializer expressionToHandle and returns it.
		/// </summary>
		/// <param name="initializerToHandle">Initializer to visit</param>
		/// <returns>initializerToHandle unchanged</returns>
		protected override ElementInit VisitElementInitializer(ElementInit initializerToHandle)
		{
			AppendElementInitializerFragment(this.KeyTemp, initializerToHandle);
			return base.VisitElementInitializer(initializerToHandle);
		}
		#endregion
	}
}
