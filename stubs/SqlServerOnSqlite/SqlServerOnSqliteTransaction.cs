// Stand-in for SQL Server (System.Data.SqlClient's SqlTransaction), which cannot run here: a SQLite transaction through Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Transaction of the SQL Server stand-in.
	/// </summary>
	public sealed class SqlServerOnSqliteTransaction : DbTransaction
	{
		#region Class Member Declarations
		private readonly SqlServerOnSqliteConnection _connection;
		private readonly SqliteTransaction _inner;
		#endregion

		#region Class Constructors
		internal SqlServerOnSqliteTransaction(SqlServerOnSqliteConnection connection, SqliteTransaction inner)
		{
			_connection = connection;
			_inner = inner;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Commits the transaction.
		/// </summary>
		public override void Commit()
		{
			_inner.Commit();
		}


		/// <summary>
		/// Rolls the transaction back.
		/// </summary>
		public override void Rollback()
		{
			_inner.Rollback();
		}


		/// <summary>
		/// Disposes the SQLite transaction (which rolls back if not committed).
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
		/// Gets the connection of the transaction.
		/// </summary>
		protected override DbConnection DbConnection
		{
			get { return _connection; }
		}

		/// <summary>
		/// Gets the isolation level: serializable, as all SQLite transactions.
		/// </summary>
		public override IsolationLevel IsolationLevel
		{
			get { return IsolationLevel.Serializable; }
		}

		/// <summary>
		/// Gets the SQLite transaction.
		/// </summary>
		internal SqliteTransaction Inner
		{
			get { return _inner; }
		}
		#endregion
	}
}
