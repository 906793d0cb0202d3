using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using SqlServerOnSqlite;

namespace Runtime.Tests
{
	/// <summary>
	/// A fresh SQLite database per test with the Customers and Orders tables of NorthwindTestLayer, run through the SQL Server stand-in; the
	/// runtime is configured as a program configures it.
	/// </summary>
	internal sealed class TestDatabase : IDisposable
	{
		private readonly string _path = Path.Combine(Path.GetTempPath(), "runtime-tests-" + Guid.NewGuid().ToString("N") + ".db");

		internal static string ConnectionString { get; private set; }

		internal TestDatabase()
		{
			ConnectionString = "Data Source=" + _path;
			RuntimeConfiguration.ConfigureDQE<SQLServerDQEConfiguration>(c => c.AddDbProviderFactory(typeof(SqlServerOnSqliteFactory))
																				.AddCatalogNameOverwrite("Northwind", string.Empty).AddSchemaNameOverwrite("dbo", string.Empty));
			Execute("CREATE TABLE Customers (CustomerID nchar(5) NOT NULL PRIMARY KEY, CompanyName nvarchar(40) NOT NULL, Country nvarchar(15) NULL);" +
					"CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID nchar(5) NULL REFERENCES Customers(CustomerID), " +
					"EmployeeID int NULL, OrderDate datetime NULL, Freight money NULL, ShipCity nvarchar(15) NULL);" +
					"INSERT INTO Customers VALUES ('ALFKI', 'Alfreds', 'Germany'), ('BLAUS', 'Blauer See', 'Germany'), ('CACTU', 'Cactus', 'Argentina');" +
					"INSERT INTO Orders (CustomerID, EmployeeID, OrderDate, Freight, ShipCity) VALUES " +
					"('ALFKI', 1, '2026-01-01 00:00:00', 10.5, 'Berlin'), ('ALFKI', 2, '2026-01-02 00:00:00', 20, 'Berlin'), " +
					"('BLAUS', 1, '2026-01-03 00:00:00', 30, 'Mannheim'), ('CACTU', 3, '2026-01-04 00:00:00', 40, 'Buenos Aires'), " +
					"('CACTU', 3, '2026-01-05 00:00:00', 50.25, 'Buenos Aires')");
		}

		/// <summary>Runs the SQL specified directly on the database.</summary>
		internal static object Execute(string sql)
		{
			using(var connection = new SqlServerOnSqliteConnection(ConnectionString))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = sql;
				return command.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			// back to the names the engine tests expect.
			RuntimeConfiguration.ConfigureDQE<SQLServerDQEConfiguration>(c => c.AddDbProviderFactory(typeof(SqlServerOnSqliteFactory)));
			File.Delete(_path);
		}
	}


	internal sealed class TestEntityFactory<TEntity> : EntityFactoryCore
		where TEntity : EntityBase, new()
	{
		private readonly string _entityName;

		public TestEntityFactory(string entityName)
		{
			_entityName = entityName;
		}

		public override IEntity Create() { return new TEntity(); }
		public override IEntity CreateEntityFromEntityTypeValue(int entityTypeValue) { return Create(); }
		public override IEntityFields CreateFields() { return new EntityFields(NorthwindTestLayer.CreateAll(_entityName), null); }
		public override IRelationCollection CreateHierarchyRelations(string objectAlias) { return new RelationCollection(); }
		public override IEntityFactory GetEntityFactory(object[] fieldValues, Dictionary<string, int> entityFieldStartIndexesPerEntity) { return this; }
		public override IEntityCollection CreateEntityCollection() { return new TestCollection<TEntity>(this); }
		public override string ForEntityName { get { return _entityName; } }
	}


	internal sealed class TestDao : DaoBase
	{
		public TestDao(IEntityFactory factory) : base(null, new DynamicQueryEngine(), InheritanceHierarchyType.None, factory.ForEntityName, factory)
		{
		}

		public DataTable GetMultiAsDataTable(long maxNumberOfItemsToReturn, ISortExpression sortClauses, IPredicate selectFilter, IRelationCollection relations, int pageNumber, int pageSize)
		{
			return PerformGetMultiAsDataTableAction(maxNumberOfItemsToReturn, sortClauses, selectFilter, relations, pageNumber, pageSize);
		}

		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			return transactionToUse != null ? transactionToUse.ConnectionToUse : new SqlServerOnSqliteConnection(TestDatabase.ConnectionString);
		}

