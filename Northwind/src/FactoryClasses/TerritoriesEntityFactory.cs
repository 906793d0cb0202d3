using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of TerritoriesEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class TerritoriesEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public TerritoriesEntityFactory() : base("TerritoriesEntity", EntityType.TerritoriesEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built per call. EntityFactoryFactory relies on this instance's
			// runtime type to key this kind's factory.
			IEntity toReturn = new Northwind.EntityClasses.TerritoriesEntity();
			return toReturn;
		}
		/// <summary>
		/// Creates a new entity using the fields object passed in.
		/// </summary>
		/// <param name="fields">Fields object to use in the entity.</param>
		/// <returns></returns>
		public override IEntity Create(IEntityFields fields)
		{
			IEntity toReturn = this.Create();
			// The entity is built first, then its fields are swapped for the set passed in. The
			// fields object is assigned as given.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
