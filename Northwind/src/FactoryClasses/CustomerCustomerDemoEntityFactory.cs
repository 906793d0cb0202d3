using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of CustomerCustomerDemoEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class CustomerCustomerDemoEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public CustomerCustomerDemoEntityFactory() : base("CustomerCustomerDemoEntity", EntityType.CustomerCustomerDemoEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// Every call returns a new, unshared entity. The shared factories get the entity's
			// runtime type from the instance this returns.
			IEntity toReturn = new Northwind.EntityClasses.CustomerCustomerDemoEntity();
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
			// Create() runs first so the entity is fully built. The caller's fields then replace
			// the set the entity built on its own.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
