using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// The main part of the query expression builder: it turns the chain of Queryable (and, inside projections, Enumerable) calls of a tree into one
	/// QueryExpression: the filter (predicates of the runtime), the relations which navigators and joins need, the sorter, the group by, the limits
	/// and the projection (entities, or values made into objects by a compiled lambda, with nested queries for collections inside them).
	/// </summary>
	/// <remarks>An element of a set is tracked as an expression (the projector) over parameters which stand for entity sets; a lambda applied to a set
	/// is bound to that projector, so a Where after a Select sees the fields the Select picked.</remarks>
	public partial class QueryExpressionBuilder : GenericExpressionHandler
	{
		#region Class Member Declarations
		private readonly Dictionary<ParameterExpression, EntityReference> _entityParameters;
		private readonly Dictionary<ParameterExpression, GroupReference> _groupParameters;
		private readonly Dictionary<ParameterExpression, IEntityFieldCore> _fieldParameters;
		private readonly Dictionary<GroupByKeyReferenceExpression, GroupByExpression> _groupByPerKeyReference;
		private readonly Stack<bool> _insideProjectionScope;
		private readonly Stack<bool> _insideInMemoryCodeScope;
		private readonly Stack<KeyValuePair<LambdaExpression, SetState>> _filtersInProgress;
		private static readonly MethodInfo _getValueMethod = typeof(QueryExpressionBuilder).GetMethod("GetRowValue", BindingFlags.NonPublic | BindingFlags.Static);
		#endregion

		/// <summary>CTor</summary>
		public QueryExpressionBuilder(IElementCreatorCore generatedCodeElementCreator, ITemplateGroupSpecificCreator frameworkElementCreator,
									  MappingTracker trackedMappings, FunctionMappingsContainer functionMappings)
			: base(generatedCodeElementCreator, frameworkElementCreator, trackedMappings, functionMappings)
		{
			_entityParameters = new Dictionary<ParameterExpression, EntityReference>();
			_groupParameters = new Dictionary<ParameterExpression, GroupReference>();
			_fieldParameters = new Dictionary<ParameterExpression, IEntityFieldCore>();
			_groupByPerKeyReference = new Dictionary<GroupByKeyReferenceExpression, GroupByExpression>();
			_insideProjectionScope = new Stack<bool>();
			_insideProjectionScope.Push(false);
			_insideInMemoryCodeScope = new Stack<bool>();
			_insideInMemoryCodeScope.Push(false);
			_filtersInProgress = new Stack<KeyValuePair<LambdaExpression, SetState>>();
		}

		/// <summary>Builds the query of the tree: the tree is a select on top (the base wraps any tree but a bare entity set in one) or an entity set.
		/// Any other expression is an element inside the query, handed to the handlers of its nodes.</summary>
		public override Expression HandleExpression(Expression expressionToHandle)
		{
			var asSelect = expressionToHandle as SelectExpression;
			if(asSelect != null)
			{
				return this.HandleSelectExpression(asSelect);
			}
			if(expressionToHandle is EntityExpression)
			{
				return this.BuildQuery(expressionToHandle);
			}
			var asTranslated = expressionToHandle as TranslatedSetExpression;
			if(asTranslated != null)
			{
				// the set built so far, e.g. the source of an Except.
				return asTranslated.State.Query;
			}
			if((_filtersInProgress.Count > 0) && (expressionToHandle == _filtersInProgress.Peek().Key))
			{
				// the filter lambda of a Where: the predicate of its body over the elements of the set filtered.
				var state = _filtersInProgress.Peek().Value;
				return new FilterExpression(this.ToPredicate(this.Bind(_filtersInProgress.Peek().Key, state.Projector), state), null);
			}
			// an element inside the query (e.g. arithmetic over fields): the handlers of its nodes.
			return base.HandleExpression(expressionToHandle);
		}

		/// <summary>Builds the query of the select specified: of its projection, or of its source if it has no projection.</summary>
		protected internal override Expression HandleSelectExpression(SelectExpression expressionToHandle)
		{
			var translatedSource = expressionToHandle.Source as TranslatedSetExpression;
			if((translatedSource != null) && (expressionToHandle.Projection == null))
			{
				// the set built so far, e.g. the source of a Where.
				return translatedSource.State.Query;
			}
			return this.BuildQuery(expressionToHandle.Projection != null ? expressionToHandle.Projection.ProjectionLambda.Body : expressionToHandle.Source);
		}

		/// <summary>Builds the query of the set specified.</summary>
		private QueryExpression BuildQuery(Expression toTranslate)
		{
			var state = this.TranslateSet(toTranslate);
			state.Query.ResultType = toTranslate.Type;
			this.CreateProjection(state);
			return state.Query;
		}

		/// <summary>Reduces the handled tree to the query expression it holds.</summary>
		/// <param name="toReduce">The handled tree.</param>
		/// <param name="isNowQueryExpression">set to true if the result is a query expression.</param>
		/// <returns>the query expression</returns>
		public Expression ReduceSetExpressionToQueryExpression(Expression toReduce, out bool isNowQueryExpression)
		{
			var asQuery = toReduce as QueryExpression;
			isNowQueryExpression = asQuery != null;
			if(asQuery != null)
			{
				// merge the queries it's built on (if any) into it.
				new QueryExpressionHierarchyFlattener(this.FrameworkElementCreator, this.GeneratedCodeElementCreator, this.TrackedMappings).FlattenHierarchy(asQuery);
				return asQuery;
			}
			// there's no query built up: coerce the tree into one.
			var coerced = new QueryExpressionCoercer(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings).HandleExpression(toReduce);
			isNowQueryExpression = coerced is QueryExpression;
			return coerced;
		}

		#region Handled node helpers
		/// <summary>Makes the handled expression specified a filter: a filter stays as it is, a boolean field or expression is compared with true.</summary>
		/// <param name="toCoerce">The handled expression.</param>
		/// <returns>the filter, or null if the expression can't be a filter</returns>
		private FilterExpression CoerceToFilterExpression(Expression toCoerce)
		{
			toCoerce = toCoerce.RemoveConvertExpressionWrappers();
			if(!toCoerce.Type.IsOfType(typeof(bool)))
			{
				return null;
			}
			switch(toCoerce.NodeType)
			{
				case (ExpressionType)EldeRiaProExpressionType.Filter:
					return (FilterExpression)toCoerce;
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					var asField = (EntityFieldExpression)toCoerce;
					return new FilterExpression(this.FrameworkElementCreator.CreateFieldCompareValuePredicate(asField.FieldObject, ComparisonOperator.Equal, true),
												asField.RelationsToUse);
				case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
					var asExpression = (EldeRiaProExpressionExpression)toCoerce;
					var expressionField = this.FrameworkElementCreator.CreateExpressionField(asExpression.ExpressionObject, typeof(bool));
					return new FilterExpression(this.FrameworkElementCreator.CreateFieldCompareValuePredicate(expressionField, ComparisonOperator.Equal, true),
												asExpression.RelationsToUse);
				default:
					return null;
			}
		}

		/// <summary>Handles a projection: its lambda's body is handled by the handlers of its nodes, and the fields it's made of become the projection
		/// to use, with the relations they need.</summary>
		protected override Expression HandleProjectionExpression(ProjectionExpression expressionToHandle)
		{
			_insideProjectionScope.Push(true);
			try
			{
				var handledBody = this.HandleExpression(expressionToHandle.ProjectionLambda.Body);
				expressionToHandle.HandledProjectionLambdaBody = handledBody;
				var projectionList = LinqUtils.CoerceLinqExpressionToProjectionListExpression(handledBody, this.GeneratedCodeElementCreator, this.FrameworkElementCreator,
																							 this.TrackedMappings, this.FunctionMappings);
				var projection = new ValueListProjectionDefinition(expressionToHandle.Type, projectionList.ListElements.Count == 1);
				projection.AddProjectionListToProjection(projectionList, this.FrameworkElementCreator, this.GeneratedCodeElementCreator, this.TrackedMappings);
				expressionToHandle.ProjectionToUse = projection;
				var relations = new RelationCollection();
				foreach(var propagator in new LeafCollector().Collect(handledBody))
				{
					relations.AddRange((ICollection)propagator.RelationsToUse);
				}
				expressionToHandle.RelationsToUse = relations;
				return expressionToHandle;
			}
			finally
			{
				_insideProjectionScope.Pop();
			}
		}

		/// <summary>Makes the predicate which checks whether the first field of the projection specified (under the alias specified) is one of the
		/// values specified: a value which is an object with a property of the field's name gives that property's value.</summary>
		private IPredicate ProducePredicateForInClauseBasedOnProjection(ProjectionDefinition projection, SetAlias alias, IList values, out IEntityFieldCore fieldOfProjection)
		{
			fieldOfProjection = LinqUtils.GrabFirstUsuableFieldInProjection(projection, this.GeneratedCodeElementCreator);
			if(fieldOfProjection == null)
			{
				throw new ORMQueryConstructionException("The projection has no field to compare with the values of the list.");
			}
			if(!alias.IsEmpty)
			{
				fieldOfProjection.ObjectAlias = alias.AliasString;
			}
			string memberName = string.IsNullOrEmpty(fieldOfProjection.Alias) ? fieldOfProjection.Name : fieldOfProjection.Alias;
			var valuesToCompare = new ArrayList();
			foreach(var value in values)
			{
				var property = (value == null) ? null : value.GetType().GetProperty(memberName);
				valuesToCompare.Add(((property == null) || (value.GetType() == fieldOfProjection.DataType)) ? value : property.GetValue(value, null));
			}
			return this.FrameworkElementCreator.CreateFieldCompareRangePredicate(fieldOfProjection, valuesToCompare);
		}

		/// <summary>Makes the predicate which checks whether an entity of the type specified (under the alias specified) is one of the entities specified,
		/// by their primary key values: an IN on a single field key, else one compare per key field for each entity, ORed.</summary>
		private IPredicate ProduceFilterForEntityInListOfEntitiesBasedOnPkFields(Type entityType, IList entities, SetAlias alias)
		{
			var pkFields = LinqUtils.GetFactoryInstanceForEntityType(entityType, this.GeneratedCodeElementCreator).CreateFields().PrimaryKeyFields.Cast<IEntityFieldCore>().ToList();
			if(pkFields.Count == 0)
			{
				throw new ORMQueryConstructionException(string.Format("The entity {0} has no primary key to compare entities with.", entityType.Name));
			}
			foreach(var pkField in pkFields)
			{
				pkField.ObjectAlias = alias.AliasString;
			}
			if(pkFields.Count == 1)
			{
				var pkValues = new ArrayList();
				foreach(IEntityCore entity in entities)
				{
					pkValues.Add(entity.Fields[pkFields[0].Name].CurrentValue);
				}
				return this.FrameworkElementCreator.CreateFieldCompareRangePredicate(pkFields[0], pkValues);
			}
			var toReturn = new PredicateExpression();
			foreach(IEntityCore entity in entities)
			{
				var perEntity = new PredicateExpression();
				foreach(var pkField in pkFields)
				{
					perEntity.AddWithAnd(this.FrameworkElementCreator.CreateFieldCompareValuePredicate(pkField, ComparisonOperator.Equal, entity.Fields[pkField.Name].CurrentValue));
				}
				toReturn.AddWithOr(perEntity);
			}
			return toReturn;
		}

		/// <summary>Gets the query of the handled set specified: a query stays, an entity set becomes a query over its entities under its alias.</summary>
		private QueryExpression ConvertExpressionToQueryExpression(SetExpression toConvert)
		{
			var asQuery = toConvert as QueryExpression;
			if(asQuery != null)
			{
				return asQuery;
			}
			var asEntity = toConvert as EntityExpression;
			if(asEntity == null)
			{
				throw new ORMQueryConstructionException(string.Format("The set '{0}' can't be made a query.", LinqUtils.SafeExpressionToString(toConvert)));
			}
			return new QueryExpression(asEntity.Type) { Alias = asEntity.Alias };
		}

		/// <summary>Makes the predicate which checks whether an entity of the set (of the type specified, under the alias specified) is the handled operand
		/// specified: an entity, or a list of entities.</summary>
		private IPredicate CreateSetFilterForCorrelatedSetWithEntities(Expression handledOperand, IEntityRelation correlationRelation, SetAlias alias, Type entityType)
		{
			var asConstant = handledOperand as ConstantExpression;
			if((asConstant == null) || (asConstant.Value == null))
			{
				throw new ORMQueryConstructionException("Only an entity or a list of entities of the query's scope can be compared with the entities of a set.");
			}
			var asList = asConstant.Value as IList;
			var entities = asList ?? new ArrayList { asConstant.Value };
			var toReturn = new PredicateExpression(this.ProduceFilterForEntityInListOfEntitiesBasedOnPkFields(entityType, entities, alias));
			if(correlationRelation != null)
			{
				toReturn.AddWithAnd(LinqUtils.CreatePredicateExpressionFromCorrelationRelation(correlationRelation, this.FrameworkElementCreator, this.TrackedMappings));
			}
			return toReturn;
		}

		/// <summary>Makes the predicate which checks whether the value the query specified projects (read from the set with the alias specified) is the
		/// handled operand specified: a value, a list of values, a field or an expression.</summary>
		private IPredicateExpression CreateSetFilterForCorrelatedSetWithValues(Expression handledOperand, SetAlias alias, QueryExpression source)
		{
			var projection = LinqUtils.ProduceValueListProjectionToTargetQuery(source, alias, this.FrameworkElementCreator);
			if(projection.QueryElements.Count == 0)
			{
				throw new ORMQueryConstructionException("The set has no value to compare with.");
			}
			var field = projection.QueryElements[0];
			IPredicate predicate;
			switch(handledOperand.NodeType)
			{
				case ExpressionType.Constant:
					var value = ((ConstantExpression)handledOperand).Value;
					var asList = value as IList;
					predicate = (asList != null) ? this.FrameworkElementCreator.CreateFieldCompareRangePredicate(field, asList)
												 : ((value == null) ? this.FrameworkElementCreator.CreateFieldCompareNullPredicate(field)
																	: this.FrameworkElementCreator.CreateFieldCompareValuePredicate(field, ComparisonOperator.Equal, value));
					break;
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					predicate = this.FrameworkElementCreator.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.Equal,
										new ORMSupportClasses.Expression(((EntityFieldExpression)handledOperand).GetFieldObjectWithProperObjectAlias()));
					break;
				case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
					predicate = this.FrameworkElementCreator.CreateFieldCompareExpressionPredicate(field, ComparisonOperator.Equal,
										((EldeRiaProExpressionExpression)handledOperand).ExpressionObject);
					break;
				default:
					throw new ORMQueryConstructionException(string.Format("The value '{0}' can't be compared with the values of a set.", LinqUtils.SafeExpressionToString(handledOperand)));
			}
			return new PredicateExpression(predicate);
		}

		/// <summary>Finds the relation which correlates the set specified (or, if specified, the set it's built on, and so on) with an outer set.</summary>
		private IEntityRelation FindCorrelationRelationInExpression(SetExpression toSearch, bool searchSources)
		{
			for(var current = toSearch; current != null; current = searchSources ? current.Source : null)
			{
				var asEntity = current as EntityExpression;
				if((asEntity != null) && (asEntity.CorrelationRelation != null))
				{
					return asEntity.CorrelationRelation;
				}
			}
			return null;
		}

		/// <summary>Makes the filter which checks whether the handled operand (an entity) is in the handled set of entities specified: an EXISTS on the set,
		/// filtered on the operand's primary key and correlated over the relation specified.</summary>
		private FilterExpression CreateContainsExistFilterForContainsWithEntityOnSet(SetExpression handledSource, Expression handledOperand, IEntityRelation correlationRelationOfSource)
		{
			var sourceAsQuery = this.ConvertExpressionToQueryExpression(handledSource);
			var entityType = LinqUtils.DetermineEntityTypeFromSetExpression(sourceAsQuery);
			var setFilter = new PredicateExpression(this.CreateSetFilterForCorrelatedSetWithEntities(handledOperand, correlationRelationOfSource, sourceAsQuery.Alias, entityType));
			if(sourceAsQuery.FilterToUse.Count > 0)
			{
				setFilter.AddWithAnd(sourceAsQuery.FilterToUse);
			}
			var pkField = LinqUtils.GetFactoryInstanceForEntityType(entityType, this.GeneratedCodeElementCreator).CreateFields().PrimaryKeyFields.Cast<IEntityFieldCore>().First();
			pkField.ObjectAlias = sourceAsQuery.Alias.AliasString;
			return new FilterExpression(this.FrameworkElementCreator.CreateFieldCompareSetPredicate(null, pkField, SetOperator.Exist, setFilter, sourceAsQuery.RelationsToUse,
																									 null, null, 0, sourceAsQuery.Alias.AliasString, false), null);
		}

		/// <summary>Makes a derived table of the query specified: its projection (the fields of its entities if it has none), filter, relations, sorter,
		/// group by and limit, under the alias specified.</summary>
		/// <param name="toWrap">The query.</param>
		/// <param name="alias">The alias of the derived table.</param>
		/// <returns>the derived table</returns>
		private DerivedTableDefinition CreateDerivedTable(QueryExpression toWrap, string alias)
		{
			return LinqUtils.CreateDerivedTable(toWrap, alias, this.GeneratedCodeElementCreator, this.TrackedMappings, this.FrameworkElementCreator);
		}

		/// <summary>Makes a derived table of the query specified which selects the value of the expression specified (e.g. the argument of an aggregate,
		/// a.Price * a.Quantity) under a new name, under the alias of the aggregate specified.</summary>
		/// <param name="toSelect">The expression to select.</param>
		/// <param name="aggregate">The aggregate over the derived table.</param>
		/// <param name="source">The query the expression is evaluated in.</param>
		/// <param name="referencedDerivedTableField">the field of the derived table which holds the value.</param>
		/// <returns>the derived table</returns>
		private DerivedTableDefinition CreateDerivedTableForScalar(EldeRiaProExpressionExpression toSelect, AggregateExpression aggregate, QueryExpression source,
																   out IEntityFieldCore referencedDerivedTableField)
		{
			referencedDerivedTableField = this.FrameworkElementCreator.CreateExpressionField(toSelect.ExpressionObject, toSelect.Type);
			referencedDerivedTableField.Alias = this.FrameworkElementCreator.CreateNewArtificialFieldName();
			var relations = new RelationCollection();
			relations.AddRange((ICollection)source.RelationsToUse);
			relations.AddRange((ICollection)toSelect.RelationsToUse);
			return new DerivedTableDefinition(new[] { referencedDerivedTableField }, null, aggregate.Alias.AliasString, source.FilterToUse, relations, null,
											  source.GroupByToUse, source.RowsToTake, source.AllowDuplicates);
		}

		/// <summary>Gets the field to apply an aggregate without argument on (e.g. Sum() over a query projecting one value): the value the query
		/// specified projects, read from a derived table of the query under the alias of the aggregate, whose relation is added to the relations
		/// specified.</summary>
		/// <param name="aggregate">The aggregate.</param>
		/// <param name="source">The query.</param>
		/// <param name="relationsToFill">The relations of the aggregate's query.</param>
		/// <returns>the field</returns>
		private IEntityFieldCore HandleAggregateFunctionNoArgumentTargetingQuery(AggregateExpression aggregate, QueryExpression source, IRelationCollection relationsToFill)
		{
			var asValueList = source.Projection as ValueListProjectionDefinition;
			if((asValueList == null) || (asValueList.QueryElements.Count != 1))
			{
				throw new ORMQueryConstructionException(string.Format("The aggregate {0} without argument needs a set of single values.", aggregate.Function));
			}
			var projected = asValueList.QueryElements[0];
			var derivedTable = this.CreateDerivedTable(source, aggregate.Alias.AliasString);
			relationsToFill.Add(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable));
			return this.FrameworkElementCreator.CreateDerivedTableReferencingField(string.IsNullOrEmpty(projected.Alias) ? projected.Name : projected.Alias,
																					 aggregate.Alias, aggregate.Type);
		}
		#endregion

		#region Set translation
		/// <summary>Translates the set expression specified into the state of a query.</summary>
		private SetState TranslateSet(Expression toTranslate)
		{
			toTranslate = toTranslate.RemoveConvertExpressionWrappers();
			var asEntity = toTranslate as EntityExpression;
			if(asEntity != null)
			{
				return this.CreateEntitySetState(asEntity.EntityType);
			}
			var asCall = toTranslate as MethodCallExpression;
			if((asCall == null) || ((asCall.Method.DeclaringType != typeof(Queryable)) && (asCall.Method.DeclaringType != typeof(Enumerable)) &&
									(asCall.Method.DeclaringType != typeof(QueryableExtensionMethods))))
			{
				throw new ORMQueryConstructionException(string.Format("The expression '{0}' isn't a set the query can be built from.", LinqUtils.SafeExpressionToString(toTranslate)));
			}
			var arguments = asCall.Arguments;
			switch(asCall.Method.Name)
			{
				case "Where":
					{
						var state = this.TranslateSet(arguments[0]);
						this.ApplyFilter(state, GetLambda(arguments[1]));
						return state;
					}
				case "OrderBy":
				case "OrderByDescending":
				case "ThenBy":
				case "ThenByDescending":
					{
						var state = this.TranslateSet(arguments[0]);
						if(asCall.Method.Name.StartsWith("OrderBy"))
						{
							if((state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0))
							{
								throw new ORMQueryConstructionException("Sorting after Take or Skip can't be converted into a query: specify the sort first.");
							}
							state.Query.SorterToUse = new SortExpression();
						}
						var field = this.ToField(this.Bind(GetLambda(arguments[1]), state.Projector), state);
						state.Query.SorterToUse.Add(this.FrameworkElementCreator.CreateSortClause(field, asCall.Method.Name.EndsWith("Descending") ? SortOperator.Descending : SortOperator.Ascending,
																								 new SetAlias(field.ObjectAlias)));
						return state;
					}
				case "Select":
					{
						var state = this.TranslateSet(arguments[0]);
						var lambda = GetLambda(arguments[1]);
						if(lambda.Parameters.Count != 1)
						{
							throw new ORMQueryConstructionException("Select with the index of the element can't be converted into a query.");
						}
						state.Projector = this.Bind(lambda, state.Projector);
						return state;
					}
				case "Take":
					{
						var state = this.TranslateSet(arguments[0]);
						int toTake = (int)GetConstantValue(arguments[1]);
						state.Query.RowsToTake = (state.Query.RowsToTake > 0) ? Math.Min(state.Query.RowsToTake, toTake) : toTake;
						return state;
					}
				case "Skip":
					{
						var state = this.TranslateSet(arguments[0]);
						if(state.Query.RowsToTake > 0)
						{
							throw new ORMQueryConstructionException("Skip after Take can't be converted into a query: specify Skip first.");
						}
						state.Query.RowsToSkip += (int)GetConstantValue(arguments[1]);
						return state;
					}
				case "TakePage":
					{
						var state = this.TranslateSet(arguments[0]);
						int pageNumber = (int)GetConstantValue(arguments[1]);
						int pageSize = (int)GetConstantValue(arguments[2]);
						if((state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0))
						{
							throw new ORMQueryConstructionException("TakePage after Skip or Take can't be converted into a query.");
						}
						if((pageNumber > 0) && (pageSize > 0))
						{
							// as the DAOs page: page 0 or size 0 means no paging.
							state.Query.RowsToSkip = (pageNumber - 1) * pageSize;
							state.Query.RowsToTake = pageSize;
						}
						return state;
					}
				case "WithPath":
					{
						var state = this.TranslateSet(arguments[0]);
						var value = GetConstantValue(arguments[1]);
						var edges = value as IPathEdge[];
						var path = (edges != null) ? this.CreatePrefetchPath(asCall.Method.GetGenericArguments()[0], edges) : value as IPrefetchPathCore;
						if(path == null)
						{
							throw new ORMQueryConstructionException("WithPath needs a prefetch path or path edges.");
						}
						state.Query.PrefetchPathToUse = path;
						return state;
					}
				case "CountColumn":
				case "StandardDeviation":
				case "Variance":
					{
						var state = this.TranslateSet(arguments[0]);
						CheckWholeSetAggregateSource(state);
						bool applyDistinct = (arguments.Count > 2) && (bool)GetConstantValue(arguments[2]);
						var field = this.ToField(this.Bind(GetLambda(arguments[1]), state.Projector), state);
						switch(asCall.Method.Name)
						{
							case "CountColumn":
								field.AggregateFunctionToApply = applyDistinct ? AggregateFunction.CountDistinct : AggregateFunction.Count;
								break;
							case "StandardDeviation":
								field.AggregateFunctionToApply = applyDistinct ? AggregateFunction.StDevDistinct : AggregateFunction.StDev;
								break;
							default:
								field.AggregateFunctionToApply = applyDistinct ? AggregateFunction.VarianceDistinct : AggregateFunction.Variance;
								break;
						}
						field.Alias = LinqConstants.AggregateResultFieldAlias + (++state.AggregateCounter);
						var fieldParameter = Expression.Parameter(asCall.Type, field.Alias);
						_fieldParameters.Add(fieldParameter, field);
						state.Projector = fieldParameter;
						return state;
					}
				case "Distinct":
					{
						var state = this.TranslateSet(arguments[0]);
						state.Query.AllowDuplicates = false;
						return state;
					}
				case "Except":
				case "Intersect":
					{
						// the Except / Intersect handler, over the entities of the set built so far.
						var state = this.TranslateSet(arguments[0]);
						var entity = this.ResolveEntity(state.Projector, state);
						if((entity == null) && (state.Query.RowsToSkip <= 0) && this.TryToFieldWithoutSideEffects(state.Projector, state))
						{
							return this.TranslateExceptIntersectOnValues(asCall, arguments, state);
						}
						if((entity == null) || (entity.Alias != state.Query.Alias.AliasString) || (state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0) ||
						   (state.Query.GroupByToUse.Count > 0))
						{
							throw new ORMQueryConstructionException(string.Format("{0} can only be converted into a query on the entities of a set, before Take, Skip or GroupBy.", asCall.Method.Name));
						}
						this.HandleExceptIntersectExpression(new ExceptIntersectExpression(new TranslatedSetExpression(state), arguments[1], asCall.Method.Name == "Except"));
						return state;
					}
				case "First":
				case "FirstOrDefault":
				case "Single":
				case "SingleOrDefault":
					{
						var state = this.TranslateSet(arguments[0]);
						if(arguments.Count > 1)
						{
							this.ApplyFilter(state, GetLambda(arguments[1]));
						}
						bool isSingle = asCall.Method.Name.StartsWith("Single");
						state.Query.RowsToTake = isSingle ? 2 : 1;
						state.Query.ThrowExceptionIfResultHasMoreThanOneElement = isSingle;
						state.Query.ThrowExceptionIfResultHasLessThanOneElement = !asCall.Method.Name.EndsWith("OrDefault");
						return state;
					}
				case "Count":
				case "LongCount":
				case "Any":
				case "All":
					return this.TranslateCountingAggregate(asCall, arguments);
				case "Sum":
				case "Min":
				case "Max":
				case "Average":
					{
						var state = this.TranslateSet(arguments[0]);
						if(((state.Query.RowsToTake > 0) || (state.Query.GroupByToUse.Count > 0) || !state.Query.AllowDuplicates) && (state.Query.RowsToSkip <= 0))
						{
							return this.TranslateAggregateOverQuery(asCall, arguments, state);
						}
						var group = this.CreateWholeSetGroup(state);
						var call = (arguments.Count > 1) ? Expression.Call(typeof(Enumerable), asCall.Method.Name, asCall.Method.GetGenericArguments(), group, StripQuote(arguments[1])) :
														   Expression.Call(typeof(Enumerable), asCall.Method.Name, asCall.Method.GetGenericArguments(), group);
						state.Projector = call;
						return state;
					}
				case "GroupBy":
					return this.TranslateGroupBy(asCall, arguments);
				case "Join":
					return this.TranslateJoin(arguments);
				case "ToList":
				case "ToArray":
				case "AsEnumerable":
				case "AsQueryable":
					return this.TranslateSet(arguments[0]);
				default:
					throw new ORMQueryConstructionException(string.Format("The method '{0}' can't be converted into a query.", asCall.Method.Name));
			}
		}

		/// <summary>Translates Sum, Min, Max or Average over a limited, grouped or distinct set: the aggregate handler makes a scalar query of the
		/// aggregate over the query of the set as a derived table, and the coercer the query which selects its value.</summary>
		private SetState TranslateAggregateOverQuery(MethodCallExpression asCall, IList<Expression> arguments, SetState state)
		{
			AggregateFunction function;
			switch(asCall.Method.Name)
			{
				case "Sum":
					function = AggregateFunction.Sum;
					break;
				case "Min":
					function = AggregateFunction.Min;
					break;
				case "Max":
					function = AggregateFunction.Max;
					break;
				default:
					function = AggregateFunction.Avg;
					break;
			}
			// the set projects the value to aggregate (computed by the database), which the aggregate reads from the set as a derived table.
			var value = (arguments.Count > 1) ? this.Bind(GetLambda(arguments[1]), state.Projector) : state.Projector;
			var valueField = this.ToField(value, state);
			if(string.IsNullOrEmpty(((IFieldInfo)valueField).ContainingObjectName))
			{
				// a value computed from fields (e.g. arithmetic) isn't bound to a table: the derived table would have nothing to select it from.
				throw new ORMQueryConstructionException(string.Format("The value '{0}' can't be aggregated over a set after Take, GroupBy or Distinct: only a field can.",
																	  LinqUtils.SafeExpressionToString(value)));
			}
			var valueParameter = Expression.Parameter(value.Type, valueField.Alias);
			_fieldParameters.Add(valueParameter, valueField);
			state.Projector = valueParameter;
			this.CreateProjection(state);
			var aggregate = new AggregateExpression(function, asCall.Type, new TranslatedSetExpression(state), null) { Alias = this.TrackedMappings.CreateNewAlias() };
			var scalarQuery = this.HandleAggregateExpressionReferencingNormalSet(aggregate, state.Query, state.Query, null);
			var query = (QueryExpression)new QueryExpressionCoercer(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings,
																	 this.FunctionMappings).HandleExpression(scalarQuery);
			var field = LinqUtils.GetAllFieldsFromProjection(query.Projection, this.GeneratedCodeElementCreator)[0];
			var fieldParameter = Expression.Parameter(asCall.Type, field.Alias);
			_fieldParameters.Add(fieldParameter, field);
			return new SetState(query, fieldParameter);
		}

		/// <summary>Translates Except or Intersect on a set of single values: the Except / Intersect handler makes the set a derived table, filtered on
		/// its value being (not) one of the values specified; each value comes once.</summary>
		private SetState TranslateExceptIntersectOnValues(MethodCallExpression asCall, IList<Expression> arguments, SetState state)
		{
			this.CreateProjection(state);
			state.Query.Alias = this.TrackedMappings.CreateNewAlias();
			var query = (QueryExpression)this.HandleExceptIntersectExpression(new ExceptIntersectExpression(new TranslatedSetExpression(state), arguments[1],
																											  asCall.Method.Name == "Except"));
			query.AllowDuplicates = false;
			var field = LinqUtils.GetAllFieldsFromProjection(query.Projection, this.GeneratedCodeElementCreator)[0];
			var fieldParameter = Expression.Parameter(state.Projector.Type, string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias);
			_fieldParameters.Add(fieldParameter, field);
			return new SetState(query, fieldParameter);
		}

		/// <summary>Translates Count, LongCount, Any and All: a count of the (filtered) rows, compared for Any and All.</summary>
		private SetState TranslateCountingAggregate(MethodCallExpression asCall, IList<Expression> arguments)
		{
			var state = this.TranslateSet(arguments[0]);
			if(arguments.Count > 1)
			{
				var lambda = GetLambda(arguments[1]);
				if(asCall.Method.Name == "All")
				{
					lambda = Expression.Lambda(Expression.Not(lambda.Body), lambda.Parameters);
				}
				this.ApplyFilter(state, lambda);
			}
			var group = this.CreateWholeSetGroup(state);
			Expression count = Expression.Call(typeof(Enumerable), asCall.Method.Name == "LongCount" ? "LongCount" : "Count", new[] { group.Type.GetGenericArguments()[1] }, group);
			switch(asCall.Method.Name)
			{
				case "Any":
					count = Expression.GreaterThan(count, Expression.Constant(0));
					break;
				case "All":
					count = Expression.Equal(count, Expression.Constant(0));
					break;
			}
			state.Projector = count;
			return state;
		}

		/// <summary>Translates GroupBy: the elements become groups with the key and elements specified; the fields of the key form the group by.</summary>
		private SetState TranslateGroupBy(MethodCallExpression asCall, IList<Expression> arguments)
		{
			var state = this.TranslateSet(arguments[0]);
			if((state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0) || (state.Query.GroupByToUse.Count > 0))
			{
				// the limit would apply to the groups, not to the elements grouped.
				throw new ORMQueryConstructionException("A group by of a limited or grouped set can't be converted into a query.");
			}
			var key = this.Bind(GetLambda(arguments[1]), state.Projector);
			var element = state.Projector;
			LambdaExpression resultSelector = null;
			foreach(var argument in arguments.Skip(2))
			{
				var lambda = GetLambda(argument);
				if(lambda.Parameters.Count == 1)
				{
					element = this.Bind(lambda, state.Projector);
				}
				else
				{
					resultSelector = lambda;
				}
			}
			// each part of the key (the key, or each member of a key object) has to be a field: grouping on less would give a group per row of it.
			// The GroupBy handler makes the fields of the key the group by of the query of the set, and registers the group under the set's alias.
			var groupBy = new GroupByExpression(asCall.Type, new TranslatedSetExpression(state), null) { Alias = state.Query.Alias,
																										  GroupByListLambda = Expression.Lambda(this.ToKeyNode(key, state)) };
			this.TrackedMappings.AddGroupByExpressionForAlias(groupBy, groupBy.Alias);
			this.HandleGroupByExpression(groupBy);
			// a key of one field is read through a reference to the group's key (the group key handler makes the field of it); the members of a
			// key object are the field nodes they were made with.
			if(groupBy.Key.HandledProjectionLambdaBody is EntityFieldExpression)
			{
				var keyReference = new GroupByKeyReferenceExpression(key.Type, groupBy.Alias);
				_groupByPerKeyReference.Add(keyReference, groupBy);
				key = keyReference;
			}
			var group = Expression.Parameter(typeof(IGrouping<,>).MakeGenericType(key.Type, element.Type), "g" + _groupParameters.Count);
			_groupParameters.Add(group, new GroupReference(key, element));
			state.Projector = group;
			if(resultSelector != null)
			{
				state.Projector = this.Bind(resultSelector, key, group);
			}
			return state;
		}

		/// <summary>Translates Join of two sets on equal keys: the inner set's filter joins the outer's, and a relation over the key fields joins them.</summary>
		private SetState TranslateJoin(IList<Expression> arguments)
		{
			var outer = this.TranslateSet(arguments[0]);
			var inner = this.TranslateSet(arguments[1]);
			if((inner.Query.RowsToTake > 0) || (inner.Query.RowsToSkip > 0) || (inner.Query.GroupByToUse.Count > 0))
			{
				throw new ORMQueryConstructionException("A join with a limited or grouped set can't be converted into a query.");
			}
			var outerKeys = GetKeyParts(this.Bind(GetLambda(arguments[2]), outer.Projector));
			var innerKeys = GetKeyParts(this.Bind(GetLambda(arguments[3]), inner.Projector));
			if((outerKeys.Count != innerKeys.Count) || (outerKeys.Count == 0))
			{
				throw new ORMQueryConstructionException("The keys of the join don't match.");
			}
			var relation = new EntityRelation(RelationType.OneToMany, string.Empty, true);
			for(int i = 0; i < outerKeys.Count; i++)
			{
				relation.AddEntityFieldPair(this.ToField(outerKeys[i], outer), this.ToField(innerKeys[i], inner));
			}
			outer.Query.AddRelation(relation);
			foreach(IRelation innerRelation in inner.Query.RelationsToUse)
			{
				outer.Query.RelationsToUse.Add(innerRelation);
			}
			foreach(var element in inner.Query.FilterToUse)
			{
				outer.Query.AddPredicateToFilter((IPredicate)element.Contents);
			}
			outer.Projector = this.Bind(GetLambda(arguments[4]), outer.Projector, inner.Projector);
			return outer;
		}

		/// <summary>Creates the prefetch path of the path edges specified, from the entity type specified.</summary>
		private IPrefetchPathCore CreatePrefetchPath(Type rootEntityType, IEnumerable<IPathEdge> edges)
		{
			var rootTypeValue = LinqUtils.GetFactoryInstanceForEntityType(rootEntityType, this.GeneratedCodeElementCreator).Create().EldeRiaProEntityTypeValue;
			var toReturn = (IPrefetchPath)this.FrameworkElementCreator.CreatePrefetchPathObject(rootTypeValue);
			foreach(var edge in edges)
			{
				toReturn.Add(this.CreatePrefetchPathElement(edge));
			}
			return toReturn;
		}

		/// <summary>Creates the element of the path edge specified: its path element with the edge's filter (the lambda as a predicate), sorter and
		/// limit, and the elements of its child edges in its sub path.</summary>
		private IPrefetchPathElement CreatePrefetchPathElement(IPathEdge edge)
		{
			var source = (IPrefetchPathElement)edge.PathElement;
			var filter = source.Filter;
			var filterRelations = source.FilterRelations;
			if(edge.FilterLambda != null)
			{
				var state = this.CreateEntitySetState(edge.EndNodeType);
				filter = new PredicateExpression();
				filter.Add(this.ToPredicate(this.Bind(edge.FilterLambda, state.Projector), state));
				filterRelations = state.Query.RelationsToUse.IsEmpty() ? source.FilterRelations : state.Query.RelationsToUse;
			}
			var toReturn = new PrefetchPathElement(source.RetrievalCollection, source.Relation, source.DestinationEntityType, source.ToFetchEntityType,
												   (edge.Limiter > 0) ? edge.Limiter : source.MaxAmountOfItemsToReturn, edge.Sorter ?? source.Sorter, filter, filterRelations,
												   source.PropertyName, source.TypeOfRelation);
			if(edge.ChildEdges != null)
			{
				foreach(var childEdge in edge.ChildEdges)
				{
					((IPrefetchPath)toReturn.SubPath).Add(this.CreatePrefetchPathElement(childEdge));
				}
			}
			return toReturn;
		}

		/// <summary>Gets the parts of a key: the arguments of a key object (anonymous type, Tuple.Create), or the key itself.</summary>
		private static List<Expression> GetKeyParts(Expression key)
		{
			var asNew = key as NewExpression;
			if((asNew != null) && (asNew.Arguments.Count > 0))
			{
				return asNew.Arguments.ToList();
			}
			var asCall = key as MethodCallExpression;
			if((asCall != null) && (asCall.Method.DeclaringType == typeof(Tuple)) && (asCall.Method.Name == "Create"))
			{
				return asCall.Arguments.ToList();
			}
			return new List<Expression> { key };
		}

		/// <summary>Rebuilds the key of a group by with each of its parts (see GetKeyParts) as a field node.</summary>
		/// <exception cref="ORMQueryConstructionException">if a part can't be converted into a field</exception>
		private Expression ToKeyNode(Expression key, SetState state)
		{
			var parts = GetKeyParts(key);
			if((parts.Count == 1) && (parts[0] == key))
			{
				return this.ToFieldNode(key, state);
			}
			var partNodes = parts.Select(p => (Expression)this.ToFieldNode(p, state));
			var asNew = key as NewExpression;
			return (asNew != null) ? (asNew.Members == null ? Expression.New(asNew.Constructor, partNodes) : Expression.New(asNew.Constructor, partNodes, asNew.Members))
								   : Expression.Call(((MethodCallExpression)key).Method, partNodes);
		}

		/// <summary>Creates the state of the set of all entities of the type specified.</summary>
		private SetState CreateEntitySetState(Type entityType)
		{
			var query = new QueryExpression(typeof(IQueryable<>).MakeGenericType(entityType));
			var parameter = Expression.Parameter(entityType, "e" + _entityParameters.Count);
			_entityParameters.Add(parameter, new EntityReference(entityType, string.Empty));
			return new SetState(query, parameter);
		}

		/// <summary>Checks that an aggregate over the whole set can be computed by the query of the set.</summary>
		/// <exception cref="ORMQueryConstructionException">when the set is limited, grouped or distinct: the aggregate would need it as a derived table</exception>
		private static void CheckWholeSetAggregateSource(SetState state)
		{
			if((state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0) || (state.Query.GroupByToUse.Count > 0) || !state.Query.AllowDuplicates)
			{
				throw new ORMQueryConstructionException("An aggregate over a set after Take, Skip, GroupBy or Distinct can't be converted into a query.");
			}
		}

		/// <summary>Makes the elements of the set one group without a key, for an aggregate over the whole set.</summary>
		private ParameterExpression CreateWholeSetGroup(SetState state)
		{
			CheckWholeSetAggregateSource(state);
			var group = Expression.Parameter(typeof(IGrouping<,>).MakeGenericType(typeof(object), state.Projector.Type), "g" + _groupParameters.Count);
			_groupParameters.Add(group, new GroupReference(null, state.Projector));
			return group;
		}

		/// <summary>Adds the predicate of the lambda, bound to the elements of the set, to the filter of the set.</summary>
		private void ApplyFilter(SetState state, LambdaExpression filter)
		{
			if((state.Query.RowsToTake > 0) || (state.Query.RowsToSkip > 0))
			{
				throw new ORMQueryConstructionException("A filter after Take or Skip can't be converted into a query: specify it before them.");
			}
			if(state.Query.GroupByToUse.Count > 0)
			{
				// a filter on groups: the having clause.
				var predicate = this.ToPredicate(this.Bind(filter, state.Projector), state);
				if(state.Query.GroupByToUse.HavingClause == null)
				{
					state.Query.GroupByToUse.HavingClause = new PredicateExpression();
				}
				state.Query.GroupByToUse.HavingClause.AddWithAnd(predicate);
				return;
			}
			// a filter on the elements of the set: the Where handler, over the query of the set built so far.
			_filtersInProgress.Push(new KeyValuePair<LambdaExpression, SetState>(filter, state));
			try
			{
				this.HandleWhereExpression(new WhereExpression(state.Query.Type) { Source = new TranslatedSetExpression(state), FilterLambda = filter });
			}
			finally
			{
				_filtersInProgress.Pop();
			}
		}
		#endregion

		#region Binding
		/// <summary>Binds the lambda to the elements specified: its parameters are replaced by them and accesses of members of objects made in the
		/// tree are replaced by the values they were made with.</summary>
		private Expression Bind(LambdaExpression lambda, params Expression[] elements)
		{
			var replacements = new Dictionary<ParameterExpression, Expression>();
			for(int i = 0; i < lambda.Parameters.Count; i++)
			{
				replacements.Add(lambda.Parameters[i], elements[i]);
			}
			return new Binder(replacements, _groupParameters).VisitExpression(lambda.Body);
		}

		/// <summary>Gets the lambda inside the quote specified.</summary>
		private static LambdaExpression GetLambda(Expression argument)
		{
			return (LambdaExpression)argument.RemoveUnaryQuoteExpressionWrappers();
		}

		/// <summary>Removes a quote around a lambda.</summary>
		private static Expression StripQuote(Expression argument)
		{
			return argument.RemoveUnaryQuoteExpressionWrappers();
		}

		/// <summary>Gets the value of the constant specified.</summary>
		private static object GetConstantValue(Expression argument)
		{
			var asConstant = argument.RemoveConvertExpressionWrappers() as ConstantExpression;
			if(asConstant == null)
			{
				throw new ORMQueryConstructionException(string.Format("The expression '{0}' isn't a value.", LinqUtils.SafeExpressionToString(argument)));
			}
			return asConstant.Value;
		}
		#endregion

		#region Fields and predicates
		/// <summary>Resolves the expression specified to the entity it stands for: an entity set's element or an entity reached over m:1 / 1:1 navigators,
		/// whose relations are added to the query.</summary>
		/// <returns>the entity reference, or null if the expression isn't an entity</returns>
		private EntityReference ResolveEntity(Expression toResolve, SetState state)
		{
			toResolve = toResolve.RemoveConvertExpressionWrappers();
			var asParameter = toResolve as ParameterExpression;
			if(asParameter != null)
			{
				EntityReference toReturn;
				return _entityParameters.TryGetValue(asParameter, out toReturn) ? toReturn : null;
			}
			var asMember = toResolve as MemberExpression;
			if((asMember == null) || !typeof(IEntityCore).IsAssignableFrom(toResolve.Type) || (asMember.Expression == null))
			{
				return null;
			}
			var parent = this.ResolveEntity(asMember.Expression, state);
			if(parent == null)
			{
				return null;
			}
			var relation = this.FindRelation(parent.EntityType, asMember.Member.Name);
			// an entity reached from one of its own type (a self-referencing relation) gets an alias of its own: the path of navigators to it.
			string alias = (toResolve.Type == parent.EntityType) ? parent.Alias + asMember.Member.Name : string.Empty;
			relation.SetAliases(parent.Alias, alias);
			state.Query.AddRelation(relation);
			return new EntityReference(toResolve.Type, alias);
		}

		/// <summary>Finds the relation of the navigator specified.</summary>
		private IEntityRelation FindRelation(Type entityType, string navigatorName)
		{
			var entity = LinqUtils.GetFactoryInstanceForEntityType(entityType, this.GeneratedCodeElementCreator).Create();
			var toReturn = entity.GetAllRelations().FirstOrDefault(r => r.MappedFieldName == navigatorName);
			if(toReturn == null)
			{
				throw new ORMQueryConstructionException(string.Format("The member '{0}' of '{1}' is neither a field nor a navigator.", navigatorName, entityType.Name));
			}
			return toReturn;
		}

		/// <summary>Gets the field of the entity specified with the name specified.</summary>
		private IEntityFieldCore GetEntityField(EntityReference entity, string fieldName)
		{
			var fields = LinqUtils.GetFactoryInstanceForEntityType(entity.EntityType, this.GeneratedCodeElementCreator).CreateFields();
			var field = fields[fieldName];
			if(field == null)
			{
				return null;
			}
			var toReturn = LinqUtils.CloneField(field);
			toReturn.ObjectAlias = entity.Alias;
			return toReturn;
		}

		/// <summary>Converts the expression specified into a field of the query: an entity field or an aggregate over a group.</summary>
		/// <exception cref="ORMQueryConstructionException">when the expression can't be converted</exception>
		private IEntityFieldCore ToField(Expression toConvert, SetState state)
		{
			var toReturn = this.TryToField(toConvert, state);
			if(toReturn == null)
			{
				throw new ORMQueryConstructionException(string.Format("The expression '{0}' can't be converted into a field of the query.", LinqUtils.SafeExpressionToString(toConvert)));
			}
			return toReturn;
		}

		/// <summary>Converts the expression specified into a field of the query, or returns null if it can't be converted.</summary>
		private IEntityFieldCore TryToField(Expression toConvert, SetState state)
		{
			toConvert = toConvert.RemoveConvertExpressionWrappers();
			var asKeyReference = toConvert as GroupByKeyReferenceExpression;
			if(asKeyReference != null)
			{
				// the sets of one tree share the empty alias: the group of this key is registered under it again before its key is read.
				this.TrackedMappings.AddGroupByExpressionForAlias(_groupByPerKeyReference[asKeyReference], asKeyReference.GroupByAlias);
				return ((EntityFieldExpression)this.HandleGroupByKeyReferenceExpression(asKeyReference)).FieldObject;
			}
			var asFieldParameter = toConvert as ParameterExpression;
			IEntityFieldCore precomputed;
			if((asFieldParameter != null) && _fieldParameters.TryGetValue(asFieldParameter, out precomputed))
			{
				return precomputed;
			}
			var asMember = toConvert as MemberExpression;
			if((asMember != null) && (asMember.Expression != null) && !typeof(IEntityCore).IsAssignableFrom(toConvert.Type))
			{
				if((asMember.Member.Name == "Value") && (Nullable.GetUnderlyingType(asMember.Expression.Type) != null))
				{
					return this.TryToField(asMember.Expression, state);
				}
				var entity = this.ResolveEntity(asMember.Expression, state);
				if(entity != null)
				{
					return this.GetEntityField(entity, asMember.Member.Name);
				}
				var asProperty = asMember.Member as PropertyInfo;
				return (asProperty == null) ? null : this.CreateFunctionCallField(asProperty.GetGetMethod(), asMember.Expression, new Expression[0], toConvert.Type, state);
			}
			// arithmetic inside a projection is computed by the projection's lambda from the values of its fields, elsewhere by the database.
			var asBinary = toConvert as BinaryExpression;
			if((asBinary != null) && !_insideProjectionScope.Peek() && IsValueOperator(asBinary))
			{
				return this.TryToExpressionField(asBinary, state);
			}
			var asCall = toConvert as MethodCallExpression;
			if((asCall != null) && (asCall.Method.DeclaringType == typeof(Enumerable)) && (asCall.Arguments.Count > 0))
			{
				var groupParameter = asCall.Arguments[0] as ParameterExpression;
				GroupReference group;
				if((groupParameter != null) && _groupParameters.TryGetValue(groupParameter, out group))
				{
					return this.CreateAggregateField(asCall, group, state);
				}
			}
			if((asCall != null) && (asCall.Method.DeclaringType != typeof(Enumerable)) && (asCall.Method.DeclaringType != typeof(Queryable)))
			{
				return this.CreateFunctionCallField(asCall.Method, asCall.Object, asCall.Arguments, toConvert.Type, state);
			}
			return null;
		}

		/// <summary>Creates the predicate of Contains on a set (a query of the tree): the Contains handler over the set, built with its projection
		/// under a new alias, and the element as a field.</summary>
		private IPredicate CreateSetContainsPredicate(Expression set, Expression element, SetState state)
		{
			var setState = this.TranslateSet(set);
			this.CreateProjection(setState);
			setState.Query.Alias = this.TrackedMappings.CreateNewAlias();
			var contains = new ContainsExpression(new TranslatedSetExpression(setState), this.ToFieldNode(element, state));
			return ((FilterExpression)this.HandleContainsExpression(contains)).PredicateElement;
		}

		/// <summary>Checks whether the binary expression specified makes a value the database can compute: arithmetic or bit operators on numbers, or ??.
		/// Strings are left out: + on strings is a concatenation, not the addition the expression object of the runtime stands for.</summary>
		private static bool IsValueOperator(BinaryExpression toCheck)
		{
			if(toCheck.NodeType == ExpressionType.Coalesce)
			{
				return true;
			}
			return IsArithmeticOrBitOperator(toCheck) && (toCheck.Left.Type != typeof(string)) && (toCheck.Right.Type != typeof(string));
		}

		/// <summary>Converts the arithmetic, bit or ?? expression specified into an expression field: its operands are made into field nodes (constants
		/// stay), then the binary expression handlers make the expression object of it.</summary>
		/// <returns>the field, or null if an operand can't be converted</returns>
		private IEntityFieldCore TryToExpressionField(BinaryExpression toConvert, SetState state)
		{
			var withFieldNodes = this.ReplaceOperandsWithFieldNodes(toConvert, state);
			if(withFieldNodes == null)
			{
				return null;
			}
			var handled = this.HandleExpression(withFieldNodes).RemoveConvertExpressionWrappers();
			switch(handled.NodeType)
			{
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					return ((EntityFieldExpression)handled).FieldObject;
				case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
					var expressionObject = ((EldeRiaProExpressionExpression)handled).ExpressionObject;
					return (expressionObject == null) ? null : this.FrameworkElementCreator.CreateExpressionField(expressionObject, toConvert.Type);
				default:
					return null;
			}
		}

		/// <summary>Rebuilds the operand specified with its fields as field nodes: constants stay, nested value operators are rebuilt, anything else
		/// has to be a field.</summary>
		/// <returns>the rebuilt operand, or null if a part can't be converted</returns>
		private Expression ReplaceOperandsWithFieldNodes(Expression operand, SetState state)
		{
			if(operand.RemoveConvertExpressionWrappers().NodeType == ExpressionType.Constant)
			{
				return operand;
			}
			var asBinary = operand as BinaryExpression;
			if((asBinary != null) && IsValueOperator(asBinary))
			{
				var left = this.ReplaceOperandsWithFieldNodes(asBinary.Left, state);
				var right = this.ReplaceOperandsWithFieldNodes(asBinary.Right, state);
				if((left == null) || (right == null))
				{
					return null;
				}
				return (asBinary.NodeType == ExpressionType.Coalesce) ? Expression.Coalesce(left, right, asBinary.Conversion)
																	  : Expression.MakeBinary(asBinary.NodeType, left, right, asBinary.IsLiftedToNull, asBinary.Method);
			}
			return this.TryToFieldNode(operand, state);
		}

		/// <summary>Converts the expression specified into a field node of the query, or returns null if it can't be converted.</summary>
		private EntityFieldExpression TryToFieldNode(Expression toConvert, SetState state)
		{
			var field = this.TryToField(toConvert, state);
			return (field == null) ? null : new EntityFieldExpression(field, toConvert.Type, new SetAlias(field.ObjectAlias));
		}

		/// <summary>Converts the expression specified into a field node of the query.</summary>
		/// <exception cref="ORMQueryConstructionException">if the expression can't be converted</exception>
		private EntityFieldExpression ToFieldNode(Expression toConvert, SetState state)
		{
			var field = this.ToField(toConvert, state);
			return new EntityFieldExpression(field, toConvert.Type, new SetAlias(field.ObjectAlias));
		}

		/// <summary>Creates the field of a method (or property getter) the function mappings map to a database function: the function called with the
		/// field of the instance (if any) and the fields or values of the arguments.</summary>
		/// <returns>the field, or null if the method has no mapping or an operand can't be converted</returns>
		private IEntityFieldCore CreateFunctionCallField(MethodInfo method, Expression instance, IList<Expression> arguments, Type resultType, SetState state)
		{
			if(method == null)
			{
				return null;
			}
			var mapping = this.FindFunctionMapping(method.DeclaringType, method.Name, arguments.Count);
			if(mapping == null)
			{
				return null;
			}
			var argumentNodes = new List<Expression>();
			foreach(var argument in (instance == null) ? arguments : new[] { instance }.Concat(arguments))
			{
				var asConstant = argument.RemoveConvertExpressionWrappers() as ConstantExpression;
				var argumentNode = (asConstant != null) ? asConstant : (Expression)this.TryToFieldNode(argument, state);
				if(argumentNode == null)
				{
					return null;
				}
				argumentNodes.Add(argumentNode);
			}
			var handled = (EldeRiaProExpressionExpression)this.HandleDbFunctionCallExpression(new DbFunctionCallExpression(resultType, mapping,
																							 new System.Collections.ObjectModel.ReadOnlyCollection<Expression>(argumentNodes)));
			return this.FrameworkElementCreator.CreateExpressionField(handled.ExpressionObject, resultType);
		}

		/// <summary>Creates the field of an aggregate (Count, Sum...) over the elements of a group.</summary>
		private IEntityFieldCore CreateAggregateField(MethodCallExpression aggregateCall, GroupReference group, SetState state)
		{
			IEntityFieldCore toReturn;
			AggregateFunction function;
			if(aggregateCall.Arguments.Count > 1)
			{
				var selected = this.Bind(GetLambda(aggregateCall.Arguments[1]), group.Element);
				if(aggregateCall.Method.Name.EndsWith("Count"))
				{
					throw new ORMQueryConstructionException("Count with a filter on a group can't be converted into a query.");
				}
				toReturn = this.ToField(selected, state);
			}
			else if(aggregateCall.Method.Name.EndsWith("Count"))
			{
				var entity = this.FindFirstEntity(group.Element, state);
				toReturn = this.GetEntityField(entity, LinqUtils.GetFactoryInstanceForEntityType(entity.EntityType, this.GeneratedCodeElementCreator).CreateFields()[0].Name);
			}
			else
			{
				toReturn = this.ToField(group.Element, state);
			}
			switch(aggregateCall.Method.Name)
			{
				case "Count":
				case "LongCount":
					function = AggregateFunction.CountRow;
					break;
				case "Sum":
					function = AggregateFunction.Sum;
					break;
				case "Min":
					function = AggregateFunction.Min;
					break;
				case "Max":
					function = AggregateFunction.Max;
					break;
				case "Average":
					function = AggregateFunction.Avg;
					break;
				default:
					throw new ORMQueryConstructionException(string.Format("The aggregate '{0}' can't be converted into a query.", aggregateCall.Method.Name));
			}
			toReturn.AggregateFunctionToApply = function;
			toReturn.Alias = LinqConstants.AggregateResultFieldAlias + (++state.AggregateCounter);
			return toReturn;
		}

		/// <summary>Finds the first entity the expression specified reads from.</summary>
		private EntityReference FindFirstEntity(Expression toSearch, SetState state)
		{
			var entity = this.ResolveEntity(toSearch, state);
			if(entity != null)
			{
				return entity;
			}
			foreach(var leaf in this.FindLeaves(toSearch, state))
			{
				var asMember = leaf.RemoveConvertExpressionWrappers() as MemberExpression;
				if((asMember != null) && (asMember.Expression != null))
				{
					entity = this.ResolveEntity(asMember.Expression, state);
					if(entity != null)
					{
						return entity;
					}
				}
			}
			throw new ORMQueryConstructionException(string.Format("No entity found in '{0}' to count.", LinqUtils.SafeExpressionToString(toSearch)));
		}

		/// <summary>Converts the boolean expression specified into a predicate.</summary>
		/// <exception cref="ORMQueryConstructionException">when the expression can't be converted</exception>
		private IPredicate ToPredicate(Expression toConvert, SetState state)
		{
			toConvert = toConvert.RemoveConvertExpressionWrappers();
			switch(toConvert.NodeType)
			{
				case ExpressionType.AndAlso:
				case ExpressionType.And:
				case ExpressionType.OrElse:
				case ExpressionType.Or:
					{
						var binary = (BinaryExpression)toConvert;
						var toReturn = new PredicateExpression();
						toReturn.Add(this.ToPredicate(binary.Left, state));
						var right = this.ToPredicate(binary.Right, state);
						if((toConvert.NodeType == ExpressionType.AndAlso) || (toConvert.NodeType == ExpressionType.And))
						{
							toReturn.AddWithAnd(right);
						}
						else
						{
							toReturn.AddWithOr(right);
						}
						return toReturn;
					}
				case ExpressionType.Not:
					{
						var toReturn = new PredicateExpression();
						toReturn.Add(this.ToPredicate(((UnaryExpression)toConvert).Operand, state));
						toReturn.Negate = true;
						return toReturn;
					}
				case ExpressionType.Equal:
				case ExpressionType.NotEqual:
				case ExpressionType.LessThan:
				case ExpressionType.LessThanOrEqual:
				case ExpressionType.GreaterThan:
				case ExpressionType.GreaterThanOrEqual:
					return this.CreateComparePredicate((BinaryExpression)toConvert, state);
				case ExpressionType.MemberAccess:
					if(toConvert.Type == typeof(bool))
					{
						return this.FrameworkElementCreator.CreateFieldCompareValuePredicate(this.ToField(toConvert, state), ComparisonOperator.Equal, true);
					}
					break;
				case ExpressionType.Call:
					{
						var toReturn = this.CreateMethodPredicate((MethodCallExpression)toConvert, state);
						if(toReturn != null)
						{
							return toReturn;
						}
						break;
					}
			}
			throw new ORMQueryConstructionException(string.Format("The expression '{0}' can't be converted into a predicate of the query.", LinqUtils.SafeExpressionToString(toConvert)));
		}

		/// <summary>Creates the predicate of a comparison: a field with a value, with null, or with another field.</summary>
		private IPredicate CreateComparePredicate(BinaryExpression comparison, SetState state)
		{
			var left = comparison.Left.RemoveConvertExpressionWrappers();
			var right = comparison.Right.RemoveConvertExpressionWrappers();
			var nodeType = comparison.NodeType;
			if((left is ConstantExpression) && !(right is ConstantExpression))
			{
				var swap = left;
				left = right;
				right = swap;
				nodeType = MirrorComparison(nodeType);
			}
			var field = this.ToField(left, state);
			var asConstant = right as ConstantExpression;
			if(asConstant != null)
			{
				if(asConstant.Value == null)
				{
					if((nodeType != ExpressionType.Equal) && (nodeType != ExpressionType.NotEqual))
					{
						throw new ORMQueryConstructionException("Only = and <> compare with null in a query.");
					}
					var nullPredicate = this.FrameworkElementCreator.CreateFieldCompareNullPredicate(field);
					nullPredicate.Negate = nodeType == ExpressionType.NotEqual;
					return nullPredicate;
				}
				return this.FrameworkElementCreator.CreateFieldCompareValuePredicate(field, ToComparisonOperator(nodeType), ConvertValue(asConstant.Value, field.DataType));
			}
			var otherField = this.ToField(right, state);
			return this.FrameworkElementCreator.CreateFieldCompareExpressionPredicate(field, ToComparisonOperator(nodeType), new ORMSupportClasses.Expression(otherField));
		}

		/// <summary>Creates the predicate of a method returning a boolean: string StartsWith/EndsWith/Contains (LIKE) and Contains of a list of
		/// values (IN); null for other methods.</summary>
		private IPredicate CreateMethodPredicate(MethodCallExpression call, SetState state)
		{
			if((call.Method.DeclaringType == typeof(string)) && (call.Object != null) && (call.Arguments.Count == 1) &&
			   ((call.Method.Name == "StartsWith") || (call.Method.Name == "EndsWith") || (call.Method.Name == "Contains")))
			{
				var like = new LikeExpression(this.ToFieldNode(call.Object, state), Expression.Constant(GetConstantValue(call.Arguments[0]), typeof(string)),
											  (LikeOperation)Enum.Parse(typeof(LikeOperation), call.Method.Name));
				return ((FilterExpression)this.HandleLikeExpression(like)).PredicateElement;
			}
			if((call.Method.DeclaringType == typeof(Enumerable)) && ((call.Method.Name == "Any") || (call.Method.Name == "All")) && (this.FindNavigatorCollection(call.Arguments[0]) != null))
			{
				return this.CreateNavigatorSetPredicate(call, state);
			}
			if(call.Method.Name == "Contains")
			{
				Expression list;
				Expression element;
				if(call.Object != null)
				{
					list = call.Object;
					element = call.Arguments[0];
				}
				else
				{
					list = call.Arguments[0];
					element = call.Arguments[1];
				}
				if((list.RemoveConvertExpressionWrappers().NodeType != ExpressionType.Constant) && typeof(IQueryable).IsAssignableFrom(list.Type))
				{
					return this.CreateSetContainsPredicate(list, element, state);
				}
				var values = GetConstantValue(list) as IEnumerable;
				if(values != null)
				{
					var fieldNode = this.ToFieldNode(element, state);
					var valueList = new ArrayList();
					foreach(var value in values)
					{
						valueList.Add(ConvertValue(value, fieldNode.FieldObject.DataType));
					}
					return ((FilterExpression)this.HandleInClauseExpression(new InClauseExpression(fieldNode, valueList))).PredicateElement;
				}
			}
			return null;
		}

		/// <summary>Creates the predicate of Any / All over the related entities of a 1:n navigator: the key of the entity IN the keys the related
		/// entities (filtered by the predicate of Any, by the negated predicate of All, which is then negated) refer to.</summary>
		private IPredicate CreateNavigatorSetPredicate(MethodCallExpression call, SetState state)
		{
			var navigator = this.FindNavigatorCollection(call.Arguments[0]);
			var parentEntity = this.ResolveEntity(navigator.Expression, state);
			if(parentEntity == null)
			{
				throw new ORMQueryConstructionException(string.Format("The set '{0}' can't be converted into a query.", LinqUtils.SafeExpressionToString(call.Arguments[0])));
			}
			var relation = this.FindRelation(parentEntity.EntityType, navigator.Member.Name);
			if(relation.AmountFields != 1)
			{
				throw new ORMQueryConstructionException(string.Format("Any / All over '{0}' needs a relation over one field.", navigator.Member.Name));
			}
			var childEntityType = ((IEntityCollectionCore)Activator.CreateInstance(navigator.Type)).EntityFactoryToUse.Create().GetType();
			Expression childSet = new ReplacingVisitor(navigator, new EntityExpression(childEntityType)).VisitExpression(call.Arguments[0]);
			bool isAll = call.Method.Name == "All";
			if(call.Arguments.Count > 1)
			{
				var lambda = GetLambda(call.Arguments[1]);
				if(isAll)
				{
					lambda = Expression.Lambda(Expression.Not(lambda.Body), lambda.Parameters);
				}
				childSet = Expression.Call(typeof(Queryable), "Where", new[] { lambda.Parameters[0].Type },
										   Expression.Convert(childSet, typeof(IQueryable<>).MakeGenericType(lambda.Parameters[0].Type)), Expression.Quote(lambda));
			}
			var childState = this.TranslateSet(childSet);
			var parentField = this.GetEntityField(parentEntity, relation.GetPKEntityFieldCore(0).Name);
			var childField = this.GetEntityField(new EntityReference(childEntityType, string.Empty), relation.GetFKEntityFieldCore(0).Name);
			return this.FrameworkElementCreator.CreateFieldCompareSetPredicate(parentField, childField, SetOperator.In, childState.Query.FilterToUse.IsEmpty() ? null : childState.Query.FilterToUse,
																			   childState.Query.RelationsToUse.IsEmpty() ? null : childState.Query.RelationsToUse, null, null, 0, string.Empty, isAll);
		}

		/// <summary>Converts the value specified to the type of the field it's compared with (e.g. an enum to its number).</summary>
		private static object ConvertValue(object value, Type fieldType)
		{
			if((value == null) || (fieldType == null))
			{
				return value;
			}
			var targetType = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
			if(targetType.IsInstanceOfType(value) || !(value is IConvertible))
			{
				return value;
			}
			return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
		}

		/// <summary>Gets the comparison with its operands swapped.</summary>
		private static ExpressionType MirrorComparison(ExpressionType nodeType)
		{
			switch(nodeType)
			{
				case ExpressionType.LessThan:
					return ExpressionType.GreaterThan;
				case ExpressionType.LessThanOrEqual:
					return ExpressionType.GreaterThanOrEqual;
				case ExpressionType.GreaterThan:
					return ExpressionType.LessThan;
				case ExpressionType.GreaterThanOrEqual:
					return ExpressionType.LessThanOrEqual;
				default:
					return nodeType;
			}
		}

		/// <summary>Gets the operator of the runtime for the comparison specified.</summary>
		private static ComparisonOperator ToComparisonOperator(ExpressionType nodeType)
		{
			switch(nodeType)
			{
				case ExpressionType.Equal:
					return ComparisonOperator.Equal;
				case ExpressionType.NotEqual:
					return ComparisonOperator.NotEqual;
				case ExpressionType.LessThan:
					return ComparisonOperator.LesserThan;
				case ExpressionType.LessThanOrEqual:
					return ComparisonOperator.LessEqual;
				case ExpressionType.GreaterThan:
					return ComparisonOperator.GreaterThan;
				default:
					return ComparisonOperator.GreaterEqual;
			}
		}
		#endregion

		#region Projection
		/// <summary>Creates the projection of the query: entities when the elements are entities, otherwise values of fields made into the elements
		/// by a compiled lambda, with a nested query for each collection of related entities in them.</summary>
		private void CreateProjection(SetState state)
		{
			_insideProjectionScope.Push(true);
			try
			{
				this.CreateProjectionOfProjector(state);
			}
			finally
			{
				_insideProjectionScope.Pop();
			}
		}

		/// <summary>Creates the projection of the query from the projector of its elements.</summary>
		private void CreateProjectionOfProjector(SetState state)
		{
			if(_groupParameters.ContainsKey(state.Projector as ParameterExpression ?? Expression.Parameter(typeof(object))))
			{
				throw new ORMQueryConstructionException("Groups can't be returned as they are: project them with Select, e.g. into their key and aggregates.");
			}
			var entity = this.ResolveEntity(state.Projector, state);
			if(entity != null)
			{
				state.Query.Projection = new EntityProjectionDefinition(entity.EntityType, new SetAlias(entity.Alias));
				return;
			}
			var leaves = this.FindLeaves(state.Projector, state);
			var projection = new ValueListProjectionDefinition(state.Query.ElementType, (leaves.Count == 1) && (leaves[0] == state.Projector));
			var values = Expression.Parameter(typeof(object[]), "values");
			var replacements = new Dictionary<Expression, Expression>();
			var nestedLeaves = new List<Expression>();
			foreach(var leaf in leaves)
			{
				if(this.IsNestedQuery(leaf, state))
				{
					nestedLeaves.Add(leaf);
					continue;
				}
				int index;
				var leafEntity = this.ResolveEntity(leaf, state);
				if(leafEntity != null)
				{
					// an entity inside the projection: its fields are fetched and the entity is made of them before the row is projected.
					var factory = LinqUtils.GetFactoryInstanceForEntityType(leafEntity.EntityType, this.GeneratedCodeElementCreator);
					var preProjectionData = new EntityPreProjectionData(leafEntity.EntityType, factory);
					var entityFields = factory.CreateFields();
					for(int i = 0; i < entityFields.Count; i++)
					{
						preProjectionData.FieldIndices.Add(projection.AddFieldToProjection(this.GetEntityField(leafEntity, entityFields[i].Name)));
					}
					index = preProjectionData.FieldIndices[0];
					preProjectionData.ProjectorFuncIndex = index;
					projection.PreProjectionDataBuckets.Add(preProjectionData);
				}
				else
				{
					index = projection.AddFieldToProjection(this.ToField(leaf, state));
				}
				replacements[leaf] = Expression.Call(_getValueMethod.MakeGenericMethod(leaf.Type), values, Expression.Constant(index));
			}
			foreach(var leaf in nestedLeaves)
			{
				// the nested query's results go into a slot of their own in the row: a copy of its first correlation field, replaced when the
				// children are merged into the rows.
				var nested = this.CreateNestedQuery(leaf, state, projection);
				nested.IndexInResultRow = projection.AddFieldToProjection(LinqUtils.CloneField(nested.CorrelationPredicateInfos[0].ParentField));
				projection.NestedQueries.Add(nested);
				replacements[leaf] = Expression.Call(_getValueMethod.MakeGenericMethod(leaf.Type), values, Expression.Constant(nested.IndexInResultRow));
			}
			if(projection.QueryElements.Count == 0)
			{
				// a projection of constants only: the query still selects a field, of the first entity of the set.
				var firstEntity = this.FindFirstEntity(state.Projector, state);
				projection.AddFieldToProjection(this.GetEntityField(firstEntity, LinqUtils.GetFactoryInstanceForEntityType(firstEntity.EntityType, this.GeneratedCodeElementCreator).CreateFields()[0].Name));
			}
			var body = new LeafReplacer(replacements).VisitExpression(state.Projector);
			projection.ProjectionInstantiatorLambda = Expression.Lambda<ProjectionRowProjectorFunc>(Expression.Convert(body, typeof(object)), values,
																									Expression.Parameter(typeof(int[]), "indices"));
			projection.ProjectionFuncIndices = new int[0];
			state.Query.Projection = projection;
		}

		/// <summary>Finds the leaves of the expression specified: the largest parts which are a field, an aggregate or a nested query. What's around
		/// them is evaluated in memory, per row.</summary>
		private List<Expression> FindLeaves(Expression toSearch, SetState state)
		{
			var toReturn = new List<Expression>();
			new LeafFinder(e => (e != null) && (this.IsNestedQuery(e, state) || this.TryToFieldWithoutSideEffects(e, state) || this.IsEntityWithoutSideEffects(e, state)),
						   toReturn).VisitExpression(toSearch);
			return toReturn;
		}

		/// <summary>Checks whether the expression can be converted into a field, without adding relations to the query.</summary>
		private bool TryToFieldWithoutSideEffects(Expression toCheck, SetState state)
		{
			var probe = new SetState(new QueryExpression(state.Query.Type), state.Projector);
			try
			{
				return this.TryToField(toCheck, probe) != null;
			}
			catch(ORMQueryConstructionException)
			{
				return false;
			}
		}

		/// <summary>Checks whether the expression stands for an entity, without adding relations to the query.</summary>
		private bool IsEntityWithoutSideEffects(Expression toCheck, SetState state)
		{
			if(!typeof(IEntityCore).IsAssignableFrom(toCheck.Type))
			{
				return false;
			}
			var probe = new SetState(new QueryExpression(state.Query.Type), state.Projector);
			try
			{
				return this.ResolveEntity(toCheck, probe) != null;
			}
			catch(ORMQueryConstructionException)
			{
				return false;
			}
		}

		/// <summary>Checks whether the expression specified is a collection of related entities (a 1:n / m:n navigator) or a set made of one.</summary>
		private bool IsNestedQuery(Expression toCheck, SetState state)
		{
			if((toCheck.Type == typeof(string)) || !typeof(IEnumerable).IsAssignableFrom(toCheck.Type))
			{
				return false;
			}
			return this.FindNavigatorCollection(toCheck) != null;
		}

		/// <summary>Finds the navigator of a collection of related entities the set expression specified starts from.</summary>
		private MemberExpression FindNavigatorCollection(Expression toSearch)
		{
			toSearch = toSearch.RemoveConvertExpressionWrappers();
			var asMember = toSearch as MemberExpression;
			if((asMember != null) && (asMember.Expression != null) && typeof(IEntityCore).IsAssignableFrom(asMember.Expression.Type) &&
			   typeof(IEntityCollectionCore).IsAssignableFrom(asMember.Type))
			{
				return asMember;
			}
			var asCall = toSearch as MethodCallExpression;
			if((asCall != null) && (asCall.Method.DeclaringType == typeof(Enumerable)) && (asCall.Arguments.Count > 0))
			{
				return this.FindNavigatorCollection(asCall.Arguments[0]);
			}
			return null;
		}

		/// <summary>Creates the nested query of a collection of related entities in the projection: the set of the related entities, filtered per
		/// parent row by the fields of the relation (added to both projections).</summary>
		private NestedQuerySpecification CreateNestedQuery(Expression nestedSet, SetState parentState, ValueListProjectionDefinition parentProjection)
		{
			var navigator = this.FindNavigatorCollection(nestedSet);
			var parentEntity = this.ResolveEntity(navigator.Expression, parentState);
			var relation = this.FindRelation(parentEntity.EntityType, navigator.Member.Name);
			var childEntityType = ((IEntityCollectionCore)Activator.CreateInstance(navigator.Type)).EntityFactoryToUse.Create().GetType();
			var childSet = new ReplacingVisitor(navigator, new EntityExpression(childEntityType)).VisitExpression(nestedSet);
			var childState = this.TranslateSet(childSet);
			childState.Query.ResultType = typeof(IEnumerable<>).MakeGenericType(GetSequenceElementType(nestedSet.Type));
			this.CreateProjection(childState);
			var nested = new NestedQuerySpecification(childState.Query, -1, null);
			var parentFields = relation.GetAllPKEntityFieldCoreObjects();
			var childFields = relation.GetAllFKEntityFieldCoreObjects();
			var childProjection = childState.Query.Projection as ValueListProjectionDefinition;
			for(int i = 0; i < parentFields.Count; i++)
			{
				var parentField = this.GetEntityField(parentEntity, parentFields[i].Name);
				int parentIndex = parentProjection.AddFieldToProjection(parentField);
				var childField = this.GetEntityField(new EntityReference(childEntityType, string.Empty), childFields[i].Name);
				int childIndex = (childProjection != null) ? childProjection.AddFieldToProjection(childField) : childField.FieldIndex;
				nested.AddPredicateInfo(this.FrameworkElementCreator.CreateFieldCompareExpressionPredicate(childField, ComparisonOperator.Equal, new ORMSupportClasses.Expression(parentField)), parentField, childField, parentIndex, childIndex, parentField.Name, childField.Name, true);
			}
			return nested;
		}

		/// <summary>Gets the element type of the sequence type specified.</summary>
		private static Type GetSequenceElementType(Type sequenceType)
		{
			var enumerable = sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? sequenceType :
								sequenceType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return enumerable == null ? typeof(object) : enumerable.GetGenericArguments()[0];
		}

		/// <summary>Gets the value at the index specified of a row as the type specified: null/DBNull as the default of the type, numbers converted
		/// (a database can return another width), lists of nested rows copied into the collection type asked for.</summary>
		private static T GetRowValue<T>(object[] values, int index)
		{
			object value = values[index];
			if((value == null) || (value == DBNull.Value))
			{
				return default(T);
			}
			if(value is T)
			{
				return (T)value;
			}
			var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if((value is IList) && typeof(IList).IsAssignableFrom(targetType) && !targetType.IsArray && !targetType.IsInterface)
			{
				var container = (IList)Activator.CreateInstance(targetType);
				foreach(var element in (IList)value)
				{
					container.Add(element);
				}
				return (T)container;
			}
			if((value is IList) && targetType.IsArray)
			{
				var list = (IList)value;
				var array = Array.CreateInstance(targetType.GetElementType(), list.Count);
				list.CopyTo(array, 0);
				return (T)(object)array;
			}
			if(targetType.IsEnum)
			{
				return (T)Enum.ToObject(targetType, value);
			}
			return (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Nested classes
		/// <summary>Collects the nodes of a handled tree which carry relations.</summary>
		private sealed class LeafCollector : GenericExpressionVisitor
		{
			private readonly List<IRelationPropagator> _propagators = new List<IRelationPropagator>();

			internal List<IRelationPropagator> Collect(Expression toSearch)
			{
				this.VisitExpression(toSearch);
				return _propagators;
			}

			protected override Expression VisitUnknownExpression(Expression expressionToHandle)
			{
				var asPropagator = expressionToHandle as IRelationPropagator;
				if(asPropagator != null)
				{
					_propagators.Add(asPropagator);
				}
				return expressionToHandle;
			}
		}

		/// <summary>A set whose query is (being) built, as the source of a set node the handlers of the nodes build on.</summary>
		private class TranslatedSetExpression : SetExpression
		{
			internal TranslatedSetExpression(SetState state) : base(state.Query.Type)
			{
				this.State = state;
				this.Alias = state.Query.Alias;
				this.ContainedAliases = new AliasContainer(state.Query.Alias);
			}

			/// <summary>The state of the set.</summary>
			internal SetState State { get; private set; }
		}

		/// <summary>The state of a set while its query is built.</summary>
		private class SetState
		{
			internal SetState(QueryExpression query, Expression projector)
			{
				this.Query = query;
				this.Projector = projector;
			}

			/// <summary>The query.</summary>
			internal QueryExpression Query { get; private set; }
			/// <summary>What an element of the set is, over the parameters which stand for entities and groups.</summary>
			internal Expression Projector { get; set; }
			/// <summary>The number of aggregates made, for their aliases.</summary>
			internal int AggregateCounter { get; set; }
		}

		/// <summary>An entity a parameter or navigator stands for.</summary>
		private class EntityReference
		{
			internal EntityReference(Type entityType, string alias)
			{
				this.EntityType = entityType;
				this.Alias = alias;
			}

			internal Type EntityType { get; private set; }
			internal string Alias { get; private set; }
		}

		/// <summary>The key and the element of the groups a parameter stands for.</summary>
		private class GroupReference
		{
			internal GroupReference(Expression key, Expression element)
			{
				this.Key = key;
				this.Element = element;
			}

			internal Expression Key { get; private set; }
			internal Expression Element { get; private set; }
		}

		/// <summary>Replaces lambda parameters by elements, and reads of members of objects made in the tree (and of the key of groups) by the
		/// values they were made with.</summary>
		private class Binder : GenericExpressionVisitor
		{
			private readonly Dictionary<ParameterExpression, Expression> _replacements;
			private readonly Dictionary<ParameterExpression, GroupReference> _groups;

			internal Binder(Dictionary<ParameterExpression, Expression> replacements, Dictionary<ParameterExpression, GroupReference> groups)
			{
				_replacements = replacements;
				_groups = groups;
			}

			protected override Expression VisitParameterExpression(ParameterExpression expressionToHandle)
			{
				Expression toReturn;
				return _replacements.TryGetValue(expressionToHandle, out toReturn) ? toReturn : expressionToHandle;
			}

			protected override Expression HandleMemberExpression(MemberExpression expressionToHandle)
			{
				var instance = this.VisitExpression(expressionToHandle.Expression);
				var asNew = instance as NewExpression;
				if((asNew != null) && (asNew.Members != null))
				{
					for(int i = 0; i < asNew.Members.Count; i++)
					{
						if(SameMember(asNew.Members[i], expressionToHandle.Member))
						{
							return asNew.Arguments[i];
						}
					}
				}
				var asMemberInit = instance as MemberInitExpression;
				if(asMemberInit != null)
				{
					foreach(var binding in asMemberInit.Bindings.OfType<MemberAssignment>())
					{
						if(SameMember(binding.Member, expressionToHandle.Member))
						{
							return binding.Expression;
						}
					}
				}
				var asParameter = instance as ParameterExpression;
				GroupReference group;
				if((asParameter != null) && (expressionToHandle.Member.Name == "Key") && _groups.TryGetValue(asParameter, out group) && (group.Key != null))
				{
					return group.Key;
				}
				return instance == expressionToHandle.Expression ? expressionToHandle : Expression.MakeMemberAccess(instance, expressionToHandle.Member);
			}

			private static bool SameMember(MemberInfo first, MemberInfo second)
			{
				if(first.Name != second.Name)
				{
					return false;
				}
				return (first.DeclaringType == second.DeclaringType) || (first.Name.StartsWith("get_") || second.Name.StartsWith("get_"));
			}
		}

		/// <summary>Finds the largest sub expressions which match a condition.</summary>
		private class LeafFinder : GenericExpressionVisitor
		{
			private readonly Func<Expression, bool> _isLeaf;
			private readonly List<Expression> _leaves;

			internal LeafFinder(Func<Expression, bool> isLeaf, List<Expression> leaves)
			{
				_isLeaf = isLeaf;
				_leaves = leaves;
			}

			public override Expression VisitExpression(Expression expressionToHandle)
			{
				if((expressionToHandle == null) || (expressionToHandle.NodeType == ExpressionType.Lambda))
				{
					return expressionToHandle;
				}
				if(_isLeaf(expressionToHandle))
				{
					if(!_leaves.Contains(expressionToHandle))
					{
						_leaves.Add(expressionToHandle);
					}
					return expressionToHandle;
				}
				return base.VisitExpression(expressionToHandle);
			}
		}

		/// <summary>Replaces the leaves found by the reads of their values from the row.</summary>
		private class LeafReplacer : GenericExpressionVisitor
		{
			private readonly Dictionary<Expression, Expression> _replacements;

			internal LeafReplacer(Dictionary<Expression, Expression> replacements)
			{
				_replacements = replacements;
			}

			public override Expression VisitExpression(Expression expressionToHandle)
			{
				Expression toReturn;
				if((expressionToHandle != null) && _replacements.TryGetValue(expressionToHandle, out toReturn))
				{
					return toReturn;
				}
				var asParameter = expressionToHandle as ParameterExpression;
				if(asParameter != null)
				{
					throw new ORMQueryConstructionException(string.Format("The projection uses '{0}' as a whole, which can't be converted into values of the query.", asParameter.Type.Name));
				}
				return base.VisitExpression(expressionToHandle);
			}
		}

		/// <summary>Replaces one expression by another.</summary>
		private class ReplacingVisitor : GenericExpressionVisitor
		{
			private readonly Expression _toReplace;
			private readonly Expression _replacement;

			internal ReplacingVisitor(Expression toReplace, Expression replacement)
			{
				_toReplace = toReplace;
				_replacement = replacement;
			}

			public override Expression VisitExpression(Expression expressionToHandle)
			{
				return expressionToHandle == _toReplace ? _replacement : base.VisitExpression(expressionToHandle);
			}

			protected override Expression VisitMethodCallExpression(MethodCallExpression expressionToHandle)
			{
				var arguments = this.VisitExpressionList(expressionToHandle.Arguments);
				if(arguments == expressionToHandle.Arguments)
				{
					return expressionToHandle;
				}
				// the source is now a set of the provider: the call's types follow the new source.
				var method = expressionToHandle.Method;
				if(method.IsGenericMethod)
				{
					return Expression.Call(null, method, arguments.Select((a, i) => i == 0 ? Expression.Convert(a, method.GetParameters()[0].ParameterType) : a));
				}
				return Expression.Call(expressionToHandle.Object, method, arguments);
			}
		}
		#endregion
	}
}
