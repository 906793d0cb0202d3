/*
 * Builds the fields object for one entity type: one field per field index, created through
 * EntityFieldFactory. CreateEntityFieldsObject switches on the EntityType value passed in. Each
 * case sizes an EntityFields object from that entity's field index enum and gives it the shared
 * inheritance info provider instance. It then fills every slot in ascending index order. No case
 * shares state with another, and an EntityType value without a case yields null.
 */
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;

namespace Northwind.FactoryClasses
{
	/// <summary>Factory of the fields objects of the entities: each holds one field per field index of the entity, created through EntityFieldFactory.</summary>
	public static class EntityFieldsFactory
	{
		/// <summary>Creates a new fields object with all the fields of the entity type specified, in field index order.</summary>
		/// <param name="relatedEntityType">The type of entity the fields are for.</param>
		/// <returns>the fields object, or null for an unknown entity type</returns>
		public static IEntityFields CreateEntityFieldsObject(EntityType relatedEntityType)
		{
			// Starting at null matters because the switch has no default case. An entity type that
			// isn't listed falls straight through to the return and the caller gets null, not an
			// exception.
			IEntityFields fieldsToReturn = null;
			// Every case repeats the same three steps with its own field index enum. A new entity
			// type therefore needs its own case here, or this method returns null for it.
			switch(relatedEntityType)
			{
				case EntityType.CategoriesEntity:
					// The AmountOfFields member of the field index enum gives both the capacity of
					// the fields object and the loop bound. The two stay in step, so no slot is
					// left unset; with an AmountOfFields of 3, slots 0, 1 and 2 are filled and the
					// loop ends.
					fieldsToReturn = new EntityFields((int)CategoriesFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)CategoriesFieldIndex.AmountOfFields; i++)
					{
						// Casting the loop counter to the enum assumes the field index values run
						// without gaps from zero up to AmountOfFields. Slot i then holds the field
						// created for index i, which keeps positions and field indexes the same.
						fieldsToReturn[i] = EntityFieldFactory.Create((CategoriesFieldIndex)i);
					}
					break;
				case EntityType.CustomerCustomerDemoEntity:
					fieldsToReturn = new EntityFields((int)CustomerCustomerDemoFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)CustomerCustomerDemoFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((CustomerCustomerDemoFieldIndex)i);
					}
					break;
				case EntityType.CustomerDemographicsEntity:
					fieldsToReturn = new EntityFields((int)CustomerDemographicsFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)CustomerDemographicsFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((CustomerDemographicsFieldIndex)i);
					}
					break;
				case EntityType.CustomersEntity:
					fieldsToReturn = new EntityFields((int)CustomersFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)CustomersFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((CustomersFieldIndex)i);
					}
					break;
				case EntityType.EmployeesEntity:
					fieldsToReturn = new EntityFields((int)EmployeesFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)EmployeesFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((EmployeesFieldIndex)i);
					}
					break;
				case EntityType.EmployeeTerritoriesEntity:
					fieldsToReturn = new EntityFields((int)EmployeeTerritoriesFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)EmployeeTerritoriesFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((EmployeeTerritoriesFieldIndex)i);
					}
					break;
				case EntityType.OrderDetailsEntity:
					fieldsToReturn = new EntityFields((int)OrderDetailsFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)OrderDetailsFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((OrderDetailsFieldIndex)i);
					}
					break;
				case EntityType.OrdersEntity:
					fieldsToReturn = new EntityFields((int)OrdersFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)OrdersFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((OrdersFieldIndex)i);
					}
					break;
				case EntityType.ProductsEntity:
					fieldsToReturn = new EntityFields((int)ProductsFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)ProductsFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((ProductsFieldIndex)i);
					}
					break;
				case EntityType.RegionEntity:
					fieldsToReturn = new EntityFields((int)RegionFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)RegionFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((RegionFieldIndex)i);
					}
					break;
				case EntityType.ShippersEntity:
					fieldsToReturn = new EntityFields((int)ShippersFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)ShippersFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((ShippersFieldIndex)i);
					}
					break;
				case EntityType.SuppliersEntity:
					fieldsToReturn = new EntityFields((int)SuppliersFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)SuppliersFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((SuppliersFieldIndex)i);
					}
					break;
				case EntityType.TerritoriesEntity:
					// TerritoryId, TerritoryDescription and RegionId are the fields that
					// TerritoriesEntity reads and writes through GetValue and SetValue with
					// TerritoriesFieldIndex values.
					fieldsToReturn = new EntityFields((int)TerritoriesFieldIndex.AmountOfFields, InheritanceInfoProviderSingleton.GetInstance(), null);
					for(int i = 0; i < (int)TerritoriesFieldIndex.AmountOfFields; i++)
					{
						fieldsToReturn[i] = EntityFieldFactory.Create((TerritoriesFieldIndex)i);
					}
					break;
			}
			// This is either the filled fields object or null for an unlisted type, so callers
			// must check the result before use.
			return fieldsToReturn;
		}
	}
}
