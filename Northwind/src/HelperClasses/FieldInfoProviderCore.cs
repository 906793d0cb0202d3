/*
 * Builds, once per instance, an in-memory catalog of the fields of the thirteen Northwind entities
 * and answers lookups by entity name plus either field index or field name. The constructor calls
 * one Init method per entity, and each Init method feeds every field through AddElementFieldInfo,
 * which fills two parallel dictionaries keyed by entity name: a list ordered by index and a
 * name-keyed map. Both GetFieldInfo overloads only read these dictionaries and return null instead
 * of throwing on a null or unknown entity, an unknown field or an index out of range.
 * FieldInfoProviderSingleton's static constructor creates the one instance it hands out.
 */
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Provider of the field info of every field of every entity: name, .NET type, primary key / foreign key / read-only / nullable
	/// flags, index, maximum length, scale and precision. Keyed by entity name ("OrdersEntity") and field index or field name.</summary>
	internal class FieldInfoProviderCore : IFieldInfoProvider
	{
		#region Class Member Declarations
		/// <summary>
		/// Per entity name, the field infos in the order they were added; the index overload of
		/// GetFieldInfo reads a field by its position in this list.
		/// </summary>
		private readonly Dictionary<string, List<IFieldInfo>> _fieldInfosPerEntity;
		/// <summary>
		/// Per entity name, the same field info objects keyed by field name; AddElementFieldInfo
		/// adds an entity to this map and to the list map in the same step, so both always hold the
		/// same entity names.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, IFieldInfo>> _fieldInfosPerEntityAndName;
		#endregion

		/// <summary>CTor</summary>
		internal FieldInfoProviderCore()
		{
			// Both maps must exist before the Init calls below, because AddElementFieldInfo writes
			// to them.
			_fieldInfosPerEntity = new Dictionary<string, List<IFieldInfo>>();
			_fieldInfosPerEntityAndName = new Dictionary<string, Dictionary<string, IFieldInfo>>();
			// The order of these calls only decides the order in which entities enter the maps;
			// each entity's fields stay independent of the other entities.
			InitCategoriesEntityInfos();
			InitCustomerCustomerDemoEntityInfos();
			InitCustomerDemographicsEntityInfos();
			InitCustomersEntityInfos();
			InitEmployeesEntityInfos();
			InitEmployeeTerritoriesEntityInfos();
			InitOrderDetailsEntityInfos();
			InitOrdersEntityInfos();
			InitProductsEntityInfos();
			InitRegionEntityInfos();
			InitShippersEntityInfos();
			InitSuppliersEntityInfos();
			InitTerritoriesEntityInfos();
		}

		/// <summary>Gets the field info of the field with the index specified of the entity specified.</summary>
		/// <param name="entityName">Name of the entity, e.g. "OrdersEntity".</param>
		/// <param name="fieldIndex">Index of the field.</param>
		/// <returns>the field info, or null if the entity or the index is unknown</returns>
		public IFieldInfo GetFieldInfo(string entityName, int fieldIndex)
		{
			List<IFieldInfo> fieldInfos;
			// The null check has to come first, because Dictionary.TryGetValue throws
			// ArgumentNullException on a null key, and short-circuiting makes sure fieldInfos is
			// assigned before Count is read. Example: "OrdersEntity" gets fourteen fields from
			// InitOrdersEntityInfos, so index 13 gives the ShipCountry info, while 14 or -1 give
			// null.
			if(entityName == null || !_fieldInfosPerEntity.TryGetValue(entityName, out fieldInfos) || fieldIndex < 0 || fieldIndex >= fieldInfos.Count)
			{
				return null;
			}
			return fieldInfos[fieldIndex];
		}

		/// <summary>Gets the field info of the field with the name specified of the entity specified.</summary>
		/// <param name="entityName">Name of the entity, e.g. "OrdersEntity".</param>
		/// <param name="fieldName">Name of the field, e.g. "OrderId".</param>
		/// <returns>the field info, or null if the entity or the field is unknown</returns>
		public IFieldInfo GetFieldInfo(string entityName, string fieldName)
		{
			// Field names are matched with the default string comparer, which is case-sensitive:
			// "OrderId" is found, "orderid" gives null.
			Dictionary<string, IFieldInfo> fieldInfos;
			IFieldInfo toReturn = null;
			if(entityName != null && fieldName != null && _fieldInfosPerEntityAndName.TryGetValue(entityName, out fieldInfos))
			{
				// If the field is missing, TryGetValue leaves toReturn at its default, null, which
				// is what the method returns.
				fieldInfos.TryGetValue(fieldName, out toReturn);
			}
			return toReturn;
		}

		/// <summary>Adds the field info of one field; the fields of an entity are added in field index order.</summary>
		private void AddElementFieldInfo(string entityName, string fieldName, Type dataType, bool isPrimaryKey, bool isForeignKey, bool isReadOnly, bool isNullable, int fieldIndex, int maxLength, byte scale, byte precision)
		{
			List<IFieldInfo> fieldInfos;
			// The first field of an entity creates that entity's list and its name map together,
			// and this is what keeps the two dictionaries holding the same keys.
			if(!_fieldInfosPerEntity.TryGetValue(entityName, out fieldInfos))
			{
				fieldInfos = new List<IFieldInfo>();
				_fieldInfosPerEntity.Add(entityName, fieldInfos);
				_fieldInfosPerEntityAndName.Add(entityName, new Dictionary<string, IFieldInfo>());
			}
			// The fieldIndex argument is only stored in the info object; the info's place in the
			// list is set by call order. For the index lookup to agree with the stored index, an
			// entity's fields must be added in ascending index order starting at 0.
			IFieldInfo fieldInfo = new EntityFieldInfo(fieldName, entityName, dataType, isPrimaryKey, isForeignKey, isReadOnly, isNullable, fieldIndex, maxLength, scale, precision);
			fieldInfos.Add(fieldInfo);
			// The indexer can't miss here because the entity's map was created together with its
			// list. A repeated field name makes this Add throw ArgumentException, after the info
			// has already been appended to the list above.
			_fieldInfosPerEntityAndName[entityName].Add(fieldName, fieldInfo);
		}

		/// <summary>Inits CategoriesEntity's FieldInfo objects</summary>
		private void InitCategoriesEntityInfos()
		{
			// Arguments after the field name are: .NET type, primary key, foreign key, read-only,
			// nullable, index, max length, scale, precision. CategoryId is the primary key and
			// read-only, and its precision of 10 is the digit count of Int32.MaxValue.
			this.AddElementFieldInfo("CategoriesEntity", "CategoryId", typeof(System.Int32), true, false, true, false, (int)CategoriesFieldIndex.CategoryId, 0, 0, 10);
			this.AddElementFieldInfo("CategoriesEntity", "CategoryName", typeof(System.String), false, false, false, false, (int)CategoriesFieldIndex.CategoryName, 15, 0, 0);
			// The two large max lengths here, 1073741823 and 2147483647, equal the lengths the
			// persistence mapping gives the same fields.
			this.AddElementFieldInfo("CategoriesEntity", "Description", typeof(System.String), false, false, false, true, (int)CategoriesFieldIndex.Description, 1073741823, 0, 0);
			this.AddElementFieldInfo("CategoriesEntity", "Picture", typeof(System.Byte[]), false, false, false, true, (int)CategoriesFieldIndex.Picture, 2147483647, 0, 0);
		}

		/// <summary>Inits CustomerCustomerDemoEntity's FieldInfo objects</summary>
		private void InitCustomerCustomerDemoEntityInfos()
		{
			// Both fields are flagged as primary key and foreign key, so the key of this entity is
			// the pair of the two values.
			this.AddElementFieldInfo("CustomerCustomerDemoEntity", "CustomerId", typeof(System.String), true, true, false, false, (int)CustomerCustomerDemoFieldIndex.CustomerId, 5, 0, 0);
			this.AddElementFieldInfo("CustomerCustomerDemoEntity", "CustomerTypeId", typeof(System.String), true, true, false, false, (int)CustomerCustomerDemoFieldIndex.CustomerTypeId, 10, 0, 0);
		}

		/// <summary>Inits CustomerDemographicsEntity's FieldInfo objects</summary>
		private void InitCustomerDemographicsEntityInfos()
		{
			// A string primary key isn't flagged read-only, unlike the Int32 primary keys of
			// Categories, Employees, Orders, Products, Shippers and Suppliers.
			this.AddElementFieldInfo("CustomerDemographicsEntity", "CustomerTypeId", typeof(System.String), true, false, false, false, (int)CustomerDemographicsFieldIndex.CustomerTypeId, 10, 0, 0);
			this.AddElementFieldInfo("CustomerDemographicsEntity", "CustomerDesc", typeof(System.String), false, false, false, true, (int)CustomerDemographicsFieldIndex.CustomerDesc, 1073741823, 0, 0);
		}

		/// <summary>Inits CustomersEntity's FieldInfo objects</summary>
		private void InitCustomersEntityInfos()
		{
			// Only string fields carry a max length; the numeric, date and boolean fields of this
			// file pass 0.
			this.AddElementFieldInfo("CustomersEntity", "CustomerId", typeof(System.String), true, false, false, false, (int)CustomersFieldIndex.CustomerId, 5, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "CompanyName", typeof(System.String), false, false, false, false, (int)CustomersFieldIndex.CompanyName, 40, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "ContactName", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.ContactName, 30, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "ContactTitle", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.ContactTitle, 30, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "Address", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.Address, 60, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "City", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.City, 15, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "Region", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.Region, 15, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "PostalCode", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.PostalCode, 10, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "Country", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.Country, 15, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "Phone", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.Phone, 24, 0, 0);
			this.AddElementFieldInfo("CustomersEntity", "Fax", typeof(System.String), false, false, false, true, (int)CustomersFieldIndex.Fax, 24, 0, 0);
			// A nullable value-typed field is registered with Nullable<T> as its type, while
			// nullable strings and byte arrays keep their plain type, since those types can
			// already hold null.
			this.AddElementFieldInfo("CustomersEntity", "Bool", typeof(Nullable<System.Boolean>), false, false, false, true, (int)CustomersFieldIndex.Bool, 0, 0, 0);
		}

		/// <summary>Inits EmployeesEntity's FieldInfo objects</summary>
		private void InitEmployeesEntityInfos()
		{
			// Every field flagged read-only in this file is one the persistence mapping marks as
			// an identity column, and the other way round.
			this.AddElementFieldInfo("EmployeesEntity", "EmployeeId", typeof(System.Int32), true, false, true, false, (int)EmployeesFieldIndex.EmployeeId, 0, 0, 10);
			this.AddElementFieldInfo("EmployeesEntity", "LastName", typeof(System.String), false, false, false, false, (int)EmployeesFieldIndex.LastName, 20, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "FirstName", typeof(System.String), false, false, false, false, (int)EmployeesFieldIndex.FirstName, 10, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Title", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Title, 30, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "TitleOfCourtesy", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.TitleOfCourtesy, 25, 0, 0);
			// Date fields pass 0 for length, scale and precision.
			this.AddElementFieldInfo("EmployeesEntity", "BirthDate", typeof(Nullable<System.DateTime>), false, false, false, true, (int)EmployeesFieldIndex.BirthDate, 0, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "HireDate", typeof(Nullable<System.DateTime>), false, false, false, true, (int)EmployeesFieldIndex.HireDate, 0, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Address", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Address, 60, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "City", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.City, 15, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Region", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Region, 15, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "PostalCode", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.PostalCode, 10, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Country", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Country, 15, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "HomePhone", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.HomePhone, 24, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Extension", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Extension, 4, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Photo", typeof(System.Byte[]), false, false, false, true, (int)EmployeesFieldIndex.Photo, 2147483647, 0, 0);
			this.AddElementFieldInfo("EmployeesEntity", "Notes", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.Notes, 1073741823, 0, 0);
			// This foreign key is nullable, so its type is Nullable<Int32>, unlike the
			// non-nullable Int32 foreign keys of EmployeeTerritories, OrderDetails and
			// Territories.
			this.AddElementFieldInfo("EmployeesEntity", "ReportsTo", typeof(Nullable<System.Int32>), false, true, false, true, (int)EmployeesFieldIndex.ReportsTo, 0, 0, 10);
			this.AddElementFieldInfo("EmployeesEntity", "PhotoPath", typeof(System.String), false, false, false, true, (int)EmployeesFieldIndex.PhotoPath, 255, 0, 0);
		}

		/// <summary>Inits EmployeeTerritoriesEntity's FieldInfo objects</summary>
		private void InitEmployeeTerritoriesEntityInfos()
		{
			// Another two-field key made of two foreign keys, one Int32 and one string.
			this.AddElementFieldInfo("EmployeeTerritoriesEntity", "EmployeeId", typeof(System.Int32), true, true, false, false, (int)EmployeeTerritoriesFieldIndex.EmployeeId, 0, 0, 10);
			this.AddElementFieldInfo("EmployeeTerritoriesEntity", "TerritoryId", typeof(System.String), true, true, false, false, (int)EmployeeTerritoriesFieldIndex.TerritoryId, 20, 0, 0);
		}

		/// <summary>Inits OrderDetailsEntity's FieldInfo objects</summary>
		private void InitOrderDetailsEntityInfos()
		{
			// OrderDetails has no single-field key: OrderId and ProductId together form it, and
			// neither is read-only.
			this.AddElementFieldInfo("OrderDetailsEntity", "OrderId", typeof(System.Int32), true, true, false, false, (int)OrderDetailsFieldIndex.OrderId, 0, 0, 10);
			this.AddElementFieldInfo("OrderDetailsEntity", "ProductId", typeof(System.Int32), true, true, false, false, (int)OrderDetailsFieldIndex.ProductId, 0, 0, 10);
			// Scale 4 and precision 19 allow up to 15 digits before the decimal point and 4 after
			// it, as in 12.3456; the field isn't nullable, so the type is plain Decimal.
			this.AddElementFieldInfo("OrderDetailsEntity", "UnitPrice", typeof(System.Decimal), false, false, false, false, (int)OrderDetailsFieldIndex.UnitPrice, 0, 4, 19);
			this.AddElementFieldInfo("OrderDetailsEntity", "Quantity", typeof(System.Int16), false, false, false, false, (int)OrderDetailsFieldIndex.Quantity, 0, 0, 5);
			// Discount carries precision 24 with scale 0, the same values its persistence mapping
			// uses.
			this.AddElementFieldInfo("OrderDetailsEntity", "Discount", typeof(System.Single), false, false, false, false, (int)OrderDetailsFieldIndex.Discount, 0, 0, 24);
		}

		/// <summary>Inits OrdersEntity's FieldInfo objects</summary>
		private void InitOrdersEntityInfos()
		{
			// Fourteen fields are added, so indexes 0 through 13 are valid for "OrdersEntity" in
			// the index lookup.
			this.AddElementFieldInfo("OrdersEntity", "OrderId", typeof(System.Int32), true, false, true, false, (int)OrdersFieldIndex.OrderId, 0, 0, 10);
			// A foreign key can be nullable and string-typed: no Nullable wrapper, with a max
			// length of 5.
			this.AddElementFieldInfo("OrdersEntity", "CustomerId", typeof(System.String), false, true, false, true, (int)OrdersFieldIndex.CustomerId, 5, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "EmployeeId", typeof(Nullable<System.Int32>), false, true, false, true, (int)OrdersFieldIndex.EmployeeId, 0, 0, 10);
			this.AddElementFieldInfo("OrdersEntity", "OrderDate", typeof(Nullable<System.DateTime>), false, false, false, true, (int)OrdersFieldIndex.OrderDate, 0, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "RequiredDate", typeof(Nullable<System.DateTime>), false, false, false, true, (int)OrdersFieldIndex.RequiredDate, 0, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShippedDate", typeof(Nullable<System.DateTime>), false, false, false, true, (int)OrdersFieldIndex.ShippedDate, 0, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipVia", typeof(Nullable<System.Int32>), false, true, false, true, (int)OrdersFieldIndex.ShipVia, 0, 0, 10);
			// Freight uses the same scale and precision as the non-nullable UnitPrice of
			// OrderDetails, but as Nullable<Decimal> because it is nullable.
			this.AddElementFieldInfo("OrdersEntity", "Freight", typeof(Nullable<System.Decimal>), false, false, false, true, (int)OrdersFieldIndex.Freight, 0, 4, 19);
			this.AddElementFieldInfo("OrdersEntity", "ShipName", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipName, 40, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipAddress", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipAddress, 60, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipCity", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipCity, 15, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipRegion", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipRegion, 15, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipPostalCode", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipPostalCode, 10, 0, 0);
			this.AddElementFieldInfo("OrdersEntity", "ShipCountry", typeof(System.String), false, false, false, true, (int)OrdersFieldIndex.ShipCountry, 15, 0, 0);
		}

		/// <summary>Inits ProductsEntity's FieldInfo objects</summary>
		private void InitProductsEntityInfos()
		{
			// ProductId is the primary key and read-only; SupplierId and CategoryId below are
			// nullable Int32 foreign keys.
			this.AddElementFieldInfo("ProductsEntity", "ProductId", typeof(System.Int32), true, false, true, false, (int)ProductsFieldIndex.ProductId, 0, 0, 10);
			this.AddElementFieldInfo("ProductsEntity", "ProductName", typeof(System.String), false, false, false, false, (int)ProductsFieldIndex.ProductName, 40, 0, 0);
			this.AddElementFieldInfo("ProductsEntity", "SupplierId", typeof(Nullable<System.Int32>), false, true, false, true, (int)ProductsFieldIndex.SupplierId, 0, 0, 10);
			this.AddElementFieldInfo("ProductsEntity", "CategoryId", typeof(Nullable<System.Int32>), false, true, false, true, (int)ProductsFieldIndex.CategoryId, 0, 0, 10);
			this.AddElementFieldInfo("ProductsEntity", "QuantityPerUnit", typeof(System.String), false, false, false, true, (int)ProductsFieldIndex.QuantityPerUnit, 20, 0, 0);
			this.AddElementFieldInfo("ProductsEntity", "UnitPrice", typeof(Nullable<System.Decimal>), false, false, false, true, (int)ProductsFieldIndex.UnitPrice, 0, 4, 19);
			// The three Int16 stock fields use precision 5, the digit count of Int16.MaxValue, and
			// are nullable.
			this.AddElementFieldInfo("ProductsEntity", "UnitsInStock", typeof(Nullable<System.Int16>), false, false, false, true, (int)ProductsFieldIndex.UnitsInStock, 0, 0, 5);
			this.AddElementFieldInfo("ProductsEntity", "UnitsOnOrder", typeof(Nullable<System.Int16>), false, false, false, true, (int)ProductsFieldIndex.UnitsOnOrder, 0, 0, 5);
			this.AddElementFieldInfo("ProductsEntity", "ReorderLevel", typeof(Nullable<System.Int16>), false, false, false, true, (int)ProductsFieldIndex.ReorderLevel, 0, 0, 5);
			// Discontinued is the only non-nullable boolean field in this file, so it keeps the
			// plain Boolean type.
			this.AddElementFieldInfo("ProductsEntity", "Discontinued", typeof(System.Boolean), false, false, false, false, (int)ProductsFieldIndex.Discontinued, 0, 0, 0);
		}

		/// <summary>Inits RegionEntity's FieldInfo objects</summary>
		private void InitRegionEntityInfos()
		{
			// RegionId is an Int32 primary key that isn't read-only; the persistence mapping
			// doesn't mark it as an identity column either.
			this.AddElementFieldInfo("RegionEntity", "RegionId", typeof(System.Int32), true, false, false, false, (int)RegionFieldIndex.RegionId, 0, 0, 10);
			this.AddElementFieldInfo("RegionEntity", "RegionDescription", typeof(System.String), false, false, false, false, (int)RegionFieldIndex.RegionDescription, 50, 0, 0);
		}

		/// <summary>Inits ShippersEntity's FieldInfo objects</summary>
		private void InitShippersEntityInfos()
		{
			// Three fields: the read-only key, a required CompanyName of length 40 and a nullable
			// Phone of length 24.
			this.AddElementFieldInfo("ShippersEntity", "ShipperId", typeof(System.Int32), true, false, true, false, (int)ShippersFieldIndex.ShipperId, 0, 0, 10);
			this.AddElementFieldInfo("ShippersEntity", "CompanyName", typeof(System.String), false, false, false, false, (int)ShippersFieldIndex.CompanyName, 40, 0, 0);
			this.AddElementFieldInfo("ShippersEntity", "Phone", typeof(System.String), false, false, false, true, (int)ShippersFieldIndex.Phone, 24, 0, 0);
		}

		/// <summary>Inits SuppliersEntity's FieldInfo objects</summary>
		private void InitSuppliersEntityInfos()
		{
			// Suppliers repeats the address and contact fields of Customers with the same lengths,
			// plus HomePage.
			this.AddElementFieldInfo("SuppliersEntity", "SupplierId", typeof(System.Int32), true, false, true, false, (int)SuppliersFieldIndex.SupplierId, 0, 0, 10);
			this.AddElementFieldInfo("SuppliersEntity", "CompanyName", typeof(System.String), false, false, false, false, (int)SuppliersFieldIndex.CompanyName, 40, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "ContactName", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.ContactName, 30, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "ContactTitle", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.ContactTitle, 30, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "Address", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.Address, 60, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "City", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.City, 15, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "Region", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.Region, 15, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "PostalCode", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.PostalCode, 10, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "Country", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.Country, 15, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "Phone", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.Phone, 24, 0, 0);
			this.AddElementFieldInfo("SuppliersEntity", "Fax", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.Fax, 24, 0, 0);
			// HomePage is a nullable string with the same large max length as the other long text
			// fields.
			this.AddElementFieldInfo("SuppliersEntity", "HomePage", typeof(System.String), false, false, false, true, (int)SuppliersFieldIndex.HomePage, 1073741823, 0, 0);
		}

		/// <summary>Inits TerritoriesEntity's FieldInfo objects</summary>
		private void InitTerritoriesEntityInfos()
		{
			// A string primary key of length 20, not read-only; EmployeeTerritories uses the same
			// length for its TerritoryId.
			this.AddElementFieldInfo("TerritoriesEntity", "TerritoryId", typeof(System.String), true, false, false, false, (int)TerritoriesFieldIndex.TerritoryId, 20, 0, 0);
			this.AddElementFieldInfo("TerritoriesEntity", "TerritoryDescription", typeof(System.String), false, false, false, false, (int)TerritoriesFieldIndex.TerritoryDescription, 50, 0, 0);
			// RegionId is a non-nullable foreign key, so it keeps the plain Int32 type.
			this.AddElementFieldInfo("TerritoriesEntity", "RegionId", typeof(System.Int32), false, true, false, false, (int)TerritoriesFieldIndex.RegionId, 0, 0, 10);
		}
	}
}
