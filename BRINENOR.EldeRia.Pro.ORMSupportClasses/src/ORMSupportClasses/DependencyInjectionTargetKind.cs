namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Kind of dependency injection target. 
    /// </summary>
    /// <remarks>Hierarchy means that the target effects the target's type and the type's inheritors. 
    /// Absolute means that the target will only effect the exact target type.
    /// </remarks>
    public enum DependencyInjectionTargetKind
    {
        /// <summary>
        /// Absolute is the zero value, so an unset kind matches only the exact type.
        /// </summary>
        Absolute,
        Hierarchy
    }
}
