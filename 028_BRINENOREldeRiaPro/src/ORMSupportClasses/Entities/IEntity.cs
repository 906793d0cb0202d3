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
		/// Saves the entity: inserts it when it's new, otherwise updates its changed fields.
		/// </summary>
		/// <returns>true if the save succeeded</returns>
		bool Save();
		/// <summary>
		/// Deletes the entity from the database.
		/// </summary>
		/// <returns>true if the delete succeeded</returns>
		bool Delete();

		/// <summary>
		/// Gets or sets the fields of the entity.
		/// </summary>
		new IEntityFields Fields { get; set; }
	}
}
