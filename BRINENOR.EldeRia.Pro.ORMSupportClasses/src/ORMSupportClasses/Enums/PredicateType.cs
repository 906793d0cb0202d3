namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The kind of a predicate, as returned by IPredicate.InstanceType.
	/// </summary>
	public enum PredicateType
	{
		/// <summary>Not one of the predicate classes below, e.g. a delegate predicate.</summary>
		Undefined=0,
		/// <summary>field BETWEEN a AND b</summary>
		FieldBetweenPredicate=1,
		/// <summary>field IS NULL</summary>
		FieldCompareNullPredicate=2,
		/// <summary>field IN / EXISTS (subquery)</summary>
		FieldCompareSetPredicate=3,
		/// <summary>field operator value</summary>
		FieldCompareValuePredicate=4,
		/// <summary>An expression of predicates combined with AND / OR.</summary>
		PredicateExpression=5,
		/// <summary>Same as PredicateExpression.</summary>
		Expression=PredicateExpression,
		/// <summary>field LIKE pattern</summary>
		FieldLikePredicate=6,
		/// <summary>field IN (value list)</summary>
		FieldCompareRangePredicate=7,
		/// <summary>field operator expression</summary>
		FieldCompareExpressionPredicate=8,
		/// <summary>full text search on a field</summary>
		FieldFullTextSearchPredicate=9
	}
}
