using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;
using Northwind.EntityClasses;

namespace Northwind.FactoryClasses
{
	/// <summary>Factory class to produce DynamicQuery instances and EntityQuery instances</summary>
	public partial class QueryFactory : QueryFactoryCore
	{
		/// <summary>Creates a new ElementCreator instance which is used to create elements for the query.</summary>
		/// <returns>a new ElementCreator instance</returns>
		protected override IElementCreatorCore CreateElementCreator()
		{
			return new ElementCreator();
		}

		/// <summary>Returns the func which creates the fields of a plain SQL source: a field with the name and type specified, read from the source's alias.</summary>
		/// <returns>the field creator func</returns>
		protected override Func<string, string, Type, IEntityFieldCore> GetFieldCreatorFunc()
		{
			return (name, alias, type) => new EntityField(name, null, type).Source(alias);
		}

		/// <summary>Creates and returns a new EntityQuery for the Categories entity</summary>
		public EntityQuery<CategoriesEntity> Categories
		{
			get { return Create<CategoriesEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the CustomerCustomerDemo entity</summary>
		public EntityQuery<CustomerCustomerDemoEntity> CustomerCustomerDemo
		{
			get { return Create<CustomerCustomerDemoEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the CustomerDemographics entity</summary>
		public EntityQuery<CustomerDemographicsEntity> CustomerDemographics
		{
			get { return Create<CustomerDemographicsEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Customers entity</summary>
		public EntityQuery<CustomersEntity> Customers
		{
			get { return Create<CustomersEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the EmployeeTerritories entity</summary>
		public EntityQuery<EmployeeTerritoriesEntity> EmployeeTerritories
		{
			get { return Create<EmployeeTerritoriesEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Employees entity</summary>
		public EntityQuery<EmployeesEntity> Employees
		{
			get { return Create<EmployeesEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the OrderDetails entity</summary>
		public EntityQuery<OrderDetailsEntity> OrderDetails
		{
			get { return Create<OrderDetailsEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Orders entity</summary>
		public EntityQuery<OrdersEntity> Orders
		{
			get { return Create<OrdersEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Products entity</summary>
		public EntityQuery<ProductsEntity> Products
		{
			get { return Create<ProductsEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Region entity</summary>
		public EntityQuery<RegionEntity> Region
		{
			get { return Create<RegionEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Shippers entity</summary>
		public EntityQuery<ShippersEntity> Shippers
		{
			get { return Create<ShippersEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Suppliers entity</summary>
		public EntityQuery<SuppliersEntity> Suppliers
		{
			get { return Create<SuppliersEntity>(); }
		}

		/// <summary>Creates and returns a new EntityQuery for the Territories entity</summary>
		public EntityQuery<TerritoriesEntity> Territories
		{
			get { return Create<TerritoriesEntity>(); }
		}
	}
}
