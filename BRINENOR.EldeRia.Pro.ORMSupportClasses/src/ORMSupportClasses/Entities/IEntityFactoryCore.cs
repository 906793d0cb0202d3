namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the factory of the entities of one entity type.
	/// </summary>
	public interface IEntityFactoryCore
	{
		/// <summary>
		/// Creates a new, empty entity.
		/// </summary>
		/// <returns>the entity</returns>
		IEntityCore Create();

		/// <summary>
		/// Creates the fields of the entity type.
		/// </summary>
		/// <returns>the fields</returns>
		IEntityFieldsCore CreateFields();

		/// <summary>
		/// Creates the fields of the entity type and of its subtypes, as a row of a fetch of the hierarchy holds them.
		/// </summary>
		/// <returns>the fields</returns>
		IEntityFieldsCore CreateHierarchyFields();

		/// <summary>
		/// Creates an empty collection of the entity type.
		/// </summary>
		/// <returns>the collection</returns>
		IEntityCollectionCore CreateEntityCollection();

		/// <summary>
		/// Gets the name of the entity type the factory creates, e.g. CustomersEntity.
		/// </summary>
		string ForEntityName { get; }
	}
}
