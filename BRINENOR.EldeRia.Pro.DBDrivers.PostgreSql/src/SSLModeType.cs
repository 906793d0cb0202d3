namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// SSL mode types for the connection.
	/// </summary>
	public enum SSLModeType
	{
		/// <summary>
		/// Values rely on declaration order, starting at zero; inserting a member shifts later
		/// values.
		/// </summary>
		Disable,   
		Prefer,    
		Require
	}
}
