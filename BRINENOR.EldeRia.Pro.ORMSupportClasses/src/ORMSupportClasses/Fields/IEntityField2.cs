namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an Adapter entity field: a field without persistence information (the persistence information is supplied separately).
	/// </summary>
	public interface IEntityField2 : IEntityFieldCore
	{
	}
}
