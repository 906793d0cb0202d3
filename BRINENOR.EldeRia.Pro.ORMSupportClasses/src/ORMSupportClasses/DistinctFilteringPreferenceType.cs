namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum to determine the behavior of the client side distinct filtering in the adapter. 
    /// </summary>
    public enum DistinctFilteringPreferenceType
    {
        /// <summary>
        /// DEFAULT. The system is allowed to decide which filtering it uses, client or server
        /// </summary>
        System = 0,
        /// <summary>
        /// The client side filtering will always be used, when enabled.
        /// </summary>
        AlwaysClientSide = 1,
        /// <summary>
        /// Values are explicit and System=0 is the default; Legacy=2 follows the two documented
        /// choices.
        /// </summary>
        Legacy = 2
    }
}
