namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Operator of a set predicate (a predicate with a subquery).
	/// </summary>
	public enum SetOperator
	{
		/// <summary>field IN (subquery)</summary>
		In=0,
		/// <summary>EXISTS (subquery)</summary>
		Exist=1,
		/// <summary>Same as Exist.</summary>
		Exists=Exist,
		/// <summary>field = (subquery)</summary>
		Equal=2,
		/// <summary>field = ANY (subquery)</summary>
		EqualAny=3,
		/// <summary>field = ALL (subquery)</summary>
		EqualAll=4,
		/// <summary>field <= (subquery)</summary>
		LessEqual=5,
		/// <summary>field <= ANY (subquery)</summary>
		LessEqualAny=6,
		/// <summary>field <= ALL (subquery)</summary>
		LessEqualAll=7,
		/// <summary>field < (subquery)</summary>
		LesserThan=8,
		/// <summary>field < ANY (subquery)</summary>
		LesserThanAny=9,
		/// <summary>field < ALL (subquery)</summary>
		LesserThanAll=10,
		/// <summary>field >= (subquery)</summary>
		GreaterEqual=11,
		/// <summary>field >= ANY (subquery)</summary>
		GreaterEqualAny=12,
		/// <summary>field >= ALL (subquery)</summary>
		GreaterEqualAll=13,
		/// <summary>field > (subquery)</summary>
		GreaterThan=14,
		/// <summary>field > ANY (subquery)</summary>
		GreaterThanAny=15,
		/// <summary>field > ALL (subquery)</summary>
		GreaterThanAll=16,
		/// <summary>field &lt;&gt; (subquery)</summary>
		NotEqual=17,
		/// <summary>field &lt;&gt; ANY (subquery)</summary>
		NotEqualAny=18,
		/// <summary>field &lt;&gt; ALL (subquery)</summary>
		NotEqualAll=19
	}
}
