namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the provider of the inheritance information of the entities of a generated layer.
	/// </summary>
	public interface IInheritanceInfoProvider
	{
		/// <summary>
		/// Gets the inheritance info of the entity specified.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="forPkSide">if set to <c>true</c> the entity is used on the primary key side of a relation.</param>
		/// <returns>the inheritance info, or null if the entity isn't in a hierarchy</returns>
		IInheritanceInfo GetInheritanceInfo(string entityName, bool forPkSide);
		/// <summary>
		/// Gets the relations from the entity specified to the root of its hierarchy, with the alias specified for the entity.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="objectAlias">The alias of the entity.</param>
		/// <returns>the relations, an empty collection if the entity isn't in a target per entity hierarchy</returns>
		IRelationCollection GetHierarchyRelations(string entityName, string objectAlias);
		/// <summary>
		/// Checks whether the entity specified is the entity type specified or a subtype of it.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="typeOfEntity">Name of the entity type to check against.</param>
		/// <returns>true if so</returns>
		bool CheckIfIsSubTypeOf(string entityName, string typeOfEntity);
		/// <summary>
		/// Gets the factory of the entity type of a row fetched for the entity specified, or null if the row is of that entity itself.
		/// </summary>
		/// <param name="entityName">Name of the entity fetched.</param>
		/// <param name="fieldValues">The row values.</param>
		/// <param name="entityFieldStartIndexesPerEntity">The index of the first field per entity name.</param>
		/// <returns>the factory, or null</returns>
		IEntityFactoryCore GetEntityFactory(string entityName, object[] fieldValues, System.Collections.Generic.Dictionary<string, int> entityFieldStartIndexesPerEntity);
	}
}
