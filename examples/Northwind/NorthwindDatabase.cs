using System;
using System.Data.Common;
using System.IO;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Northwind.HelperClasses;
using SqlServerOnSqlite;

namespace NorthwindExample
{
	/// <summary>
	/// Sets the runtime up for the Northwind layer on a SQLite database file, through the SQL Server stand-in, and creates that file from the
	/// script shipped with the example.
	/// </summary>
	public static class NorthwindDatabase
	{
		/// <summary>
		/// The name of the script which creates the Northwind tables with their data set.
		/// </summary>
		public const string ScriptFileName = "Northwind.sql";

		/// <summary>
		/// Configures the runtime: the SQL Server engine uses the stand-in's provider factory and leaves out the catalog and schema names, which
		/// a SQLite database file doesn't have; the layer's connection string ("Main.ConnectionString") points at the database file specified.
		/// </summary>
		/// <param name="databaseFile">The database file.</param>
		public static void Configure(string databaseFile)
		{
			RuntimeConfiguration.ConfigureDQE<SQLServerDQEConfiguration>(c => c.AddDbProviderFactory(typeof(SqlServerOnSqliteFactory))
																				.AddCatalogNameOverwrite("Northwind", string.Empty)
																				.AddSchemaNameOverwrite("dbo", string.Empty));
			RuntimeConfiguration.AddConnectionString("Main.ConnectionString", "Data Source=" + databaseFile);
			DbUtils.ActualConnectionString = string.Empty;
		}


		/// <summary>
		/// Creates the database file the runtime is configured with, afresh, by running the script in the folder specified on it.
		/// </summary>
		/// <param name="scriptFolder">The folder of the script.</param>
		public static void Create(string scriptFolder)
		{
			string script = File.ReadAllText(Path.Combine(scriptFolder, ScriptFileName));
			using(DbConnection connection = DbUtils.CreateConnection())
			{
				string databaseFile = (string)new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString }["Data Source"];
				if(File.Exists(databaseFile))
				{
					File.Delete(databaseFile);
				}
				connection.Open();
				using(DbCommand command = connection.CreateCommand())
				{
					command.CommandText = script;
					command.ExecuteNonQuery();
				}
			}
		}
	}
}
