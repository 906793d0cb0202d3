namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum with parameter types of a DbFunction call parameter
    /// </summary>
    internal enum DbFunctionCallParameterType
    {
        /// <summary>
        /// Values are implicit in declaration order: Field=0, Value=1, Expression=2.
        /// </summary>
        Field,
        Value,
        Expression
    }
}
