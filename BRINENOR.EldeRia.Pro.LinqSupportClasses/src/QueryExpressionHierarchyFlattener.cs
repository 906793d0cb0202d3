using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class for flattening a query expression with lower level query expressions. The goal is to create a final query expression with a single FROM clause.
	/// </summary>
	internal class QueryExpressionHierarchyFlattener
	{
		private readonly MappingTracker _trackedMappings;
		private readonly IElementCreatorCore _generatedCodeElementCreator;
		private readonly ITemplateGroupSpecificCreator _frameworkElementCreator;

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="frameworkElementCreator">Template specific element creator for varying specific elements inside the framework tree</param>
		/// <param name="generatedCodeElementCreator">Current project's element creator object</param>
		/// <param name="trackedMappings">The tracked mappings.</param>
		internal QueryExpressionHierarchyFlattener(ITemplateGroupSpecificCreator frameworkElementCreator, IElementCreatorCore generatedCodeElementCreator, MappingTracker trackedMappings)
		{
			_trackedMappings = trackedMappings;
			_frameworkElementCreator = frameworkElementCreator;
			_generatedCodeElementCreator = generatedCodeElementCreator;
		}
		#endregion


		#region Class Method Definitions
		/// <summary>
		/// Starts flattening the query expression. After the routine has run, toFlatten has been modified so any sub parents of it are merged into one query expression of type EntityCollectionExpression, 
		/// which can then be converted into a resultset.
		/// </summary>
		/// <param name="toFlatten">The to flatten.</param>
		internal void FlattenHierarchy(QueryExpression toFlatten)
		{
			// Also the recursion stop: once a query has been flattened, Source is null and a
			// second call does nothing.
			if(toFlatten.Source == null)
			{
				// no source to merge, so we're ready.
				return;
			}
			// Source node types not listed here fall through, yet Source is still cleared
			// afterwards.
			switch((EldeRiaProExpressionType)toFlatten.Source.NodeType)
			{
				case EldeRiaProExpressionType.RelationCollectionExpression:
					// relation collection. Should be merged into the destination query expression
					toFlatten.MergeRelationCollection(((RelationCollectionExpression)toFlatten.Source).RelationsToUse, true);
					break;
				case EldeRiaProExpressionType.QueryExpression:
					// merge the source query first
					FlattenHierarchy((QueryExpression) toFlatten.Source);
					var innerQuery = (QueryExpression)toFlatten.Source;
					bool mergeOccured = MergeQueryIntoQueryExpression(toFlatten, innerQuery);
					if(mergeOccured)
					{
						// verify merge succeeded, and act accordingly
						toFlatten.LastMergedSourceWithProjection = innerQuery.Projection == null ? innerQuery.LastMergedSourceWithProjection : innerQuery;
					}
					break;
				case EldeRiaProExpressionType.JoinResultExpression:
					// a join between two sets, merge contents of the join in what's inside toFlatten
					MergeJoinResultIntoQueryExpression(toFlatten, (JoinResultExpression)toFlatten.Source);
					break;
				case EldeRiaProExpressionType.EntityExpression:
					// source is an entity expression, merge it into the given query expression.
					MergeEntityExpressionIntoQueryExpression(toFlatten, (EntityExpression)toFlatten.Source);
					toFlatten.LastMergedSourceWithProjection = toFlatten.Source;
					break;
			}
			// the sub expression has to be set to null, so it doesn't get visited for a 2nd time.
			toFlatten.Source = null;
		}


		/// <summary>
		/// Merges the entity expression into query expression of type EntityCollectionExpression.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		internal void MergeEntityExpressionIntoQueryExpression(QueryExpression mergeDestination, EntityExpression mergeSource)
		{
			// The default projection exists only to satisfy RequiresProjection; a projection
			// already set is never replaced.
			if(mergeDestination.Projection == null && mergeDestination.RequiresProjection)
			{
				// create a default projection for the total query, won't matter later as we're only merging into a query expression, not using it for a resultset.
				mergeDestination.Projection = new EntityProjectionDefinition(mergeSource.EntityType, mergeSource.Alias);
			}
			if(mergeSource.CorrelationRelation != null)
			{
				// create a predicate based on the fields specified. The field-objects returned are the correlated fields of the source collection.
				List<IEntityFieldCore> pkFieldsOfLastCorrelationRelationMerged;
				IPredicateExpression relationPredicate = LinqUtils.CreatePredicateExpressionFromCorrelationRelation(mergeSource.CorrelationRelation, _frameworkElementCreator,
																					  _trackedMappings, out pkFieldsOfLastCorrelationRelationMerged);
				// Cleared before filling so these fields reflect only this correlation relation,
				// not earlier merges.
				mergeDestination.PkFieldsOfLastCorrelationRelationMerged.Clear();
				mergeDestination.PkFieldsOfLastCorrelationRelationMerged.AddRange(pkFieldsOfLastCorrelationRelationMerged);
				if(mergeDestination.FilterToUse == null)
				{
					mergeDestination.FilterToUse = new PredicateExpression();
				}
				// The correlation predicate is ANDed onto any existing filter, so it narrows
				// results and never widens them.
				mergeDestination.FilterToUse.AddWithAnd(relationPredicate);
			}
			// Any non-empty relation collection is merged here, including one with a single
			// relation.
			if((mergeSource.RelationsToUse != null) && (mergeSource.RelationsToUse.Count > 0))
			{
				// append extra relations to query expression, merge in the first relation
				mergeDestination.MergeRelationCollection(mergeSource.RelationsToUse, true, true);
			}
			// if we are on the root level of the expression flattener and the projection is not null and x is returned
			// then the primary selected filed (x) has to be replaced with the valid field from the type of x
			if(ORMClassExtensions.IsEmpty(mergeDestination.RelationsToUse) && // ist top level 
				mergeDestination.Projection != null &&  // has to be needed
				mergeDestination.Projection.TypeOfProjection == ProjectionType.ValueListProjection) // type has to be list projection
			{
				// Runs only with no relations and a value-list projection, meaning this is the top
				// level with a single entity source.
				IEntityFieldCore firstFieldFromSource = LinqUtils.GetFirstFieldInProjection(mergeDestination.Projection, _generatedCodeElementCreator);
				// the field has to come from an expression
				if(string.IsNullOrEmpty(((IFieldInfo)firstFieldFromSource).ContainingObjectName))
				{
					// replace the whole field from x
					IEntityFieldCore field = LinqUtils.ObtainValidFieldFromEntity(mergeSource.EntityType, _generatedCodeElementCreator);
					field.ObjectAlias = mergeSource.Alias.AliasString;
					// add the expression and alias parts of the projection
					field.ExpressionToApply = firstFieldFromSource.ExpressionToApply;
					field.AggregateFunctionToApply = firstFieldFromSource.AggregateFunctionToApply;
					field.Alias = firstFieldFromSource.Alias;
					// replace first field
					((ValueListProjectionDefinition)mergeDestination.Projection).QueryElements[0] = field;
				}
			}
		}


		/// <summary>
		/// Checks if queries are mergable. Returns true if queries are mergable, otherwise false.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		/// <returns></returns>
		private static bool CheckIfQueriesAreMergable(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// check if the sources allow merging. A source is mergable if either the source has a projection, which is mergable, or 
			// if the projection of type is explicitly allowed, in which case the source must have a projection.
			bool isMergable = mergeSource.Projection == null;
			if(!isMergable)
			{
				// source has projection
				if(mergeDestination.Projection == null)
				{
					if(mergeSource.Projection != null)
					{
						if(mergeDestination.MergeIfSourceHasProjection)
						{
							// A source with a projection merges only when the destination has no
							// projection, permits it, and has no filter, group-by or relations,
							// because those would then apply to the source's projected rows.
							isMergable = (mergeDestination.FilterToUse == null) && (mergeDestination.GroupByToUse == null) &&
											((mergeDestination.RelationsToUse == null) || ((mergeDestination.RelationsToUse != null) && !(mergeDestination.RelationsToUse.Count > 0)));
						}
					}
				}
			}
			return isMergable;
		}



		/// <summary>
		/// Merges the join result into query expression.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private void MergeJoinResultIntoQueryExpression(QueryExpression mergeDestination, SelectExpression mergeSource)
		{
			// obtain the relation collection from the source, used for the outer join. Append it to the relation collection of the query expression.
			if((mergeSource.Projection == null) || (mergeSource.Projection.IgnoreWhenMergingInJoinResultScenarios))
			{
				// 2 things are merged: 
				// A joinResult of 2 selects, which both don't use a projection, e.g. Products().InnerJoin(OrderDetails())
				// or a select which doesn't use a projection directly and a joinresult, e.g. Products().Select(p => p).InnerJoin(OrderDetails())
				// The latter is only allowed for 3+ joins, as with two joins, the Select() will create a projection by itself, because 
				// there's no projection hint of the queries set (e.g. only join columns) 
				mergeDestination.MergeRelationCollection(((RelationCollectionExpression)mergeSource.Source).RelationsToUse, true);
			}
			else
			{
				// a join with a real projection. e.g. Products().InnerJoin(OrderDetails()).Select(j => j.Left)
				// the source of the select projection of the joinresult is a query expression that contains a relation collection in the source. It has to be merged
				// into query expression by merging the relation collection in source into mergeSource. 
				QueryExpression toMerge = new QueryExpression(mergeSource.Type)
										{
											Alias = mergeSource.Alias,
											Projection = mergeSource.Projection.ProjectionToUse,
											Source = mergeSource.Source
										};
				// The projection's relations go onto the new query before flattening so the
				// recursive flatten sees them with the join source.
				toMerge.MergeRelationCollection(mergeSource.Projection.RelationsToUse, true);
				FlattenHierarchy(toMerge);
				// merge the flattened query expression into mergeDestination
				MergeQueryIntoQueryExpression(mergeDestination, toMerge);
			}
		}


		/// <summary>
		/// Merges the query into query expression.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private bool MergeQueryIntoQueryExpression(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// Returns true only for a real merge; on the derived-table path the caller leaves
			// LastMergedSourceWithProjection unchanged.
			bool toReturn = false;
			// check if the queries are mergable, if so, merge the two. If not, merge them much like a subquery into a query.
			if(CheckIfQueriesAreMergable(mergeDestination, mergeSource))
			{
				// mergable, mergeSource has to be merged onto mergeDestination
				// merge projection.
				MergeProjections(mergeDestination, mergeSource);

				// merge filters into one filter
				MergeFilters(mergeDestination, mergeSource);

				// merge relation collections
				MergeRelations(mergeDestination, mergeSource);

				// merge the AllowDuplicates flags. Should be true, if both are true, otherwise false
				MergeAllowDuplicates(mergeDestination, mergeSource);

				// merge pagingdata
				MergePagingAndLimitData(mergeDestination, mergeSource);

				// merge sorter objects
				MergeSorter(mergeDestination, mergeSource);

				// merge groupby objects
				MergeGroupBy(mergeDestination, mergeSource);

				// merge prefetch paths (if any)
				MergePrefethPaths(mergeDestination, mergeSource);

				// merge excluded included fields list
				MergeExcludedIncludedFieldsLists(mergeDestination, mergeSource);

				// check if the destination will become a derived table. This is true if the source is a derived table (set to true in MergeQueryIntoQueryExpression) 
				mergeDestination.TargetIsDerivedTable = mergeSource.TargetIsDerivedTable;
				// The single-element checks and RequiresProjection are ORed, so a requirement from
				// either side survives the merge.
				mergeDestination.ThrowExceptionIfResultHasMoreThanOneElement |= mergeSource.ThrowExceptionIfResultHasMoreThanOneElement;
				mergeDestination.ThrowExceptionIfResultHasLessThanOneElement |= mergeSource.ThrowExceptionIfResultHasLessThanOneElement;
				mergeDestination.RequiresProjection |= mergeSource.RequiresProjection;

				// if mergeDestination.Alias is empty, set it to the source's alias as the totalled resultset now has the source's alias.
				if(mergeDestination.Alias.IsEmpty)
				{
					mergeDestination.Alias = mergeSource.Alias;
				}
				toReturn = true;

				// if there's no projection function call in the resulting query, this function call has to be obtained from 
				// the source, because in the unmergable case, the source is used to construct the derived table in mergeDestination.
				if((mergeDestination.Projection==null) && (mergeDestination.NonMergableQuerySource == null))
				{
					mergeDestination.NonMergableQuerySource = mergeSource.NonMergableQuerySource;
				}
			}
			else
			{
				// not mergable, convert to derived table and merge that into mergeDestination
				DerivedTableDefinition derivedTable = LinqUtils.CreateDerivedTable(mergeSource, mergeSource.Alias.AliasString, _generatedCodeElementCreator, _trackedMappings, _frameworkElementCreator);
				if(mergeDestination.RelationsToUse == null)
				{
					mergeDestination.RelationsToUse = new RelationCollection();
				}
				mergeDestination.RelationsToUse.Insert(_generatedCodeElementCreator.CreateDynamicRelation(derivedTable), 0);
				mergeDestination.NonMergableQuerySource = mergeSource;
				mergeDestination.TargetIsDerivedTable = true;
				MergePrefethPaths(mergeDestination, mergeSource);
				MergePagingAndLimitData(mergeDestination, mergeSource);
			}
			// Runs on both paths, appending to the destination's list without clearing it, so
			// fields from several merged levels accumulate.
			mergeDestination.PkFieldsOfLastCorrelationRelationMerged.AddRange(mergeSource.PkFieldsOfLastCorrelationRelationMerged);
			return toReturn;
		}


		/// <summary>
		/// Merges the excluded included fields lists. 
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		/// <exception cref="ORMQueryConstructionException">When there is a clash in included/excluded fields, e.g. destination has excluded fields and source has included ones and vice versa.</exception>
		private static void MergeExcludedIncludedFieldsLists(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			if(mergeSource.ExcludeIncludeFieldsListToUse == null)
			{
				return;
			}
			if(mergeDestination.ExcludeIncludeFieldsListToUse == null)
			{
				mergeDestination.ExcludeIncludeFieldsListToUse = mergeSource.ExcludeIncludeFieldsListToUse;
			}
			else
			{
				// Include and exclude lists cannot be combined, so mixing modes throws instead of
				// silently choosing one.
				if(mergeDestination.ExcludeIncludeFieldsListToUse.ExcludeContainedFields != mergeSource.ExcludeIncludeFieldsListToUse.ExcludeContainedFields)
				{
					throw new ORMQueryConstructionException("Conflict of excluded/included fields detected. Two parts of the query have to be merged but one part contains fields to include and the other part contains fields to exclude. ");
				}
				mergeDestination.ExcludeIncludeFieldsListToUse.AddRange(mergeSource.ExcludeIncludeFieldsListToUse);
			}
		}


		/// <summary>
		/// Merges the prefeth paths of the sources if the prefetch path of the destination is null or empty. The prefetch path is then the prefetch path of the source.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergePrefethPaths(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// The destination's path wins if it has any edges; the source's path replaces it, even
			// with null, only when the destination's path is null or empty.
			if((mergeDestination.PrefetchPathToUse == null) || (mergeDestination.PrefetchPathToUse.Count <= 0))
			{
				// take prefetch path of source
				mergeDestination.PrefetchPathToUse = mergeSource.PrefetchPathToUse;
			}
		}


		/// <summary>
		/// Merges the group by collection of the sources.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeGroupBy(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			if(ORMClassExtensions.IsEmpty(mergeSource.GroupByToUse))
			{
				return;
			}
			if(mergeDestination.GroupByToUse == null)
			{
				mergeDestination.GroupByToUse = new GroupByCollection();
			}
			for(int i = 0; i < mergeSource.GroupByToUse.Count; i++)
			{
				// Source group-by fields are appended after the destination's.
				mergeDestination.GroupByToUse.Add(mergeSource.GroupByToUse[i]);
			}
		}


		/// <summary>
		/// Merges the sortclause of the sources. 
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeSorter(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			if(ORMClassExtensions.IsEmpty(mergeSource.SorterToUse))
			{
				return;
			}
			if(mergeDestination.SorterToUse == null)
			{
				mergeDestination.SorterToUse = new SortExpression();
			}

			// sortclause is prepended. Inserting is done backwards, so elements aren't inserted in reverse order then.
			for(int i = mergeSource.SorterToUse.Count - 1; i >= 0; i--)
			{
				mergeDestination.SorterToUse.Insert(0, mergeSource.SorterToUse[i]);
			}
		}


		/// <summary>
		/// Merges the paging / limit data of the sources into the destination. If the destination has paging data or limit data set, it's left untouched, unless
		/// a value is 0.  Otherwise the value from the source, if any, is used. 
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergePagingAndLimitData(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// Zero means unset; a nonzero destination value is never overridden, and negative
			// source values are ignored.
			if(mergeDestination.MaxNumberOfElementsToReturn == 0)
			{
				// use value from source
				if(mergeSource.MaxNumberOfElementsToReturn > 0)
				{
					mergeDestination.MaxNumberOfElementsToReturn = mergeSource.MaxNumberOfElementsToReturn;
				}
			}

			if(mergeDestination.PageNumber==0)
			{
				// use value from source
				if(mergeSource.PageNumber > 0)
				{
					mergeDestination.PageNumber = mergeSource.PageNumber;
				}
			}
			if(mergeDestination.PageSize == 0)
			{
				// use value from source
				if(mergeSource.PageSize > 0)
				{
					mergeDestination.PageSize = mergeSource.PageSize;
				}
			}
			if(mergeDestination.NumberOfRowsToSkip == 0)
			{
				if(mergeSource.NumberOfRowsToSkip > 0)
				{
					mergeDestination.NumberOfRowsToSkip = mergeSource.NumberOfRowsToSkip;
				}
			}
		}


		/// <summary>
		/// Merges the allow duplicats flag of the source into the destination
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeAllowDuplicates(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// Duplicates stay allowed only if both sides allow them; one side forbidding them
			// makes the merged query forbid them.
			mergeDestination.AllowDuplicates = mergeDestination.AllowDuplicates && mergeSource.AllowDuplicates;
		}


		/// <summary>
		/// Merges the relations of the source into the destination. 
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeRelations(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			mergeDestination.MergeRelationCollection(mergeSource.RelationsToUse, true);
		}


		/// <summary>
		/// Merges the filter clauses of the source into destination. If the destination has has no filter, it'll receive the source's filter, otherwise the
		/// filter's will be appended using an AND. 
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeFilters(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			if(mergeSource.FilterToUse == null)
			{
				return;
			}
			if(mergeDestination.FilterToUse == null)
			{
				// no predicate exists for the destination, simply take source's predicate
				mergeDestination.AddPredicateToFilter(mergeSource.FilterToUse);
				return;
			}
			// have to add a new predicate
			mergeDestination.FilterToUse.AddWithAnd(mergeSource.FilterToUse);
		}


		/// <summary>
		/// Merges the projections of the specified sources into destination. If the destination has no projections, the source's projections is taken. If both have a projection defined, the destination's
		/// projection is used.
		/// </summary>
		/// <param name="mergeDestination">The merge destination.</param>
		/// <param name="mergeSource">The merge source.</param>
		private static void MergeProjections(QueryExpression mergeDestination, QueryExpression mergeSource)
		{
			// A destination projection is always kept; the source's is used only when the
			// destination has none.
			if(mergeDestination.Projection == null)
			{
				// take source's projection
				mergeDestination.Projection = mergeSource.Projection;
			}
		}
		#endregion
	}
}
