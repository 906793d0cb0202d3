using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// The fluent methods shared by the query types: each changes the query it's called on and returns it, typed as it was.
	/// </summary>
	public static class QuerySpecExtensionMethods
	{
		/// <summary>Adds the relations specified to the source (FROM clause) of the query.</summary>
		/// <param name="query">The query.</param>
		/// <param name="relations">The relations, each joining an element to one the earlier relations bring in.</param>
		/// <returns>the query</returns>
		public static TQuery From<TQuery>(this TQuery query, IRelationCollection relations)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.AddRelations(relations);
			return query;
		}


		/// <summary>ANDs the predicate specified with the filter (WHERE clause) of the query.</summary>
		/// <param name="query">The query.</param>
		/// <param name="filter">The predicate.</param>
		/// <returns>the query</returns>
		public static TQuery Where<TQuery>(this TQuery query, IPredicate filter)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.AddFilter(filter);
			return query;
		}


		/// <summary>Adds the sort clauses specified to the ORDER BY clause of the query.</summary>
		/// <param name="query">The query.</param>
		/// <param name="sortClauses">The sort clauses.</param>
		/// <returns>the query</returns>
		public static TQuery OrderBy<TQuery>(this TQuery query, params ISortClause[] sortClauses)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.AddSortClauses(sortClauses);
			return query;
		}


		/// <summary>Adds the fields specified to the GROUP BY clause of the query.</summary>
		/// <param name="query">The query.</param>
		/// <param name="fields">The fields to group on.</param>
		/// <returns>the query</returns>
		public static TQuery GroupBy<TQuery>(this TQuery query, params IEntityFieldCore[] fields)
			where TQuery : DynamicQuery
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.AddGroupByFields(fields);
			return query;
		}


		/// <summary>ANDs the predicate specified with the HAVING clause of the query's group by.</summary>
		/// <param name="query">The query.</param>
		/// <param name="filter">The predicate, usually on aggregated fields.</param>
		/// <returns>the query</returns>
		public static TQuery Having<TQuery>(this TQuery query, IPredicate filter)
			where TQuery : DynamicQuery
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.AddHavingFilter(filter);
			return query;
		}


		/// <summary>Limits the number of rows the query returns; 0 for no limit. Replaces paging set earlier.</summary>
		/// <param name="query">The query.</param>
		/// <param name="numberOfRows">The maximum number of rows.</param>
		/// <returns>the query</returns>
		public static TQuery Limit<TQuery>(this TQuery query, int numberOfRows)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.SetLimit(numberOfRows);
			return query;
		}


		/// <summary>Makes the query return the page of rows specified. Replaces a limit set earlier.</summary>
		/// <param name="query">The query.</param>
		/// <param name="pageNumber">The number of the page, from 1.</param>
		/// <param name="pageSize">The number of rows of a page.</param>
		/// <returns>the query</returns>
		public static TQuery Page<TQuery>(this TQuery query, int pageNumber, int pageSize)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.SetPage(pageNumber, pageSize);
			return query;
		}


		/// <summary>Makes the query return each row only once (SELECT DISTINCT).</summary>
		/// <param name="query">The query.</param>
		/// <returns>the query</returns>
		public static TQuery Distinct<TQuery>(this TQuery query)
			where TQuery : QuerySpec
		{
			ArgumentVerifier.CantBeNull(query, "query");
			query.SetDistinct();
			return query;
		}
	}
}
