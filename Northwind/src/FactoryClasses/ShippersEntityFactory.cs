using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of ShippersEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class ShippersEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public ShippersEntityFactory() : base("ShippersEntity", EntityType.ShippersEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built on every call. The shared factories reach this kind only
			// through this method.
			IEntity toReturn = new Northwind.EntityClasses.ShippersEntity();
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
			// Create() runs first, then the given fields replace the entity's own set. The order
			// keeps construction identical across both overloads.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
