namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a bucket with a filter and the relations the filter needs.
	/// </summary>
	public interface IRelationPredicateBucket
	{
		/// <summary>
		/// Gets the filter.
		/// </summary>
		IPredicateExpression PredicateExpression { get; }
		/// <summary>
		/// Gets the relations.
		/// </summary>
		IRelationCollection Relations { get; }
	}
}
