namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an Adapter entity.
	/// </summary>
	public interface IEntity2 : IEntityCore
	{
		/// <summary>
		/// Gets or sets the fields of the entity.
		/// </summary>
		new IEntityFields2 Fields { get; set; }
	}
}
