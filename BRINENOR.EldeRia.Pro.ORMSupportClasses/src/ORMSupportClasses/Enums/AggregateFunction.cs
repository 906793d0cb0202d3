namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Aggregate function to apply to a field in a select list or in a having clause.
	/// </summary>
	public enum AggregateFunction
	{
		/// <summary>No aggregate function is applied.</summary>
		None=0,
		/// <summary>COUNT(field)</summary>
		Count=1,
		/// <summary>COUNT(DISTINCT field)</summary>
		CountDistinct=2,
		/// <summary>COUNT(*)</summary>
		CountRow=3,
		/// <summary>AVG(field)</summary>
		Avg=4,
		/// <summary>AVG(DISTINCT field)</summary>
		AvgDistinct=5,
		/// <summary>MAX(field)</summary>
		Max=6,
		/// <summary>MIN(field)</summary>
		Min=7,
		/// <summary>SUM(field)</summary>
		Sum=8,
		/// <summary>SUM(DISTINCT field)</summary>
		SumDistinct=9,
		/// <summary>STDEV(field)</summary>
		StDev=10,
		/// <summary>STDEV(DISTINCT field)</summary>
		StDevDistinct=11,
		/// <summary>VAR(field)</summary>
		Variance=12,
		/// <summary>VAR(DISTINCT field)</summary>
		VarianceDistinct=13,
		/// <summary>COUNT_BIG(field), a 64 bit count</summary>
		CountBig=14,
		/// <summary>COUNT_BIG(DISTINCT field)</summary>
		CountBigDistinct=15,
		/// <summary>COUNT_BIG(*)</summary>
		CountBigRow=16
	}
}
