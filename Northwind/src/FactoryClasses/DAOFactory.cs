using Northwind.DaoClasses;

namespace Northwind.FactoryClasses
{
	/// <summary>Factory class to produce instances of concrete DAO classes (and thus avoiding the usage of the new() operator)</summary>
	public class DAOFactory
	{
		/// <summary>Hidden CTor</summary>
		private DAOFactory()
		{
		}

		/// <summary>Creates a new instance of the CategoriesDAO using the foreign mappings specified</summary>
		public static CategoriesDAO CreateCategoriesDAO()
		{
			// Every factory method returns a new DAO on each call and caches nothing. Callers
			// never share DAO state through this class, and the private constructor means it is
			// used only through these static members.
			return new CategoriesDAO();
		}

		/// <summary>Creates a new instance of the CustomerCustomerDemoDAO using the foreign mappings specified</summary>
		public static CustomerCustomerDemoDAO CreateCustomerCustomerDemoDAO()
		{
			return new CustomerCustomerDemoDAO();
		}

		/// <summary>Creates a new instance of the CustomerDemographicsDAO using the foreign mappings specified</summary>
		public static CustomerDemographicsDAO CreateCustomerDemographicsDAO()
		{
			return new CustomerDemographicsDAO();
		}

		/// <summary>Creates a new instance of the CustomersDAO using the foreign mappings specified</summary>
		public static CustomersDAO CreateCustomersDAO()
		{
			return new CustomersDAO();
		}

		/// <summary>Creates a new instance of the EmployeesDAO using the foreign mappings specified</summary>
		public static EmployeesDAO CreateEmployeesDAO()
		{
			return new EmployeesDAO();
		}

		/// <summary>Creates a new instance of the EmployeeTerritoriesDAO using the foreign mappings specified</summary>
		public static EmployeeTerritoriesDAO CreateEmployeeTerritoriesDAO()
		{
			return new EmployeeTerritoriesDAO();
		}

		/// <summary>Creates a new instance of the OrderDetailsDAO using the foreign mappings specified</summary>
		public static OrderDetailsDAO CreateOrderDetailsDAO()
		{
			return new OrderDetailsDAO();
		}

		/// <summary>Creates a new instance of the OrdersDAO using the foreign mappings specified</summary>
		public static OrdersDAO CreateOrdersDAO()
		{
			return new OrdersDAO();
		}

		/// <summary>Creates a new instance of the ProductsDAO using the foreign mappings specified</summary>
		public static ProductsDAO CreateProductsDAO()
		{
			return new ProductsDAO();
		}

		/// <summary>Creates a new instance of the RegionDAO using the foreign mappings specified</summary>
		public static RegionDAO CreateRegionDAO()
		{
			// RegionCollection calls this both for data-table fetches and for scalar queries. Each
			// call gets its own RegionDAO.
			return new RegionDAO();
		}

		/// <summary>Creates a new instance of the ShippersDAO using the foreign mappings specified</summary>
		public static ShippersDAO CreateShippersDAO()
		{
			return new ShippersDAO();
		}

		/// <summary>Creates a new instance of the SuppliersDAO using the foreign mappings specified</summary>
		public static SuppliersDAO CreateSuppliersDAO()
		{
			return new SuppliersDAO();
		}

		/// <summary>Creates a new instance of the TerritoriesDAO using the foreign mappings specified</summary>
		public static TerritoriesDAO CreateTerritoriesDAO()
		{
			return new TerritoriesDAO();
		}

		/// <summary>Creates a new instance of the TypedListDAO using the foreign mappings specified</summary>
		public static TypedListDAO CreateTypedListDAO()
		{
			// Same pattern as the entity DAOs, but for typed lists rather than a single entity.
			return new TypedListDAO();
		}
	}
}
