namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum to distinguish different type of Concurrency predicate factory calls
    /// </summary>
    public enum ConcurrencyPredicateType
    {
        /// <summary>
        /// Predicate to use in UPDATE statements
        /// </summary>
        Save=0,
        /// <summary>
        /// Predicate to use in DELETE statements
        /// </summary>
        Delete=1
    }
}
