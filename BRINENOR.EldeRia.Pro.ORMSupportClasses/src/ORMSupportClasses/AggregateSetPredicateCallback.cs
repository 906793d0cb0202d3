using System;
using System.Collections.Generic;
using System.Collections;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Delegate for the callback method to invoke when a PredicateExpression is evalued using a local
    /// collection
    /// </summary>
    /// <param name="valuesToAggregate">the object's values to aggregate</param>
    /// <returns>the result of the aggregate as an object</returns>
    public delegate Object AggregateSetPredicateCallback(IList valuesToAggregate);
}
