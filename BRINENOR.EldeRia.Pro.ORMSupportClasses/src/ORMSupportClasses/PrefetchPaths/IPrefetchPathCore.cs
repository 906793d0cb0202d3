using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a prefetch path: the related entities to fetch together with the entities of a root entity type. Enumerates its elements
	/// (IPrefetchPathElementCore).
	/// </summary>
	public interface IPrefetchPathCore : IEnumerable
	{
		/// <summary>
		/// Gets the entity type value of the root entity type.
		/// </summary>
		int RootEntityType { get; }
		/// <summary>
		/// Gets the number of elements.
		/// </summary>
		int Count { get; }
	}
}
