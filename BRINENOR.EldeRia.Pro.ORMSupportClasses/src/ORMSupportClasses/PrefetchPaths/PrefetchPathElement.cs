using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Element of a prefetch path: the related entities to fetch over one relation, with filter, sorter, limit and a sub path of their own.
	/// </summary>
	[Serializable]
	public class PrefetchPathElement : IPrefetchPathElement
	{
		#region Class Member Declarations
		private readonly IEntityCollectionCore _retrievalCollection;
		private readonly IEntityRelation _relation;
		private readonly int _destinationEntityType, _toFetchEntityType, _maxAmountOfItemsToReturn;
		private readonly ISortExpression _sorter;
		private readonly IPredicateExpression _filter;
		private readonly IRelationCollection _filterRelations;
		private readonly string _propertyName;
		private readonly RelationType _typeOfRelation;
		private readonly PrefetchPath _subPath;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="retrievalCollection">The collection to fetch the entities in. Can be null.</param>
		/// <param name="relation">The relation from the parent entity to the entities to fetch.</param>
		/// <param name="destinationEntityType">The entity type value of the parent entity.</param>
		/// <param name="toFetchEntityType">The entity type value of the entities to fetch.</param>
		/// <param name="maxAmountOfItemsToReturn">The maximum number of entities to fetch per parent, 0 for no limit.</param>
		/// <param name="sorter">The sorter. Can be null.</param>
		/// <param name="filter">The filter. Can be null.</param>
		/// <param name="filterRelations">The relations the filter needs. Can be null.</param>
		/// <param name="propertyName">The name of the navigator of the parent entity.</param>
		/// <param name="typeOfRelation">The kind of relation from the parent to the entities to fetch.</param>
		public PrefetchPathElement(IEntityCollectionCore retrievalCollection, IEntityRelation relation, int destinationEntityType, int toFetchEntityType,
								   int maxAmountOfItemsToReturn, ISortExpression sorter, IPredicateExpression filter, IRelationCollection filterRelations,
								   string propertyName, RelationType typeOfRelation)
		{
			_retrievalCollection = retrievalCollection;
			_relation = relation;
			_destinationEntityType = destinationEntityType;
			_toFetchEntityType = toFetchEntityType;
			_maxAmountOfItemsToReturn = maxAmountOfItemsToReturn;
			_sorter = sorter;
			_filter = filter;
			_filterRelations = filterRelations;
			_propertyName = propertyName ?? string.Empty;
			_typeOfRelation = typeOfRelation;
			_subPath = new PrefetchPath(toFetchEntityType);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the collection to fetch the entities in.
		/// </summary>
		public IEntityCollectionCore RetrievalCollection
		{
			get { return _retrievalCollection; }
		}

		/// <summary>
		/// Gets the SelfServicing collection the related entities are fetched into.
		/// </summary>
		IEntityCollection IPrefetchPathElement.RetrievalCollection
		{
			get { return _retrievalCollection as IEntityCollection; }
		}

		/// <summary>
		/// Gets the relation from the parent entity to the entities to fetch.
		/// </summary>
		public IEntityRelation Relation
		{
			get { return _relation; }
		}

		/// <summary>
		/// Gets the entity type value of the parent entity.
		/// </summary>
		public int DestinationEntityType
		{
			get { return _destinationEntityType; }
		}

		/// <summary>
		/// Gets the entity type value of the entities to fetch.
		/// </summary>
		public int ToFetchEntityType
		{
			get { return _toFetchEntityType; }
		}

		/// <summary>
		/// Gets the maximum number of entities to fetch per parent, 0 for no limit.
		/// </summary>
		public int MaxAmountOfItemsToReturn
		{
			get { return _maxAmountOfItemsToReturn; }
		}

		/// <summary>
		/// Gets the sorter.
		/// </summary>
		public ISortExpression Sorter
		{
			get { return _sorter; }
		}

		/// <summary>
		/// Gets the filter.
		/// </summary>
		public IPredicateExpression Filter
		{
			get { return _filter; }
		}

		/// <summary>
		/// Gets the relations the filter needs.
		/// </summary>
		public IRelationCollection FilterRelations
		{
			get { return _filterRelations; }
		}

		/// <summary>
		/// Gets the name of the navigator of the parent entity.
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
		}

		/// <summary>
		/// Gets the kind of relation from the parent to the entities to fetch.
		/// </summary>
		public RelationType TypeOfRelation
		{
			get { return _typeOfRelation; }
		}

		/// <summary>
		/// Gets the sub path of the fetched entities.
		/// </summary>
		public IPrefetchPathCore SubPath
		{
			get { return _subPath; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the fetched entities ignore the caching directive of the parent's query.
		/// </summary>
		public bool NoCaching { get; set; }

		/// <summary>
		/// Gets or sets the fields to exclude from or include in the fetch of the entities; null if all fields are fetched.
		/// </summary>
		public ExcludeIncludeFieldsList ExcludedIncludedFields { get; set; }
		#endregion
	}
}
