namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum to determine the caching location for the DataSource (ObjectDataSource, EntityDataSource)
    /// </summary>
    public enum DataSourceCacheLocation
    {
        /// <summary>
        /// ViewState is the zero value, so an unset field caches in ViewState.
        /// </summary>
        ViewState,
        Session,
        ASPNetCache,
        None
    }
}
