namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing prefetch path: the related entities to fetch together with the entities of a fetch.
	/// </summary>
	public interface IPrefetchPath : IPrefetchPathCore
	{
		/// <summary>
		/// Adds the element specified to the path.
		/// </summary>
		/// <param name="elementToAdd">The element.</param>
		/// <returns>the element added</returns>
		IPrefetchPathElement Add(IPrefetchPathElement elementToAdd);
	}
}
