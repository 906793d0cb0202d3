using System;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Class which rewrites the expression tree in such a way that the projection information is available, if available.
	/// </summary>
	public class QueryExpressionCoercer : GenericExpressionHandler
	{
		#region Class Member Declarations
		#endregion
		
		#region Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="generatedCodeElementCreator">instance to create elements which are part of the generated code</param>
		/// <param name="frameworkElementCreator">instance to create elements which are part of the ormsupportclasses framework.</param>
		/// <param name="trackedMappings">TrackedMappings class instance which keeps track of the different mappings.</param>
		/// <param name="functionMappings">mapping container which holds the mappings from .net methods, properties to generated code oriented calls in EldeRia Pro</param>
		public QueryExpressionCoercer(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator, MappingTracker trackedMappings, FunctionMappingsContainer functionMappings) : base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
		}
		#endregion


		#region Overriden HandleExpression methods
		/// <summary>
		/// Handles the entity expression. If there's a TVF link, a select expression is returned.
		/// </summary>
		/// <param name="expressionToHandle">expression to handle</param>
		/// <returns>QueryExpression with the type of the entity expression</returns>
		protected override Expression HandleEntityExpression(EntityExpression expressionToHandle)
		{
			// Without a TVF call the entity maps straight to a plain query over its entity type.
			if(expressionToHandle.WrappedTvfCall==null)
			{
				return new QueryExpression(expressionToHandle.EntityType);
			}
			
			SelectExpression selectExpressionToSubmit = new SelectExpression(expressionToHandle.Type);
			// With no source there is no projection to merge with, so merging is switched off.
			if(expressionToHandle.Source==null)
			{
				selectExpressionToSubmit.MergeIfSourceHasProjection = false;
			}
			else
			{
				// only merge with source's projection if the source doesn't require a projection
				selectExpressionToSubmit.MergeIfSourceHasProjection = !expressionToHandle.Source.RequiresProjection;
			}
			// The entity takes the TVF call's alias, and the select reuses that same alias object,
			// so both refer to the function result by one name.
			expressionToHandle.Alias = new SetAlias(expressionToHandle.WrappedTvfCall.Alias);
			selectExpressionToSubmit.Source = expressionToHandle;
			selectExpressionToSubmit.Alias = expressionToHandle.Alias;
			// Projection need and unions move from the entity onto the select, since the select
			// now stands in its place.
			selectExpressionToSubmit.RequiresProjection = expressionToHandle.RequiresProjection;
			selectExpressionToSubmit.UnionedQueries = expressionToHandle.UnionedQueries;

			// The select is built by a separate QueryExpressionBuilder that shares this handler's
			// creators and mappings, so the TVF-wrapping select becomes a QueryExpression with the
			// entity as its source.
			QueryExpression generatedExpression = (QueryExpression)new QueryExpressionBuilder(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings).HandleSelectExpression(selectExpressionToSubmit);
			// Set after the build, so whatever the builder decided, the returned query always
			// merges with a source that has a projection.
			generatedExpression.MergeIfSourceHasProjection = true;
			return generatedExpression;
		}


		/// <summary>
		/// Handles the EldeRia Pro expression expression, by checking what's passed in
		/// </summary>
		/// <param name="expressionToHandle">expression to handle</param>
		/// <returns>a QueryExpression if a scalar query was passed in, otherwise the expression passed in</returns>
		protected override Expression HandleEldeRiaProExpressionExpression(EldeRiaProExpressionExpression expressionToHandle)
		{
			Expression expressionToReturn = expressionToHandle;
			if(expressionToHandle.ExpressionObject is ScalarQueryExpression)
			{
				// turn query into a queryexpression so the ScalarQueryExpressionBuilderOperator can deal with it as it does now.
				ScalarQueryExpression scalarQuery = (ScalarQueryExpression)expressionToHandle.ExpressionObject;
				// only return fields and take over further info from the expressionToHandle
				QueryExpression extractorExpression = new QueryExpression(expressionToHandle.Type);
				// The scalar query's single select field becomes the only projected field; it gets
				// a new empty alias and the type of the wrapping expression.
				ProjectionListExpression projectionList = LinqUtils.CoerceLinqExpressionToProjectionListExpression(new EntityFieldExpression(scalarQuery.SelectField, expressionToHandle.Type, new SetAlias()), this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings);
				ValueListProjectionDefinition returnFieldProjection = new ValueListProjectionDefinition(expressionToHandle.Type, true);
				returnFieldProjection.AddProjectionListToProjection(projectionList, this.FrameworkElementCreator, this.GeneratedCodeElementCreator, this.TrackedMappings);
				extractorExpression.Projection = returnFieldProjection;
				// Filter, grouping, relations and sorting come from the scalar query unchanged,
				// while the hints come from the wrapping expression.
				extractorExpression.FilterToUse = scalarQuery.FilterToUse;
				extractorExpression.GroupByToUse = scalarQuery.GroupByClause;
				extractorExpression.RelationsToUse = scalarQuery.RelationsToUse;
				extractorExpression.SorterToUse = scalarQuery.SorterToUse;
				extractorExpression.MergeQueryHints(expressionToHandle.QueryHints);
				expressionToReturn = extractorExpression;
			}
			// Any expression object that is not a scalar query is returned as passed in.
			return expressionToReturn;
		}
		#endregion
	}
}
