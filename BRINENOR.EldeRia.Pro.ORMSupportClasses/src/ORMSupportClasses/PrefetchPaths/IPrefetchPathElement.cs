namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a node of a SelfServicing prefetch path.
	/// </summary>
	public interface IPrefetchPathElement : IPrefetchPathElementCore
	{
		/// <summary>
		/// Gets the collection the related entities are fetched into.
		/// </summary>
		IEntityCollection RetrievalCollection { get; }
	}
}
