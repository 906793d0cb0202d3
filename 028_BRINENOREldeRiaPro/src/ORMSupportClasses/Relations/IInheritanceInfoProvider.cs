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
	}
}
