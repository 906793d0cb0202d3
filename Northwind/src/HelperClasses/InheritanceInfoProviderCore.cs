using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Provider of the inheritance info of the entities. No Northwind entity is part of an inheritance hierarchy: every entity has no
	/// inheritance info and no hierarchy relations.</summary>
	internal class InheritanceInfoProviderCore : InheritanceInfoProviderBase
	{
		/// <summary>CTor</summary>
		internal InheritanceInfoProviderCore()
		{
		}

		/// <summary>Gets the inheritance info of the entity specified.</summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="forPkSide">if set to <c>true</c> the entity is used on the primary key side of a relation.</param>
		/// <returns>null: the entity isn't in a hierarchy</returns>
		public override IInheritanceInfo GetInheritanceInfo(string entityName, bool forPkSide)
		{
			return null;
		}

		/// <summary>Gets the relations from the entity specified to the root of its hierarchy.</summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="objectAlias">The alias of the entity.</param>
		/// <returns>an empty relation collection: the entity isn't in a hierarchy</returns>
		public override IRelationCollection GetHierarchyRelations(string entityName, string objectAlias)
		{
			return new RelationCollection();
		}
	}
}
