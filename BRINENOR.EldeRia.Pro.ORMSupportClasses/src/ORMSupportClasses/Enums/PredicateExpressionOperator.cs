namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Logical operator between two predicates in a predicate expression.
	/// </summary>
	public enum PredicateExpressionOperator
	{
		/// <summary>AND</summary>
		And=0,
		/// <summary>OR</summary>
		Or=1
	}
}
