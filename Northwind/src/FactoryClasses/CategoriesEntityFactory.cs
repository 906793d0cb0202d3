using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of CategoriesEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class CategoriesEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public CategoriesEntityFactory() : base("CategoriesEntity", EntityType.CategoriesEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A fresh entity is built on every call. The fields-based overload and
			// GeneralEntityFactory both rely on this method.
			IEntity toReturn = new Northwind.EntityClasses.CategoriesEntity();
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
			// The given fields replace the set the new entity made for itself. The entity is built
			// first so the assignment lands on a fully constructed object.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
