namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the creator of the elements (factories) of a generated layer.
	/// </summary>
	public interface IElementCreatorCore
	{
		/// <summary>
		/// Gets the factory of the entity type specified.
		/// </summary>
		/// <param name="entityTypeValue">The entity type value, as defined by the generated layer.</param>
		/// <returns>the factory</returns>
		IEntityFactoryCore GetFactory(int entityTypeValue);
	}
}
