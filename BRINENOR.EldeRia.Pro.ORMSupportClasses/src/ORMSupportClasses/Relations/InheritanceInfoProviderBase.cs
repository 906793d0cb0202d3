using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the providers of the inheritance information of the entities of a generated layer.
	/// </summary>
	public abstract class InheritanceInfoProviderBase : IInheritanceInfoProvider
	{
		#region Class Methods
		/// <summary>
		/// Gets the names of the entities on the path from the entity of the inheritance info specified to the root of its hierarchy.
		/// </summary>
		/// <param name="info">The inheritance info.</param>
		/// <returns>the names, the entity first; empty if info is null</returns>
		public static ICollection<string> GetListOfEntityNamesOnHierarchyPath(IInheritanceInfo info)
		{
			List<string> toReturn = new List<string>();
			if(info == null)
			{
				return toReturn;
			}
			if(info.EntityNamesOnHierarchyPath != null)
			{
				toReturn.AddRange(info.EntityNamesOnHierarchyPath);
			}
			if((toReturn.Count <= 0) && !string.IsNullOrEmpty(info.EntityName))
			{
				toReturn.Add(info.EntityName);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the inheritance info of the entity specified.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="forPkSide">if set to <c>true</c> the entity is used on the primary key side of a relation.</param>
		/// <returns>the inheritance info, or null if the entity isn't in a hierarchy</returns>
		public abstract IInheritanceInfo GetInheritanceInfo(string entityName, bool forPkSide);


		/// <summary>
		/// Gets the relations from the entity specified to the root of its hierarchy, with the alias specified for the entity.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="objectAlias">The alias of the entity.</param>
		/// <returns>the relations</returns>
		public abstract IRelationCollection GetHierarchyRelations(string entityName, string objectAlias);


		/// <summary>
		/// Checks whether the entity specified is the entity type specified or a subtype of it: the type is on the hierarchy path of the entity.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="typeOfEntity">Name of the entity type to check against.</param>
		/// <returns>true if so</returns>
		public virtual bool CheckIfIsSubTypeOf(string entityName, string typeOfEntity)
		{
			if(entityName == typeOfEntity)
			{
				return true;
			}
			return GetListOfEntityNamesOnHierarchyPath(GetInheritanceInfo(entityName, false)).Contains(typeOfEntity);
		}


		/// <summary>
		/// Gets the factory of the entity type of a row fetched for the entity specified. Without subtypes (no inheritance info, or no
		/// discriminator), the row is of the entity itself: null.
		/// </summary>
		/// <param name="entityName">Name of the entity fetched.</param>
		/// <param name="fieldValues">The row values.</param>
		/// <param name="entityFieldStartIndexesPerEntity">The index of the first field per entity name.</param>
		/// <returns>the factory, or null</returns>
		public virtual IEntityFactoryCore GetEntityFactory(string entityName, object[] fieldValues, Dictionary<string, int> entityFieldStartIndexesPerEntity)
		{
			return null;
		}
		#endregion
	}
}
