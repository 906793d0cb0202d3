using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Static single global instance factory class to produce entity factory instances on demand.
	///</summary>
	[Serializable()]
	public static class EntityFactoryFactory
	{
		/// <summary>
		/// This dictionary is written only in the static constructor; GetFactory only reads it. It
		/// maps each entity's runtime type to that entity's own factory.
		/// </summary>
		private static Dictionary<Type, IEntityFactory> _factoryPerType;

		/// <summary>
		/// static CTor
		/// </summary>
		static EntityFactoryFactory()
		{
			_factoryPerType = new Dictionary<Type, IEntityFactory>();
			// Every enum value is visited. An exception thrown here makes every later use of this
			// class fail with TypeInitializationException.
			Array enumValues = Enum.GetValues(typeof(EntityType));

			IEntity tempEntity;
			// Iterating as int relies on EntityType unboxing to int. Any value
			// GeneralEntityFactory does not handle yields null and throws on the next line.
			foreach(int value in enumValues)
			{
				// create an instance of the actual entity
				tempEntity = Northwind.FactoryClasses.GeneralEntityFactory.Create((EntityType)value);
				// store it's type and EntityFactory in the hashtable, using the type as a key (type / enum value are 1:1)
				_factoryPerType.Add(tempEntity.GetType(), tempEntity.GetEntityFactory());
			}
		}

		/// <summary>
		/// Gets the factory for the entity type 'typeOfEntity'
		/// </summary>
		/// <param name="typeOfEntity">Type of the entity to get the factory for</param>
		/// <returns>An instance of IEntityFactory if a factory was found for the indicated entity or null if not found.</returns>
		public static IEntityFactory GetFactory(Type typeOfEntity)
		{
			IEntityFactory toReturn = null;
			// When the type is not a key, TryGetValue leaves toReturn as null, so an unknown type
			// yields null rather than an exception.
			_factoryPerType.TryGetValue(typeOfEntity, out toReturn);
			return toReturn;
		}
		/// <summary>
		/// Gets the factory for to produce entities of the EntityType value specified
		/// </summary>
		/// <param name="typeOfEntity">Value indicating the entity type to produce</param>
		/// <returns>An instance of IEntityFactory if a factory was found for the indicated entity or null if not found.</returns>
		public static IEntityFactory GetFactory(EntityType typeOfEntity)
		{
			// first create an instance of the entity indicated by the enum value typeOfEntity
			return GetFactory(Northwind.FactoryClasses.GeneralEntityFactory.Create(typeOfEntity).GetType());
		}
	}
}
