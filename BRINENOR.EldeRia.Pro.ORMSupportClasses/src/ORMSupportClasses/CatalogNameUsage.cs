namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum used by the FieldExpression to specify how the "CatalogName" property is to be applied to the resulted query.
    /// </summary>
    public enum CatalogNameUsage
    {
        /// <summary>
        /// Use the default mechanism to determine the catalog name to use.
        /// </summary>
        Default,
        /// <summary>
        /// It is ALWAYS used in the resulting query, disregarding other mechanisms (If set to be used by default then
        /// the default mechanism will be disregarded).
        /// </summary>
        ForceName,
        /// <summary>
        /// Name is always cleared from the resulting query.
        /// </summary>
        Clear
    }
}
