namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// The SQL Server version (compatibility level) the SQL Server dynamic query engine produces its SQL for.
	/// </summary>
	public enum SqlServerCompatibilityLevel
	{
		/// <summary>SQL Server 2000: no ROW_NUMBER(), no COUNT_BIG; paging is done on the client.</summary>
		SqlServer2000 = 0,
		/// <summary>SQL Server 2005 and up (default): paging with ROW_NUMBER().</summary>
		SqlServer2005 = 1,
		/// <summary>SQL Server 2012 and up: paging with OFFSET / FETCH.</summary>
		SqlServer2012 = 2,
		/// <summary>SQL Server CE 3.5.</summary>
		SqlServerCE35 = 3,
		/// <summary>SQL Server CE 4.0: paging with OFFSET / FETCH.</summary>
		SqlServerCE40 = 4
	}
}
