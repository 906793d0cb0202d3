namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing entity.
	/// </summary>
	public interface IEntity : IEntityCore
	{
		/// <summary>
		/// Gets or sets the fields of the entity.
		/// </summary>
		new IEntityFields Fields { get; set; }
	}
}
