namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// NotFound is the zero value, so a default result reports the field as missing.
    /// </summary>
    public enum DerivedTableFieldPresence
    {
        /// <summary>
        /// Field couldn't be found on the derived table (no field name or alias was found)
        /// </summary>
        NotFound,
        /// <summary>
        /// Field was found with its normal name. 
        /// </summary>
        PresentWithName,
        /// <summary>
        /// Field was found with its alias.
        /// </summary>
        PresentWithAlias
    }
}
