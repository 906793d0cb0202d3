using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory to create new IEntity objects of the specified type. This is the general entity factory, which forwards requests
	/// to the entity type based EntityFactory objects.
	///</summary>
	[Serializable()]
	public class GeneralEntityFactory
	{
		/// <summary>
		/// Creates a new IEntity object of the type specified in the parameter which should contain a value of the enum EntityType.
		/// </summary>
		/// <param name="entityTypeToCreate">the type of the entity which should be wrapped by an IEntity instance. This instance is then returned.</param>
		/// <returns>An instance of type IEntity</returns>
		public static IEntity Create(EntityType entityTypeToCreate)
		{
			// This stays null when no case matches, so the method returns null rather than
			// throwing.
			IEntityFactory discriminatorBasedFactory = null;
			// These cases must cover every EntityType value. The EntityFactoryFactory static
			// constructor creates one entity per enum value and dereferences the result without a
			// null check.
			switch(entityTypeToCreate)
			{
				case EntityType.CategoriesEntity:
					discriminatorBasedFactory = new CategoriesEntityFactory();
					break;
				case EntityType.CustomerCustomerDemoEntity:
					discriminatorBasedFactory = new CustomerCustomerDemoEntityFactory();
					break;
				case EntityType.CustomerDemographicsEntity:
					discriminatorBasedFactory = new CustomerDemographicsEntityFactory();
					break;
				case EntityType.CustomersEntity:
					discriminatorBasedFactory = new CustomersEntityFactory();
					break;
				case EntityType.EmployeesEntity:
					discriminatorBasedFactory = new EmployeesEntityFactory();
					break;
				case EntityType.EmployeeTerritoriesEntity:
					discriminatorBasedFactory = new EmployeeTerritoriesEntityFactory();
					break;
				case EntityType.OrderDetailsEntity:
					discriminatorBasedFactory = new OrderDetailsEntityFactory();
					break;
				case EntityType.OrdersEntity:
					discriminatorBasedFactory = new OrdersEntityFactory();
					break;
				case EntityType.ProductsEntity:
					discriminatorBasedFactory = new ProductsEntityFactory();
					break;
				case EntityType.RegionEntity:
					discriminatorBasedFactory = new RegionEntityFactory();
					break;
				case EntityType.ShippersEntity:
					discriminatorBasedFactory = new ShippersEntityFactory();
					break;
				case EntityType.SuppliersEntity:
					discriminatorBasedFactory = new SuppliersEntityFactory();
					break;
				case EntityType.TerritoriesEntity:
					discriminatorBasedFactory = new TerritoriesEntityFactory();
					break;
			}
			// Null is returned for an unmatched value. Callers that use the result directly, such
			// as EntityFactoryFactory.GetFactory(EntityType), would then throw
			// NullReferenceException.
			IEntity toReturn = null;
			if(discriminatorBasedFactory != null)
			{
				// A new factory object is made on every call and used only for this single Create.
				toReturn = discriminatorBasedFactory.Create();
			}
			return toReturn;
		}
	}
}
