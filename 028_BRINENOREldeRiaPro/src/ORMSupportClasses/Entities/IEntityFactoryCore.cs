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
		/// Creates a collection for the entity type.
		/// </summary>
		/// <returns>the collection</returns>
		IEntityCollectionCore CreateEntityCollection();

		/// <summary>
		/// Gets the name of the entity type the factory creates, e.g. CustomersEntity.
		/// </summary>
		string ForEntityName { get; }
	}
}
