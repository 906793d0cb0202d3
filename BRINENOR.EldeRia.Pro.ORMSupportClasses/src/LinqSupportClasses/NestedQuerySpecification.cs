using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Class which holds all information about a nested query specification.
	/// </summary>
	public class NestedQuerySpecification
	{
		#region Nested classes

		/// <summary>
		/// Private class which holds information about a single predicate used in a correlation filter.
		/// </summary>
		internal class PredicateInfo
		{
			/// <summary>
			/// Records one correlation predicate between a parent field and a child field, along
			/// with the positions of those fields in their rows.
			/// </summary>
			internal PredicateInfo(IEntityFieldCore parentField, IEntityFieldCore childField, int parentFieldIndex, int childFieldIndex, 
									IPredicate correlationPredicate, string parentFieldNewFieldAlias, string childFieldNewFieldAlias, 
									bool parentIsLeftField)
			{
				ParentField = parentField;
				ChildField = childField;
				ParentFieldIndex = parentFieldIndex;
				ChildFieldIndex = childFieldIndex;
				CorrelationPredicate = correlationPredicate;
				ParentIsLeftField = parentIsLeftField;
				ParentFieldNewFieldAlias = parentFieldNewFieldAlias;
				ChildFieldNewFieldAlias = childFieldNewFieldAlias;
			}

			public IEntityFieldCore ParentField { get; set; }
			public IEntityFieldCore ChildField { get; set; }
			public int ParentFieldIndex { get; set; }
			public int ChildFieldIndex { get; set; }
			public IPredicate CorrelationPredicate { get; set; }
			public bool ParentIsLeftField { get; set; }
			public string ParentFieldNewFieldAlias { get; set; }
			public string ChildFieldNewFieldAlias { get; set; }
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public NestedQuerySpecification(QueryExpression nestedQuery, int indexInResultRow, List<IPredicate> correlationFilters)
		{
			NestedQuery = nestedQuery;
			IndexInResultRow = indexInResultRow;
			CorrelationFilters = correlationFilters;
			// A null list is replaced with an empty one, so CorrelationFilters is never null after
			// construction.
			if(correlationFilters==null)
			{
				CorrelationFilters = new List<IPredicate>();
			}
			CorrelationPredicateInfos = new List<PredicateInfo>();
		}


		/// <summary>
		/// Processes the correlation filters found in unioned queries.
		/// </summary>
		internal void ProcessCorrelationFiltersInUnionedQueries(IElementCreatorCore generatedCodeElementCreator, MappingTracker trackedMappings)
		{
			if(this.NestedQuery.UnionedQueriesSpecified)
			{
				ProcessContainedUnionedQueries(generatedCodeElementCreator, trackedMappings, this.NestedQuery.UnionedQueries);
			}
		}


		/// <summary>
		/// Gets the field indices for complete correlation filters, specified by parentFields.
		/// </summary>
		/// <param name="parentFields">if true, returns the indices of the parent fields, otherwise of the child fields.</param>
		internal List<int> GetFieldIndicesForCompleteCorrelationFilter(bool parentFields)
		{
			var toReturn = new List<int>();
			// The result follows the order in which predicate infos were added, so parent and
			// child index lists built from the same instance line up pair by pair.
			foreach(var predicateInfo in this.CorrelationPredicateInfos)
			{
				toReturn.Add(parentFields ? predicateInfo.ParentFieldIndex : predicateInfo.ChildFieldIndex);
			}
			return toReturn;
		}


		/// <summary>
		/// Adds the predicate info.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <param name="parentField">The parent field.</param>
		/// <param name="childField">The child field.</param>
		/// <param name="parentFieldIndex">Index of the parent field.</param>
		/// <param name="childFieldIndex">Index of the child field.</param>
		/// <param name="parentFieldNewFieldAlias">Name of the parent field new field.</param>
		/// <param name="childFieldNewFieldAlias">Name of the child field new field.</param>
		/// <param name="parentIsLeftField">if set to <c>true</c> [parent is left field].</param>
		internal void AddPredicateInfo(IPredicate predicate, IEntityFieldCore parentField, IEntityFieldCore childField, int parentFieldIndex, int childFieldIndex, 
										string parentFieldNewFieldAlias, string childFieldNewFieldAlias, bool parentIsLeftField)
		{
			this.CorrelationPredicateInfos.Add(new PredicateInfo(parentField, childField, parentFieldIndex, childFieldIndex, predicate, 
										parentFieldNewFieldAlias, childFieldNewFieldAlias, parentIsLeftField));
		}


		/// <summary>
		/// Strips the correlation filters from the nested query filter.
		/// </summary>
		internal void StripCorrelationFiltersFromNestedQueryFilter()
		{
			// The filters are removed from the nested query's own filter so they are not emitted
			// as SQL; correlation is applied to rows afterwards instead.
			this.NestedQuery.FilterToUse = LinqUtils.RemovePredicatesFromFilter(this.CorrelationFilters, this.NestedQuery.FilterToUse);
		}



		/// <summary>
		/// Processes the contained unioned queries for correlation filters.
		/// </summary>
		/// <param name="generatedCodeElementCreator"></param>
		/// <param name="trackedMappings"></param>
		/// <param name="toProcess">To process.</param>
		private void ProcessContainedUnionedQueries(IElementCreatorCore generatedCodeElementCreator, MappingTracker trackedMappings, UnionList<SetExpression> toProcess)
		{
			if(toProcess == null)
			{
				return;
			}

			// process its unioned queries til no more unions exist.
			foreach(var union in toProcess)
			{
				var subqueryInUnion = union.RepresentedElement as QueryExpression;
				if(subqueryInUnion != null)
				{
					var sourcesInSubQuery = subqueryInUnion.FindSourceAliases(generatedCodeElementCreator, true);
					var correlationFilters = subqueryInUnion.FindCorrelationFilterPredicates(generatedCodeElementCreator, trackedMappings);
					foreach(var correlationFilter in correlationFilters)
					{
						var cfre = correlationFilter as FieldCompareExpressionPredicate;
						if(cfre != null)
						{
							var leftOperand = cfre.FieldCore;
							// The right operand is assumed to be a field wrapped as the left
							// operand of the compared expression; any other content fails the
							// cast.
							var rigthOperand = (IEntityFieldCore)cfre.ExpressionToCompareWith.LeftOperand.Contents;
							var leftOperandClone = LinqUtils.CloneField(leftOperand);
							var rigthOperandClone = LinqUtils.CloneField(rigthOperand);
							// A clone without its own alias takes the predicate's alias, so the
							// source check below can see which side belongs to this subquery.
							if(leftOperandClone.ObjectAlias.Length <= 0)
							{
								if(!string.IsNullOrEmpty(correlationFilter.ObjectAlias))
								{
									leftOperandClone.ObjectAlias = correlationFilter.ObjectAlias;
								}
							}
							// Whichever side belongs to one of this subquery's sources is added to
							// its projection, so the value is present in the result rows for
							// correlation once the filter is removed.
							LinqUtils.AddFieldToProjectionIfNotPresent(sourcesInSubQuery.Contains(leftOperandClone.ObjectAlias) ? leftOperandClone : rigthOperandClone, subqueryInUnion.Projection, generatedCodeElementCreator);
						}
					}
					// all examined correlation projection fields are now added as projection
					subqueryInUnion.FilterToUse = LinqUtils.RemovePredicatesFromFilter(correlationFilters, subqueryInUnion.FilterToUse);
					// Recursion handles unions nested inside unions, down to queries that have
					// none.
					ProcessContainedUnionedQueries(generatedCodeElementCreator, trackedMappings, subqueryInUnion.UnionedQueries);
				}
			}
		}


		/// <summary>
		/// Gets or sets the nested query.
		/// </summary>
		/// <value>The nested query.</value>
		public QueryExpression NestedQuery { get; set; }

		/// <summary>
		/// Gets or sets the index in the intermediate result row where the sub-row of the nested query can be found.
		/// </summary>
		public int IndexInResultRow { get; set; }

		/// <summary>
		/// List of correlation filters
		/// </summary>
		public List<IPredicate> CorrelationFilters { get; set; }

		/// <summary>
		/// Rowcomparerfunc which will be used at execution to compare the parent sub-row with the child sub-row. This delegate is created
		/// when the query is executed.
		/// </summary>
		public CorrelationFilterFunc RowComparerFunc { get; set; }


		/// <summary>
		/// Gets or sets the correlation predicate infos.
		/// </summary>
		/// <value>The correlation predicate infos.</value>
		internal List<PredicateInfo> CorrelationPredicateInfos { get; private set; }
	}
}
