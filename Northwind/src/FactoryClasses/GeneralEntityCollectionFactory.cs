using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.FactoryClasses
{
	///<summary>
	/// Factory to create new, empty Entity Collection objects of the specified type.
	///</summary>
	[Serializable()]
	public class GeneralEntityCollectionFactory
	{
		/// <summary>
		/// Creates a new entity collection object of the type passed in
		/// </summary>
		/// <param name="typeToUse">Type of entity collection to create. Should be a value of the enum EntityType. Type will be extracted from the enum value.</param>
		/// <returns>A new instance of an entity collection object of the type specified</returns>
		public static IEntityCollection Create(EntityType typeToUse)
		{
			// There is one case per EntityType value. A kind added to the enum needs a case here
			// too, or requests for it fall through to the null default.
			switch(typeToUse)
			{
				case EntityType.CategoriesEntity:
					return new Northwind.CollectionClasses.CategoriesCollection();
				case EntityType.CustomerCustomerDemoEntity:
					return new Northwind.CollectionClasses.CustomerCustomerDemoCollection();
				case EntityType.CustomerDemographicsEntity:
					return new Northwind.CollectionClasses.CustomerDemographicsCollection();
				case EntityType.CustomersEntity:
					return new Northwind.CollectionClasses.CustomersCollection();
				case EntityType.EmployeesEntity:
					return new Northwind.CollectionClasses.EmployeesCollection();
				case EntityType.EmployeeTerritoriesEntity:
					return new Northwind.CollectionClasses.EmployeeTerritoriesCollection();
				case EntityType.OrderDetailsEntity:
					return new Northwind.CollectionClasses.OrderDetailsCollection();
				case EntityType.OrdersEntity:
					return new Northwind.CollectionClasses.OrdersCollection();
				case EntityType.ProductsEntity:
					return new Northwind.CollectionClasses.ProductsCollection();
				case EntityType.RegionEntity:
					return new Northwind.CollectionClasses.RegionCollection();
				case EntityType.ShippersEntity:
					return new Northwind.CollectionClasses.ShippersCollection();
				case EntityType.SuppliersEntity:
					return new Northwind.CollectionClasses.SuppliersCollection();
				case EntityType.TerritoriesEntity:
					return new Northwind.CollectionClasses.TerritoriesCollection();
				default:
					// Null is returned for any value not listed above, including ints cast from
					// outside the enum range. EntityFactoryBase.CreateEntityCollection passes that
					// null straight on to its caller.
					return null;
			}
		}
	}
}
