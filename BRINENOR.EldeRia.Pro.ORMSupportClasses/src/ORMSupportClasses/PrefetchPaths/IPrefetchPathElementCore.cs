namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an element of a prefetch path: the related entities to fetch over one relation, with their own sub path.
	/// </summary>
	public interface IPrefetchPathElementCore
	{
		/// <summary>
		/// Gets the relation from the parent entity to the entities to fetch.
		/// </summary>
		IEntityRelation Relation { get; }
		/// <summary>
		/// Gets the entity type value of the parent entity.
		/// </summary>
		int DestinationEntityType { get; }
		/// <summary>
		/// Gets the entity type value of the entities to fetch.
		/// </summary>
		int ToFetchEntityType { get; }
		/// <summary>
		/// Gets the maximum number of entities to fetch per parent, 0 for no limit.
		/// </summary>
		int MaxAmountOfItemsToReturn { get; }
		/// <summary>
		/// Gets the sorter of the entities to fetch. Null if none.
		/// </summary>
		ISortExpression Sorter { get; }
		/// <summary>
		/// Gets the filter of the entities to fetch. Null if none.
		/// </summary>
		IPredicateExpression Filter { get; }
		/// <summary>
		/// Gets the relations the filter needs. Null if none.
		/// </summary>
		IRelationCollection FilterRelations { get; }
		/// <summary>
		/// Gets the name of the navigator of the parent entity to store the fetched entities in.
		/// </summary>
		string PropertyName { get; }
		/// <summary>
		/// Gets the kind of relation from the parent to the entities to fetch.
		/// </summary>
		RelationType TypeOfRelation { get; }
		/// <summary>
		/// Gets the sub path of the fetched entities.
		/// </summary>
		IPrefetchPathCore SubPath { get; }
		/// <summary>
		/// Gets a value indicating whether the fetched entities ignore the caching directive of the parent's query.
		/// </summary>
		bool NoCaching { get; }
		/// <summary>
		/// Gets the fields to exclude from or include in the fetch of the entities; null if all fields are fetched.
		/// </summary>
		ExcludeIncludeFieldsList ExcludedIncludedFields { get; }
	}
}
