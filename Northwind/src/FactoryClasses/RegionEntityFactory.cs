using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of RegionEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class RegionEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public RegionEntityFactory() : base("RegionEntity", EntityType.RegionEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// Every call returns a new entity. EntityFactoryFactory keys this kind by the runtime
			// type of that entity.
			IEntity toReturn = new Northwind.EntityClasses.RegionEntity();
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
			// The entity is built first and then receives the caller's fields in place of its own.
			// The object passed in is assigned as given.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
