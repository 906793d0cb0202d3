using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a relation between two elements (entities, derived tables) of a FROM clause.
	/// </summary>
	public interface IRelation
	{
		/// <summary>
		/// Toggles artificial aliasing of the relations on the inheritance paths of the elements of this relation (target per entity hierarchies).
		/// </summary>
		/// <param name="enable">if set to <c>true</c> artificial aliases are used for elements without an alias.</param>
		void ToggleArtificialAliasingForTargetPerEntityRelations(bool enable);
		/// <summary>
		/// Adds the aliases used in this relation with the entity names they stand for to the hashtable specified, and the artificial aliases
		/// per entity to the dictionary specified.
		/// </summary>
		/// <param name="entityNamesPerAlias">The hashtable to fill: alias to entity names.</param>
		/// <param name="artificialAliasPerEntity">The dictionary to fill: entity name to artificial alias.</param>
		void GetUsedEntityTypeNamesAndAliases(MultiValueHashtable<string, string> entityNamesPerAlias, Dictionary<string, string> artificialAliasPerEntity);

		/// <summary>
		/// Gets a value indicating whether the start element of the relation is the primary key side.
		/// </summary>
		bool StartElementIsPkSide { get; }
	}
}
