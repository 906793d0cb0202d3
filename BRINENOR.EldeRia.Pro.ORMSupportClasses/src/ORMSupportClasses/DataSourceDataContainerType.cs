namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum with values for the type of stored container in the DataSource container property
	/// </summary>
	public enum DataSourceDataContainerType
	{
		/// <summary>
		/// EntityCollection is the zero value and so the default when unset.
		/// </summary>
		EntityCollection,
		TypedList,
		TypedView
	}
}
