using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of OrderDetailsEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class OrderDetailsEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public OrderDetailsEntityFactory() : base("OrderDetailsEntity", EntityType.OrderDetailsEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// Every call builds a new entity. EntityFactoryFactory uses the instance's runtime
			// type as its lookup key for this kind.
			IEntity toReturn = new Northwind.EntityClasses.OrderDetailsEntity();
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
			// Create() runs first, then the entity's own fields are replaced by the caller's set.
			// The object passed in is assigned as given.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
