namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The kind of an element inside a predicate expression.
	/// </summary>
	public enum PredicateExpressionElementType
	{
		/// <summary>An empty element.</summary>
		Empty=0,
		/// <summary>A predicate (which can be a predicate expression itself).</summary>
		Predicate=1,
		/// <summary>A logical operator between two predicates.</summary>
		Operator=2
	}
}
