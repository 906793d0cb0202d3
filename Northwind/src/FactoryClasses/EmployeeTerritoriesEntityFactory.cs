using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of EmployeeTerritoriesEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class EmployeeTerritoriesEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public EmployeeTerritoriesEntityFactory() : base("EmployeeTerritoriesEntity", EntityType.EmployeeTerritoriesEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// A new entity is built on every call. GeneralEntityFactory reaches this kind only
			// through this method.
			IEntity toReturn = new Northwind.EntityClasses.EmployeeTerritoriesEntity();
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
			// The fields set passed in replaces the one the entity made for itself. The entity is
			// built first so that the replacement is made on a complete object.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
