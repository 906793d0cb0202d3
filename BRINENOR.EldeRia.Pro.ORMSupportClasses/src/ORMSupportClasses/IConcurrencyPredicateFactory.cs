namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface which describes a Concurrency predicate factory object. This object produces a concurrency predicate
	/// for use in an TargetedUpdate or Delete query object. 
	/// </summary>
	public interface IConcurrencyPredicateFactory
	{
		/// <summary>
		/// Creates a new predicate object for use in TargetedUpdate or Delete (TargetedDelete) queries. The 
		/// Predicate object will be used in a directly executed query, thus the caller should specify the action (update or delete) (predicateType) 
		/// for which the predicate should be created.
		/// </summary>
		/// <param name="predicateTypeToCreate">Specifies the type of Predicate to create.</param>
		/// <param name="containingEntity">The Holder of the fieldsettings, most of the time a entity object</param>
		/// <returns>The predicate with the 'correct' parameter representation, fully parameterized.</returns>
		IPredicateExpression CreatePredicate(ConcurrencyPredicateType predicateTypeToCreate, object containingEntity);
	}
}
