namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a node of an Adapter prefetch path.
	/// </summary>
	public interface IPrefetchPathElement2 : IPrefetchPathElementCore
	{
	}
}
