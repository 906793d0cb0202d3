namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of Adapter entities.
	/// </summary>
	public interface IEntityCollection2 : IEntityCollectionCore
	{
	}
}
