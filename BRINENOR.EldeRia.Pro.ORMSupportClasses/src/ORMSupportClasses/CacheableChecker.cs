using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Visitor which is used to check if a given expression is cacheable. It's a simple check, it visits all constant expressions and if we find a constant value which is
	/// not a primitive .NET type (so it's not an int, string, enum, etc.), it's considered a closure
	/// </summary>
	public class CacheableChecker : GenericExpressionVisitor
	{
		/// <summary>
		/// ctor
		/// </summary>
		public CacheableChecker()
		{
			// Starts true and can only be lowered, so a tree with no constants counts as
			// cacheable.
			this.IsCacheable = true;
		}


		/// <summary>
		/// Main visiting method.
		/// </summary>
		/// <param name="expressionToVisit">Expression to visit</param>
		/// <returns>expressionToVisit unchanged</returns>
		protected override LinqExpression VisitConstantExpression(ConstantExpression expressionToVisit)
		{
			// Null constants never change the result.
			if(expressionToVisit.Value != null)
			{
				// first see if the constant itself is not a closure. If it is a closure it has the type TypeCode.Object
				bool isAcceptable = true;
				// A value whose type code is Object rejects the expression, unless the constant's
				// static type is System.Type. Primitives, string, DateTime, decimal and enums have
				// their own type codes; enums report their underlying type's code.
				if(System.Type.GetTypeCode(expressionToVisit.Value.GetType()) == System.TypeCode.Object)
				{
					// it's however possible that the constant VALUE is of type object, but the value is, e.g., a type or field type. That's acceptable 
					isAcceptable = (expressionToVisit.Type == typeof(System.Type));
				}
				// With &=, one rejected constant keeps the result false for the rest of the visit.
				this.IsCacheable &= isAcceptable;
			}
			return base.VisitConstantExpression(expressionToVisit);
		}


		/// <summary>
		/// True if the expression handled is cacheable
		/// </summary>
		public bool IsCacheable
		{
			get;
			private set;
		}
	}
}
