using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of OrdersEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class OrdersEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public OrdersEntityFactory() : base("OrdersEntity", EntityType.OrdersEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built per call. Both this factory's overload and the shared
			// factories obtain instances through it.
			IEntity toReturn = new Northwind.EntityClasses.OrdersEntity();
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
			// The given fields replace those the new entity made for itself. Construction happens
			// first so the assignment lands on a complete entity.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
