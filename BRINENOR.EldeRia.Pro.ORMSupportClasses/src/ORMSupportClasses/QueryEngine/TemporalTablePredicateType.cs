namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The type of a temporal table predicate in a FROM clause.
	/// </summary>
	public enum TemporalTablePredicateType
	{
		/// <summary>Business time (period of application time) predicate.</summary>
		PointInTime = 0,
		/// <summary>System time predicate.</summary>
		SystemTime = 1
	}
}
