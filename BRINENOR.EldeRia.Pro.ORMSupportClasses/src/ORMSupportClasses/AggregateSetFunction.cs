/*
 * Aggregate functions, where each Distinct member directly follows its plain form; Max and Min
 * have none.
 */
namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    public enum AggregateSetFunction
    {
        Count =0,
        CountDistinct=1,
        Avg=2,
        AvgDistinct=3,
        Max=4,
        Min=5,
        Sum=6,
        SumDistinct=7
    }
}
