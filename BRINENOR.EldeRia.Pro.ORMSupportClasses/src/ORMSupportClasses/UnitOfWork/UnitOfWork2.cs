using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The unit of work of the Adapter flavour, as far as the DataScope fills it: the direct delete and update calls of a cascade. Running it
	/// needs the Adapter persistence (DataAccessAdapter), which is not among the sources.
	/// </summary>
	public class UnitOfWork2
	{
		#region Class Member Declarations
		private readonly List<ValuePair<string, RelationPredicateBucket>> _deleteEntitiesDirectlyCalls = new List<ValuePair<string, RelationPredicateBucket>>();
		private readonly List<ValuePair<IEntity2, RelationPredicateBucket>> _updateEntitiesDirectlyCalls = new List<ValuePair<IEntity2, RelationPredicateBucket>>();
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds a direct delete of the rows of the entity specified (by name) matching the filter of the bucket.
		/// </summary>
		/// <param name="entityName">The name of the entity.</param>
		/// <param name="filterBucket">The filter.</param>
		public void AddDeleteEntitiesDirectlyCall(string entityName, RelationPredicateBucket filterBucket)
		{
			_deleteEntitiesDirectlyCalls.Add(new ValuePair<string, RelationPredicateBucket>(entityName, filterBucket));
		}


		/// <summary>
		/// Adds a direct update of the rows matching the filter of the bucket with the changed fields of the entity specified.
		/// </summary>
		/// <param name="entityWithNewValues">The entity with the new values.</param>
		/// <param name="filterBucket">The filter.</param>
		public void AddUpdateEntitiesDirectlyCall(IEntity2 entityWithNewValues, RelationPredicateBucket filterBucket)
		{
			_updateEntitiesDirectlyCalls.Add(new ValuePair<IEntity2, RelationPredicateBucket>(entityWithNewValues, filterBucket));
		}
		#endregion
	}
}
