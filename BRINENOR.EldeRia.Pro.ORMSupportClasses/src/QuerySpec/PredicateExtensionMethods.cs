using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Extension methods on predicates used by the query API.
	/// </summary>
	public static class PredicateExtensionMethods
	{
		/// <summary>
		/// Returns the predicate as a value: CASE WHEN predicate THEN 1 ELSE 0 END (the function mapping 'BooleanInProjectionWrapper'), usable in a
		/// projection or as the condition operand of IIF.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns>the expression</returns>
		public static FunctionMappingExpression AsBooleanValue(this IPredicate predicate)
		{
			ArgumentVerifier.CantBeNull(predicate, "predicate");
			return new FunctionMappingExpression(typeof(object), "BooleanInProjectionWrapper", 1, new object[] { predicate });
		}


		/// <summary>
		/// Determines whether the predicate expression is null or has no elements.
		/// </summary>
		/// <param name="predicate">The predicate expression.</param>
		/// <returns>true if it's null or empty</returns>
		public static bool IsEmpty(this IPredicateExpression predicate)
		{
			return (predicate == null) || (predicate.Count == 0);
		}
	}
}
