// Stand-in for SQL Server (System.Data.SqlClient's SqlDataAdapter), which cannot run here: fills DataTables through the stand-in's commands.
using System.Data.Common;

namespace SqlServerOnSqlite
{
	/// <summary>
	/// Data adapter of the SQL Server stand-in.
	/// </summary>
	public sealed class SqlServerOnSqliteDataAdapter : DbDataAdapter
	{
	}
}
