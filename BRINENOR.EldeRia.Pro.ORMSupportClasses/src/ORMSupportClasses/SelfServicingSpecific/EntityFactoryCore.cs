using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the factories of the SelfServicing entities. The generated factory base supplies the entity type specific members; the
	/// factory per entity type overrides Create.
	/// </summary>
	[Serializable]
	public abstract class EntityFactoryCore : IEntityFactory
	{
		#region Class Methods
		/// <summary>
		/// Creates a new, empty entity. The factory of an entity type overrides this method.
		/// </summary>
		/// <returns>the entity</returns>
		/// <exception cref="NotSupportedException">when the factory doesn't create entities of a single type.</exception>
		public virtual IEntity Create()
		{
			throw new NotSupportedException(string.Format("The factory for '{0}' doesn't create entities itself.", this.ForEntityName));
		}


		/// <summary>
		/// Creates a new entity with the fields specified.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <returns>the entity</returns>
		public virtual IEntity Create(IEntityFields fields)
		{
			IEntity toReturn = this.Create();
			toReturn.Fields = fields;
			return toReturn;
		}


		/// <summary>
		/// Creates an entity of the entity type value specified.
		/// </summary>
		/// <param name="entityTypeValue">The entity type value.</param>
		/// <returns>the entity</returns>
		public abstract IEntity CreateEntityFromEntityTypeValue(int entityTypeValue);
		/// <summary>
		/// Creates the fields of the entity type.
		/// </summary>
		/// <returns>the fields</returns>
		public abstract IEntityFields CreateFields();
		/// <summary>
		/// Creates the relations of the inheritance hierarchy of the entity type.
		/// </summary>
		/// <param name="objectAlias">The alias of the entity.</param>
		/// <returns>the relations</returns>
		public abstract IRelationCollection CreateHierarchyRelations(string objectAlias);
		/// <summary>
		/// Gets the factory of the entity type the row values specified belong to.
		/// </summary>
		/// <param name="fieldValues">The row values.</param>
		/// <param name="entityFieldStartIndexesPerEntity">The index of the first field per entity name.</param>
		/// <returns>the factory</returns>
		public abstract IEntityFactory GetEntityFactory(object[] fieldValues, Dictionary<string, int> entityFieldStartIndexesPerEntity);
		/// <summary>
		/// Creates a collection for the entity type.
		/// </summary>
		/// <returns>the collection</returns>
		public abstract IEntityCollection CreateEntityCollection();

		IEntityCollectionCore IEntityFactoryCore.CreateEntityCollection()
		{
			return CreateEntityCollection();
		}

		IEntityCore IEntityFactoryCore.Create()
		{
			return this.Create();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the entity type the factory creates, e.g. CustomersEntity.
		/// </summary>
		public abstract string ForEntityName { get; }

		/// <summary>
		/// Creates the fields of the entity type.
		/// </summary>
		IEntityFieldsCore IEntityFactoryCore.CreateFields()
		{
			return this.CreateFields();
		}

		/// <summary>
		/// Creates the fields of the entity type and of its subtypes: a SelfServicing entity type without subtypes has its own fields.
		/// </summary>
		IEntityFieldsCore IEntityFactoryCore.CreateHierarchyFields()
		{
			return this.CreateFields();
		}
		#endregion
	}
}
