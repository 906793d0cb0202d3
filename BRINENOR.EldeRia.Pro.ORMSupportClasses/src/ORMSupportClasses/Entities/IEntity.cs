namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing entity.
	/// </summary>
	public interface IEntity : IEntityCore, ITransactionalElement
	{
		/// <summary>
		/// Gets the factory of this entity's type.
		/// </summary>
		/// <returns>the factory</returns>
		new IEntityFactory GetEntityFactory();

		/// <summary>
		/// Gets or sets the fields of the entity.
		/// </summary>
		new IEntityFields Fields { get; set; }
	}
}
