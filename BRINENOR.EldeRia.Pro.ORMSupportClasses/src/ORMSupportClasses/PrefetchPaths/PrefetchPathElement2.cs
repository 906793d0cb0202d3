using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// A node of an Adapter prefetch path.
	/// </summary>
	[Serializable]
	public class PrefetchPathElement2 : PrefetchPathElement, IPrefetchPathElement2
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="retrievalCollection">The collection to fetch the related entities into.</param>
		/// <param name="relation">The relation between the parent and the related entities.</param>
		/// <param name="destinationEntityType">The entity type value of the parent entities.</param>
		/// <param name="toFetchEntityType">The entity type value of the related entities.</param>
		/// <param name="maxAmountOfItemsToReturn">The maximum number of related entities; 0 means all.</param>
		/// <param name="sorter">The sort clauses. Can be null.</param>
		/// <param name="filter">The extra filter. Can be null.</param>
		/// <param name="filterRelations">The relations the filter uses. Can be null.</param>
		/// <param name="excludedIncludedFields">The fields to exclude or include. Can be null.</param>
		/// <param name="propertyName">The navigator the related entities are set in.</param>
		/// <param name="typeOfRelation">The type of the relation.</param>
		public PrefetchPathElement2(IEntityCollection2 retrievalCollection, IEntityRelation relation, int destinationEntityType, int toFetchEntityType,
									int maxAmountOfItemsToReturn, ISortExpression sorter, IPredicateExpression filter, IRelationCollection filterRelations,
									IEntityFieldCore[] excludedIncludedFields, string propertyName, RelationType typeOfRelation)
			: base(retrievalCollection, relation, destinationEntityType, toFetchEntityType, maxAmountOfItemsToReturn, sorter, filter, filterRelations, propertyName, typeOfRelation)
		{
		}
		#endregion
	}
}
