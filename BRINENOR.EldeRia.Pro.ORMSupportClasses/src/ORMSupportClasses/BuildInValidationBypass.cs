namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum used by save action queues. Specifies whether build in validator should always be bypassed
    /// or if they should be bypassed when an external validator is attached to the save action queue.
    /// </summary>
    public enum BuildInValidationBypass
    {
        /// <summary>
        /// NoBypass is zero, so a default-initialized value keeps build-in validators running.
        /// </summary>
        NoBypass=0,
        AlwaysBypass=1,
        BypassWhenValidatorPresent = 2
    }
}
