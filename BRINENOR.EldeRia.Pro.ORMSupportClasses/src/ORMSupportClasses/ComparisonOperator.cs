using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Enum with predicate comparison operators. Operators which are logical ('AND' and 'OR') are not defined
    /// here but in type <see cref="LogicalOperator"/>
    /// </summary>
    public enum ComparisonOperator
    {
        /// <summary>
        /// Only Equal is explicit; the rest count up from it, LessEqual=1 through None=6.
        /// </summary>
        Equal=0,
        LessEqual,
        LesserThan,
        GreaterEqual,
        GreaterThan,
        NotEqual,
        None
    }
}