		protected override DbDataAdapter CreateDataAdapter()
		{
			return new SqlServerOnSqliteDataAdapter();
		}
	}


	internal sealed class TestTransaction : TransactionBase
	{
		public TestTransaction(IsolationLevel isolationLevelToUse, string name) : base(isolationLevelToUse, name)
		{
		}

		protected override DbConnection CreateConnection() { return CreateConnection(TestDatabase.ConnectionString); }
		protected override DbConnection CreateConnection(string connectionString) { return new SqlServerOnSqliteConnection(connectionString); }
	}


	internal sealed class TestCollection<TEntity> : EntityCollectionBase<TEntity>
		where TEntity : EntityBase, IEntity
	{
		public TestCollection(IEntityFactory entityFactoryToUse) : base(entityFactoryToUse)
		{
		}

		protected override IDao CreateDAOInstance() { return new TestDao(this.EntityFactoryToUse); }
		protected override ITransaction CreateTransaction(IsolationLevel levelOfIsolation, string name) { return new TestTransaction(levelOfIsolation, name); }
	}


	/// <summary>Orders, as a generated SelfServicing entity is made: fields through GetValue / SetValue, static meta data, factory and DAO.</summary>
	internal sealed class OrderEntity : EntityBase
	{
		internal const int TypeValue = 1;
		private static readonly EntityStaticMetaDataBase _metaData = CreateMetaData(typeof(OrderEntity), "OrdersEntity", TypeValue);

		public int OrderId { get { return (int)GetValue(0, true); } }
		public string CustomerId { get { return (string)GetValue(1, true); } set { SetValue(1, value); } }
		public int? EmployeeId { get { return (int?)GetValue(2, false); } set { SetValue(2, value); } }
		public decimal? Freight { get { return (decimal?)GetValue(4, false); } set { SetValue(4, value); } }
		public string ShipCity { get { return (string)GetValue(5, true); } set { SetValue(5, value); } }
		public CustomerEntity Customer { get; set; }

		public bool FetchUsingPK(int orderId, IPrefetchPath prefetchPath = null) { return FetchUsingPKValues(prefetchPath, orderId); }

		private static EntityStaticMetaDataBase CreateMetaData(Type entityType, string entityName, int typeValue)
		{
			var toReturn = new EntityStaticMetaDataBase();
			toReturn.SetEntityCoreInfo(entityName, InheritanceHierarchyType.None, false, typeValue, entityType, typeof(EntityFactoryCore), false);
			return toReturn;
		}

		protected override EntityStaticMetaDataBase GetEntityStaticMetaData() { return _metaData; }
		protected override IEntityFactory CreateEntityFactory() { return new TestEntityFactory<OrderEntity>("OrdersEntity"); }
		protected override IDao CreateDAOInstance() { return new TestDao(CreateEntityFactory()); }

		protected override void SetRelatedEntityProperty(string navigator, IEntityCore entity)
		{
			if(navigator == "Customer")
			{
				this.Customer = (CustomerEntity)entity;
			}
		}
	}


	internal sealed class CustomerEntity : EntityBase
	{
		internal const int TypeValue = 0;
		private static readonly EntityStaticMetaDataBase _metaData = CreateMetaData();

		private static EntityStaticMetaDataBase CreateMetaData()
		{
			var toReturn = new EntityStaticMetaDataBase();
			toReturn.SetEntityCoreInfo("CustomersEntity", InheritanceHierarchyType.None, false, TypeValue, typeof(CustomerEntity), typeof(EntityFactoryCore), false);
			return toReturn;
		}

		public string CustomerId { get { return (string)GetValue(0, true); } set { SetValue(0, value); } }
		public string CompanyName { get { return (string)GetValue(1, true); } set { SetValue(1, value); } }
		public List<OrderEntity> Orders { get; } = new List<OrderEntity>();

		protected override EntityStaticMetaDataBase GetEntityStaticMetaData() { return _metaData; }
		protected override IEntityFactory CreateEntityFactory() { return new TestEntityFactory<CustomerEntity>("CustomersEntity"); }
		protected override IDao CreateDAOInstance() { return new TestDao(CreateEntityFactory()); }

		protected override void SetRelatedEntityProperty(string navigator, IEntityCore entity)
		{
			if(navigator == "Orders")
			{
				this.Orders.Add((OrderEntity)entity);
			}
		}
	}
}
