namespace Northwind
{
	/// <summary>Enumeration containing the field index for every field of the entity 'Categories'.</summary>
	public enum CategoriesFieldIndex
	{
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 4,
		/// <summary>Field index for field Picture.</summary>
		Picture = 3,
		/// <summary>Field index for field CategoryName.</summary>
		CategoryName = 1,
		/// <summary>Field index for field CategoryId.</summary>
		CategoryId = 0,
		/// <summary>Field index for field Description.</summary>
		Description = 2,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'CustomerCustomerDemo'.</summary>
	public enum CustomerCustomerDemoFieldIndex
	{
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 2,
		/// <summary>Field index for field CustomerId.</summary>
		CustomerId = 0,
		/// <summary>Field index for field CustomerTypeId.</summary>
		CustomerTypeId = 1,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'CustomerDemographics'.</summary>
	public enum CustomerDemographicsFieldIndex
	{
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 2,
		/// <summary>Field index for field CustomerDesc.</summary>
		CustomerDesc = 1,
		/// <summary>Field index for field CustomerTypeId.</summary>
		CustomerTypeId = 0,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Customers'.</summary>
	public enum CustomersFieldIndex
	{
		/// <summary>Field index for field Country.</summary>
		Country = 8,
		/// <summary>Field index for field Fax.</summary>
		Fax = 10,
		/// <summary>Field index for field City.</summary>
		City = 5,
		/// <summary>Field index for field Phone.</summary>
		Phone = 9,
		/// <summary>Field index for field Bool.</summary>
		Bool = 11,
		/// <summary>Field index for field ContactName.</summary>
		ContactName = 2,
		/// <summary>Field index for field ContactTitle.</summary>
		ContactTitle = 3,
		/// <summary>Field index for field Address.</summary>
		Address = 4,
		/// <summary>Field index for field CompanyName.</summary>
		CompanyName = 1,
		/// <summary>Field index for field CustomerId.</summary>
		CustomerId = 0,
		/// <summary>Field index for field Region.</summary>
		Region = 6,
		/// <summary>Field index for field PostalCode.</summary>
		PostalCode = 7,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 12,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'EmployeeTerritories'.</summary>
	public enum EmployeeTerritoriesFieldIndex
	{
		/// <summary>Field index for field TerritoryId.</summary>
		TerritoryId = 1,
		/// <summary>Field index for field EmployeeId.</summary>
		EmployeeId = 0,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 2,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Employees'.</summary>
	public enum EmployeesFieldIndex
	{
		/// <summary>Field index for field Country.</summary>
		Country = 11,
		/// <summary>Field index for field TitleOfCourtesy.</summary>
		TitleOfCourtesy = 4,
		/// <summary>Field index for field City.</summary>
		City = 8,
		/// <summary>Field index for field Region.</summary>
		Region = 9,
		/// <summary>Field index for field Title.</summary>
		Title = 3,
		/// <summary>Field index for field FirstName.</summary>
		FirstName = 2,
		/// <summary>Field index for field HireDate.</summary>
		HireDate = 6,
		/// <summary>Field index for field ReportsTo.</summary>
		ReportsTo = 16,
		/// <summary>Field index for field Photo.</summary>
		Photo = 14,
		/// <summary>Field index for field Notes.</summary>
		Notes = 15,
		/// <summary>Field index for field PhotoPath.</summary>
		PhotoPath = 17,
		/// <summary>Field index for field EmployeeId.</summary>
		EmployeeId = 0,
		/// <summary>Field index for field BirthDate.</summary>
		BirthDate = 5,
		/// <summary>Field index for field Address.</summary>
		Address = 7,
		/// <summary>Field index for field HomePhone.</summary>
		HomePhone = 12,
		/// <summary>Field index for field Extension.</summary>
		Extension = 13,
		/// <summary>Field index for field PostalCode.</summary>
		PostalCode = 10,
		/// <summary>Field index for field LastName.</summary>
		LastName = 1,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 18,
	}

