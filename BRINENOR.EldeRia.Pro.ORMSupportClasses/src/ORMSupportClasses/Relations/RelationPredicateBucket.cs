using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Bucket with a filter and the relations the filter needs.
	/// </summary>
	[Serializable]
	public class RelationPredicateBucket : IRelationPredicateBucket
	{
		#region Class Member Declarations
		private readonly IPredicateExpression _predicateExpression;
		private readonly IRelationCollection _relations;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public RelationPredicateBucket()
		{
			_predicateExpression = new PredicateExpression();
			_relations = new RelationCollection();
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="filter">The first predicate of the filter. Can be null.</param>
		public RelationPredicateBucket(IPredicate filter) : this()
		{
			if(filter != null)
			{
				_predicateExpression.Add(filter);
			}
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="filter">The filter. Can be null (a new, empty filter).</param>
		/// <param name="relations">The relations. Can be null (a new, empty collection).</param>
		public RelationPredicateBucket(IPredicateExpression filter, IRelationCollection relations)
		{
			_predicateExpression = filter ?? new PredicateExpression();
			_relations = relations ?? new RelationCollection();
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Clones this bucket: a new bucket with a new filter holding this bucket's filter, and a new relation collection with the same relations.
		/// </summary>
		/// <returns>the clone</returns>
		public object Clone()
		{
			RelationPredicateBucket toReturn = new RelationPredicateBucket();
			if(_predicateExpression.Count > 0)
			{
				toReturn._predicateExpression.Add(_predicateExpression);
			}
			toReturn._relations.AddRange((RelationCollection)_relations);
			toReturn._relations.ObeyWeakRelations = _relations.ObeyWeakRelations;
			toReturn._relations.SelectListAlias = _relations.SelectListAlias;
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the filter.
		/// </summary>
		public IPredicateExpression PredicateExpression
		{
			get { return _predicateExpression; }
		}

		/// <summary>
		/// Gets the relations.
		/// </summary>
		public IRelationCollection Relations
		{
			get { return _relations; }
		}
		#endregion
	}
}
