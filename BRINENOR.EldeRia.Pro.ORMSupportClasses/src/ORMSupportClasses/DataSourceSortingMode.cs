namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum to determine the sorting behavior for the DataSource (ObjectDataSource, EntityDataSource)
	/// </summary>
	public enum DataSourceSortingMode
	{
		/// <summary>
		/// ServerSide is the zero value, so sorting defaults to the server.
		/// </summary>
		ServerSide,
		ClientSide
	}
}
