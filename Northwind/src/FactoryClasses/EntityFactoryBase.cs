using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Base Factory class to create entity Factory objects.
	///  All entity factory classes inherit from this base class.
	///</summary>
	[Serializable()]
	public class EntityFactoryBase : EntityFactoryCore
	{
		private string _entityName;
		private EntityType _typeOfEntity;

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="entityName">The name of the entity this factory is for.</param>
		/// <param name="typeOfEntity">The type of entity this factory is for.</param>
		public EntityFactoryBase(string entityName, EntityType typeOfEntity)
				: base()
		{
			// The name is the key the inheritance info provider uses for hierarchy relations and
			// subtype factory lookup, so it has to match the name that provider knows for this
			// entity.
			_entityName = entityName;
			// This value selects both the fields set and the collection type this factory
			// produces.
			_typeOfEntity = typeOfEntity;
		}
		/// <summary>
		/// Creates a new IEntity instance using the entity type value passed in.
		/// </summary>
		/// <param name="entityTypeValue">integervalue which represents a value of the enum EntityType. This value will be converted to the enum value and a new instance 
		/// will be created using this enum value.</param>
		/// <returns>the entity instance.</returns>
		public override IEntity CreateEntityFromEntityTypeValue(int entityTypeValue)
		{
			// The int is cast to EntityType without a range check. A value with no matching case
			// makes GeneralEntityFactory return null, and that null is returned to the caller.
			return Northwind.FactoryClasses.GeneralEntityFactory.Create((EntityType)entityTypeValue);
		}
		/// <summary>
		/// Creates a new Entity Fields object which contains the correct fields for the entity type this factory is for.
		/// </summary>
		/// <returns>An EntityFields object or a derived type for the entity requested.</returns>
		public override IEntityFields CreateFields()
		{
			return EntityFieldsFactory.CreateEntityFieldsObject(_typeOfEntity);
		}
		/// <summary>
		/// Creates the hierarchy relations for the entity represented by this factory
		/// </summary>
		public override IRelationCollection CreateHierarchyRelations(string objectAlias)
		{
			return Northwind.HelperClasses.InheritanceInfoProviderSingleton.GetInstance().GetHierarchyRelations(this._entityName, objectAlias);
		}
		/// <summary>
		/// As inheritance can be intertwined with m:n self-joins, we need a special method to produce an entityfactory which can produce the entity
		/// the resultset reader passed in has to produce. 
		/// </summary>
		/// <param name="fieldValues">the values as read from the resultset reader.</param>
		/// <param name="entityFieldStartIndexesPerEntity">indexes of the entity fields for each entity, indexed by entityname</param>
		/// <returns>an IEntityFactory object which is capable of producing entities of the type in the rersultset OR an entity factory for this class if the resultset reader yields an unknown
		/// entity type.</returns>
		public override IEntityFactory GetEntityFactory(object[] fieldValues, Dictionary<string, int> entityFieldStartIndexesPerEntity)
		{
			// The provider picks a factory from the row's field values, so one query over a
			// hierarchy can produce different entity types.
			IEntityFactory toReturn = (IEntityFactory)Northwind.HelperClasses.InheritanceInfoProviderSingleton.GetInstance().GetEntityFactory(this._entityName, fieldValues, entityFieldStartIndexesPerEntity);
			if(toReturn == null)
			{
				// If the provider finds no factory, this factory is used instead, so this method
				// never returns null.
				toReturn = this;
			}
			return toReturn;
		}
		/// <summary>
		/// Creates an entity collection for the entity represented by this factory and returns it typed as IEntityCollection
		/// </summary>
		public override IEntityCollection CreateEntityCollection()
		{
			return Northwind.FactoryClasses.GeneralEntityCollectionFactory.Create(_typeOfEntity);
		}
		/// <summary>
		/// Gets the name of the entity this entity factory is for
		/// </summary>
		public override string ForEntityName
		{
			get { return _entityName; }
		}
	}
}
