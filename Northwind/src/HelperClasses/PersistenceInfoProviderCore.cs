/*
 * Builds, once per instance, the mapping of every field of the thirteen Northwind entities onto a
 * column of a table in the Northwind catalog's dbo schema, and answers lookups by entity name and
 * field name. The constructor runs one Init method per entity; each Init method passes every field
 * through AddElementFieldMapping, which adds the catalog and schema constants and stores one
 * FieldPersistenceInfo in a two-level dictionary. GetFieldPersistenceInfo only reads that
 * dictionary and gives null instead of throwing on a null or unknown entity or field. Lookups use
 * the entity's field names, which can differ from the column names, as CategoryId does from
 * CategoryID.
 */
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.HelperClasses
{
	/// <summary>The O/R mapping of the entities on the Northwind database: per entity field the catalog, schema, table and column it maps to, the
	/// column's db type (a name of SqlDbType), nullability, length, scale and precision, and whether it is an identity column. Keyed by entity name
	/// ("OrdersEntity") and field name.</summary>
	internal class PersistenceInfoProviderCore : IPersistenceInfoProvider
	{
		#region Class Member Declarations
		/// <summary>
		/// Every mapping built by AddElementFieldMapping gets this catalog; no Init method can pick
		/// another one.
		/// </summary>
		private const string catalogName = "Northwind";
		/// <summary>
		/// Every table in this mapping is taken to be in this schema.
		/// </summary>
		private const string schemaName = "dbo";
		/// <summary>
		/// Entity name, then field name, then the field's mapping; the lookup goes through both
		/// dictionaries in that order.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, IFieldPersistenceInfo>> _persistenceInfosPerElement;
		#endregion

		/// <summary>CTor</summary>
		internal PersistenceInfoProviderCore()
		{
			// The dictionary has to exist before the Init calls below, because
			// AddElementFieldMapping writes to it.
			_persistenceInfosPerElement = new Dictionary<string, Dictionary<string, IFieldPersistenceInfo>>();
			// The entity names and field names used by the Init methods are the same strings
			// FieldInfoProviderCore uses, so one entity and field name pair reaches both
			// providers.
			InitCategoriesEntityMappings();
			InitCustomerCustomerDemoEntityMappings();
			InitCustomerDemographicsEntityMappings();
			InitCustomersEntityMappings();
			InitEmployeesEntityMappings();
			InitEmployeeTerritoriesEntityMappings();
			InitOrderDetailsEntityMappings();
			InitOrdersEntityMappings();
			InitProductsEntityMappings();
			InitRegionEntityMappings();
			InitShippersEntityMappings();
			InitSuppliersEntityMappings();
			InitTerritoriesEntityMappings();
		}

		/// <summary>Gets the persistence info of the field with the name specified of the element (entity) specified.</summary>
		/// <param name="elementName">Name of the element, e.g. "OrdersEntity".</param>
		/// <param name="fieldName">Name of the field, e.g. "OrderId".</param>
		/// <returns>the persistence info, or null if the element or the field is unknown</returns>
		public IFieldPersistenceInfo GetFieldPersistenceInfo(string elementName, string fieldName)
		{
			Dictionary<string, IFieldPersistenceInfo> persistenceInfos;
			IFieldPersistenceInfo toReturn = null;
			// The null checks come first, because Dictionary.TryGetValue throws
			// ArgumentNullException on a null key. Names are matched case-sensitively: "OrderId"
			// finds the mapping, "OrderID", the column name, doesn't.
			if(elementName != null && fieldName != null && _persistenceInfosPerElement.TryGetValue(elementName, out persistenceInfos))
			{
				// On a missing field, TryGetValue leaves toReturn null, and that is what the
				// method returns.
				persistenceInfos.TryGetValue(fieldName, out toReturn);
			}
			return toReturn;
		}

		/// <summary>Adds the mapping of one field of the element specified onto a column of the table specified in Northwind.dbo.</summary>
		private void AddElementFieldMapping(string elementName, string fieldName, string tableName, string columnName, bool isNullable, string dbType, int maxLength, byte scale, byte precision, bool isIdentity, string identityValueSequenceName, Type actualDotNetType)
		{
			Dictionary<string, IFieldPersistenceInfo> persistenceInfos;
			// The first field of an element creates its inner dictionary; the following fields of
			// the same element reuse it.
			if(!_persistenceInfosPerElement.TryGetValue(elementName, out persistenceInfos))
			{
				persistenceInfos = new Dictionary<string, IFieldPersistenceInfo>();
				_persistenceInfosPerElement.Add(elementName, persistenceInfos);
			}
			// Dictionary.Add throws ArgumentException if the same field name is mapped twice for
			// one element. The null passed before the .NET type is fixed for every field.
			persistenceInfos.Add(fieldName, new FieldPersistenceInfo(catalogName, schemaName, tableName, columnName, isNullable, dbType, maxLength, scale, precision, isIdentity, identityValueSequenceName, null, actualDotNetType));
		}

		/// <summary>Inits CategoriesEntity's mappings</summary>
		private void InitCategoriesEntityMappings()
		{
			// Arguments after the field name: table, column, nullable, db type, max length, scale,
			// precision, identity, identity value source, .NET type. The identity fields pass
			// SCOPE_IDENTITY(), the SQL Server function that returns the last identity value
			// inserted in the current scope.
			this.AddElementFieldMapping("CategoriesEntity", "CategoryId", "Categories", "CategoryID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			// The nullable flag of each mapping matches the nullable flag FieldInfoProviderCore
			// gives the same field.
			this.AddElementFieldMapping("CategoriesEntity", "CategoryName", "Categories", "CategoryName", false, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CategoriesEntity", "Description", "Categories", "Description", true, "NText", 1073741823, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CategoriesEntity", "Picture", "Categories", "Picture", true, "Image", 2147483647, 0, 0, false, "", typeof(System.Byte[]));
		}

		/// <summary>Inits CustomerCustomerDemoEntity's mappings</summary>
		private void InitCustomerCustomerDemoEntityMappings()
		{
			// NChar columns are fixed-length, so SQL Server pads shorter values with spaces up to
			// the length given, 5 for CustomerID here.
			this.AddElementFieldMapping("CustomerCustomerDemoEntity", "CustomerId", "CustomerCustomerDemo", "CustomerID", false, "NChar", 5, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomerCustomerDemoEntity", "CustomerTypeId", "CustomerCustomerDemo", "CustomerTypeID", false, "NChar", 10, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits CustomerDemographicsEntity's mappings</summary>
		private void InitCustomerDemographicsEntityMappings()
		{
			// CustomerTypeID has the same NChar type and length 10 in both tables that hold it.
			this.AddElementFieldMapping("CustomerDemographicsEntity", "CustomerTypeId", "CustomerDemographics", "CustomerTypeID", false, "NChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomerDemographicsEntity", "CustomerDesc", "CustomerDemographics", "CustomerDesc", true, "NText", 1073741823, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits CustomersEntity's mappings</summary>
		private void InitCustomersEntityMappings()
		{
			// CustomerID is NChar of length 5, the same type and length as in CustomerCustomerDemo
			// and Orders.
			this.AddElementFieldMapping("CustomersEntity", "CustomerId", "Customers", "CustomerID", false, "NChar", 5, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "CompanyName", "Customers", "CompanyName", false, "NVarChar", 40, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "ContactName", "Customers", "ContactName", true, "NVarChar", 30, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "ContactTitle", "Customers", "ContactTitle", true, "NVarChar", 30, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "Address", "Customers", "Address", true, "NVarChar", 60, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "City", "Customers", "City", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "Region", "Customers", "Region", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "PostalCode", "Customers", "PostalCode", true, "NVarChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "Country", "Customers", "Country", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "Phone", "Customers", "Phone", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("CustomersEntity", "Fax", "Customers", "Fax", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
			// The .NET type passed here is plain Boolean, while the field info registers this
			// nullable field as Nullable<Boolean>; the mapping always passes the underlying value
			// type, nullable or not.
			this.AddElementFieldMapping("CustomersEntity", "Bool", "Customers", "Bool", true, "Bit", 0, 0, 0, false, "", typeof(System.Boolean));
		}

		/// <summary>Inits EmployeesEntity's mappings</summary>
		private void InitEmployeesEntityMappings()
		{
			// The second of six identity columns; the other four are OrderID, ProductID, ShipperID
			// and SupplierID.
			this.AddElementFieldMapping("EmployeesEntity", "EmployeeId", "Employees", "EmployeeID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			this.AddElementFieldMapping("EmployeesEntity", "LastName", "Employees", "LastName", false, "NVarChar", 20, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "FirstName", "Employees", "FirstName", false, "NVarChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "Title", "Employees", "Title", true, "NVarChar", 30, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "TitleOfCourtesy", "Employees", "TitleOfCourtesy", true, "NVarChar", 25, 0, 0, false, "", typeof(System.String));
			// DateTime columns pass 0 for length, scale and precision, and plain DateTime as the
			// .NET type even though nullable.
			this.AddElementFieldMapping("EmployeesEntity", "BirthDate", "Employees", "BirthDate", true, "DateTime", 0, 0, 0, false, "", typeof(System.DateTime));
			this.AddElementFieldMapping("EmployeesEntity", "HireDate", "Employees", "HireDate", true, "DateTime", 0, 0, 0, false, "", typeof(System.DateTime));
			this.AddElementFieldMapping("EmployeesEntity", "Address", "Employees", "Address", true, "NVarChar", 60, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "City", "Employees", "City", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "Region", "Employees", "Region", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "PostalCode", "Employees", "PostalCode", true, "NVarChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "Country", "Employees", "Country", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "HomePhone", "Employees", "HomePhone", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "Extension", "Employees", "Extension", true, "NVarChar", 4, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("EmployeesEntity", "Photo", "Employees", "Photo", true, "Image", 2147483647, 0, 0, false, "", typeof(System.Byte[]));
			this.AddElementFieldMapping("EmployeesEntity", "Notes", "Employees", "Notes", true, "NText", 1073741823, 0, 0, false, "", typeof(System.String));
			// A nullable Int column mapped with plain Int32 as the .NET type; the field info gives
			// it Nullable<Int32>.
			this.AddElementFieldMapping("EmployeesEntity", "ReportsTo", "Employees", "ReportsTo", true, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("EmployeesEntity", "PhotoPath", "Employees", "PhotoPath", true, "NVarChar", 255, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits EmployeeTerritoriesEntity's mappings</summary>
		private void InitEmployeeTerritoriesEntityMappings()
		{
			// Neither key column is an identity, so both values come from the entity.
			this.AddElementFieldMapping("EmployeeTerritoriesEntity", "EmployeeId", "EmployeeTerritories", "EmployeeID", false, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("EmployeeTerritoriesEntity", "TerritoryId", "EmployeeTerritories", "TerritoryID", false, "NVarChar", 20, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits OrderDetailsEntity's mappings</summary>
		private void InitOrderDetailsEntityMappings()
		{
			// The table name contains a space, "Order Details", unlike the entity name; it is
			// passed as it stands.
			this.AddElementFieldMapping("OrderDetailsEntity", "OrderId", "Order Details", "OrderID", false, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("OrderDetailsEntity", "ProductId", "Order Details", "ProductID", false, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			// Money with scale 4 and precision 19, mapped to Decimal; Orders.Freight and
			// Products.UnitPrice use the same three values.
			this.AddElementFieldMapping("OrderDetailsEntity", "UnitPrice", "Order Details", "UnitPrice", false, "Money", 0, 4, 19, false, "", typeof(System.Decimal));
			this.AddElementFieldMapping("OrderDetailsEntity", "Quantity", "Order Details", "Quantity", false, "SmallInt", 0, 0, 5, false, "", typeof(System.Int16));
			// Real maps to Single here.
			this.AddElementFieldMapping("OrderDetailsEntity", "Discount", "Order Details", "Discount", false, "Real", 0, 0, 24, false, "", typeof(System.Single));
		}

		/// <summary>Inits OrdersEntity's mappings</summary>
		private void InitOrdersEntityMappings()
		{
			// OrderID is an identity column, and the field info flags the same field read-only.
			this.AddElementFieldMapping("OrdersEntity", "OrderId", "Orders", "OrderID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			// A nullable NChar(5) foreign key column; string columns don't change their .NET type
			// when nullable.
			this.AddElementFieldMapping("OrdersEntity", "CustomerId", "Orders", "CustomerID", true, "NChar", 5, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "EmployeeId", "Orders", "EmployeeID", true, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("OrdersEntity", "OrderDate", "Orders", "OrderDate", true, "DateTime", 0, 0, 0, false, "", typeof(System.DateTime));
			this.AddElementFieldMapping("OrdersEntity", "RequiredDate", "Orders", "RequiredDate", true, "DateTime", 0, 0, 0, false, "", typeof(System.DateTime));
			this.AddElementFieldMapping("OrdersEntity", "ShippedDate", "Orders", "ShippedDate", true, "DateTime", 0, 0, 0, false, "", typeof(System.DateTime));
			this.AddElementFieldMapping("OrdersEntity", "ShipVia", "Orders", "ShipVia", true, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			// Nullable Money mapped with plain Decimal as the .NET type.
			this.AddElementFieldMapping("OrdersEntity", "Freight", "Orders", "Freight", true, "Money", 0, 4, 19, false, "", typeof(System.Decimal));
			this.AddElementFieldMapping("OrdersEntity", "ShipName", "Orders", "ShipName", true, "NVarChar", 40, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "ShipAddress", "Orders", "ShipAddress", true, "NVarChar", 60, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "ShipCity", "Orders", "ShipCity", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "ShipRegion", "Orders", "ShipRegion", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "ShipPostalCode", "Orders", "ShipPostalCode", true, "NVarChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("OrdersEntity", "ShipCountry", "Orders", "ShipCountry", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits ProductsEntity's mappings</summary>
		private void InitProductsEntityMappings()
		{
			// ProductID is the fourth identity column in this mapping.
			this.AddElementFieldMapping("ProductsEntity", "ProductId", "Products", "ProductID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			this.AddElementFieldMapping("ProductsEntity", "ProductName", "Products", "ProductName", false, "NVarChar", 40, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("ProductsEntity", "SupplierId", "Products", "SupplierID", true, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("ProductsEntity", "CategoryId", "Products", "CategoryID", true, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			this.AddElementFieldMapping("ProductsEntity", "QuantityPerUnit", "Products", "QuantityPerUnit", true, "NVarChar", 20, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("ProductsEntity", "UnitPrice", "Products", "UnitPrice", true, "Money", 0, 4, 19, false, "", typeof(System.Decimal));
			// SmallInt columns map to Int16 with precision 5.
			this.AddElementFieldMapping("ProductsEntity", "UnitsInStock", "Products", "UnitsInStock", true, "SmallInt", 0, 0, 5, false, "", typeof(System.Int16));
			this.AddElementFieldMapping("ProductsEntity", "UnitsOnOrder", "Products", "UnitsOnOrder", true, "SmallInt", 0, 0, 5, false, "", typeof(System.Int16));
			this.AddElementFieldMapping("ProductsEntity", "ReorderLevel", "Products", "ReorderLevel", true, "SmallInt", 0, 0, 5, false, "", typeof(System.Int16));
			// Discontinued is a non-nullable Bit column mapped to Boolean.
			this.AddElementFieldMapping("ProductsEntity", "Discontinued", "Products", "Discontinued", false, "Bit", 0, 0, 0, false, "", typeof(System.Boolean));
		}

		/// <summary>Inits RegionEntity's mappings</summary>
		private void InitRegionEntityMappings()
		{
			// RegionID isn't an identity column, so its values come from the entity on insert.
			this.AddElementFieldMapping("RegionEntity", "RegionId", "Region", "RegionID", false, "Int", 0, 0, 10, false, "", typeof(System.Int32));
			// NChar(50) is fixed-length, so stored descriptions are padded with spaces to 50
			// characters.
			this.AddElementFieldMapping("RegionEntity", "RegionDescription", "Region", "RegionDescription", false, "NChar", 50, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits ShippersEntity's mappings</summary>
		private void InitShippersEntityMappings()
		{
			// ShipperID is the fifth identity column in this mapping.
			this.AddElementFieldMapping("ShippersEntity", "ShipperId", "Shippers", "ShipperID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			this.AddElementFieldMapping("ShippersEntity", "CompanyName", "Shippers", "CompanyName", false, "NVarChar", 40, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("ShippersEntity", "Phone", "Shippers", "Phone", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits SuppliersEntity's mappings</summary>
		private void InitSuppliersEntityMappings()
		{
			// SupplierID is the last of the six identity columns.
			this.AddElementFieldMapping("SuppliersEntity", "SupplierId", "Suppliers", "SupplierID", false, "Int", 0, 0, 10, true, "SCOPE_IDENTITY()", typeof(System.Int32));
			this.AddElementFieldMapping("SuppliersEntity", "CompanyName", "Suppliers", "CompanyName", false, "NVarChar", 40, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "ContactName", "Suppliers", "ContactName", true, "NVarChar", 30, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "ContactTitle", "Suppliers", "ContactTitle", true, "NVarChar", 30, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "Address", "Suppliers", "Address", true, "NVarChar", 60, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "City", "Suppliers", "City", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "Region", "Suppliers", "Region", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "PostalCode", "Suppliers", "PostalCode", true, "NVarChar", 10, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "Country", "Suppliers", "Country", true, "NVarChar", 15, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "Phone", "Suppliers", "Phone", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
			this.AddElementFieldMapping("SuppliersEntity", "Fax", "Suppliers", "Fax", true, "NVarChar", 24, 0, 0, false, "", typeof(System.String));
			// HomePage is a nullable NText column with max length 1073741823, the same values as
			// the other NText columns in this file.
			this.AddElementFieldMapping("SuppliersEntity", "HomePage", "Suppliers", "HomePage", true, "NText", 1073741823, 0, 0, false, "", typeof(System.String));
		}

		/// <summary>Inits TerritoriesEntity's mappings</summary>
		private void InitTerritoriesEntityMappings()
		{
			// TerritoryID is an NVarChar(20) key column, not an identity, with the same type and
			// length as EmployeeTerritories.TerritoryID.
			this.AddElementFieldMapping("TerritoriesEntity", "TerritoryId", "Territories", "TerritoryID", false, "NVarChar", 20, 0, 0, false, "", typeof(System.String));
			// NChar(50), so stored values are padded with spaces to 50 characters, as with
			// RegionDescription.
			this.AddElementFieldMapping("TerritoriesEntity", "TerritoryDescription", "Territories", "TerritoryDescription", false, "NChar", 50, 0, 0, false, "", typeof(System.String));
			// A non-nullable Int column, so unlike the nullable Int foreign keys it can't hold
			// NULL.
			this.AddElementFieldMapping("TerritoriesEntity", "RegionId", "Territories", "RegionID", false, "Int", 0, 0, 10, false, "", typeof(System.Int32));
		}
	}
}
