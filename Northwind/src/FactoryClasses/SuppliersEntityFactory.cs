using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of SuppliersEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class SuppliersEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public SuppliersEntityFactory() : base("SuppliersEntity", EntityType.SuppliersEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// Every call builds a separate new entity. The fields-based overload below reuses this
			// construction path.
			IEntity toReturn = new Northwind.EntityClasses.SuppliersEntity();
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
			// The caller's fields replace those the new entity created. The entity is fully built
			// before the replacement is made.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
