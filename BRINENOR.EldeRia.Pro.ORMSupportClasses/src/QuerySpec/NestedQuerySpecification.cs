using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// A query nested in the projection of another query, with the filters which correlate its rows with the rows of the outer query.
	/// </summary>
	public class NestedQuerySpecification
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="nestedQuery">The nested query.</param>
		/// <param name="correlationFilters">The filters correlating the nested query with the outer query.</param>
		public NestedQuerySpecification(QuerySpec nestedQuery, List<IPredicate> correlationFilters)
		{
			ArgumentVerifier.CantBeNull(nestedQuery, "nestedQuery");
			this.NestedQuery = nestedQuery;
			this.CorrelationFilters = correlationFilters ?? new List<IPredicate>();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the nested query.
		/// </summary>
		public QuerySpec NestedQuery { get; private set; }

		/// <summary>
		/// Gets the filters correlating the nested query with the outer query.
		/// </summary>
		public List<IPredicate> CorrelationFilters { get; private set; }
		#endregion
	}
}
