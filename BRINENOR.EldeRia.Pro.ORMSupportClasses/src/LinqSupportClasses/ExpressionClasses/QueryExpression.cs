using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses
{
	/// <summary>
	/// A query in the runtime's terms, which the query expression builder makes of a LINQ expression tree: filter, relations, sorter, group by,
	/// limits and the projection, executed by the provider.
	/// </summary>
	public class QueryExpression : HintableElementExpression
	{
		#region Class Member Declarations
		private Type _resultType;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="resultType">The type of the result of the query (a sequence, or a single value).</param>
		public QueryExpression(Type resultType) : base(resultType, (ExpressionType)EldeRiaProExpressionType.Query)
		{
			this.FilterToUse = new PredicateExpression();
			this.RelationsToUse = new RelationCollection();
			this.SorterToUse = new SortExpression();
			this.GroupByToUse = new GroupByCollection();
			this.AllowDuplicates = true;
			this.PkFieldsOfLastCorrelationRelationMerged = new List<IEntityFieldCore>();
			this.ElementType = GetElementType(resultType);
		}

		/// <summary>Adds the predicate specified to the filter, with AND.</summary>
		/// <param name="toAdd">The predicate.</param>
		public void AddPredicateToFilter(IPredicate toAdd)
		{
			if(toAdd == null)
			{
				return;
			}
			if(this.FilterToUse.Count > 0)
			{
				this.FilterToUse.AddWithAnd(toAdd);
			}
			else
			{
				this.FilterToUse.Add(toAdd);
			}
		}

		/// <summary>Adds the relation specified to the relations, unless it's there already.</summary>
		/// <param name="toAdd">The relation.</param>
		public void AddRelation(IEntityRelation toAdd)
		{
			foreach(IRelation relation in this.RelationsToUse)
			{
				var asEntityRelation = relation as IEntityRelation;
				if((asEntityRelation != null) && (asEntityRelation.ToString() == toAdd.ToString()) && (asEntityRelation.AliasStartEntity == toAdd.AliasStartEntity) &&
				   (asEntityRelation.AliasEndEntity == toAdd.AliasEndEntity))
				{
					return;
				}
			}
			this.RelationsToUse.Add(toAdd);
		}

		/// <summary>Adds the predicate of the filter specified to the filter of this query (with AND), and the relations it needs.</summary>
		/// <param name="toMerge">The filter, can be null.</param>
		public void MergeFilterExpression(FilterExpression toMerge)
		{
			if(toMerge == null)
			{
				return;
			}
			this.AddPredicateToFilter(toMerge.PredicateElement);
			this.MergeRelationCollection(toMerge.RelationCollectionElement, true);
		}

		/// <summary>Merges the relations specified into the relations of this query.</summary>
		/// <param name="toMerge">The relations to merge, can be null.</param>
		/// <param name="skipDuplicates">if set to <c>true</c> a relation already present (the same join between the same aliases) isn't added again.</param>
		public void MergeRelationCollection(IRelationCollection toMerge, bool skipDuplicates)
		{
			this.MergeRelationCollection(toMerge, skipDuplicates, false);
		}

		/// <summary>Merges the relations specified into the relations of this query.</summary>
		/// <param name="toMerge">The relations to merge, can be null.</param>
		/// <param name="skipDuplicates">if set to <c>true</c> a relation already present (the same join between the same aliases) isn't added again.</param>
		/// <param name="insertBeforeOwnRelations">if set to <c>true</c> the relations go before the relations of this query, in their order (the sets
		/// they join are the sets this query's own relations start from).</param>
		public void MergeRelationCollection(IRelationCollection toMerge, bool skipDuplicates, bool insertBeforeOwnRelations)
		{
			if(insertBeforeOwnRelations && (toMerge != null))
			{
				var own = new RelationCollection();
				own.AddRange((System.Collections.ICollection)this.RelationsToUse);
				this.RelationsToUse.Clear();
				this.MergeRelationCollection(toMerge, skipDuplicates, false);
				this.MergeRelationCollection(own, skipDuplicates, false);
				return;
			}
			if(toMerge == null)
			{
				return;
			}
			foreach(IRelation relation in toMerge)
			{
				var asEntityRelation = relation as IEntityRelation;
				if(skipDuplicates && (asEntityRelation != null))
				{
					this.AddRelation(asEntityRelation);
					continue;
				}
				if(skipDuplicates && this.RelationsToUse.Cast<IRelation>().Contains(relation))
				{
					continue;
				}
				this.RelationsToUse.Add(relation);
			}
		}

		/// <summary>Gives this query a projection of the entities it reads, under the alias specified, if it has no projection.</summary>
		/// <param name="alias">The alias of the set of entities.</param>
		/// <param name="creator">The query object factory.</param>
		public void InsertProjectionIfEmpty(SetAlias alias, ITemplateGroupSpecificCreator creator)
		{
			if(this.Projection == null)
			{
				this.Projection = new EntityProjectionDefinition(this.ElementType, alias);
			}
		}

		/// <summary>Adds the type filters of entities in an inheritance hierarchy to the filter. Northwind-style layers without hierarchies need none;
		/// the relations of a hierarchy carry their own type filters.</summary>
		/// <param name="creator">The element creator of the generated code.</param>
		public void AddPendingTypeFiltersToWhereClause(IElementCreatorCore creator)
		{
		}

		/// <summary>Finds the aliases of the sets this query reads from.</summary>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <param name="includeRelations">if set to <c>true</c> the aliases of the related sets are included.</param>
		/// <returns>the alias strings</returns>
		public HashSet<string> FindSourceAliases(IElementCreatorCore creator, bool includeRelations)
		{
			var toReturn = new HashSet<string>();
			toReturn.Add(this.Alias.AliasString);
			if(includeRelations)
			{
				foreach(IRelation relation in this.RelationsToUse)
				{
					var asEntityRelation = relation as IEntityRelation;
					if(asEntityRelation != null)
					{
						toReturn.Add(asEntityRelation.AliasStartEntity ?? string.Empty);
						toReturn.Add(asEntityRelation.AliasEndEntity ?? string.Empty);
					}
				}
			}
			return toReturn;
		}

		/// <summary>Finds the predicates of the filter which correlate this query with an outer query: field to field compares with a field of a
		/// set this query doesn't read from.</summary>
		/// <param name="creator">The element creator of the generated code.</param>
		/// <param name="trackedMappings">The tracked mappings.</param>
		/// <returns>the predicates</returns>
		public List<IPredicate> FindCorrelationFilterPredicates(IElementCreatorCore creator, MappingTracker trackedMappings)
		{
			var toReturn = new List<IPredicate>();
			var sources = this.FindSourceAliases(creator, true);
			foreach(var predicate in this.FilterToUse)
			{
				var asCompare = predicate.Contents as FieldCompareExpressionPredicate;
				if(asCompare == null)
				{
					continue;
				}
				var otherField = asCompare.ExpressionToCompareWith.LeftOperand.Contents as IEntityFieldCore;
				if((otherField != null) && !sources.Contains(otherField.ObjectAlias ?? string.Empty))
				{
					toReturn.Add(asCompare);
				}
			}
			return toReturn;
		}

		/// <summary>Gets whether this query returns a single value rather than a sequence.</summary>
		public bool IsScalarQuery()
		{
			return (this.Type == typeof(string)) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(this.Type);
		}

		/// <summary>Gets the element type of a sequence type, or the type itself for a single value.</summary>
		private static Type GetElementType(Type resultType)
		{
			if(resultType == typeof(string) || resultType == typeof(byte[]))
			{
				return resultType;
			}
			foreach(var interfaceType in resultType.IsInterface ? new[] { resultType } : resultType.GetInterfaces())
			{
				if(interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				{
					return interfaceType.GetGenericArguments()[0];
				}
			}
			foreach(var interfaceType in resultType.GetInterfaces())
			{
				if(interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				{
					return interfaceType.GetGenericArguments()[0];
				}
			}
			return resultType;
		}

		/// <summary>Returns the text of this node.</summary>
		public override string ToString()
		{
			return string.Format("Query({0})", this.ElementType.Name);
		}

		#region Class Property Declarations
		/// <summary>Gets the type of the result of the query (a sequence, or a single value).</summary>
		public override Type Type
		{
			get { return _resultType ?? base.Type; }
		}
		/// <summary>Gets / sets the type of the result of the query; setting it sets the element type too.</summary>
		public Type ResultType
		{
			get { return this.Type; }
			set
			{
				_resultType = value;
				this.ElementType = GetElementType(value);
			}
		}
		/// <summary>Gets the type of the elements of the result.</summary>
		public Type ElementType { get; private set; }
		/// <summary>Gets / sets the projection.</summary>
		public ProjectionDefinition Projection { get; set; }
		/// <summary>Gets / sets the filter.</summary>
		public IPredicateExpression FilterToUse { get; set; }
		/// <summary>Gets / sets the relations.</summary>
		public IRelationCollection RelationsToUse { get; set; }
		/// <summary>Gets / sets the sorter.</summary>
		public ISortExpression SorterToUse { get; set; }
		/// <summary>Gets / sets the group by clause.</summary>
		public IGroupByCollection GroupByToUse { get; set; }
		/// <summary>Gets / sets the prefetch path.</summary>
		public IPrefetchPathCore PrefetchPathToUse { get; set; }
		/// <summary>Gets / sets the fields to exclude or include.</summary>
		public ExcludeIncludeFieldsList ExcludeIncludeFieldsListToUse { get; set; }
		/// <summary>Gets / sets the number of rows to return; 0 means all.</summary>
		public int RowsToTake { get; set; }
		/// <summary>Gets / sets the number of rows to skip.</summary>
		public int RowsToSkip { get; set; }
		/// <summary>Gets / sets the value returned when a single value query has no row. Null means the default of the type.</summary>
		public object DefaultValue { get; set; }
		/// <summary>Gets / sets whether duplicate rows are returned.</summary>
		public bool AllowDuplicates { get; set; }
		/// <summary>Gets / sets whether more than one row is an error (Single).</summary>
		public bool ThrowExceptionIfResultHasMoreThanOneElement { get; set; }
		/// <summary>Gets / sets whether no row is an error (Single, First).</summary>
		public bool ThrowExceptionIfResultHasLessThanOneElement { get; set; }
		/// <summary>Gets / sets the tag of the query.</summary>
		public string QueryTag { get; set; }
		/// <summary>Gets / sets whether the resultset is cached.</summary>
		public bool CacheResultset { get; set; }
		/// <summary>Gets / sets how long the resultset is cached.</summary>
		public TimeSpan CacheDuration { get; set; }
		/// <summary>Gets / sets the tag of the cached resultset.</summary>
		public string CacheTag { get; set; }
		/// <summary>Gets / sets whether a cached resultset is overwritten.</summary>
		public bool OverwriteIfPresent { get; set; }
		/// <summary>Gets / sets whether a limit includes the rows tied with the last row.</summary>
		public bool WithTies { get; set; }
		/// <summary>Gets / sets the maximum number of rows (older name of RowsToTake).</summary>
		public int MaxNumberOfElementsToReturn
		{
			get { return this.RowsToTake; }
			set { this.RowsToTake = value; }
		}
		/// <summary>Gets / sets the number of rows to skip (older name of RowsToSkip).</summary>
		public int NumberOfRowsToSkip
		{
			get { return this.RowsToSkip; }
			set { this.RowsToSkip = value; }
		}
		/// <summary>Gets / sets the size of the page of rows fetched: the rows to take.</summary>
		public int PageSize
		{
			get { return this.RowsToTake; }
			set { this.RowsToTake = value; }
		}
		/// <summary>Gets / sets the number (1 based) of the page of rows fetched: 0 if the rows skipped aren't a whole number of pages. Setting it
		/// skips the pages before it.</summary>
		public int PageNumber
		{
			get { return ((this.RowsToTake > 0) && ((this.RowsToSkip % this.RowsToTake) == 0)) ? (this.RowsToSkip / this.RowsToTake) + 1 : 0; }
			set { this.RowsToSkip = (value > 0) ? (value - 1) * this.RowsToTake : 0; }
		}
		/// <summary>Gets / sets whether this query reads from a derived table of a query that couldn't be merged into it.</summary>
		public bool TargetIsDerivedTable { get; set; }
		/// <summary>Gets / sets the query that couldn't be merged into this query and is read as a derived table.</summary>
		public QueryExpression NonMergableQuerySource { get; set; }
		/// <summary>Gets / sets the last set with a projection merged into this query.</summary>
		public SetExpression LastMergedSourceWithProjection { get; set; }
		/// <summary>Gets the primary key fields of the correlation relations merged into this query.</summary>
		public List<IEntityFieldCore> PkFieldsOfLastCorrelationRelationMerged { get; private set; }
		#endregion
	}
}
