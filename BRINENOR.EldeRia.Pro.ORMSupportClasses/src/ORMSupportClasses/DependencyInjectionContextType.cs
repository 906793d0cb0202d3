using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum with supported context types Dependency Injection contexts support. 
    /// </summary>
    public enum DependencyInjectionContextType
    {
        /// <summary>
        /// When this context is active, a new instance of the requested object suite is created for each target. 
        /// The lifetime of the requested object suite will be that of the containing target, if containment can be determined. 
        /// </summary>
        NewInstancePerTarget,
        /// <summary>
        /// When this context is active a single instance is created and used for all targets. 
        /// The lifetime of a single instance used within this context is determined by the objects lifetime container it was 
        /// created with, but is typically for the lifetime of the whole application. 
        /// </summary>
        Singleton
    }
}
