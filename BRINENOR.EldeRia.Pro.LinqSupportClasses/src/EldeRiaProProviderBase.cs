using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Base class for Linq Query Providers for SelfServicing. It provides all Linq Query Provider based query processing, to allow namespace specific
	/// query providers to be easily created by deriving from this class.
	/// </summary>
	public abstract class EldeRiaProProviderBase : IQueryProvider
	{
		#region Class Member Declarations
		private Dictionary<HandlerState, Expression> _evaluatedExpressionsPerState;
		private readonly IElementCreatorCore _creator;
		private FunctionMappingStore _customFunctionMappings;
		private readonly bool _selfServicing;
		#endregion

		#region Abstract methods
		/// <summary>
		/// Executes the query which projects EntityProjections, with element type T 
		/// </summary>
		/// <param name="toExecute">The query to execute.</param>
		/// <returns>IList instance with results, which part of the needs to be C# casted to a typed list before returning to the call.</returns>
		protected abstract object ExecuteEntityProjection(QueryExpression toExecute);
		

		/// <summary>
		/// Executes the query which projects ValueListProjections, with element type T 
		/// </summary>
		/// <param name="toExecute">The query to execute.</param>
		/// <returns>IList instance with results, which part of the needs to be C# casted to a typed list before returning to the call.</returns>
		protected abstract object ExecuteValueListProjection(QueryExpression toExecute);
		
		/// <summary>
		/// Gets the DQE function mappings, which map runtime functions to function calls.
		/// </summary>
		protected abstract FunctionMappingStore GetDQEFunctionMappings();

		/// <summary>
		/// Creates a new instance of the vendor dependent type implementing ITemplateGroupSpecificCreator. 
		/// </summary>
		protected abstract ITemplateGroupSpecificCreator CreateTemplateGroupCreator();

		#endregion
	
		/// <summary>
		/// CTor.
		/// </summary>
		/// <param name="creator">The creator to use for generated code instances.. </param>
		/// <param name="customFunctionMappings">The custom function mappings.</param>
		/// <param name="selfServicing">if set to <see langword="true" /> running in self-servicing mode.</param>
		protected EldeRiaProProviderBase(IElementCreatorCore creator, FunctionMappingStore customFunctionMappings, bool selfServicing)
		{
			_creator = creator;
			_customFunctionMappings = customFunctionMappings;
			_selfServicing = selfServicing;
		}
		
		
		/// <summary>
		/// Executes the specified expression.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>object instance to return to the caller.</returns>
		protected virtual object Execute(Expression expression) 
		{
			// Handle the expression tree.
			Expression handledExpression = HandleExpressionTree(expression);
			return ExecuteExpression(handledExpression);
		}
		

		/// <summary>
		/// Handles the expression tree.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>
		/// The handled expression.
		/// </returns>
		/// <exception cref="ORMUnsupportedNodeException">Thrown when a requested expression type isn't supported by the current handler.</exception>
		/// <exception cref="ORMQueryConstructionException">Thrown when a constructed query is malformed w.r.t. EldeRia Pro.</exception>
		/// <exception cref="ORMException">Thrown when a generic exception has occurred.</exception>
		private Expression HandleExpressionTree(Expression expression)
		{
			// store initial expression as is.
			_evaluatedExpressionsPerState = new Dictionary<HandlerState, Expression> { { HandlerState.Start, expression } };
			FunctionMappingsContainer functionMappingsContainer = GetAllFunctionMappings();
			var tracker = new MappingTracker(_selfServicing);
			var frameworkSpecificCreator = this.CreateTemplateGroupCreator();
			Expression toHandle = expression;

			// pre-processor pass
			tracker.IsPreprocessing = true;
			var preProcessor = new PreProcessor(_creator, frameworkSpecificCreator, tracker, functionMappingsContainer);
			preProcessor.TraceInitialExpression(expression);
			toHandle = preProcessor.HandleExpression(toHandle);
			// GroupJoin requires the source elements to be available in a QueryExpression. So merge the projection in the 'from' element into
			// the query, as we need to extract the elements required for the groupby by handling it as a 'joining' QueryExpression, this means
			// the sourcequeryexpression has to be merged into the query tree.
			if(toHandle.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.GroupJoin)
			{
				((GroupJoinExpression)toHandle).UseProjectionInHandler = true;
			}

			// The state is recorded before the IGrouping wrap, so the stored expression is the
			// pre-processor output without the wrapper.
			_evaluatedExpressionsPerState.Add(HandlerState.PreProcessorComplete, toHandle);
			toHandle = preProcessor.WrapIGroupingIfNecessary(toHandle);
			tracker.IsPreprocessing = false;

			// extract entity type/entity field/expression pairs, it also extracts alias scopes.
			var aliasScoper = new AliasScoper(_creator, frameworkSpecificCreator, tracker, functionMappingsContainer);
			toHandle = aliasScoper.HandleExpression(toHandle);
			_evaluatedExpressionsPerState.Add(HandlerState.AliasScopesFound, toHandle);
			var initialSet = toHandle as SetExpression;
			// A non-set result, such as a bare entity selected from the from-clause, is wrapped in
			// a SelectExpression that projects it. This gives the later passes a querying element
			// to work on.
			if(initialSet == null)
			{
				// convert the expression into a QueryExpression. This fixes scenario's where the initial query has a selection step for example: 
				// from x in ... where ... select <entity in from-clause>. In that case, the query has to be converted into a querying element before
				// the final entity can be turned into a projection element. 
				var initialQuery = new SelectExpression(toHandle.Type);
				initialQuery.AssignNewAliasIfRequired(tracker);
				initialQuery.Projection = new ProjectionExpression(toHandle.Type, Expression.Lambda(toHandle));
				toHandle = initialQuery;
			}
			else if(initialSet.ContainedAliases==null)
			{
				// the SetExpression doesn't have initial aliases set. Use the ones captured by the AliasScoper
				initialSet.ContainedAliases = aliasScoper.InitialContainer;
			}

			// member access evaluator pass. Will scan the query for .Key, .TKey, .Element and .TElement member accesses. 
			// These have to be optimized away, or they have to create code which returns the right values. The MemberAccessEvaluator
			// will recognize these and will do the rewrite. 
			tracker.ReturnRealAliasForGroupByScopeElements = true;
			var memberAccessEvaluator = new MemberAccessEvaluator(_creator, frameworkSpecificCreator, tracker, functionMappingsContainer);
			toHandle = memberAccessEvaluator.HandleExpression(toHandle);
			_evaluatedExpressionsPerState.Add(HandlerState.EntityTypeAndEntityFieldsRecognized, toHandle);
			tracker.ReturnRealAliasForGroupByScopeElements = false;

			// QueryExpressionBuilder pass
			var queryExpressionBuilder = new QueryExpressionBuilder(_creator, frameworkSpecificCreator, tracker, functionMappingsContainer);
			toHandle = queryExpressionBuilder.HandleExpression(toHandle);
			_evaluatedExpressionsPerState.Add(HandlerState.QueryExpressionBuild, toHandle);

			// There can now be more than one QueryExpression in the tree, which has to be merged before the tree can be executed. 
			// Do this by running the query expression builder repeatedly until the expression has been reduced.
			while(toHandle.NodeType.GetEldeRiaProExpressionType()!=EldeRiaProExpressionType.Query)
			{
				var asSet = toHandle as SetExpression;
				// make sure set expressions project, otherwise the tree can't be reduced
				if(asSet!=null)
				{
					// The builder can only merge a set into its parent when the set projects, so
					// this is forced on every round before handing the set back.
					asSet.RequiresProjection = true;
				}
				Expression toMerge = toHandle;
				Expression mergedToHandle = queryExpressionBuilder.HandleExpression(toMerge);
				// The builder returning the same instance while the tree is still not a Query
				// means no further merge is possible. Without this break the loop would never end.
				if(mergedToHandle==toMerge && mergedToHandle.NodeType.GetEldeRiaProExpressionType()!=EldeRiaProExpressionType.Query)
				{
					// no merge found, stop reducing. 
					break;
				}
				toHandle = mergedToHandle;
				// This uses the indexer, not Add, because the loop can run several times. A second
				// Add of the same state key would throw.
				_evaluatedExpressionsPerState[HandlerState.TreeReduced] = toHandle;
			}
			
			// Reduction can stop on a node that never became a Query, for example when an
			// IsAllTrue is present. The coercer turns it into a Query so ExecuteExpression does
			// not throw on the node type.
			if(toHandle.NodeType.GetEldeRiaProExpressionType()!=EldeRiaProExpressionType.Query)
			{
				// there's no query built up, this can happen when e.g. a IsAllTrue is included in the expression. Coerce it.
				var queryExpressionCoercer = new QueryExpressionCoercer(_creator, frameworkSpecificCreator, tracker, functionMappingsContainer);
				toHandle = queryExpressionCoercer.HandleExpression(toHandle);
			}
			

			// correct left-outer join alias names. They currently are equal to the actual alias, which isn't correct: they mean the alias of the
			// lhs of the join. 
			if(memberAccessEvaluator.FromToAliasesForDefaultIfEmptysFound.Count > 0)
			{
				LinqUtils.CorrectAliasesOfDefaultIfEmptyElements(toHandle, memberAccessEvaluator.FromToAliasesForDefaultIfEmptysFound);
			}
		
			return toHandle;
		}


		/// <summary>
		/// Gets all function mappings.
		/// </summary>
		private FunctionMappingsContainer GetAllFunctionMappings()
		{
			// The order of stores is precedence: custom mappings come before the DQE mappings so
			// they are scanned first. A null store is left out rather than added.
			var toReturn = new List<FunctionMappingStore>();
			// Get the custom mappings first, which have precedence, and thus have to be scanned first.
			if(_customFunctionMappings != null)
			{
				toReturn.Add(_customFunctionMappings);
			}
			var dqeStore = GetDQEFunctionMappings();
			if(dqeStore != null)
			{
				toReturn.Add(dqeStore);
			}
			return new FunctionMappingsContainer(toReturn);
		}


		/// <summary>
		/// Executes the expression which was just handled.
		/// </summary>
		/// <param name="handledExpression">The handled expression.</param>
		/// <exception cref="ORMQueryConstructionException">Thrown when the expression couldn't be transformed into a valid EldeRia Pro query execution</exception>
		private object ExecuteExpression(Expression handledExpression)
		{
			var executableQueryExpression = handledExpression as QueryExpression;
			if(executableQueryExpression == null)
			{
				string expressionNodeType = handledExpression.NodeType.ToString();
				if(handledExpression.NodeType.IsEldeRiaProExpression())
				{
					expressionNodeType = handledExpression.NodeType.GetEldeRiaProExpressionType().ToString();
				}
				throw new ORMQueryConstructionException(
					string.Format("The Linq expression to execute isn't a QueryExpression but an expression of type: {0}", expressionNodeType));
			}

			// create temporary projection if due
			executableQueryExpression.Projection = LinqUtils.CreateProjectionForQueryIfNoProjectionAvailable(executableQueryExpression, this.CreateTemplateGroupCreator());
			// Linq will call execute also if we're going to fetch a single instance, to also make it possible to Update or Delete that
			// single instance. Hence we can't check on the handled expression and have to check on the data container type.
			if (!executableQueryExpression.Type.IsEnumerableType()
				&& executableQueryExpression.MaxNumberOfElementsToReturn == 0
				&& !typeof(IEntityCore).IsAssignableFrom(executableQueryExpression.Type))
			{
				// execute a single element fetch
				executableQueryExpression.MaxNumberOfElementsToReturn = 1;
			}
			// Paging is rewritten after the single-element limit is applied, so a Skip without a
			// Take becomes a page of one row.
			CheckPagingParameters(executableQueryExpression);
			object toReturn;
			switch(executableQueryExpression.Projection.TypeOfProjection)
			{
				case ProjectionType.EntityProjection:
					toReturn = ExecuteEntityProjection(executableQueryExpression);
					break;
				case ProjectionType.ValueListProjection:
					toReturn = ExecuteValueListProjection(executableQueryExpression);
					break;
				default:
					throw new ORMQueryConstructionException(
						string.Format("The QueryExpression expression has a projection with an unsupported type: {0}",
									  executableQueryExpression.Projection.TypeOfProjection));
			}

			// if the resultset count check is enabled, check it
			if(executableQueryExpression.ThrowExceptionIfResultHasMoreThanOneElement || executableQueryExpression.ThrowExceptionIfResultHasLessThanOneElement)
			{
				var resultList = toReturn as System.Collections.IList;
				if(resultList != null)
				{
					if(resultList.Count != 1)
					{
						// The less-than-one rule is set only for Single(). SingleOrDefault() sets
						// only the more-than-one rule, so an empty result passes there.
						if((resultList.Count <= 0) && executableQueryExpression.ThrowExceptionIfResultHasLessThanOneElement)
						{
							throw new NotSupportedException(string.Format("The query should have resulted in 1 element due to the usage of Single(), though resulted in {0} elements being returned.", resultList.Count));
						}
						if((resultList.Count > 1) && executableQueryExpression.ThrowExceptionIfResultHasMoreThanOneElement)
						{
							throw new NotSupportedException(string.Format("The query should have resulted in at most 1 element due to the usage of Single() or SingleOrDefault(), though resulted in {0} elements being returned.", resultList.Count));
						}
					}
				}
			}
			
			return toReturn;
		}
		

		/// <summary>
		/// Evaluates the expression tree.
		/// </summary>
		/// <param name="toEvaluate">To evaluate.</param>
		internal void EvaluateExpressionTree(Expression toEvaluate)
		{
			// This runs every rewrite pass and records each state, but executes nothing and
			// discards the result.
			this.HandleExpressionTree(toEvaluate);
		}


		/// <summary>
		/// Materializes the current level data and sends the projectors information about the projected values.
		/// </summary>
		/// <param name="valueProjectors">The value projectors.</param>
		/// <param name="projector">The projector.</param>
		/// <param name="currentLevelData">List where data projectors are used to build the projection up in.</param>
		protected static void MaterializeCurrentLevelData(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, List<object[]> currentLevelData)
		{
			int numberOfValues;
			foreach(object[] dataRow in currentLevelData)
			{
				// The write index is reset per row. It advances in step with i, so each result
				// lands at the position of its projector.
				numberOfValues = 0;
				var projectionResults = new object[valueProjectors.Count];
				for(int i = 0; i < valueProjectors.Count; i++)
				{
					projectionResults[numberOfValues++] = valueProjectors[i].ProjectValue(dataRow);
				}
				projector.AddProjectionResultToContainer(valueProjectors, projectionResults);
			}
		}

		/// <summary>
		/// Checks the projection to see if it can be executed, i.e. if it contains all required information.
		/// </summary>
		/// <param name="toCheck">To check.</param>
		protected static void CheckProjection(ProjectionDefinition toCheck)
		{
			// Only value list projections need a projection lambda. Every other type passes
			// without a check.
			if(toCheck.TypeOfProjection != ProjectionType.ValueListProjection)
			{
				return;
			}
			var valueProjection = toCheck as ValueListProjectionDefinition;
			if(valueProjection != null)
			{
				if(valueProjection.ProjectionInstantiatorLambda == null)
				{
					throw new ORMQueryConstructionException(
						string.Format(
							"There's no projection lambda found, which means there's no way to produce a projection with valid values with the query you've "
							 + "specified. It can't create the resultset of type '{0}'. Please reformulate the query, as this is likely caused by an invalid group by query (i.e. a group by without aggregates nor final projection).",
							valueProjection.DestinationType.FullName));
				}
			}
		}


		/// <summary>
		/// Produces additional, nested level, filter if data found in the dataset which thus currentLevelData contains row data usable for nested,
		/// parameterized prefetches. Returns a non-empty predicate expression if self-scoping is required, otherwise an empty predicate expression instance.
		/// </summary>
		/// <param name="currentLevelData">List with all the entity data for the current entity type.</param>
		/// <param name="currentLevelFilter">The current level filter. Nested level query specifications will get a subset of the results compared to the current level, 
		/// because nested fetches take the start queries into account. Nested fetches will thus not potentially fetch related instances which are related to filtered
		/// out data rows or entity instances.</param>
		/// <param name="currentLevelRelations"> The current level relations.</param>
		/// <param name="nestedQuery">The nested query.</param>
		/// <param name="parameterizedPrefetchPathThreshold">The parameterized prefetch path threshold.</param>
		/// <param name="frameworkSpecificCreator">The framework specific creator.</param>
		/// <returns>
		/// Predicate with self-scoping or empty instance.
		/// </returns>
		protected static IPredicateExpression ProduceNestedQueryAdditionalFilter(List<object[]> currentLevelData, IPredicateExpression currentLevelFilter, 
																				 IRelationCollection currentLevelRelations, NestedQuerySpecification nestedQuery, 
																				 int parameterizedPrefetchPathThreshold, ITemplateGroupSpecificCreator frameworkSpecificCreator)
		{
			var toReturn = new PredicateExpression();
			var nestedLevelAdditionalFilters = LinqUtils.DetermineDifferentValuesForNestedQueryFilter(currentLevelData, nestedQuery);
			// if there's no additional filter found, such as no data is found, return
			if(nestedLevelAdditionalFilters.Count <= 0)
			{
				return toReturn;
			}

			// Additional filters are available. 
			// 1) if the number of different values found * the number of correlation predicates < the parameterized prefetch path threshold,
			//    for every different combination of values build a predicate. So: e.g. EmployeeID=1, EmployeeID=4 etc. in the case of single field
			//    correlation. In case correlation is over multiple fields, OR-join a number of filters, e.g. (ID=1 AND Hiredate=2).
			// 2) if the number of different values found exceeds the threshold, an EntitySetExists filter is created. This set and nested sets are
			//    spawned off as subquery with Exists( .. )
			if(nestedLevelAdditionalFilters.Count * nestedQuery.CorrelationPredicateInfos.Count < parameterizedPrefetchPathThreshold)
			{
				if(nestedQuery.CorrelationPredicateInfos.Count == 1)
				{
					// only 1 correlation predicate over 1 field. Create a predicate list with all different values and use IN
					var differentValues = new ArrayList(nestedLevelAdditionalFilters.Values);
					// Several distinct values on a single field become one range (IN) predicate.
					// Exactly one value becomes an equality compare.
					if(differentValues.Count > 1)
					{
						toReturn.Add(frameworkSpecificCreator.CreateFieldCompareRangePredicate(nestedQuery.CorrelationPredicateInfos[0].ChildField, differentValues));
					}
					else
					{
						// can only occur when a collection was fetched already (collection navigator scenario), so no null check.
						toReturn.Add(frameworkSpecificCreator.CreateFieldCompareValuePredicate(nestedQuery.CorrelationPredicateInfos[0].ChildField,
																					   ComparisonOperator.Equal, differentValues[0]));
					}
				}
				else
				{
					// for each different filter combination build up a single predicate with an AND-filter. OR them into a single filter
					// which represents additional filtering to be done. Usable for navigators (collection)
					foreach(KeyValuePair<string, object> entry in nestedLevelAdditionalFilters)
					{
						var filterOnUniqueValues = new PredicateExpression();
						// key in this entry isn't important, uniqueness is represented by the combination of ccorrelation data, not as a key here.
						var filterPerCombination = (List<object>)entry.Value;
						
						for(int i = 0; i < nestedQuery.CorrelationPredicateInfos.Count; i++)
						{
							// I can't test for null here because it's a single correlation predicate
							filterOnUniqueValues.AddWithAnd(frameworkSpecificCreator.CreateFieldCompareValuePredicate(nestedQuery.CorrelationPredicateInfos[i].ChildField, ComparisonOperator.Equal, filterPerCombination[i]));
						}
						// One AND group per distinct parent combination, joined with OR. For
						// example, (ID=1 AND Hiredate=2) OR (ID=4 AND Hiredate=5).
						toReturn.AddWithOr(filterOnUniqueValues);
					}
				}
			}
			else
			{
				// An empty predicate is returned here, not null, so the nested set does not
				// inherit self-scoping and must scope itself.
				if(currentLevelFilter == null)
				{
					// no current level filter passed in, pass in an empty predicate (not a null predicate!) to the correlated subquery :
					// this prevents the set from inheriting self-scoping, which is needed (the nested child has to self-scope itself)
					return toReturn;
				}

				var correlatedSetFilter = new PredicateExpression();
				var correlatedSetRelations = new RelationCollection();
				if(!currentLevelFilter.IsEmpty())
				{
					correlatedSetFilter.Add(currentLevelFilter);
				}
				if(!currentLevelRelations.IsEmpty())
				{
					correlatedSetRelations.AddRange(currentLevelRelations);
				}
				foreach(NestedQuerySpecification.PredicateInfo info in nestedQuery.CorrelationPredicateInfos)
				{
					correlatedSetFilter.AddWithAnd(info.CorrelationPredicate);
				}
				// The EXISTS subquery repeats the current-level filter and relations, then
				// AND-adds every correlation predicate. The outer field is taken from the first
				// correlation predicate only.
				toReturn.Add(frameworkSpecificCreator.CreateFieldCompareSetPredicate(null, nestedQuery.CorrelationPredicateInfos[0].ParentField,
																					 SetOperator.Exists, correlatedSetFilter, correlatedSetRelations,
																					 null, null, 0, string.Empty, false));
			}
			return toReturn;
		}

		/// <summary>
		/// Method which will create a projector for multi value projections.
		/// </summary>
		/// <param name="containerElementType">Type of the container element.</param>
		/// <param name="results">The container for the results.</param>
		/// <param name="projectionInstantiator">The function which is used to instantiate the projection DTO.</param>
		/// <param name="indices">The indices for projected fields in the projction instantiators parameter.</param>
		/// <param name="preProjectionDataBuckets">The pre-projection data buckets to use with multi-values projections during GroupJoin handling.</param>
		/// <returns>
		/// A multi-values projector which will project a container per row
		/// </returns>
		protected static IGeneralDataProjector CreateMultiValueProjector(Type containerElementType, IList results, ProjectionValueProducerFunc projectionInstantiator, int[] indices, List<EntityPreProjectionData> preProjectionDataBuckets)
		{
			// create the efficient projector to use.
			Type valueProjectorType = typeof(DataProjectorToObjectList<>).MakeGenericType(new[] { containerElementType });
			// The projector is built by reflection because the element type is known only at run
			// time. The constructor arguments must stay in this order.
			return (IGeneralDataProjector)Activator.CreateInstance(valueProjectorType, new object[] { results, projectionInstantiator, indices, preProjectionDataBuckets });
		}

		/// <summary>
		/// Utility method to create the container to store the results in for the [To]List() and variants call.
		/// </summary>
		/// <param name="containerElementType">Type of the container element.</param>
		/// <param name="generatedCodeElementCreator">The generated code element creator, which is used to create the right collection IList object</param>
		/// <returns>
		/// an empty, typed instance of an IList to store the results in.
		/// </returns>
		protected static IList CreateResultsContainer(Type containerElementType, IElementCreatorCore generatedCodeElementCreator)
		{
			IList toReturn;
			// An entity element type with a creator gets the entity collection from its factory.
			// The IEntity case is tried first and IEntity2 is the fallback. Any other type gets a
			// plain List of that type.
			if(typeof(IEntityCore).IsAssignableFrom(containerElementType) && generatedCodeElementCreator != null)
			{
				// create an EntityCollection, which is instantiated using the element creator.
				IEntityCore entity = LinqUtils.CreateEntityInstanceFromEntityType(containerElementType, generatedCodeElementCreator);
				var asEntity = entity as IEntity;
				if(asEntity == null)
				{
					toReturn = (IList)((IEntity2)entity).GetEntityFactory().CreateEntityCollection();
				}
				else
				{
					toReturn = (IList)asEntity.GetEntityFactory().CreateEntityCollection();
				}
			}
			else
			{
				toReturn = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new[] { containerElementType }));
			}
			return toReturn;
		}


		/// <summary>
		/// Replaces the first field in the fields passed in with a field taken from the last merged source's projection, if there are no relations
		/// and the first field has an expression but no containing object, so it has no source to read from.
		/// </summary>
		/// <param name="fields">The fields to fix up.</param>
		/// <param name="relationsToUse">The relations to use.</param>
		/// <param name="lastMergedSourceWithProjection">The last merged source with a projection.</param>
		/// <param name="generatedCodeElementCreator">The generated code element creator.</param>
		protected static void FixupFieldIfNoSourceFound(IEnumerable fields, IRelationCollection relationsToUse, Expression lastMergedSourceWithProjection, IElementCreatorCore generatedCodeElementCreator)
		{
			// Replacement only happens with no relations, a last merged source, at least one
			// field, and a first field that has an expression but no containing object. In every
			// other case the fields are left untouched.
			if(!relationsToUse.IsEmpty())
			{
				return;
			}
			if(lastMergedSourceWithProjection == null)
			{
				return;
			}
			IEntityFieldCore firstField = null;
			foreach(IEntityFieldCore field in fields)
			{
				firstField = field;
				break;
			}
			if(firstField == null)
			{
				return;
			}
			if(((IFieldInfo)firstField).ContainingObjectName.Length > 0 || firstField.ExpressionToApply == null)
			{
				return;
			}

			ProjectionDefinition sourceProjection;
			string objectAlias = string.Empty;
			if(lastMergedSourceWithProjection.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Query)
			{
				sourceProjection = ((QueryExpression)lastMergedSourceWithProjection).Projection;
			}
			else
			{
				var sourceEntity = (EntityExpression)lastMergedSourceWithProjection;
				sourceProjection = new EntityProjectionDefinition(sourceEntity.EntityType, sourceEntity.Alias);
			}
			if(sourceProjection.TypeOfProjection == ProjectionType.EntityProjection)
			{
				objectAlias = ((EntityProjectionDefinition)sourceProjection).Alias.AliasString;
			}

			IEntityFieldCore replacementField = LinqUtils.CloneField(LinqUtils.GetFirstFieldInProjection(sourceProjection, generatedCodeElementCreator));
			replacementField.ExpressionToApply = firstField.ExpressionToApply;
			replacementField.Alias = firstField.Alias;
			replacementField.AggregateFunctionToApply = firstField.AggregateFunctionToApply;
			// The cloned field keeps its own object alias when it has one. Only an empty alias
			// takes the alias of the source entity projection, which stays empty for a value list
			// source.
			if(replacementField.ObjectAlias.Length <= 0)
			{
				replacementField.ObjectAlias = objectAlias;
			}

			// Self-servicing fields use IEntityFields. Any other collection is treated as
			// IEntityFields2, and index 0 is overwritten in place.
			var selfServicingFields = fields as IEntityFields;
			if(selfServicingFields == null)
			{
				((IEntityFields2)fields)[0] = (IEntityField2)replacementField;
				return;
			}
			selfServicingFields[0] = (IEntityField)replacementField;
		}


		/// <summary>
		/// Helper method to check pagination parameters and to rewrite them to the proper numbers, if a rewrite is necessary.
		/// </summary>
		/// <param name="toCheck">The query expression to check.</param>
		private static void CheckPagingParameters(QueryExpression toCheck)
		{
			// Rewrite pagination indication. EldeRia Pro requires exact pagenumber/pagesize combinations but allows overlapping info. 
			// It can't determine empty pages, because COUNT(1-x-)=x is expensive. EldeRia Pro allows easy pagination. Linq, however, only
			// allows a Skip. To support this anyway, we have to rewrite the pagenumber/pagesize to the right skip value. It will however
			// only allow rewrites which will result into a skip value. If you neither specify a proper pagenumber nor pagesize but specify
			// a skip and a take, we can rewrite that. Any other combination we can't.
			if((toCheck.PageSize > 0 && toCheck.PageNumber > 0) || toCheck.NumberOfRowsToSkip <= 0)
			{
				// no work to do as all values are ok, or the value set is rejected as we simply can't rewrite 
				return;
			}

			// So: you have to have [AS_Take]-[AS_NumberOfRowsToSkip]. PageNumber/PageSize will be overwritten. Multiplication only, as indicated.
			if(toCheck.MaxNumberOfElementsToReturn > 0 && toCheck.NumberOfRowsToSkip > 0)
			{
				// Only a Skip that is an exact multiple of Take maps onto whole pages. Skip 25
				// with Take 10 has no matching page and throws instead of returning shifted rows.
				if(toCheck.NumberOfRowsToSkip % toCheck.MaxNumberOfElementsToReturn != 0)
				{
					throw new ORMQueryConstructionException(string.Format("A Skip-Take combination was specified which can't be translated to a valid pageNumber-pageSize combination for the EldeRia Pro api: The Skip value '{0}' isn't a multiplication of the Take value '{1}'.", toCheck.NumberOfRowsToSkip, toCheck.MaxNumberOfElementsToReturn));
				}
				// ok: we can translate this. The templates require a pagesize of the amount of rows we want to have it itendef (not just the projected elements, it's not possible to e.g. update a grouping's elements 
				// this way), hence pagesize is set to num of rows to return, as that's what the developer wants, and page number is set to the resulting number
				toCheck.PageSize = toCheck.MaxNumberOfElementsToReturn;
				// Skip is a whole multiple of Take here, so the page number is one past the
				// quotient. For example, Skip 20 and Take 10 give page size 10 and page number 3,
				// which starts at row 21.
				toCheck.PageNumber = ((int)(toCheck.NumberOfRowsToSkip / toCheck.MaxNumberOfElementsToReturn)) + 1;
			}
		}



		#region IQueryProvider Members
		IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression) 
		{
			return new EldeRiaProQuery<TElement>(this, expression);
		}

		IQueryable IQueryProvider.CreateQuery(Expression expression)
		{
			Type elementType = expression.Type;
			// The element type is the first generic argument, or the expression type itself when
			// that is not generic. Either way it must give an IQueryable the expression type can
			// be assigned to.
			if (expression.Type.IsGenericType)
			{
				elementType = expression.Type.GetGenericArguments()[0];
			}
			Type queryableType = typeof(IQueryable<>).MakeGenericType(elementType);
			if (!queryableType.IsAssignableFrom(expression.Type))
			{
				throw new ArgumentException("expression isn't queryable");
			}
			
			Type constructedType = typeof(EldeRiaProQuery<>).MakeGenericType(elementType);
			return (IQueryable)Activator.CreateInstance(constructedType, this, expression);
		}

		TResult IQueryProvider.Execute<TResult>(Expression expression)
		{
			object results = this.Execute(expression);
			return (TResult)this.PostProcessQueryResult(results, typeof(TResult));
		}

		/// <summary>
		/// Post process the query results coming from the Execute call. Will return either the result object itself, or if the resulttype
		/// is a scalar return the first item in the set of results.
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="resultType">The result type.</param>
		/// <returns>Either results, or the first element in the results.</returns>
		protected virtual object PostProcessQueryResult(object results, Type resultType)
		{
			// A string or byte[] is enumerable but still a scalar here, so it skips the list check
			// and takes the first element.
			if((resultType != typeof(string)) && (resultType != typeof(byte[])))
			{
				// no scalar. check if it's a list, and return the results as is in that case.
				if(typeof(System.Collections.IList).IsAssignableFrom(resultType) || typeof(System.Collections.ICollection).IsAssignableFrom(resultType) || resultType.IsEnumerableType())
				{
					return results;
				}
			}
			
			// It's a scalar, return the first value in results, if the results is a list.

			var asList = results as System.Collections.IList;
			object toReturn;
			// A null or empty result gives the default null value for the requested type instead
			// of throwing.
			if(asList == null || asList.Count <= 0)
			{
				// either results is null, or the list was empty. Return an instance of a Nullable&lt;T&gt; or null of the requested type. Only object 
				// is a reference type, so return a null reference if resultType is object.
				toReturn = GeneralUtils.DetermineDefaultNullValueForType(resultType);
			}
			else
			{
				toReturn = asList[0];
			}
			return toReturn;
		}


		object IQueryProvider.Execute(Expression expression)
		{
			object results = this.Execute(expression);
			return this.PostProcessQueryResult(results, expression.Type);
		}
		#endregion


		/// <summary>
		/// Gets the creator instance to use for generated code derived element instances.
		/// </summary>
		public IElementCreatorCore Creator
			{
			get { return _creator; }
		}


		/// <summary>
		/// Gets or sets the function mappings for custom mappings.
		/// </summary>
		public FunctionMappingStore CustomFunctionMappings
			{
				get { return _customFunctionMappings;}
			set { _customFunctionMappings = value;}
		}
	}
}
