using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of ProductsEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class ProductsEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public ProductsEntityFactory() : base("ProductsEntity", EntityType.ProductsEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built on every call. The overload below and GeneralEntityFactory
			// both rely on this single construction path.
			IEntity toReturn = new Northwind.EntityClasses.ProductsEntity();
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
			// The caller's fields replace the default set. The entity is built first so that
			// construction matches the parameterless overload.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