	/// <summary>Enumeration which contains all names of generated entities, generated as part of the generated Framework. Can be used to specify an entity by name.</summary>
	public enum EntityType
	{
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		OrderDetailsEntity = 6,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		CustomerCustomerDemoEntity = 1,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		RegionEntity = 9,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		TerritoriesEntity = 12,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		ProductsEntity = 8,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		CategoriesEntity = 0,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		EmployeesEntity = 4,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		CustomerDemographicsEntity = 2,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		EmployeeTerritoriesEntity = 5,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		SuppliersEntity = 11,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		CustomersEntity = 3,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		ShippersEntity = 10,
		/// <summary>Member of the EntityType enum, which represents the entity with the same name in the model.</summary>
		OrdersEntity = 7,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'OrderDetails'.</summary>
	public enum OrderDetailsFieldIndex
	{
		/// <summary>Field index for field ProductId.</summary>
		ProductId = 1,
		/// <summary>Field index for field UnitPrice.</summary>
		UnitPrice = 2,
		/// <summary>Field index for field Quantity.</summary>
		Quantity = 3,
		/// <summary>Field index for field OrderId.</summary>
		OrderId = 0,
		/// <summary>Field index for field Discount.</summary>
		Discount = 4,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 5,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Orders'.</summary>
	public enum OrdersFieldIndex
	{
		/// <summary>Field index for field Freight.</summary>
		Freight = 7,
		/// <summary>Field index for field ShipCountry.</summary>
		ShipCountry = 13,
		/// <summary>Field index for field ShipCity.</summary>
		ShipCity = 10,
		/// <summary>Field index for field ShipAddress.</summary>
		ShipAddress = 9,
		/// <summary>Field index for field ShipName.</summary>
		ShipName = 8,
		/// <summary>Field index for field ShipPostalCode.</summary>
		ShipPostalCode = 12,
		/// <summary>Field index for field ShipRegion.</summary>
		ShipRegion = 11,
		/// <summary>Field index for field OrderId.</summary>
		OrderId = 0,
		/// <summary>Field index for field ShipVia.</summary>
		ShipVia = 6,
		/// <summary>Field index for field CustomerId.</summary>
		CustomerId = 1,
		/// <summary>Field index for field ShippedDate.</summary>
		ShippedDate = 5,
		/// <summary>Field index for field OrderDate.</summary>
		OrderDate = 3,
		/// <summary>Field index for field RequiredDate.</summary>
		RequiredDate = 4,
		/// <summary>Field index for field EmployeeId.</summary>
		EmployeeId = 2,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 14,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Products'.</summary>
	public enum ProductsFieldIndex
	{
		/// <summary>Field index for field UnitsInStock.</summary>
		UnitsInStock = 6,
		/// <summary>Field index for field UnitPrice.</summary>
		UnitPrice = 5,
		/// <summary>Field index for field SupplierId.</summary>
		SupplierId = 2,
		/// <summary>Field index for field Discontinued.</summary>
		Discontinued = 9,
		/// <summary>Field index for field ProductName.</summary>
		ProductName = 1,
		/// <summary>Field index for field ReorderLevel.</summary>
		ReorderLevel = 8,
		/// <summary>Field index for field ProductId.</summary>
		ProductId = 0,
		/// <summary>Field index for field UnitsOnOrder.</summary>
		UnitsOnOrder = 7,
		/// <summary>Field index for field CategoryId.</summary>
		CategoryId = 3,
		/// <summary>Field index for field QuantityPerUnit.</summary>
		QuantityPerUnit = 4,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 10,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Region'.</summary>
	public enum RegionFieldIndex
	{
		/// <summary>Field index for field RegionDescription.</summary>
		RegionDescription = 1,
		/// <summary>Field index for field RegionId.</summary>
		RegionId = 0,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 2,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Shippers'.</summary>
	public enum ShippersFieldIndex
	{
		/// <summary>Field index for field ShipperId.</summary>
		ShipperId = 0,
		/// <summary>Field index for field Phone.</summary>
		Phone = 2,
		/// <summary>Field index for field CompanyName.</summary>
		CompanyName = 1,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 3,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Suppliers'.</summary>
	public enum SuppliersFieldIndex
	{
		/// <summary>Field index for field Country.</summary>
		Country = 8,
		/// <summary>Field index for field Fax.</summary>
		Fax = 10,
		/// <summary>Field index for field City.</summary>
		City = 5,
		/// <summary>Field index for field ContactName.</summary>
		ContactName = 2,
		/// <summary>Field index for field ContactTitle.</summary>
		ContactTitle = 3,
		/// <summary>Field index for field Address.</summary>
		Address = 4,
		/// <summary>Field index for field CompanyName.</summary>
		CompanyName = 1,
		/// <summary>Field index for field SupplierId.</summary>
		SupplierId = 0,
		/// <summary>Field index for field Region.</summary>
		Region = 6,
		/// <summary>Field index for field PostalCode.</summary>
		PostalCode = 7,
		/// <summary>Field index for field Phone.</summary>
		Phone = 9,
		/// <summary>Field index for field HomePage.</summary>
		HomePage = 11,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 12,
	}

	/// <summary>Enumeration containing the field index for every field of the entity 'Territories'.</summary>
	public enum TerritoriesFieldIndex
	{
		/// <summary>Field index for field TerritoryId.</summary>
		TerritoryId = 0,
		/// <summary>Field index for field TerritoryDescription.</summary>
		TerritoryDescription = 1,
		/// <summary>Field index for field RegionId.</summary>
		RegionId = 2,
		/// <summary>No matching fieldindex found in the enumeration.</summary>
		AmountOfFields = 3,
	}


}
