using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Delegate for the callback method to invoke when a PredicateExpression is evalued using a local
    /// collection.
    /// </summary>
    /// <param name="toInterpret">the entity to check the predicate against</param>
    public delegate bool DelegatePredicateCallback(IEntityCore toInterpret);
}
