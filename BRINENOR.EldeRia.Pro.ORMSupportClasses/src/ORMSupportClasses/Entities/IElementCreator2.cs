namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the element creator of an Adapter generated layer: the query API creates Adapter fields (EntityField2) for the queries it creates.
	/// </summary>
	public interface IElementCreator2 : IElementCreatorCore
	{
	}
}
