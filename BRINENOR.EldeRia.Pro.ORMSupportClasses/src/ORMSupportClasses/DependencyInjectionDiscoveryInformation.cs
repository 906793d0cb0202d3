namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Class which contains general Dependency Injection Discovery Information. Execution of automatic discovery of DI information is disabled by default.
    /// </summary>
    public static class DependencyInjectionDiscoveryInformation
    {
        /// <summary>
        /// Indicates if Dependency Injection information auto discovery should be performed. This is by default false. Set it
        /// to true to enable the Automatic Dependency Injection Information discovery process.
        /// </summary>
        public static bool PerformAutoDiscoveryDependencyInjectionInformation;
        /// <summary>
        /// The Dependency Injection configuration information.
        /// </summary>
        public static DependencyInjectionConfigInformation ConfigInformation;
    }
}
