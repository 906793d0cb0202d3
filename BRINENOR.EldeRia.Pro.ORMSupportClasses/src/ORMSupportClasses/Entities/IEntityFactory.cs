using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the factory of the SelfServicing entities of one entity type.
	/// </summary>
	public interface IEntityFactory : IEntityFactoryCore
	{
		/// <summary>
		/// Creates a new, empty entity.
		/// </summary>
		/// <returns>the entity</returns>
		new IEntity Create();
		/// <summary>
		/// Creates a new entity with the fields specified.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <returns>the entity</returns>
		IEntity Create(IEntityFields fields);
		/// <summary>
		/// Creates the fields of the entity type.
		/// </summary>
		/// <returns>the fields</returns>
		new IEntityFields CreateFields();
		/// <summary>
		/// Creates the relations of the inheritance hierarchy of the entity type.
		/// </summary>
		/// <param name="objectAlias">The alias of the entity.</param>
		/// <returns>the relations</returns>
		IRelationCollection CreateHierarchyRelations(string objectAlias);
		/// <summary>
		/// Gets the factory of the entity type the row values specified belong to.
		/// </summary>
		/// <param name="fieldValues">The row values.</param>
		/// <param name="entityFieldStartIndexesPerEntity">The index of the first field per entity name.</param>
		/// <returns>the factory</returns>
		IEntityFactory GetEntityFactory(object[] fieldValues, Dictionary<string, int> entityFieldStartIndexesPerEntity);
		/// <summary>
		/// Creates a collection for the entity type.
		/// </summary>
		/// <returns>the collection</returns>
		new IEntityCollection CreateEntityCollection();
		/// <summary>
		/// Creates an entity of the entity type value specified.
		/// </summary>
		/// <param name="entityTypeValue">The entity type value.</param>
		/// <returns>the entity</returns>
		IEntity CreateEntityFromEntityTypeValue(int entityTypeValue);
	}
}
