// Stand-in for SQL Server (System.Data.SqlClient's SqlConnection), which cannot run here: a connection to a SQLite database file through
// Mono's Mono.Data.Sqlite. The connection string is a SQLite one, e.g. "Data Source=northwind.db".
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Connection of the SQL Server stand-in. Like SQL Server, it enforces foreign key constraints.
	/// </summary>
	public sealed class SqlServerOnSqliteConnection : DbConnection
	{
		#region Class Member Declarations
		private readonly SqliteConnection _inner = new SqliteConnection();
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public SqlServerOnSqliteConnection()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="connectionString">The SQLite connection string.</param>
		public SqlServerOnSqliteConnection(string connectionString)
		{
			this.ConnectionString = connectionString;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Opens the connection and switches the foreign key checks on.
		/// </summary>
		public override void Open()
		{
			_inner.Open();
			using(SqliteCommand pragma = _inner.CreateCommand())
			{
				pragma.CommandText = "PRAGMA foreign_keys = ON; PRAGMA busy_timeout = 5000;";
				pragma.ExecuteNonQuery();
			}
		}


		/// <summary>
		/// Closes the connection.
		/// </summary>
		public override void Close()
		{
			_inner.Close();
		}


		/// <summary>
		/// Changes the database: SQLite has one database per connection.
		/// </summary>
		/// <param name="databaseName">The name of the database.</param>
		public override void ChangeDatabase(string databaseName)
		{
			_inner.ChangeDatabase(databaseName);
		}


		/// <summary>
		/// Starts a transaction. SQLite transactions are serializable; the other levels run as such.
		/// </summary>
		/// <param name="isolationLevel">The isolation level.</param>
		/// <returns>the transaction</returns>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SqlServerOnSqliteTransaction(this, _inner.BeginTransaction());
		}


		/// <summary>
		/// Creates a command on this connection.
		/// </summary>
		/// <returns>the command</returns>
		protected override DbCommand CreateDbCommand()
		{
			return new SqlServerOnSqliteCommand { Connection = this };
		}


		/// <summary>
		/// Disposes the SQLite connection.
		/// </summary>
		/// <param name="disposing">true when called from Dispose().</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				_inner.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the SQLite connection string.
		/// </summary>
		public override string ConnectionString
		{
			get { return _inner.ConnectionString; }
			set { _inner.ConnectionString = value; }
		}

		/// <summary>
		/// Gets the name of the database.
		/// </summary>
		public override string Database
		{
			get { return _inner.Database; }
		}

		/// <summary>
		/// Gets the data source (the database file).
		/// </summary>
		public override string DataSource
		{
			get { return _inner.DataSource; }
		}

		/// <summary>
		/// Gets the SQLite version.
		/// </summary>
		public override string ServerVersion
		{
			get { return _inner.ServerVersion; }
		}

		/// <summary>
		/// Gets the state of the connection.
		/// </summary>
		public override ConnectionState State
		{
			get { return _inner.State; }
		}

		/// <summary>
		/// Gets the SQLite connection.
		/// </summary>
		internal SqliteConnection Inner
		{
			get { return _inner; }
		}
		#endregion
	}
}
