namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The kinds of database connections supported.
	/// </summary>
	public enum DatabaseConnectionType
	{
		/// <summary>SqlServer driver</summary>
		SqlServer = 0,
		/// <summary>Oracle driver</summary>
		Oracle= 1,
		/// <summary>DB2 driver</summary>
		DB2 = 2,
		/// <summary>Access driver</summary>
		Access = 3,
		/// <summary>Firebird driver</summary>
		FirebirdInterbase = 4,
	}
}
