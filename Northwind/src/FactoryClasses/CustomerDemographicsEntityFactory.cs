using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of CustomerDemographicsEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class CustomerDemographicsEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public CustomerDemographicsEntityFactory() : base("CustomerDemographicsEntity", EntityType.CustomerDemographicsEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built on every call. The fields-based overload depends on this, so
			// the two instances are never shared.
			IEntity toReturn = new Northwind.EntityClasses.CustomerDemographicsEntity();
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
			// This swaps the entity's own fields for the caller's. The object passed in is
			// assigned as given; its contents are not checked here.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
