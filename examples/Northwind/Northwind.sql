-- The Northwind tables the generated layer (005) maps, in a form SQLite runs. The column types keep their SQL Server names (SQLite
-- takes them as type names and the provider reads the values back by them). Identity columns are INTEGER PRIMARY KEY AUTOINCREMENT.
-- Customers has the extra column Bool the layer declares. The rows below are a small data set written for the example and the tests.

CREATE TABLE [Categories] (
	[CategoryID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[CategoryName] nvarchar(15) NOT NULL,
	[Description] ntext,
	[Picture] image
);

CREATE TABLE [Suppliers] (
	[SupplierID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[CompanyName] nvarchar(40) NOT NULL,
	[ContactName] nvarchar(30),
	[ContactTitle] nvarchar(30),
	[Address] nvarchar(60),
	[City] nvarchar(15),
	[Region] nvarchar(15),
	[PostalCode] nvarchar(10),
	[Country] nvarchar(15),
	[Phone] nvarchar(24),
	[Fax] nvarchar(24),
	[HomePage] ntext
);

CREATE TABLE [Products] (
	[ProductID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[ProductName] nvarchar(40) NOT NULL,
	[SupplierID] int REFERENCES [Suppliers]([SupplierID]),
	[CategoryID] int REFERENCES [Categories]([CategoryID]),
	[QuantityPerUnit] nvarchar(20),
	[UnitPrice] money DEFAULT 0,
	[UnitsInStock] smallint DEFAULT 0,
	[UnitsOnOrder] smallint DEFAULT 0,
	[ReorderLevel] smallint DEFAULT 0,
	[Discontinued] bit NOT NULL DEFAULT 0
);

CREATE TABLE [Region] (
	[RegionID] int NOT NULL,
	[RegionDescription] nchar(50) NOT NULL,
	PRIMARY KEY ([RegionID])
);

CREATE TABLE [Territories] (
	[TerritoryID] nvarchar(20) NOT NULL,
	[TerritoryDescription] nchar(50) NOT NULL,
	[RegionID] int NOT NULL REFERENCES [Region]([RegionID]),
	PRIMARY KEY ([TerritoryID])
);

CREATE TABLE [Employees] (
	[EmployeeID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[LastName] nvarchar(20) NOT NULL,
	[FirstName] nvarchar(10) NOT NULL,
	[Title] nvarchar(30),
	[TitleOfCourtesy] nvarchar(25),
	[BirthDate] datetime,
	[HireDate] datetime,
	[Address] nvarchar(60),
	[City] nvarchar(15),
	[Region] nvarchar(15),
	[PostalCode] nvarchar(10),
	[Country] nvarchar(15),
	[HomePhone] nvarchar(24),
	[Extension] nvarchar(4),
	[Photo] image,
	[Notes] ntext,
	[ReportsTo] int REFERENCES [Employees]([EmployeeID]),
	[PhotoPath] nvarchar(255)
);

CREATE TABLE [EmployeeTerritories] (
	[EmployeeID] int NOT NULL REFERENCES [Employees]([EmployeeID]),
	[TerritoryID] nvarchar(20) NOT NULL REFERENCES [Territories]([TerritoryID]),
	PRIMARY KEY ([EmployeeID], [TerritoryID])
);

CREATE TABLE [CustomerDemographics] (
	[CustomerTypeID] nchar(10) NOT NULL,
	[CustomerDesc] ntext,
	PRIMARY KEY ([CustomerTypeID])
);

CREATE TABLE [Customers] (
	[CustomerID] nchar(5) NOT NULL,
	[CompanyName] nvarchar(40) NOT NULL,
	[ContactName] nvarchar(30),
	[ContactTitle] nvarchar(30),
	[Address] nvarchar(60),
	[City] nvarchar(15),
	[Region] nvarchar(15),
	[PostalCode] nvarchar(10),
	[Country] nvarchar(15),
	[Phone] nvarchar(24),
	[Fax] nvarchar(24),
	[Bool] bit,
	PRIMARY KEY ([CustomerID])
);

CREATE TABLE [CustomerCustomerDemo] (
	[CustomerID] nchar(5) NOT NULL REFERENCES [Customers]([CustomerID]),
	[CustomerTypeID] nchar(10) NOT NULL REFERENCES [CustomerDemographics]([CustomerTypeID]),
	PRIMARY KEY ([CustomerID], [CustomerTypeID])
);

CREATE TABLE [Shippers] (
	[ShipperID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[CompanyName] nvarchar(40) NOT NULL,
	[Phone] nvarchar(24)
);

CREATE TABLE [Orders] (
	[OrderID] INTEGER PRIMARY KEY AUTOINCREMENT,
	[CustomerID] nchar(5) REFERENCES [Customers]([CustomerID]),
	[EmployeeID] int REFERENCES [Employees]([EmployeeID]),
	[OrderDate] datetime,
	[RequiredDate] datetime,
	[ShippedDate] datetime,
	[ShipVia] int REFERENCES [Shippers]([ShipperID]),
	[Freight] money DEFAULT 0,
	[ShipName] nvarchar(40),
	[ShipAddress] nvarchar(60),
	[ShipCity] nvarchar(15),
	[ShipRegion] nvarchar(15),
	[ShipPostalCode] nvarchar(10),
	[ShipCountry] nvarchar(15)
);

CREATE TABLE [Order Details] (
	[OrderID] int NOT NULL REFERENCES [Orders]([OrderID]),
	[ProductID] int NOT NULL REFERENCES [Products]([ProductID]),
	[UnitPrice] money NOT NULL DEFAULT 0,
	[Quantity] smallint NOT NULL DEFAULT 1,
	[Discount] real NOT NULL DEFAULT 0,
	PRIMARY KEY ([OrderID], [ProductID])
);

INSERT INTO [Categories] ([CategoryID], [CategoryName], [Description]) VALUES
	(1, 'Beverages', 'Coffee, tea, juices'),
	(2, 'Condiments', 'Sauces, spreads and spices'),
	(3, 'Dairy', 'Cheeses and butter');

INSERT INTO [Suppliers] ([SupplierID], [CompanyName], [ContactName], [City], [Country], [Phone]) VALUES
	(1, 'Harbour Trading', 'Ada Lindqvist', 'Gothenburg', 'Sweden', '031-555 01 10'),
	(2, 'Alpine Foods', 'Max Huber', 'Innsbruck', 'Austria', '0512-55 02 20'),
	(3, 'Coastal Provisions', 'Rosa Ferreira', 'Porto', 'Portugal', '22-555 0330');

INSERT INTO [Products] ([ProductID], [ProductName], [SupplierID], [CategoryID], [QuantityPerUnit], [UnitPrice], [UnitsInStock], [UnitsOnOrder], [ReorderLevel], [Discontinued]) VALUES
	(1, 'Black Tea', 1, 1, '20 bags', 9.5, 40, 0, 10, 0),
	(2, 'Apple Juice', 2, 1, '6 bottles', 12, 25, 10, 5, 0),
	(3, 'Mustard', 2, 2, '12 jars', 7.25, 60, 0, 20, 0),
	(4, 'Pepper Sauce', 3, 2, '24 bottles', 15.75, 0, 30, 10, 1),
	(5, 'Mountain Cheese', 2, 3, '1 kg', 32, 12, 0, 5, 0),
	(6, 'Salted Butter', 3, 3, '10 x 250 g', 18.4, 30, 0, 10, 0);

INSERT INTO [Region] ([RegionID], [RegionDescription]) VALUES
	(1, 'North'),
	(2, 'South');

INSERT INTO [Territories] ([TerritoryID], [TerritoryDescription], [RegionID]) VALUES
	('10010', 'Harbourside', 1),
	('10020', 'Lakeshore', 1),
	('20010', 'Vineyards', 2),
	('20020', 'Old Town', 2);

INSERT INTO [Employees] ([EmployeeID], [LastName], [FirstName], [Title], [TitleOfCourtesy], [BirthDate], [HireDate], [City], [Country], [ReportsTo]) VALUES
	(1, 'Marsh', 'Helen', 'Sales Manager', 'Ms.', '1970-03-14 00:00:00', '2015-01-05 00:00:00', 'London', 'UK', NULL),
	(2, 'Okafor', 'Daniel', 'Sales Representative', 'Mr.', '1985-07-02 00:00:00', '2018-04-16 00:00:00', 'London', 'UK', 1),
	(3, 'Brandt', 'Lena', 'Sales Representative', 'Ms.', '1990-11-23 00:00:00', '2020-09-01 00:00:00', 'Hamburg', 'Germany', 1);

INSERT INTO [EmployeeTerritories] ([EmployeeID], [TerritoryID]) VALUES
	(2, '10010'),
	(2, '10020'),
	(3, '20010'),
	(3, '20020');

INSERT INTO [CustomerDemographics] ([CustomerTypeID], [CustomerDesc]) VALUES
	('RETAIL', 'Shops selling to consumers'),
	('WHOLESALE', 'Resellers buying in bulk');

INSERT INTO [Customers] ([CustomerID], [CompanyName], [ContactName], [ContactTitle], [City], [Country], [Phone], [Bool]) VALUES
	('BERGS', 'Bergstrom Deli', 'Ingrid Bergstrom', 'Owner', 'Stockholm', 'Sweden', '08-555 12 34', 1),
	('CAFEM', 'Cafe Mondial', 'Pierre Laval', 'Buyer', 'Lyon', 'France', '04 55 55 12 12', 0),
	('HANSE', 'Hanse Grocers', 'Jens Kruger', 'Purchasing Manager', 'Hamburg', 'Germany', '040-555 66 77', 1),
	('RHEIN', 'Rhein Markt', 'Petra Vogel', 'Owner', 'Cologne', 'Germany', '0221-555 88 99', NULL);

INSERT INTO [CustomerCustomerDemo] ([CustomerID], [CustomerTypeID]) VALUES
	('BERGS', 'RETAIL'),
	('CAFEM', 'RETAIL'),
	('HANSE', 'WHOLESALE');

INSERT INTO [Shippers] ([ShipperID], [CompanyName], [Phone]) VALUES
	(1, 'Swift Freight', '555-0101'),
	(2, 'Blue Line Cargo', '555-0202'),
	(3, 'Rail Express', '555-0303');

INSERT INTO [Orders] ([OrderID], [CustomerID], [EmployeeID], [OrderDate], [RequiredDate], [ShippedDate], [ShipVia], [Freight], [ShipName], [ShipCity], [ShipCountry]) VALUES
	(1, 'BERGS', 2, '2024-01-08 00:00:00', '2024-01-22 00:00:00', '2024-01-10 00:00:00', 1, 12.5, 'Bergstrom Deli', 'Stockholm', 'Sweden'),
	(2, 'HANSE', 3, '2024-01-15 00:00:00', '2024-01-29 00:00:00', '2024-01-18 00:00:00', 2, 40, 'Hanse Grocers', 'Hamburg', 'Germany'),
	(3, 'CAFEM', 2, '2024-02-02 00:00:00', '2024-02-16 00:00:00', '2024-02-05 00:00:00', 1, 8.75, 'Cafe Mondial', 'Lyon', 'France'),
	(4, 'HANSE', 3, '2024-02-20 00:00:00', '2024-03-05 00:00:00', '2024-02-22 00:00:00', 3, 55.2, 'Hanse Grocers', 'Hamburg', 'Germany'),
	(5, 'RHEIN', 3, '2024-03-04 00:00:00', '2024-03-18 00:00:00', NULL, 2, 21, 'Rhein Markt', 'Cologne', 'Germany'),
	(6, 'BERGS', 1, '2024-03-11 00:00:00', '2024-03-25 00:00:00', '2024-03-13 00:00:00', 1, 16.3, 'Bergstrom Deli', 'Stockholm', 'Sweden'),
	(7, 'HANSE', 2, '2024-03-27 00:00:00', '2024-04-10 00:00:00', NULL, 3, 33.1, 'Hanse Grocers', 'Hamburg', 'Germany');

INSERT INTO [Order Details] ([OrderID], [ProductID], [UnitPrice], [Quantity], [Discount]) VALUES
	(1, 1, 9.5, 10, 0),
	(1, 5, 32, 2, 0),
	(2, 2, 12, 24, 0.1),
	(2, 3, 7.25, 12, 0),
	(2, 6, 18.4, 5, 0),
	(3, 1, 9.5, 6, 0),
	(4, 5, 32, 8, 0.05),
	(4, 6, 18.4, 10, 0),
	(5, 3, 7.25, 20, 0),
	(5, 4, 15.75, 12, 0.15),
	(6, 2, 12, 6, 0),
	(7, 1, 9.5, 30, 0.1),
	(7, 5, 32, 4, 0);
