using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of entities.
	/// </summary>
	public interface IEntityCollectionCore : IEnumerable
	{
		/// <summary>
		/// Gets the number of entities.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the factory of the entities in the collection.
		/// </summary>
		IEntityFactoryCore EntityFactoryToUse { get; }
		/// <summary>
		/// Gets or sets the collection which receives the entities removed from this collection which exist in the database (set by a
		/// DataScope, which deletes them at commit time). Can be null.
		/// </summary>
		IEntityCollectionCore RemovedEntitiesTracker { get; set; }
		/// <summary>
		/// Adds the entity specified.
		/// </summary>
		/// <param name="toAdd">The entity.</param>
		void Add(IEntityCore toAdd);

		/// <summary>
		/// Gets the entity at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		IEntityCore this[int index] { get; }
	}
}
