namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The node types of the expression classes of the LINQ provider. The values start at 500, past the values of System.Linq.Expressions.ExpressionType,
	/// as they're used as ExpressionType values of the nodes (OwnExpressionExtensions tells them apart by that). Names the older code uses for the same
	/// node have the same value.
	/// </summary>
	public enum EldeRiaProExpressionType
	{
		/// <summary>Not a node type of the provider.</summary>
		Unknown = 0,
		/// <summary>Base set node.</summary>
		SetExpressionBase = 500,
		/// <summary>A query (QueryExpression).</summary>
		Query = 501,
		/// <summary>An entity set (EntityExpression).</summary>
		Entity = 502,
		/// <summary>An entity field (EntityFieldExpression).</summary>
		EntityField = 503,
		/// <summary>A field expression of the runtime (EldeRiaProExpressionExpression).</summary>
		EldeRiaProExpression = 504,
		/// <summary>A filter (FilterExpression).</summary>
		Filter = 505,
		/// <summary>A Where set (WhereExpression).</summary>
		FilterClause = 506,
		/// <summary>An OrderBy/ThenBy set (SortClauseExpression).</summary>
		SortClause = 507,
		/// <summary>A Select set (SelectExpression).</summary>
		Select = 508,
		/// <summary>A projection (ProjectionExpression).</summary>
		Projection = 509,
		/// <summary>ExcludeFields/IncludeFields (ExcludeIncludeFieldsExpression).</summary>
		ExcludeIncludeFields = 510,
		/// <summary>A join (JoinExpression).</summary>
		Join = 511,
		/// <summary>A group join (GroupJoinExpression).</summary>
		GroupJoin = 512,
		/// <summary>A group by (GroupByExpression).</summary>
		GroupBy = 513,
		/// <summary>A reference to the key of a group (GroupByKeyReferenceExpression).</summary>
		GroupByKeyReference = 514,
		/// <summary>An aggregate (AggregateExpression).</summary>
		Aggregate = 515,
		/// <summary>All (AllAnyExpression).</summary>
		All = 516,
		/// <summary>Any (AllAnyExpression).</summary>
		Any = 517,
		/// <summary>Contains on a set (ContainsExpression).</summary>
		Contains = 518,
		/// <summary>A database function call (DbFunctionCallExpression).</summary>
		DbFunctionCall = 519,
		/// <summary>Except (ExceptIntersectExpression).</summary>
		Except = 520,
		/// <summary>Intersect (ExceptIntersectExpression).</summary>
		Intersect = 521,
		/// <summary>A prefetch path edge (PathEdgeExpression).</summary>
		PathEdge = 522,
		/// <summary>A prefetch path (PrefetchPathExpression).</summary>
		PrefetchPath = 523,
		/// <summary>An IN clause over a list of values (InClauseExpression).</summary>
		InClause = 524,
		/// <summary>A LIKE (LikeExpression).</summary>
		Like = 525,
		/// <summary>A list of projected elements (ProjectionListExpression).</summary>
		ProjectionList = 526,
		/// <summary>DefaultIfEmpty (DefaultIfEmptyExpression).</summary>
		DefaultIfEmpty = 527,
		/// <summary>A set of relations (RelationCollectionExpression).</summary>
		RelationCollection = 528,
		/// <summary>The result of a join (JoinResultExpression).</summary>
		JoinResult = 529,
		/// <summary>A typed view or table valued function as source (TypedViewExpression).</summary>
		TypedView = 534,
		/// <summary>Older name of EldeRiaProExpression.</summary>
		EldeRiaExpression = EldeRiaProExpression,
		/// <summary>Older name of Query.</summary>
		QueryExpression = Query,
		/// <summary>Older name of Entity.</summary>
		EntityExpression = Entity,
		/// <summary>Older name of RelationCollection.</summary>
		RelationCollectionExpression = RelationCollection,
		/// <summary>Older name of JoinResult.</summary>
		JoinResultExpression = JoinResult
	}


	/// <summary>The kinds of projection of a query.</summary>
	public enum ProjectionType
	{
		/// <summary>The rows are entities.</summary>
		EntityProjection,
		/// <summary>The rows are values, or objects made from values.</summary>
		ValueListProjection,
		/// <summary>The result is a single value.</summary>
		SingleItemProjection,
		/// <summary>Older name of EntityProjection.</summary>
		Entity = EntityProjection
	}


	/// <summary>The kinds of string search a LIKE stands for.</summary>
	public enum LikeOperation
	{
		/// <summary>string.StartsWith: pattern 'value%'.</summary>
		StartsWith,
		/// <summary>string.EndsWith: pattern '%value'.</summary>
		EndsWith,
		/// <summary>string.Contains: pattern '%value%'.</summary>
		Contains
	}


	/// <summary>The stages of the handling of an expression tree, in order.</summary>
	public enum HandlerState
	{
		/// <summary>The tree as received.</summary>
		Start,
		/// <summary>After the pre-processor.</summary>
		PreProcessorComplete,
		/// <summary>After the join rewriter.</summary>
		JoinsRewritten,
		/// <summary>After the required projection corrector.</summary>
		RequiredProjectionsCorrected,
		/// <summary>After the alias scoper.</summary>
		AliasScopesFound,
		/// <summary>After the member access evaluator.</summary>
		EntityTypeAndEntityFieldsRecognized,
		/// <summary>After the query expression builder.</summary>
		QueryExpressionBuild,
		/// <summary>After the reduction to a query expression.</summary>
		TreeReduced
	}


	/// <summary>Makes the object of a projected row from the values of the row.</summary>
	/// <param name="values">The values of the row.</param>
	/// <param name="indices">The indices of the values the projection uses, in the order of its parameters.</param>
	/// <returns>the object</returns>
	public delegate object ProjectionRowProjectorFunc(object[] values, int[] indices);


	/// <summary>Tells whether a child row belongs to a parent row.</summary>
	/// <param name="parentRow">The parent row.</param>
	/// <param name="childRow">The child row.</param>
	/// <returns>true if the child row belongs to the parent row</returns>
	public delegate bool CorrelationFilterFunc(object[] parentRow, object[] childRow);
}
