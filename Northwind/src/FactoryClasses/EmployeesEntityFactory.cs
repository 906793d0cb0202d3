using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory class for the creation of EmployeesEntity objects. See base class for more information.
	///</summary>
	[Serializable()]
	public class EmployeesEntityFactory : Northwind.FactoryClasses.EntityFactoryBase
	{
		/// <summary>CTor</summary>
		public EmployeesEntityFactory() : base("EmployeesEntity", EntityType.EmployeesEntity)
		{
		}
		/// <summary>
		/// Creates a new entity
		/// </summary>
		/// <returns></returns>
		public override IEntity Create()
		{
			// Every call returns a separate new entity. The overload below builds on this instead
			// of repeating the construction.
			IEntity toReturn = new Northwind.EntityClasses.EmployeesEntity();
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
			// The caller's fields replace the set created by the constructor. Create() runs first,
			// so the entity's own initialisation has finished.
			toReturn.Fields = fields;
			return toReturn;
		}
	}
}
