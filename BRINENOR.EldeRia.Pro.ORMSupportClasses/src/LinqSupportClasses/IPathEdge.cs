using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// An edge of a prefetch path given to WithPath: the path element to the related entities, how to filter, sort, limit and trim them, and the
	/// edges from them on.
	/// </summary>
	public interface IPathEdge
	{
		/// <summary>Gets the path element to the related entities.</summary>
		IPrefetchPathElementCore PathElement { get; }
		/// <summary>Gets the filter of the related entities. Can be null.</summary>
		LambdaExpression FilterLambda { get; }
		/// <summary>Gets the sorter of the related entities. Can be null.</summary>
		ISortExpression Sorter { get; }
		/// <summary>Gets the maximum number of related entities per parent; 0 for all.</summary>
		int Limiter { get; }
		/// <summary>Gets the edges from the related entities on.</summary>
		IPathEdge[] ChildEdges { get; }
		/// <summary>Gets the type of the related entities.</summary>
		Type EndNodeType { get; }
		/// <summary>Gets the fields of the related entities to exclude or include. Can be null.</summary>
		ExcludeIncludeFieldsList FieldsToExcludeInclude { get; }
		/// <summary>Gets the sort clauses of the related entities as expressions.</summary>
		List<SortClauseExpression> SortClauseExpressions { get; }
	}
}
