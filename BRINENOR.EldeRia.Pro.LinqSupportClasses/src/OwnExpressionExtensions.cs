using System.Linq.Expressions;
using System;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Extension class for Expression objects
	/// </summary>
	internal static class OwnExpressionExtensions
	{
		/// <summary>
		/// Determines whether the specified expression type is an exclusive elderia pro expression.
		/// </summary>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns></returns>
		internal static bool IsEldeRiaProExpression(this ExpressionType expressionType)
		{
			// Values of 500 and above are reserved for the library's own node types, which lie
			// outside the range the standard ExpressionType enum uses.
			return ((int)expressionType) >= 500;
		}

		/// <summary>
		/// Gets the expression type of the provider's own expression classes.
		/// </summary>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns></returns>
		internal static EldeRiaProExpressionType GetEldeRiaProExpressionType(this ExpressionType expressionType)
		{
			// Casting a standard node type to EldeRiaProExpressionType would give a meaningless
			// value, so such types map to Unknown.
			if(!IsEldeRiaProExpression(expressionType))
			{
				return EldeRiaProExpressionType.Unknown;
			}
			return (EldeRiaProExpressionType)expressionType;
		}


		/// <summary>
		/// Gets the node typened as string.
		/// </summary>
		/// <param name="expressionType">Type of the expression.</param>
		/// <returns></returns>
		internal static string GetNodeTypeAsString(this ExpressionType expressionType)
		{
			string toReturn = expressionType.ToString();
			// This uses a strict greater-than while IsEldeRiaProExpression uses 500 inclusive, so
			// a node type of exactly 500 is printed through the standard enum.
			if((int)expressionType > 500)
			{
				toReturn = ((EldeRiaProExpressionType)expressionType).ToString();
			}
			return toReturn;
		}
	}
}
