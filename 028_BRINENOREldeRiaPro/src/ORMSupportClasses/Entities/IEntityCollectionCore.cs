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
		/// Gets the entity at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		IEntityCore this[int index] { get; }
	}
}
