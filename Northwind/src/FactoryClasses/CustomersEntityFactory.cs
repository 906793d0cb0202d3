using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of CustomersEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class CustomersEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public CustomersEntityFactory() : base("CustomersEntity", EntityType.CustomersEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built per call. The shared factories use this method to learn the
			// runtime type for this kind.
			IEntity toReturn = new Northwind.EntityClasses.CustomersEntity();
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
			// The entity is built first and then its fields are replaced by the set passed in.
			// This order keeps construction the same in both overloads.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
