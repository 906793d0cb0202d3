// Stand-in for SQL Server (System.Data.SqlClient's SqlClientFactory), which cannot run here: the provider factory of an ADO.NET provider
// which hands each command to SQLite through Mono's Mono.Data.Sqlite, rewriting the T-SQL forms SQLite lacks (see TSqlRewriter).
// Register it with RuntimeConfiguration.ConfigureDQE<SQLServerDQEConfiguration>(c => c.AddDbProviderFactory(typeof(SqlServerOnSqliteFactory))).
using System.Data.Common;
using System.Runtime.CompilerServices;

// The SQL Server engine resolves the parameter type enum "System.Data.SqlDbType" in the assembly of the factory: it lives in System.Data.
[assembly: TypeForwardedTo(typeof(System.Data.SqlDbType))]

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Provider factory of the SQL Server stand-in: creates its connections, commands, parameters and data adapters.
	/// </summary>
	public sealed class SqlServerOnSqliteFactory : DbProviderFactory
	{
		/// <summary>
		/// The instance of the factory.
		/// </summary>
		public static readonly SqlServerOnSqliteFactory Instance = new SqlServerOnSqliteFactory();

		/// <summary>
		/// Creates a new connection.
		/// </summary>
		/// <returns>the connection</returns>
		public override DbConnection CreateConnection()
		{
			return new SqlServerOnSqliteConnection();
		}


		/// <summary>
		/// Creates a new command.
		/// </summary>
		/// <returns>the command</returns>
		public override DbCommand CreateCommand()
		{
			return new SqlServerOnSqliteCommand();
		}


		/// <summary>
		/// Creates a new parameter.
		/// </summary>
		/// <returns>the parameter</returns>
		public override DbParameter CreateParameter()
		{
			return new SqlServerOnSqliteParameter();
		}


		/// <summary>
		/// Creates a new data adapter.
		/// </summary>
		/// <returns>the data adapter</returns>
		public override DbDataAdapter CreateDataAdapter()
		{
			return new SqlServerOnSqliteDataAdapter();
		}
	}
}
