using System;
using System.Data.Common;
using System.IO;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;
using NorthwindExample;
using SqlServerOnSqlite;

namespace Runtime.Tests
{
	/// <summary>
	/// A fresh Northwind database per test, made from the example's script and run through the SQL Server stand-in; the runtime is configured as
	/// the example configures it.
	/// </summary>
	internal sealed class TestDatabase : IDisposable
	{
		private readonly string _path = Path.Combine(Path.GetTempPath(), "runtime-tests-" + Guid.NewGuid().ToString("N") + ".db");

		internal TestDatabase()
		{
			NorthwindDatabase.Configure(_path);
			NorthwindDatabase.Create(AppDomain.CurrentDomain.BaseDirectory);
		}

		/// <summary>Runs the SQL specified directly on the database.</summary>
		internal static object Execute(string sql)
		{
			using(DbConnection connection = DbUtils.CreateConnection())
			{
				connection.Open();
				DbCommand command = connection.CreateCommand();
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
}
