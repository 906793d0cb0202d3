using System;
using System.Linq;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.EntityClasses;
using Northwind.FactoryClasses;

namespace Northwind.Linq
{
	/// <summary>The roots of the LINQ queries over the entities of Northwind: one data source per entity type, whose queries run through the
	/// SelfServicing LINQ provider in the transaction, with the function mappings and the context set here.</summary>
	public partial class LinqMetaData
	{
		#region Class Member Declarations
		private ITransaction _transactionToUse;
		private FunctionMappingStore _customFunctionMappings;
		private Context _contextToUse;
		#endregion

		/// <summary>CTor: the queries run outside a transaction, unless TransactionToUse is set before they're made.</summary>
		public LinqMetaData() : this(null, null)
		{
		}

		/// <summary>CTor: the queries run in the transaction specified.</summary>
		/// <param name="transactionToUse">the transaction to use in queries created with this meta-data</param>
		public LinqMetaData(ITransaction transactionToUse) : this(transactionToUse, null)
		{
		}

		/// <summary>CTor.</summary>
		/// <param name="transactionToUse">the transaction to use in queries created with this meta-data</param>
		/// <param name="customFunctionMappings">The function mappings to use before those of the query engine. Can be null.</param>
		public LinqMetaData(ITransaction transactionToUse, FunctionMappingStore customFunctionMappings)
		{
			_transactionToUse = transactionToUse;
			_customFunctionMappings = customFunctionMappings;
		}

		/// <summary>Gets the data source of the entity type specified.</summary>
		/// <param name="typeOfEntity">the EntityType value of the entity type</param>
		/// <returns>the data source, or null for an unknown value</returns>
		public IQueryable GetQueryableForEntity(int typeOfEntity)
		{
			switch((EntityType)typeOfEntity)
			{
				case EntityType.CategoriesEntity:
					return this.Categories;
				case EntityType.CustomerCustomerDemoEntity:
					return this.CustomerCustomerDemo;
				case EntityType.CustomerDemographicsEntity:
					return this.CustomerDemographics;
				case EntityType.CustomersEntity:
					return this.Customers;
				case EntityType.EmployeeTerritoriesEntity:
					return this.EmployeeTerritories;
				case EntityType.EmployeesEntity:
					return this.Employees;
				case EntityType.OrderDetailsEntity:
					return this.OrderDetails;
				case EntityType.OrdersEntity:
					return this.Orders;
				case EntityType.ProductsEntity:
					return this.Products;
				case EntityType.RegionEntity:
					return this.Region;
				case EntityType.ShippersEntity:
					return this.Shippers;
				case EntityType.SuppliersEntity:
					return this.Suppliers;
				case EntityType.TerritoriesEntity:
					return this.Territories;
				default:
					return null;
			}
		}

		/// <summary>Gets the data source of the entity type specified.</summary>
		/// <typeparam name="TEntity">the entity type</typeparam>
		/// <returns>the data source</returns>
		public DataSource<TEntity> GetQueryableForEntity<TEntity>()
			where TEntity : class
		{
			return new DataSource<TEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse);
		}

		/// <summary>Gets the data source of the CategoriesEntity instances: the root of a query over them.</summary>
		public DataSource<CategoriesEntity> Categories
		{
			get { return new DataSource<CategoriesEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the CustomerCustomerDemoEntity instances: the root of a query over them.</summary>
		public DataSource<CustomerCustomerDemoEntity> CustomerCustomerDemo
		{
			get { return new DataSource<CustomerCustomerDemoEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the CustomerDemographicsEntity instances: the root of a query over them.</summary>
		public DataSource<CustomerDemographicsEntity> CustomerDemographics
		{
			get { return new DataSource<CustomerDemographicsEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the CustomersEntity instances: the root of a query over them.</summary>
		public DataSource<CustomersEntity> Customers
		{
			get { return new DataSource<CustomersEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the EmployeeTerritoriesEntity instances: the root of a query over them.</summary>
		public DataSource<EmployeeTerritoriesEntity> EmployeeTerritories
		{
			get { return new DataSource<EmployeeTerritoriesEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the EmployeesEntity instances: the root of a query over them.</summary>
		public DataSource<EmployeesEntity> Employees
		{
			get { return new DataSource<EmployeesEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the OrderDetailsEntity instances: the root of a query over them.</summary>
		public DataSource<OrderDetailsEntity> OrderDetails
		{
			get { return new DataSource<OrderDetailsEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the OrdersEntity instances: the root of a query over them.</summary>
		public DataSource<OrdersEntity> Orders
		{
			get { return new DataSource<OrdersEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the ProductsEntity instances: the root of a query over them.</summary>
		public DataSource<ProductsEntity> Products
		{
			get { return new DataSource<ProductsEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the RegionEntity instances: the root of a query over them.</summary>
		public DataSource<RegionEntity> Region
		{
			get { return new DataSource<RegionEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the ShippersEntity instances: the root of a query over them.</summary>
		public DataSource<ShippersEntity> Shippers
		{
			get { return new DataSource<ShippersEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the SuppliersEntity instances: the root of a query over them.</summary>
		public DataSource<SuppliersEntity> Suppliers
		{
			get { return new DataSource<SuppliersEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		/// <summary>Gets the data source of the TerritoriesEntity instances: the root of a query over them.</summary>
		public DataSource<TerritoriesEntity> Territories
		{
			get { return new DataSource<TerritoriesEntity>(_transactionToUse, new ElementCreator(), _customFunctionMappings, _contextToUse); }
		}

		#region Class Property Declarations
		/// <summary>Gets / sets the transaction the queries made from now on run in. Can be null.</summary>
		public ITransaction TransactionToUse
		{
			get { return _transactionToUse; }
			set { _transactionToUse = value; }
		}

		/// <summary>Gets / sets the function mappings the queries made from now on use before those of the query engine. Can be null.</summary>
		public FunctionMappingStore CustomFunctionMappings
		{
			get { return _customFunctionMappings; }
			set { _customFunctionMappings = value; }
		}

		/// <summary>Gets / sets the context the entities fetched by the queries made from now on are added to. Can be null.</summary>
		public Context ContextToUse
		{
			get { return _contextToUse; }
			set { _contextToUse = value; }
		}
		#endregion
	}
}
