using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Abstract base class for a linq to elderia pro provider. 
	/// </summary>
	public abstract class EldeRiaProProviderBase : IQueryProvider, IContextAwareElement
	{
		#region Class Member Declarations
        /// <summary>
        /// Determines whether or not always the last 'Take' the linq provider receives is respected.
        /// If you've an API/Business Logic Layer and you expect to always return only limited subsets, like 20, and the user can specify the page number
        /// it's undesirable to let the user somehow set the amount of rows to take higher than this. In that case, set this member to true, which will
        /// cause the provider to always respect the last take. 
        /// </summary>
        public static bool AlwaysUseLastSpecifiedTake = false;

        /// <summary>
        /// The maximum amount of entries per thread in the delegate cache
        /// </summary>
        public static int CacheMaxEntriesPerThread = 10000;

        /// <summary>
        /// Flag which controls if cacheable parts of LambdaExpressions should be cached
        /// </summary>
        public static bool CacheCompiledLamdbas = true;
        /// <summary>
        /// Shared by every provider instance and every thread; keyed on the string LinqUtils builds
        /// from a cacheable lambda, so equal keys reuse one compiled delegate.
        /// </summary>
        private static ConcurrentDictionary<string, Delegate> _delegateCache;
        /// <summary>
        /// Rebuilt per call of HandleExpressionTree; holds the tree as it stood after each handling
        /// stage, keyed by stage, so a later run overwrites the previous query's trace.
        /// </summary>
        private Dictionary<HandlerState, Expression> _evaluatedExpressionsPerState;
        private readonly IElementCreatorCore _creator;
        private FunctionMappingStore _customFunctionMappings;
        private readonly bool _selfServicing;
        private Context _contextToUse;
        private MappingTracker _trackedMappings;
        /// <summary>
        /// Guards only the creation and size check of _delegateCache; lookups and stores go through
        /// the concurrent dictionary without this lock.
        /// </summary>
        private static readonly object _delegateCacheLock = new object();
		#endregion


		/// <summary>CTor</summary>
		/// <param name="creator">The creator.</param>
		/// <param name="customFunctionMappings">The custom function mappings.</param>
		/// <param name="selfServicing">Flag to indicate if the query is executed in a selfservicing way</param>
        /// <param name="contextToUse">Context to use with this provider. Can be overruled in the Execute phase.</param>
        protected EldeRiaProProviderBase(IElementCreatorCore creator, FunctionMappingStore customFunctionMappings, bool selfServicing, Context contextToUse)
		{
			_creator = creator;
			_customFunctionMappings = customFunctionMappings;
			_selfServicing = selfServicing;
            _contextToUse = contextToUse;
        }

		#region Abstract methods
		/// <summary>Executes the query expression passed in, which has an entity projection.</summary>
		/// <param name="toExecute">The query expression to execute.</param>
		/// <returns>the fetched result</returns>
		protected abstract object ExecuteEntityProjection(QueryExpression toExecute);

		/// <summary>Executes the query expression passed in, which has a value list projection.</summary>
		/// <param name="toExecute">The query expression to execute.</param>
		/// <returns>the fetched result</returns>
		protected abstract object ExecuteValueListProjection(QueryExpression toExecute);

		/// <summary>Gets the function mappings of the database specific query engine.</summary>
		/// <returns>the function mapping store of the query engine, or null if not available</returns>
		protected abstract FunctionMappingStore GetDQEFunctionMappings();

		/// <summary>Creates the template group specific creator to use.</summary>
		/// <returns>the creator instance</returns>
		protected abstract ITemplateGroupSpecificCreator CreateTemplateGroupCreator();

		/// <summary>Executes the query expression passed in, which has an entity projection, asynchronously.</summary>
		/// <param name="toExecute">The query expression to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>awaitable task with the fetched result</returns>
		protected abstract Task<object> ExecuteEntityProjectionAsync(QueryExpression toExecute, CancellationToken cancellationToken);

		/// <summary>Executes the query expression passed in, which has a value list projection, asynchronously.</summary>
		/// <param name="toExecute">The query expression to execute.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>awaitable task with the fetched result</returns>
		protected abstract Task<object> ExecuteValueListProjectionAsync(QueryExpression toExecute, CancellationToken cancellationToken);
		#endregion

		#region Class Property Declarations
        /// <summary>
        /// Context associated with this element. Optional: if not set will use the Context instancing, which is a NoContext context if Context instancing is set
        /// to no context.
        /// </summary>
        public Context ContextToUse
        {
            get { return _contextToUse; }
            set { _contextToUse = value; }
        }

		/// <summary>Gets the creator instance.</summary>
		public IElementCreatorCore Creator
		{
			get { return _creator; }
		}

		/// <summary>Gets / sets the custom function mapping store element.</summary>
		public FunctionMappingStore CustomFunctionMappings
		{
			get { return _customFunctionMappings; }
			set { _customFunctionMappings = value; }
		}
		#endregion
		
		/// <summary>Handles the nested entity query result.</summary>
		/// <param name="entities">The entities.</param>
		/// <returns></returns>
		internal static HierarchyFetchResults HandleNestedEntityQueryResult(IEntityCollectionCore entities)
		{
			var toReturn = new HierarchyFetchResults {RawRowData = new List<object[]> ()};
			// Column count comes from a fresh field set of the collection's factory, so every row
			// has the same width even if an entity holds fewer set values.
			int count = entities.EntityFactoryToUse.CreateFields().Count;
			for(int i = 0; i < entities.Count; i++)
			{
				var row = new object[count];
				for (int columnIndex = 0; columnIndex < count; columnIndex++)
				{
					// Current values are read by index, so row column order follows the factory's
					// field order.
					row[columnIndex] = entities[i].Fields.GetCurrentValue(columnIndex);
				}
				toReturn.RawRowData.Add(row);
			}
			// The raw rows and the materialized list share order: row i belongs to entities[i].
			toReturn.MaterializedObjects = (IList)entities;
			return toReturn;
		}

		
		/// <summary>Handles the expression tree.</summary>
		/// <param name="expression">The expression.</param>
		/// <returns></returns>
		private Expression HandleExpressionTree(Expression expression)
		{
			// add the original tree as very first
			_evaluatedExpressionsPerState = new Dictionary<HandlerState, Expression> { { HandlerState.Start, expression } };

			// first step in expression tree handling: find all function mapping expressions and do some pre-processing on the tree.
			var mappings = this.GetAllFunctionMappings();

			// A new tracker per tree, created with the selfservicing flag; every handler below
			// shares this one instance, so aliases found in one stage are visible to the next.
			_trackedMappings = new MappingTracker(_selfServicing);
			var templateGroupCreator = this.CreateTemplateGroupCreator();
			Expression currentExpression = expression;
			// Set before the pre-processor runs and cleared before join rewriting; the tracker
			// behaves differently during pre-processing.
			_trackedMappings.IsPreprocessing = true;
			var preProcessor = new PreProcessor(_creator, templateGroupCreator, _trackedMappings, mappings);
			preProcessor.TraceInitialExpression(expression);
			// Pre-processing must run first: the later handlers rely on the function mappings and
			// tree shape it produces.
			currentExpression = preProcessor.HandleExpression(currentExpression);

			// The GroupJoin's projection needs to be performed before the group join is resolved so we set a flag which will cause the
			// quryexpressionbuilder to call the projection of the groupjoin on the grouping key.
			if(currentExpression.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.GroupJoin)
			{
				((GroupJoinExpression)currentExpression).UseProjectionInHandler = true;
			}

			// Stored before WrapIGroupingIfNecessary, so this stage entry shows the tree without
			// the grouping wrapper.
			_evaluatedExpressionsPerState.Add(HandlerState.PreProcessorComplete, currentExpression);

			currentExpression = preProcessor.WrapIGroupingIfNecessary(currentExpression);

			// second step in expression tree handling: rewrite Joins
			_trackedMappings.IsPreprocessing = false;
			// Join rewriting comes before the projection correction, as the comment below notes,
			// because rewritten joins can hide which projection elements are required.
			currentExpression = new JoinRewriter(_creator,
												 templateGroupCreator, _trackedMappings,
												 mappings).HandleExpression(currentExpression);
			_evaluatedExpressionsPerState.Add(HandlerState.JoinsRewritten, currentExpression);

			// Third step: correct required projections, after join rewriting, since that might hide required/non-required elements
			currentExpression = new RequiredProjectionCorrector(_creator,
																templateGroupCreator, _trackedMappings,
																mappings).HandleExpression(currentExpression);
			_evaluatedExpressionsPerState.Add(HandlerState.RequiredProjectionsCorrected, currentExpression);

			// fourth step in expression tree handling: find all the aliases and scopes, which basically is a precondition for the next step.
			var aliasScoper = new AliasScoper(_creator, templateGroupCreator, _trackedMappings, mappings);
			// Alias scoping must finish before the set-expression conversion, which assigns
			// aliases through the same tracker.
			currentExpression = aliasScoper.HandleExpression(currentExpression);
			_evaluatedExpressionsPerState.Add(HandlerState.AliasScopesFound, currentExpression);

			// fifth step in expression tree handling: convert sequence expressions into SetExpressions.
			var currentExpressionAsSetExpression = currentExpression as SetExpression;
			// A top level that isn't a set is wrapped in a SELECT whose projection is a
			// parameterless lambda over the current expression.
			if(currentExpressionAsSetExpression == null)
			{
				// not a set expression, add toplevel selectexpression and use current expression as projection input to that.
				var newSetExpression = new SelectExpression(currentExpression.Type);
				// The new select gets its alias from the tracker so it can't clash with aliases
				// already found.
				newSetExpression.AssignNewAliasIfRequired(_trackedMappings);
				newSetExpression.Projection = new ProjectionExpression(currentExpression.Type, Expression.Lambda(currentExpression));
				currentExpression = newSetExpression;
			}
			else
			{
				// A set without alias info falls back to the scoper's outermost container.
				if(currentExpressionAsSetExpression.ContainedAliases == null)
				{
					currentExpressionAsSetExpression.ContainedAliases = aliasScoper.InitialContainer;
				}
			}

			// sixth step in expression tree handling: search for entity types, resolve MemberInitExpressions into entity fields.
			_trackedMappings.ReturnRealAliasForGroupByScopeElements = true;
			currentExpression = new MemberAccessEvaluator(_creator,
														  templateGroupCreator,
														  _trackedMappings,
														  mappings).HandleExpression(currentExpression);
			_evaluatedExpressionsPerState.Add(HandlerState.EntityTypeAndEntityFieldsRecognized, currentExpression);
			_trackedMappings.ReturnRealAliasForGroupByScopeElements = false;

			// seventh step in expression tree handling: build the queryexpression, and its structure.
			var queryExpressionBuilder = new QueryExpressionBuilder(_creator, templateGroupCreator, _trackedMappings, mappings);
			currentExpression = queryExpressionBuilder.HandleExpression(currentExpression);
			_evaluatedExpressionsPerState.Add(HandlerState.QueryExpressionBuild, currentExpression);

			// eighth step in expression tree handling: convert setexpressions into the queryexpression it holds, adjusting takes/skips/sorts/predicate fields
			bool currentExpressionIsNowQueryExpression;
			// Only a reduction that actually produced a QueryExpression is recorded; the indexer
			// is used so the TreeReduced entry is set even if it already exists.
			currentExpression = queryExpressionBuilder.ReduceSetExpressionToQueryExpression(currentExpression, out currentExpressionIsNowQueryExpression);
			if(currentExpressionIsNowQueryExpression)
			{
				_evaluatedExpressionsPerState[HandlerState.TreeReduced] = currentExpression;
			}

			// Settings gathered in the tracker while walking the tree (tag, caching, ties) are
			// copied onto the final query only here, so they apply to the top-level query.
			var queryExpression = currentExpression as QueryExpression;
			if(queryExpression != null)
			{
				// apply the pending type filters, the query tag and the caching information gathered during the handling of the tree.
				queryExpression.AddPendingTypeFiltersToWhereClause(_creator);
				queryExpression.QueryTag = _trackedMappings.QueryTag;
				queryExpression.CacheResultset = _trackedMappings.CacheResultset;
				queryExpression.CacheDuration = _trackedMappings.CacheDuration;
				queryExpression.CacheTag = _trackedMappings.CacheTag;
				queryExpression.OverwriteIfPresent = _trackedMappings.OverwriteIfPresent;
				queryExpression.WithTies = _trackedMappings.WithTies;
			}
			// Aliases recorded for DefaultIfEmpty elements are rewritten after the tree is final,
			// since earlier stages may still hand out those aliases.
			if(_trackedMappings.FromToAliasesForDefaultIfEmptysFound.Count > 0)
			{
				// correct the aliases.
				LinqUtils.CorrectAliasesOfDefaultIfEmptyElements(currentExpression, _trackedMappings.FromToAliasesForDefaultIfEmptysFound);
			}
			// Runs last, after all aliases are settled.
			_trackedMappings.FixDerivedTableAliases();

			return currentExpression;
		}


		/// <summary>
		/// Combine the FunctionMappingStores together to a container.
		/// </summary>
		private FunctionMappingsContainer GetAllFunctionMappings()
		{
			// Custom mappings are added before the database engine's mappings; either may be null
			// and is then left out, so the container can end up empty.
			var toProvideToHandler = new List<FunctionMappingStore>();
			if(_customFunctionMappings != null)
			{
				toProvideToHandler.Add(_customFunctionMappings);
			}
			var dqeFunctionMappings = this.GetDQEFunctionMappings();
			if(dqeFunctionMappings != null)
			{
				toProvideToHandler.Add(dqeFunctionMappings);
			}
			return new FunctionMappingsContainer(toProvideToHandler);
		}


		/// <summary>
		/// Executes the expression passed in in the tree
		/// </summary>
		/// <remarks>The expression passed in is expected to be a QueryExpression.</remarks>
		private object ExecuteExpression(Expression handledExpression, Type typeForPostProcessing)
		{
			// Throws unless the handled tree reduced to a QueryExpression; also may force Take to
			// 1 for single-value results.
			var querySpec = this.PerformPreExecuteTasks(handledExpression);

			object toReturn;
			switch (querySpec.Projection.TypeOfProjection)
			{
				case ProjectionType.EntityProjection:
					// entity query.
					toReturn = this.ExecuteEntityProjection(querySpec);
					break;
				case ProjectionType.ValueListProjection:
					// value query. Is value list projection.
					toReturn = this.ExecuteValueListProjection(querySpec);
					break;
				default:
					throw new ORMQueryConstructionException(string.Format("The QueryExpression expression has a projection with an unsupported type: {0}", querySpec.Projection.TypeOfProjection));
			}
			// Checked on the raw result, before post processing reduces a list to one value.
			PerformThrowOnSingleViolation(querySpec, toReturn);
			// Untyped execution with no default value returns the raw fetch result. Otherwise a
			// single value is forced when the target type isn't IQueryable and exactly one row was
			// requested, e.g. First() gives RowsToTake 1 and a non-queryable type.
			return (typeForPostProcessing == typeof(object) && 
					querySpec.DefaultValue==null) ?
						toReturn :
						this.PostProcessQueryResult(toReturn, typeForPostProcessing, !typeof(IQueryable).IsAssignableFrom(typeForPostProcessing) && querySpec.RowsToTake == 1, querySpec.DefaultValue);
		}
		

		/// <summary>
		/// Evaluates the queryexpression tree
		/// </summary>
		internal void EvaluateExpressionTree(Expression toEvaluate)
		{
			this.HandleExpressionTree(toEvaluate);
		}
		

		/// <summary>Copies the caching parameters of the parent query to the nestedquery.</summary>
		/// <param name="parentQuery">The parent query.</param>
		/// <param name="nestedQuery">The nested query.</param>
		protected static void CopyCachingParameters(QueryExpression parentQuery, QueryExpression nestedQuery)
		{
			// A null nested query is skipped; parentQuery is not checked and must be non-null.
			if(nestedQuery == null)
			{
				return;
			}
			// WithTies is not copied, only the caching settings and the query tag.
			nestedQuery.CacheDuration = parentQuery.CacheDuration;
			nestedQuery.CacheResultset = parentQuery.CacheResultset;
			nestedQuery.OverwriteIfPresent = parentQuery.OverwriteIfPresent;
			nestedQuery.CacheTag = parentQuery.CacheTag;
			nestedQuery.QueryTag = parentQuery.QueryTag;
		}

		
		/// <summary>Materializes the current level data into the projector passed in.</summary>
		/// <param name="valueProjectors">The value projectors.</param>
		/// <param name="projector">The projector.</param>
		/// <param name="currentLevelData">The current level data.</param>
		protected static void MaterializeCurrentLevelData(List<IDataValueProjector> valueProjectors, IGeneralDataProjector projector, List<object[]> currentLevelData)
		{
			// Each row runs through every value projector in order, so rowValueProjection[i]
			// matches valueProjectors[i].
			foreach(var currentRow in currentLevelData)
			{
				// perform the projection using the projectors given
				var rowValueProjection = new object[valueProjectors.Count];
				for(int i = 0; i < valueProjectors.Count; i++)
				{
					rowValueProjection[i] = valueProjectors[i].ProjectValue(currentRow);
				}

				// add the projected row to the projector's container.
				projector.AddProjectionResultToContainer(valueProjectors, rowValueProjection);
			}
		}


		/// <summary>
		/// Checks the projection passed in for correctness
		/// </summary>
		/// <param name="toCheck">To check.</param>
		/// <exception cref="ORMQueryConstructionException">Thrown when toCheck isn't a correct projection definition.</exception>
		protected static void CheckProjection(ProjectionDefinition toCheck)
		{
			// Only value list projections need an instantiator lambda; entity projections always
			// pass.
			if(toCheck.TypeOfProjection != ProjectionType.ValueListProjection)
			{
				return;
			}
			var valueListProjection = toCheck as ValueListProjectionDefinition;
			if((valueListProjection != null) && (valueListProjection.ProjectionInstantiatorLambda == null))
			{
				throw new ORMQueryConstructionException(
					string.Format("There's no projection lambda found, which means there's no way to produce a projection with valid values with the query you've specified. It can't create the resultset of type '{0}'. Please reformulate the query, as this is likely caused by an invalid group by query (i.e. a group by without aggregates nor final projection).",
									valueListProjection.DestinationType.FullName));
			}
		}
		

		/// <summary>Produces a predicate which will alter the nested query to take into account the parents in the parent query (in the same tree fragment) for re-attaching.</summary>
		/// <param name="currentLevelData">Current level data, as a list of "rows".</param>
		/// <param name="currentLevelFilter">The current level predicate.</param>
		/// <param name="currentLevelRelations">The current level relations.</param>
		/// <param name="nestedQuery">The nested query.</param>
		/// <param name="parameterizedPrefetchPathThreshold">The runtime framework specific parameterized prefetch path threshold, for correlation filters.</param>
		/// <param name="frameworkSpecificCreator">the framework specific creator to use for the creation of the different filters</param>
		/// <returns></returns>
		protected IPredicateExpression ProduceNestedQueryAdditionalFilter(List<object[]> currentLevelData, IPredicateExpression currentLevelFilter, IRelationCollection currentLevelRelations, NestedQuerySpecification nestedQuery, int parameterizedPrefetchPathThreshold, ITemplateGroupSpecificCreator frameworkSpecificCreator)
		{
			var toReturn = new PredicateExpression();

			// Distinct parent correlation values from the already fetched parent rows. With none
			// there are no parents, and an empty predicate is returned.
			var distinctValues = LinqUtils.DetermineDifferentValuesForNestedQueryFilter(currentLevelData, nestedQuery);
			if(distinctValues.Count <= 0)
			{
				return toReturn;
			}

			// Parameter count is distinct values times correlation predicates, e.g. 40 parents
			// with 2 predicates give 80. Below the threshold the values go into the query as
			// parameters; at or above it a subquery filter is used.
			if((distinctValues.Count * nestedQuery.CorrelationPredicateInfos.Count) < parameterizedPrefetchPathThreshold)
			{
				if(nestedQuery.CorrelationPredicateInfos.Count==1)
				{
					// there's exactly one predicate used to correlate the nested query. So we can use a set filter which can then be paramterized. Create a list of all distinct values.
					// store them as set values in a field compare set predicate with the field from the non-root relation in the prefetch path fragment.
					var correlationValuesCollection = new ArrayList(distinctValues.Values);
					// Two or more values use an IN-style range predicate; a single value uses a
					// plain equality.
					if(correlationValuesCollection.Count > 1)
					{
						toReturn.Add(frameworkSpecificCreator.CreateFieldCompareRangePredicate(nestedQuery.CorrelationPredicateInfos[0].ChildField, correlationValuesCollection));
					}
					else
					{
						// 1 value, can just use a straight equal comparison with the value.
						toReturn.Add(frameworkSpecificCreator.CreateFieldCompareValuePredicate(nestedQuery.CorrelationPredicateInfos[0].ChildField, ComparisonOperator.Equal, correlationValuesCollection[0]));
					}
				}
				else
				{
					// complex predicate, create predicate per distinct value and compare the child field with it.
					foreach(var toTest in distinctValues)
					{
						var subExpression = new PredicateExpression();
						// With several correlation predicates each distinct entry holds a list of
						// values, one per predicate, in CorrelationPredicateInfos order.
						var correlationValues = (List<object>)toTest.Value;
						for(int i = 0; i < nestedQuery.CorrelationPredicateInfos.Count; i++)
						{
							subExpression.AddWithAnd(frameworkSpecificCreator.CreateFieldCompareValuePredicate(nestedQuery.CorrelationPredicateInfos[i].ChildField, ComparisonOperator.Equal, correlationValues[i]));
						}
						// Each parent gives (c1 = v1 AND c2 = v2), and the parents are ORed
						// together.
						toReturn.AddWithOr(subExpression);
					}
				}
			}
			else
			{
				// The predicates are too complex, use an exist set filter using the current level filter, and the current level relations if available.
				if(currentLevelFilter.IsEmpty())
				{
					// no filter for current level
					return toReturn;
				}

				// create a predicate expression based on the parent query's filter
				var currentLevelFilterExpression = new PredicateExpression();
				var relationsToUse = new RelationCollection();
				currentLevelFilterExpression.Add(currentLevelFilter);
				if(!currentLevelRelations.IsEmpty())
				{
					relationsToUse.AddRange((ICollection)currentLevelRelations);
				}
				foreach(var predicateInfo in nestedQuery.CorrelationPredicateInfos)
				{
					// If the parent has been replaced by a derived table, the parent field has to point to the alias of the derived table and use the
					// field alias in the derived table's projection.
					string parentObjectAlias = predicateInfo.ParentField.ObjectAlias;
					// Only parents whose alias the tracker knows as a derived table are
					// retargeted; _trackedMappings must have been set by HandleExpressionTree
					// first.
					if(!string.IsNullOrEmpty(parentObjectAlias) && _trackedMappings.FindDerivedTableForAlias(new SetAlias(parentObjectAlias)) != null)
					{
						// parent field has been pointed to a derived table. See if it's the correct alias
						if(predicateInfo.ParentFieldNewFieldAlias != predicateInfo.ParentField.Alias)
						{
							// wrong alias. Find the left field or right field based on where the parent field is, and alter it
							var correctField = frameworkSpecificCreator.CreateDerivedTableReferencingField(predicateInfo.ParentFieldNewFieldAlias, parentObjectAlias, predicateInfo.ParentField.DataType);
							var fieldComparePredicate = predicateInfo.CorrelationPredicate as FieldCompareExpressionPredicate;
							if(fieldComparePredicate != null)
							{
								// The parent field may be on either side of the comparison; the
								// side decides which operand is replaced.
								if(predicateInfo.ParentIsLeftField)
								{
									fieldComparePredicate.FieldCore = correctField;
								}
								else
								{
									fieldComparePredicate.ExpressionToCompareWith.LeftOperand.Contents = correctField;
								}
							}
						}
					}
					// Each correlation predicate is ANDed to the parent filter, tying the EXISTS
					// subquery to the nested rows.
					currentLevelFilterExpression.AddWithAnd(predicateInfo.CorrelationPredicate);
				}
				// The first correlation's parent field anchors the EXISTS predicate; at least one
				// correlation predicate must exist on this path.
				toReturn.Add(frameworkSpecificCreator.CreateFieldCompareSetPredicate(null, nestedQuery.CorrelationPredicateInfos[0].ParentField, SetOperator.Exist, currentLevelFilterExpression,
																				 relationsToUse, null, null, 0, string.Empty, false));
			}
			return toReturn;
		}


		/// <summary>Creates a IGeneralDataProjector instance which projects multiple values to a list container</summary>
		/// <param name="containerElementType">The element type of the container e.g. string</param>
		/// <param name="results">The container</param>
		/// <param name="projectionInstantiator">The projection instantiator.</param>
		/// <param name="indices">Indices.</param>
		/// <param name="preProjectionDataBuckets">Contains the buckets with predicate values for the pre-rowprojector. If it contains more than 1 element rows are filtered out where the
		/// predicate values differ from the expected predicate values. </param>
		/// <returns>instance</returns>
		protected static IGeneralDataProjector CreateMultiValueProjector(Type containerElementType, IList results, ProjectionRowProjectorFunc projectionInstantiator, int[] indices, List<EntityPreProjectionData> preProjectionDataBuckets)
        {
			// The projector type is closed over the element type at runtime; the argument order
			// must match the DataProjectorToObjectList constructor.
			return (IGeneralDataProjector)Activator.CreateInstance(typeof(DataProjectorToObjectList<>).MakeGenericType(new[] { containerElementType}), new object[] { results, projectionInstantiator, indices, preProjectionDataBuckets });
		}


		/// <summary>Creates an object which can contain the results of a tree fragment, based on the type passed in.</summary>
		/// <param name="containerElementType">The element type of the container e.g. string</param>
		/// <param name="generatedCodeElementCreator">The generatedcode element creator instance to use to create entity collection instances</param>
		/// <returns></returns>
		protected static IList CreateResultsContainer(Type containerElementType, IElementCreatorCore generatedCodeElementCreator)
		{
			// check if a collection of entities needs to be created. If so, check if we have to return an EntityCollection derived class. Do this by calling CreateEntityCollection with
			// the entity type we get with the EntityFactory we need to get from the entity type
			if(typeof(IEntityCore).IsAssignableFrom(containerElementType) && generatedCodeElementCreator != null)
			{
				// entity type. Get the factory, if found, call CreateEntityCollection
				var factory = LinqUtils.GetFactoryInstanceForEntityType(containerElementType, generatedCodeElementCreator);
				if(factory!=null)
				{
					// An entity type with a known factory gets that factory's entity collection;
					// otherwise a plain List of the element type is used.
					return (IList)factory.CreateEntityCollection();
				}
			}
			return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new[] { containerElementType }));
		}


		/// <summary>
		/// Creates a projectionrowprojectorfun out of the lambda passed in. Uses the global cache if it has to.
		/// </summary>
		/// <param name="toCompile">To compile.</param>
		protected ProjectionRowProjectorFunc GetCompiledProjectionInstantiatorLambda(LambdaExpression toCompile)
		{
            Delegate createdDelegate = null;
            // Only lambdas the checker accepts are cached; others are compiled on every call.
            var cacheableChecker = new CacheableChecker();
            cacheableChecker.VisitExpression(toCompile);
		    if(cacheableChecker.IsCacheable)
            {
                // May clear the whole cache first when it has reached CacheMaxEntriesPerThread.
                this.AssureDelegateCache();

                // Cache lookup, key based on the expression
                var cacheKey = LinqUtils.CreateKeyForExpression(toCompile);
                // The lookup and store are not atomic; two threads may both miss and compile, and
                // the last store wins, which only wastes one compile.
                createdDelegate = _delegateCache.GetValue(cacheKey);
                // Compile if no cache-hit
                if (createdDelegate==null)
                {
                    createdDelegate = toCompile.Compile();
                    _delegateCache[cacheKey] = createdDelegate;
                }
            }
		    else
            {  // Nothing to cache
                createdDelegate = toCompile.Compile();
            }
            // A delegate of another type yields null here, not an exception.
            return createdDelegate as ProjectionRowProjectorFunc;
		}


		/// <summary>Post processes the query result to a final result.</summary>
		/// <param name="results">The results.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="forceReturnSingleValue">Flag which forces the single value to return</param>
		/// <param name="defaultValueToUse">The default value to use</param>
		/// <returns></returns>
		protected virtual object PostProcessQueryResult(object results, Type resultType, bool forceReturnSingleValue, object defaultValueToUse)
		{
			// Strings and byte arrays are enumerable but are single values, so they skip the
			// collection pass-through.
			if((resultType != typeof(string)) && (resultType != typeof(byte[])) && !forceReturnSingleValue)
			{
				// check whether it's some sort of ilist descendant or an enumerable descendant
				if(typeof(IList).IsAssignableFrom(resultType) || typeof(ICollection).IsAssignableFrom(resultType) || resultType.IsEnumerableType())
				{
					// object can be used as-is
					return results;
				}
			}
			
			// list will be empty or with 1 element.
			var toReturn = results as IList;
			object toReturnSingleValue;
			if(toReturn == null || toReturn.Count <= 0)
			{
				toReturnSingleValue = defaultValueToUse ?? GeneralUtils.DetermineDefaultNullValueForType(resultType);
			}
			else
			{
				toReturnSingleValue = toReturn[0];
				// The list is cleared after taking the first element.
				toReturn.Clear();
			}
			return toReturnSingleValue;
		}


		/// <summary>Performs the preprocessing steps for execution of the expression as well as the fetching of the result.</summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="expression">The expression.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns></returns>
		protected async internal Task<TResult> ExecuteAsync<TResult>(Expression expression, CancellationToken cancellationToken)
		{
			// The result is cast to TResult directly; a mismatch throws InvalidCastException.
			return (TResult)await this.PerformExecuteAsync(expression, typeof(TResult), cancellationToken).ConfigureAwait(false);
		}

		
		/// <summary>
		/// Called by the interface methods to fetch the created expression tree, async.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="typeForPostProcessing">Type of the result.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns></returns>
		private async Task<object> PerformExecuteAsync(Expression expression, Type typeForPostProcessing, CancellationToken cancellationToken)
		{
			// first step in expression tree handling
			var handledExpression = this.HandleExpressionTree(expression);
			return await this.ExecuteExpressionAsync(handledExpression, typeForPostProcessing, cancellationToken).ConfigureAwait(false);
		}


		/// <summary>Executes the expression passed in in the tree, as an async operation</summary>
		/// <param name="handledExpression">The expression tree fully processed.</param>
		/// <param name="typeForPostProcessing">The type for post processing.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>awaitable task with the value as result.</returns>
		private async Task<object> ExecuteExpressionAsync(Expression handledExpression, Type typeForPostProcessing, CancellationToken cancellationToken)
		{
			// processed expression tree is either a QueryExpression or a ProjectionExpression, we can only execute QueryExpressions.
			// get the queryexpression in a local var
			var toExecute = this.PerformPreExecuteTasks(handledExpression);

			object toReturn;
			switch(toExecute.Projection.TypeOfProjection)
			{
				case ProjectionType.EntityProjection:
					// entity query.
					toReturn = await this.ExecuteEntityProjectionAsync(toExecute, cancellationToken).ConfigureAwait(false);
					break;
				case ProjectionType.ValueListProjection:
					// value query. Is value list projection.
					toReturn = await this.ExecuteValueListProjectionAsync(toExecute, cancellationToken).ConfigureAwait(false);
					break;
				default:
					throw new ORMQueryConstructionException(string.Format("The QueryExpression expression has a projection with an unsupported type: {0}", toExecute.Projection.TypeOfProjection));
			}
			PerformThrowOnSingleViolation(toExecute, toReturn);
			
			return (typeForPostProcessing == typeof(object) && toExecute.DefaultValue==null) ?
					toReturn :
					this.PostProcessQueryResult(toReturn, typeForPostProcessing, !typeof(IQueryable).IsAssignableFrom(typeForPostProcessing) && toExecute.RowsToTake == 1, toExecute.DefaultValue);
		}


		/// <summary>Throws an exception if the query had to return exactly one / at most one element and the result violates that.</summary>
		/// <param name="toExecute">The executed query expression.</param>
		/// <param name="toReturn">The fetched result.</param>
		/// <exception cref="NotSupportedException">Thrown when the result violates the single element requirement.</exception>
		private static void PerformThrowOnSingleViolation(QueryExpression toExecute, object toReturn)
		{
			// No Single semantics requested: nothing to check.
			if(!(toExecute.ThrowExceptionIfResultHasMoreThanOneElement || toExecute.ThrowExceptionIfResultHasLessThanOneElement))
			{
				return;
			}
			var resultAsList = toReturn as IList;
			// A non-list result or exactly one element always passes.
			if(resultAsList == null || resultAsList.Count == 1)
			{
				return;
			}
			// Zero rows only throw for Single; SingleOrDefault allows an empty result.
			if(resultAsList.Count <= 0 && toExecute.ThrowExceptionIfResultHasLessThanOneElement)
			{
				throw new NotSupportedException(string.Format("The query should have resulted in 1 element due to the usage of Single(), though resulted in {0} elements being returned.", resultAsList.Count));
			}
			if(resultAsList.Count > 1 && toExecute.ThrowExceptionIfResultHasMoreThanOneElement)
			{
				throw new NotSupportedException(string.Format("The query should have resulted in at most 1 element due to the usage of Single() or SingleOrDefault(), though resulted in {0} elements being returned.", resultAsList.Count));
			}
		}


		/// <summary>Performs the tasks after the expression tree has been handled</summary>
		/// <remarks>The expression tree has to be handled first.</remarks>
		/// <returns>QueryExpression as it was passed in.</returns>
		/// <exception cref="ORMQueryConstructionException">Thrown when the handled expression isn't a QueryExpression</exception>
		private QueryExpression PerformPreExecuteTasks(Expression handledExpression)
		{
			// Only a QueryExpression can be executed; the error names the custom node type when
			// there is one, else the standard node type.
			if(!(handledExpression is QueryExpression toExecute))
			{
				var typeToReport = handledExpression.NodeType.ToString();
				if(handledExpression.NodeType.IsEldeRiaProExpression())
				{
					typeToReport = handledExpression.NodeType.GetEldeRiaProExpressionType().ToString();
				}
				throw new ORMQueryConstructionException(string.Format("The Linq expression to execute isn't a QueryExpression but an expression of type: {0}",
						typeToReport));
			}
						
			// final projection creation: check if there's a projection at all: if there isn't, then use a ProjectionExpression as the projection to use
			toExecute.Projection = LinqUtils.CreateProjectionForQueryIfNoProjectionAvailable(toExecute, this.CreateTemplateGroupCreator());
			
			// check if the query's result is a single element query. If so, the Take is automatically set to 1.
			bool expressionHandledByTypedViewHandler = ((_trackedMappings != null) && _trackedMappings.CheckIfIsKnownTypedViewType(handledExpression.Type));
			bool expressionHandledByPlainSqlHandler = ((_trackedMappings != null)&& _trackedMappings.CheckIfIsKnownPlainSqlExpression(handledExpression.Type));
			// A non-enumerable, non-entity result with no explicit Take, such as a scalar
			// aggregate, gets Take 1. Typed views and plain SQL results are excluded, and an
			// existing Take is kept.
			if(!(toExecute.Type.IsEnumerableType()) &&
				(toExecute.RowsToTake == 0) &&
				!expressionHandledByTypedViewHandler &&
				!expressionHandledByPlainSqlHandler &&
				!typeof(IEntityCore).IsAssignableFrom(toExecute.Type))
			{
				// set the .Take to 1.
				toExecute.RowsToTake = 1;
			}
			return toExecute;
		}


		/// <summary>Assures the delegate cache available and isn't too big</summary>
		private void AssureDelegateCache()
		{
            lock (_delegateCacheLock)
            {
                // Created lazily on the first cacheable compile.
                if (_delegateCache == null)
                {
                    _delegateCache = new ConcurrentDictionary<string, Delegate>();
                }
                else
                {
                    // At or above the limit the whole cache is emptied and rebuilt from scratch;
                    // entries aren't evicted one by one. Despite the name the limit covers all
                    // threads, as the cache is static.
                    if (_delegateCache.Count >= CacheMaxEntriesPerThread)
                    {
                        _delegateCache.Clear();
                        TraceHelper.TraceLambdaCacheRecycle("Linq", Thread.CurrentThread.ManagedThreadId, CacheMaxEntriesPerThread);
                    }
                }
            }
        }
		
		/// <summary>Called by the interface methods to fetch the created expression tree.</summary>
		/// <param name="expression">The expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <returns></returns>
		private object PerformExecute(Expression expression, Type resultType)
		{
			// first step in expression tree handling
			var handledExpression = this.HandleExpressionTree(expression);
			return this.ExecuteExpression(handledExpression, resultType);
		}


		#region Class overriden methods
		/// <summary>
		/// Creates the query
		/// </summary>
		IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
		{
			return new EldeRiaProQuery<TElement>(this, expression);
		}
			

		/// <summary>
		/// creates an IQueryable from a linq expression
		/// </summary>
		IQueryable IQueryProvider.CreateQuery(Expression expression)
		{
			var elementType = expression.Type;
			// A generic type's first argument is taken as the element type; a non-generic type is
			// used as is and must then pass the queryable check.
			if(expression.Type.IsGenericType)
			{
				elementType = expression.Type.GetGenericArguments()[0];
			}

			// make sure expression we got is actual 
			if(!typeof(IQueryable<>).MakeGenericType(elementType).IsAssignableFrom(expression.Type))
			{
				throw new ArgumentException("expression isn't queryable");
			}
			return (IQueryable)Activator.CreateInstance(typeof(EldeRiaProQuery<>).MakeGenericType(new[] { elementType }), new object[] { this, expression });
		}

		
		/// <summary>
		/// Executes a query, typed on the linq expression passed in.
		/// </summary>
		TResult IQueryProvider.Execute<TResult>(Expression expression)
		{
			return (TResult)this.PerformExecute(expression, typeof(TResult));
		}


		/// <summary>
		/// Executes a query, based on the linq expression passed in.
		/// </summary>
		object IQueryProvider.Execute(Expression expression)
		{
			// The expression's own type drives post processing, so a non-queryable scalar type
			// yields a single value.
			return this.PerformExecute(expression, expression.Type);
		}

		#endregion
	}
}
