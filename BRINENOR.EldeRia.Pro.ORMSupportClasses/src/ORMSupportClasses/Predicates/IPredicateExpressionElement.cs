namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an element of a predicate expression: a predicate or an operator.
	/// </summary>
	public interface IPredicateExpressionElement
	{
		/// <summary>
		/// Gets the kind of the element.
		/// </summary>
		PredicateExpressionElementType Type { get; }
		/// <summary>
		/// Gets the contents: an IPredicate for a predicate element, a PredicateExpressionOperator for an operator element.
		/// </summary>
		object Contents { get; }
	}
}
