using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Expression handler implementation for query related expression.
	/// </summary>
	public partial class QueryExpressionBuilder: GenericExpressionHandler
	{
		#region Class Member Methods
		/// <summary>
		/// Handles the passed in expression which it is expected to be a grouping expression
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The handled expression
		/// </returns>
		protected override Expression HandleGroupByExpression(GroupByExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleGroupByExpression");
			// create a new query expression with it's Source set to the passed in source. 
			SelectExpression virtualQueryExpression = new SelectExpression(expressionToHandle.Type);
			virtualQueryExpression.Source = expressionToHandle.Source;
			virtualQueryExpression.Projection = expressionToHandle.ResultProjection;
			virtualQueryExpression.Alias = expressionToHandle.Alias;
			virtualQueryExpression.RequiresProjection = expressionToHandle.RequiresProjection;

			// if there is a source, we have to merge with old projection if the source doesn't have a
			// projection, otherwise we have to overwrite the projection (projections don't change with
			// where divider for example)
			if(expressionToHandle.Source == null)
			{
				// Without a source there is no projection to merge with, so merging is switched
				// off.
				virtualQueryExpression.MergeIfSourceHasProjection = false;
			}
			else
			{
				// Merge only when the source does not carry a projection of its own. If it does,
				// the projection is overwritten instead.
				virtualQueryExpression.MergeIfSourceHasProjection = !expressionToHandle.Source.RequiresProjection;
			}


			// create the query expression from this virtual query expression so w'e have the fields to query
			QueryExpression queryExpression = (QueryExpression)HandleSelectExpression(virtualQueryExpression);
						
			// set the alias and merge the projection into the query expression. 
			// re-set the merge flag to true, for later merges of this expression into other queries
			queryExpression.MergeIfSourceHasProjection = true;
			
			// now handle the group by key lambda. This has to be a value list projection. Create the projectionexpression and handle it. Then grab 
			// the fields of the value from the query it created, and those fields are put in the GroupByField collection of the query expression.
			ProjectionExpression keyProjection = (ProjectionExpression)HandleExpression(
						new ProjectionExpression(expressionToHandle.GroupByListLambda.Type, expressionToHandle.GroupByListLambda));
			expressionToHandle.Key = keyProjection;

			List<IEntityFieldCore> fieldsInKey = LinqUtils.GetAllFieldsFromProjection(keyProjection.ProjectionToUse, this.GeneratedCodeElementCreator);
			var groupingElements = new GroupByCollection();

			// if the body is a constant, the GB for this expression shouldn't do anything. We do this by creating a temporary
			// derived table for the GB query expression instead into which we fold the GB query and make that derived table
			// into the main query (step 4). Then, we use the derived tables in the GB elements collection of the GB
			// query expression.
			if(keyProjection.HandledProjectionLambdaBody.NodeType == ExpressionType.Constant)
			{
				// the is grouping on a constant, so it won't give the right results to group by the number/constant.
				// We instead fold the query into a derived table in which only the field to group on is selected without any alias
				// AS clause.
				IEntityFieldCore fieldToProduce = ((ValueListProjectionDefinition)keyProjection.ProjectionToUse).QueryElements[0]; 
				// A field with no containing object is not bound to any table, as with a key built
				// from a constant. It cannot be selected from the source as it is, so a real
				// projection field is cloned to carry its expression.
				if(((IFieldInfo)fieldToProduce).ContainingObjectName.Length <= 0)
				{
					// fix missing fields in the group by query expression's projection
					queryExpression.InsertProjectionIfEmpty(queryExpression.Alias, this.FrameworkElementCreator);
					
					// create a dummy field to overwrite with the constant. 
					IEntityFieldCore fieldInProjection = LinqUtils.GrabFirstUsuableFieldInProjection(queryExpression.Projection, this.GeneratedCodeElementCreator);

					// Clone a field that really exists in the projection, then copy over the
					// constant's expression, alias and aggregate. The result selects the constant
					// but is still tied to a concrete object.
					IEntityFieldCore newGroupByField = fieldInProjection.Clone();
					newGroupByField.ExpressionToApply = fieldToProduce.ExpressionToApply;
					if(expressionToHandle.Source != null)
					{
						// Bind the clone to the source's alias so it resolves inside the source
						// set. Without a source, it keeps the object alias of the cloned field.
						newGroupByField.ObjectAlias = expressionToHandle.Source.Alias.AliasString;
					}
					newGroupByField.Alias = fieldToProduce.Alias;
					newGroupByField.AggregateFunctionToApply = fieldToProduce.AggregateFunctionToApply;
					fieldToProduce = newGroupByField;
				}
				
				// now set the projection to the constant. Create the constant first
				// create field
				queryExpression.Projection = new ValueListProjectionDefinition(((IFieldInfo)fieldToProduce).DataType,
																				true);
				((ValueListProjectionDefinition)queryExpression.Projection).AddFieldToProjection(fieldToProduce);

				// create a new alias for the new query. we set it later back to the correct value
				// after we created the derived table. 
				SetAlias newAlias = this.TrackedMappings.CreateNewAlias();
				// Keep the original alias so it can be restored on the wrapper query below. The
				// inner query takes the fresh alias, and the derived table is named after it.
				SetAlias oldAlias = queryExpression.Alias;
				queryExpression.Alias = newAlias;
				// The derived table must be created while the inner query carries the new alias.
				// The field added to fieldsInKey below references that same alias.
				var derivedTable = CreateDerivedTable(queryExpression, newAlias.AliasString);
				// Create a new query expression: derived table of query expression is source
				queryExpression = new QueryExpression(queryExpression.Type);
				queryExpression.MergeRelationCollection(new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable)), false);
				// The wrapper query gets the original alias back. Code that resolves the grouping
				// alias then finds this wrapper, not the folded inner query.
				queryExpression.Alias = oldAlias;

				// save the derived table. It's later merged into a new query as the main query. 
				expressionToHandle.FoldedDerivedTableForConstantGroupBy = derivedTable;

				expressionToHandle.IsGroupingOnConstant = true;
				// The key fields computed earlier point at the original source. After folding, the
				// only key is the column the derived table exposes, so the old list is discarded.
				fieldsInKey.Clear();
				// this field is selected from the derived table, not from the 'normal' table.
				fieldsInKey.Add(this.FrameworkElementCreator.CreateDerivedTableReferencingField(fieldToProduce.Alias, newAlias, keyProjection.HandledProjectionLambdaBody.Type));
			}
			groupingElements.AddRange(fieldsInKey);
			
			// valuelist of the T sourcequery is replaced by a value list of a simple string field and added that way to the GB elements collection 
			// which is set to the query expression.
			if(groupingElements.Count > 0)
			{
				queryExpression.GroupByToUse = groupingElements;
				// The flag is true only when exactly one grouping element exists. For example,
				// grouping on one field gives a single-value projection; grouping on two fields
				// does not.
				ValueListProjectionDefinition projection = new ValueListProjectionDefinition(queryExpression.Type, (groupingElements.Count == 1));
				for(int i = 0; i < groupingElements.Count; i++)
				{
					projection.AddFieldToProjection(groupingElements[i]);
				}
				queryExpression.Projection = projection;
				// ADD relations
				queryExpression.MergeRelationCollection(keyProjection.RelationsToUse, false);
				// The key projection is pointed at the same projection as the query. References to
				// the group key then read the group-by fields rather than the originally handled
				// key lambda.
				expressionToHandle.Key.ProjectionToUse = queryExpression.Projection;
			}

			// now we add this query for the grouping alias, and also the instance.
			TrackedMappings.AddQueryForGroupByAlias(queryExpression, expressionToHandle.Alias);
			TrackedMappings.AddQueryExpressionInstanceForGroupByAlias(queryExpression);

			TraceScopeEnd("QueryExpressionBuilder::HandleGroupByExpression");
			return queryExpression;
		}
		

		/// <summary>
		/// Handles the passed in expression which it is expected to be a DbFunctionCallExpression.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>The handled expression</returns>
		protected override Expression HandleDbFunctionCallExpression(DbFunctionCallExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleDbFunctionCallExpression");
			// handle the parameters, add them to an array to pass in the creation of the EldeRia Pro Expression below.
			object[] parameters = new object[expressionToHandle.Arguments.Count];
			IRelationCollection relationsToAdd = new RelationCollection();
			for(int i = 0; i < expressionToHandle.Arguments.Count; i++)
			{
				Expression handledParameter = LinqUtils.RemoveConvertExpressionWrappers(HandleExpression(expressionToHandle.Arguments[i]));
				// if the produced expression is an constant bool, convert it to int. If it's anything else, convert the constant value
				// to the parameter for the function. This is returned in the Obj parameter.
				if(handledParameter.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Query)
				{
					// if the parameter is a scalar query, we need to convert the query into a scalar query by extracting
					// the first field from the projection and use that one as the return field for the created scalar query.
					QueryExpression queryExpression = (QueryExpression)handledParameter;
					// Only a query that qualifies as scalar is converted into a scalar query
					// usable as a parameter. Other queries fall through to the switch as they are.
					if(queryExpression.IsScalarQuery())
					{
						handledParameter = LinqUtils.ConvertQueryExpressionToScalarInsideEldeRiaProExpression(handledParameter);
					}
				}
				// below switch for supported parameter types. If there's also a predicate as a parameter (like AddMonth(date, count > 0 ? 1 : 5)) the predicate
				// has to be propagated as well. This has to be done in all containing expression types.
				switch(handledParameter.NodeType)
				{
					case ExpressionType.Constant:
						ConstantExpression constantExpression = (ConstantExpression)handledParameter;
						if(constantExpression.Type == typeof(bool))
						{
							// Function call parameters cannot take a boolean value, so a constant
							// bool becomes an int. For example, true becomes 1 and false becomes
							// 0.
							parameters[i] = ((bool)constantExpression.Value)?1:0;
						}
						else
						{
							parameters[i] = constantExpression.Value;
						}
						break;
					case (ExpressionType)EldeRiaProExpressionType.EntityField:
						EntityFieldExpression entityFieldExpression = (EntityFieldExpression)handledParameter;
						parameters[i] = entityFieldExpression.GetFieldObjectWithProperObjectAlias();
						// Relations needed by a field argument are collected so the function call
						// expression can carry them into the outer query.
						relationsToAdd.AddRange((RelationCollection)entityFieldExpression.RelationsToUse);
						break;
					case (ExpressionType)EldeRiaProExpressionType.EldeRiaExpression:
						EldeRiaProExpressionExpression expressionOfEldeRiaType = (EldeRiaProExpressionExpression)handledParameter;
						// special case, there might be a boolean expression. If so, it has to be surrounded by a boolean field as argument, because in EldeRia Pro expressions
						// we can't do Predicate = 1, but this is possible in LINQ. It can originate from a ternary expression for example, creating a case boolean expression
						if(expressionOfEldeRiaType.Type == typeof(bool))
						{
							// A boolean EldeRia Pro expression cannot be passed as a value
							// directly, so it is coerced into a parameter form.
							parameters[i] = LinqUtils.CoerceBooleanExpressionToDbFunctionCallParameter(expressionOfEldeRiaType.ExpressionObject, this.FrameworkElementCreator,
																										this.FunctionMappings);
						}
						else
						{
							parameters[i] = expressionOfEldeRiaType.ExpressionObject;
						}
						relationsToAdd.AddRange((RelationCollection)expressionOfEldeRiaType.RelationsToUse);
						break;
					case (ExpressionType)EldeRiaProExpressionType.Filter:
						// comes from a comparison between a bool and boolean expression.
						FilterExpression expressionReturningFilter = (FilterExpression)handledParameter;
						// A filter argument is wrapped as a predicate and coerced the same way as
						// a boolean expression.
						parameters[i] = LinqUtils.CoerceBooleanExpressionToDbFunctionCallParameter(new PredicateWrapper(expressionReturningFilter.PredicateElement),
																	this.FrameworkElementCreator, this.FunctionMappings);
						relationsToAdd.AddRange((RelationCollection)expressionReturningFilter.RelationCollectionElement);
						break;
					default:
						// Any other argument node type is rejected. The message includes the
						// zero-based argument position.
						throw new ORMQueryConstructionException(string.Format("The parameter at position {0} is of an unsupported type: {1}", i, 
																					handledParameter.NodeType.GetNodeTypeAsString()));
				}
			}

			// create the EldeRia Pro Expression object. 
			Expression returnExpression = 
				this.HandleEldeRiaProExpressionExpression(
					LinqUtils.CreateDbFunctionCallAsEldeRiaProExpression(expressionToHandle, relationsToAdd, parameters));
			TraceScopeEnd("QueryExpressionBuilder::HandleDbFunctionCallExpression");

			return returnExpression; 
		}


		/// <summary>
		/// Handle the passed in expression which you know is a 'where' expression.
		/// Call this method to prevent more specialized where expressions (e.g. Having) are not handled using the where expression handler method.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The passed in expression visited and changed.
		/// </returns>
		protected override Expression HandleWhereExpression(WhereExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleWhereExpression");
			// create a new query expression with it's Source set to the passed in source. 
			SelectExpression virtualQueryExpression = new SelectExpression(expressionToHandle.Type);
			// if there is a source, we have to merge with old projection if the source doesn't have a
			// projection, otherwise we have to overwrite the projection (projections don't change with
			// where divider for example)
			if(expressionToHandle.Source == null)
			{
				virtualQueryExpression.MergeIfSourceHasProjection = false;
			}
			else
			{
				virtualQueryExpression.MergeIfSourceHasProjection = !expressionToHandle.Source.RequiresProjection;
			}
			virtualQueryExpression.Source = expressionToHandle.Source;
			virtualQueryExpression.Alias = expressionToHandle.Alias;
			virtualQueryExpression.RequiresProjection = expressionToHandle.RequiresProjection;
			QueryExpression queryExpression = (QueryExpression)HandleSelectExpression(virtualQueryExpression);

			// expect second arg to be a lambda expression. Pass the lambda to the lambda handler, and Filter expressions will then be added to the 
			// queryExpression instance.
			queryExpression.MergeIfSourceHasProjection = true;
			// The filter lambda is handled after the query exists, so any filter it produces can
			// be merged into that query.
			Expression handledFilter = this.HandleExpression(expressionToHandle.FilterLambda);
			// handle the filter expression as a filter expression now. 
			if(handledFilter!=null)
			{
				// When handling the lambda yields null, no filter is merged.
				queryExpression.MergeFilterExpression(CoerceToFilterExpression(handledFilter));
			}
			TraceScopeEnd("QueryExpressionBuilder::HandleWhereExpression");
			return queryExpression;
		}


		/// <summary>
		/// Handles the passed in expression which it is expected to be a in-clause containment expression
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The handled expression
		/// </returns>
		protected override Expression HandleInClauseExpression(InClauseExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleInClauseExpression");
			FilterExpression filterToReturn = new FilterExpression();
			// An empty value list cannot produce an IN clause. That case is handled by the else
			// branch, which uses a constant false predicate: nothing can be contained in an empty
			// list.
			if(expressionToHandle.Values.Count > 0)
			{
				// we need. 
				// > constant value
				// > member init
				// > entity field
				// > entity
				// > query
				Expression operand = LinqUtils.RemoveConvertExpressionWrappers(HandleExpression(expressionToHandle.Operand));
				switch(operand.NodeType)
				{
					case ExpressionType.Constant:
						ConstantExpression constantExpression = (ConstantExpression)operand;
						if(constantExpression.Type == typeof(bool))
						{
							// A constant bool operand becomes a constant true or false predicate
							// that is ANDed in.
							filterToReturn.AddPredicate(LinqUtils.CreateConstantBoolPredicate((bool)constantExpression.Value, this.FrameworkElementCreator), PredicateExpressionOperator.And);
						}
						else
						{
							// A non-bool constant operand on an in-memory list does not depend on
							// any row, so it is rejected.
							throw new ORMQueryConstructionException("A Contains() call on an in-memory IList with a constant operand has been detected in the query. Please remove this clause from the query and use it as the boolean expression in a 'if' statement around the actual query");
						}
						break;
					case ExpressionType.MemberInit:
						// turn the member init into a projection and compare its fields with the values
						ProjectionExpression memberInitProjection = new ProjectionExpression(operand.Type, Expression.Lambda(operand, new ParameterExpression[0]));
						HandleProjectionExpression(memberInitProjection);
						IEntityFieldCore memberInitField;
						// A new empty SetAlias is passed, because the member init does not belong
						// to any set.
						filterToReturn.AddPredicate(ProducePredicateForInClauseBasedOnProjection(memberInitProjection.ProjectionToUse, new SetAlias(), 
																expressionToHandle.Values, out memberInitField), PredicateExpressionOperator.And);
						break;
					case ExpressionType.New:
						// With a constructor call, no constructor argument can be matched to a
						// property of the list elements, so this form is rejected.
						throw new ORMQueryConstructionException("The operand of a Contains() call on an in-memory IList uses its constructor, which makes it impossible to link a constructor parameter to a property on the elements to compare with. Use object initializers/properties instead");
					case (ExpressionType)EldeRiaProExpressionType.EntityField:
						EntityFieldExpression entityFieldExpression = (EntityFieldExpression)operand;
						filterToReturn.AddPredicate(this.FrameworkElementCreator.CreateFieldCompareRangePredicate(entityFieldExpression.FieldObject, 
																				expressionToHandle.Values), PredicateExpressionOperator.And);
						// Relations are added only when the field actually needs some.
						if(!entityFieldExpression.RelationsToUse.IsEmpty())
						{
							filterToReturn.AddRelations(entityFieldExpression.RelationsToUse);
						}
						break;
					case (ExpressionType)EldeRiaProExpressionType.EldeRiaExpression:
						EldeRiaProExpressionExpression expressionOfEldeRiaType = (EldeRiaProExpressionExpression)operand;
						filterToReturn.AddPredicate(this.FrameworkElementCreator.CreateFieldCompareRangePredicate(
											this.FrameworkElementCreator.CreateExpressionField(expressionOfEldeRiaType.ExpressionObject, expressionOfEldeRiaType.Type),
											expressionToHandle.Values), PredicateExpressionOperator.And);
						if(!expressionOfEldeRiaType.RelationsToUse.IsEmpty())
						{
							filterToReturn.AddRelations(expressionOfEldeRiaType.RelationsToUse);
						}
						break;
					case (ExpressionType)EldeRiaProExpressionType.Entity:
						// use a predicate based on PK and use the 'IN' syntax for multiple values of the constant values enumeration.
						EntityExpression entityExpression = (EntityExpression)operand;
						// An entity operand is matched against the list through its primary key
						// fields, using IN syntax when there are several values.
						filterToReturn.AddPredicate(this.ProduceFilterForEntityInListOfEntitiesBasedOnPkFields(entityExpression.EntityType, 
																expressionToHandle.Values, entityExpression.Alias), PredicateExpressionOperator.And);
						filterToReturn.AddRelations(entityExpression.RelationsToUse);
						break;
					case (ExpressionType)EldeRiaProExpressionType.Query:
						// we need the set of the lambda expression and its correlation predicate, use a Set filter for the correlated set. 
						QueryExpression setExpression = (QueryExpression)operand;
						// The set needs a projection before it is read below. Otherwise the whole
						// entity would be selected.
						setExpression.InsertProjectionIfEmpty(setExpression.Alias, this.FrameworkElementCreator);
						IPredicate containsFilter; 
						IEntityFieldCore fieldFromSourceToUseAsOperand;
						if(setExpression.Projection.TypeOfProjection == ProjectionType.EntityProjection)
						{
							// The entity type is taken from the first value. This is safe only
							// because this branch is reached when Values.Count > 0.
							containsFilter = ProduceFilterForEntityInListOfEntitiesBasedOnPkFields(expressionToHandle.Values[0].GetType(), 
																				expressionToHandle.Values, setExpression.Alias);

							// pick the first field from the source collection, put it in a derived table, filter by it for the operand of the #
							// filter we're building. The first is used because it has to be from the projection, not from an added one by the 
							// abo code
							IEntityFieldCore fieldInProjection = LinqUtils.GrabFirstUsuableFieldInProjection(setExpression.Projection, 
																												this.GeneratedCodeElementCreator);
							// The first usable projection field is used as the operand. It must
							// come from the projection itself, because it is referenced through
							// the derived table by its alias.
							fieldFromSourceToUseAsOperand = this.FrameworkElementCreator.CreateDerivedTableReferencingField(fieldInProjection.Alias, 
																								setExpression.Alias, ((IFieldInfo)fieldInProjection).DataType);
						}
						else
						{
							containsFilter = ProducePredicateForInClauseBasedOnProjection(setExpression.Projection, setExpression.Alias, 
																							expressionToHandle.Values, out fieldFromSourceToUseAsOperand);
						}
						// The operand field is bound to the set's alias so that it refers to the
						// derived table built from that set.
						fieldFromSourceToUseAsOperand.ObjectAlias = setExpression.Alias.AliasString;
						// The set query is folded into a derived table named with its own alias.
						// This matches the alias given to the operand field just above.
						var derivedTable = CreateDerivedTable(setExpression, setExpression.Alias.AliasString);
						filterToReturn.AddPredicate(
							this.FrameworkElementCreator.CreateFieldCompareSetPredicate(null, fieldFromSourceToUseAsOperand,
								SetOperator.In,
								containsFilter, new RelationCollection(
									this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable)),
									null, null, 0, string.Empty, false), PredicateExpressionOperator.And);
						break;
		}
			}
			else
			{
				filterToReturn.AddPredicate(LinqUtils.CreateConstantBoolPredicate(false, this.FrameworkElementCreator), PredicateExpressionOperator.And);
	}
			TraceScopeEnd("QueryExpressionBuilder::HandleInClauseExpression");
			return filterToReturn;
		}


		/// <summary>
		/// Handles the passed in expression which it is expected to a EldeRia expression which represents a like construct (Contains("&", StartsWith(..), etc.)
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The handled expression
		/// </returns>
		protected override Expression HandleLikeExpression(LikeExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleLikeExpression");
			FilterExpression filterToReturn = new FilterExpression();
			Expression source = this.HandleExpression(expressionToHandle.Source);
			Expression searchValue = this.HandleExpression(expressionToHandle.Operand);
			// Only constant string search values are accepted. Anything else throws before a
			// pattern is built.
			if(searchValue.NodeType != ExpressionType.Constant || searchValue.Type != typeof(string))
			{
				throw new ORMQueryConstructionException(string.Format("Only constant operands are supported for calls to {0}.", expressionToHandle.OperationToPerform));
			}
			ConstantExpression constantSearchValue = (ConstantExpression)searchValue;
			string searchString = string.Empty;
			switch(expressionToHandle.OperationToPerform)
			{
				case LikeOperation.Contains:
					// For example, a search value abc becomes %abc%. EndsWith gives %abc and
					// StartsWith gives abc%.
					searchString = "%" + ((string)constantSearchValue.Value) + "%";
					break;
				case LikeOperation.EndsWith:
					searchString = "%" + ((string)constantSearchValue.Value);
					break;
				case LikeOperation.StartsWith:
					searchString = ((string)constantSearchValue.Value) + "%";
					break;
			}
			switch(source.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.EntityField:
					EntityFieldExpression entityFieldExpression = (EntityFieldExpression)source;
					filterToReturn.AddRelations(entityFieldExpression.RelationsToUse);
					filterToReturn.AddPredicate(this.FrameworkElementCreator.CreateFieldLikePredicate(entityFieldExpression.FieldObject, searchString), PredicateExpressionOperator.And);
					break;
				case EldeRiaProExpressionType.Query:
					QueryExpression queryExpression = (QueryExpression)source;
					// A query source is used as a scalar subquery on its first usable projection
					// field. Its filter, relations, sorting and grouping are kept.
					ScalarQueryExpression scalarQueryExpression = new ScalarQueryExpression(LinqUtils.GrabFirstUsuableFieldInProjection(queryExpression.Projection, this.GeneratedCodeElementCreator),
																	queryExpression.FilterToUse, queryExpression.RelationsToUse, queryExpression.SorterToUse, queryExpression.GroupByToUse, 
																	(queryExpression.RowsToTake>0));
					filterToReturn.AddPredicate(this.FrameworkElementCreator.CreateFieldLikePredicate(
									this.FrameworkElementCreator.CreateExpressionField(scalarQueryExpression, typeof(string)), searchString)
									, PredicateExpressionOperator.And);
					break;
				case EldeRiaProExpressionType.EldeRiaExpression:
					// custom elderia expression inside a like comparison
					EldeRiaProExpressionExpression expressionOfEldeRiaType = (EldeRiaProExpressionExpression)source;
					filterToReturn.AddPredicate(this.FrameworkElementCreator.CreateFieldLikePredicate(
									this.FrameworkElementCreator.CreateExpressionField(expressionOfEldeRiaType.ExpressionObject, expressionOfEldeRiaType.Type), searchString)
									, PredicateExpressionOperator.And);
					filterToReturn.AddRelations(expressionOfEldeRiaType.RelationsToUse);
					break;
			}
			TraceScopeEnd("QueryExpressionBuilder::HandleLikeExpression");
			return filterToReturn;
		}


		/// <summary>
		/// Handles the passed in expression which it is expected to be a ElderiaExpressionFilter expression, normally derived from an EXCEPT or INTERSECT method call
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The handled expression
		/// </returns>
		protected override Expression HandleExceptIntersectExpression(ExceptIntersectExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleExceptExpression");
			SetExpression source = (SetExpression)this.HandleExpression(expressionToHandle.Source);
			// if the source of the Except method call is projected (e.g. derived from Select), the projected 
			// field will be used for the set operation. 
			QueryExpression sourceAsQuery = this.ConvertExpressionToQueryExpression(source);
			// This creates a projection for the source query only when it has none, so the set
			// operation works on the projected field.
			ProjectionDefinition projectionInSource = LinqUtils.CreateProjectionForQueryIfNoProjectionAvailable(sourceAsQuery, this.FrameworkElementCreator, 
																											sourceAsQuery.Alias);
			IPredicate exceptPredicate;
			// gather the handled operand, remove the convert wrapper if available as we need the raw type.
			Expression handledExpression = LinqUtils.RemoveConvertExpressionWrappers(HandleExpression(expressionToHandle.Operand));
			if((source.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Entity) || 
				((source.NodeType.GetEldeRiaProExpressionType()== EldeRiaProExpressionType.Query) &&
				 (projectionInSource != null) && 
				 (projectionInSource.TypeOfProjection == ProjectionType.EntityProjection)))
			{
				// the set is an entity or a query over an entity. Use the PK fields to build the expression. 
				SetAlias alias = sourceAsQuery.Alias;
				// When the source has an entity projection, that projection's alias is used
				// instead of the query's alias.
				if(sourceAsQuery.Projection != null)
				{
					alias = ((EntityProjectionDefinition)sourceAsQuery.Projection).Alias;
				}
				exceptPredicate = this.CreateSetFilterForCorrelatedSetWithEntities(handledExpression, null, alias, 
																				   LinqUtils.DetermineEntityTypeFromSetExpression(sourceAsQuery));
			}
			else
			{
				// For value sets, a new wrapper query selects a value list from the source. The
				// source itself is folded into a derived table under its own alias.
				QueryExpression sourceQuery = new QueryExpression(sourceAsQuery.Type);
				sourceQuery.Alias = sourceAsQuery.Alias;
				sourceQuery.Projection = LinqUtils.ProduceValueListProjectionToTargetQuery(sourceAsQuery, sourceAsQuery.Alias, this.FrameworkElementCreator);
				// we have to fold the query expression of the source into a derived table in the query expression with the correlated predicate. 
				var derivedTable = CreateDerivedTable(sourceAsQuery, sourceAsQuery.Alias.ToString());

				sourceQuery.MergeRelationCollection(new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable)), false);
				
				// we use the fields in the value list projection of the query expression as filter
				exceptPredicate = this.CreateSetFilterForCorrelatedSetWithValues(handledExpression, sourceQuery.Alias, sourceAsQuery);
				// From here on, the wrapper query is the one that gets the predicate and is
				// returned.
				sourceAsQuery = sourceQuery;
			}
			// add the predicate to the filter. 
			exceptPredicate.Negate = (expressionToHandle.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Except);
			sourceAsQuery.AddPredicateToFilter(exceptPredicate);

			TraceScopeEnd("QueryExpressionBuilder::HandleExceptExpression");
			return sourceAsQuery;
		}


		/// <summary>
		/// Handles the passed in expression which it is expected to a EldeRia expression which represents a contains expression
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns>
		/// The handled expression
		/// </returns>
		protected override Expression HandleContainsExpression(ContainsExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleContainsExpression");
			// check for a correlated relation
			IEntityRelation correlationRelation = this.FindCorrelationRelationInExpression(expressionToHandle.Source, true);

			// handle the left expression, we need to be able to correlate the expressions, so we need to have the aliasing done first
			SetExpression handledSource =(SetExpression)HandleExpression(expressionToHandle.Source);
			// if the source is correlated, we have to set the alias of the containing db construct in this expression to a container so the nested
			// expression will use the proper aliases for the fields in the nested expression. Below call to HandleExpression will return the set
			// expression for the correlated query, quite unhandled yet, which is then used in the rest of this call. 
			// CHANGED: set to container regardless of correlation. At this point we still don't know whether the entire construct is correlated
			// because the set below (SQL) is separately handled in the EXISTS / IN queries.
			TrackedMappings.PushAliasContainer(expressionToHandle.Source.ContainedAliases);
			// handle the right expression
			Expression handledOperand = LinqUtils.RemoveConvertExpressionWrappers(HandleExpression(expressionToHandle.Operand));
			// If the source is a query, we will check whether it has a projection, and if not, create one and attach the to be contained element 
			// to it, so the set generated below doesn't projected onto the whole entity.
			QueryExpression sourceAsQuery = handledSource as QueryExpression;
			ProjectionDefinition projectionOfSource = null;
			// Only query sources can get a generated projection. For other set expressions,
			// projectionOfSource stays null.
			if(sourceAsQuery != null)
			{
				// create a projection for this query if there's no projection available, otherwise we'll get
				// A SELECT * FROM entity, while we want to have SELECT entity.field FROM entity...
				projectionOfSource = LinqUtils.CreateProjectionForQueryIfNoProjectionAvailable(sourceAsQuery, this.FrameworkElementCreator, sourceAsQuery.Alias);
			}

			FilterExpression toReturn;

			// An entity source, or a query projecting an entity, gets an EXISTS style filter.
			// Value projections go through the IN based path.
			if((handledSource.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Entity) ||
				((sourceAsQuery!=null) && (projectionOfSource!=null) && 
					(projectionOfSource.TypeOfProjection == ProjectionType.EntityProjection)))
			{
				// we have a set with an entity as the projection so we produce a NOT EXISTS / EXISTS filter
				toReturn = CreateContainsExistFilterForContainsWithEntityOnSet(handledSource, handledOperand,correlationRelation);
			}
			else
			{
				toReturn = CreateContainsExistFilterForContainsWithValuesOnProjection(handledSource, handledOperand, correlationRelation);
			}

			// This pairs with the push above. Skipping it would leave later expressions resolving
			// against this source's aliases.
			TrackedMappings.PopAliasContainer();
			TraceScopeEnd("QueryExpressionBuilder::HandleContainsExpression");
			return toReturn;
	}
		
		/// <summary>
		/// Creates a set filter expression for 'Contains' construct which is applied to a field in the set being investigated.
		/// After that it creates a correlated filter derived from the correlationRelation, adds that to the HAVING clause
		/// of the given handled source query and encapsulates that query together with the correlation predicate into
		/// an EXISTS call
		/// </summary>
		/// <param name="handledSource">The handled source query.</param>
		/// <param name="handledOperand">The handled operand of the contains.</param>
		/// <param name="correlationRelationOfSource">The correlation relation to turn into an EXISTS filter.</param>
		/// <returns>Filter expression with an EXISTS filter with the handledSource within it</returns>
		private FilterExpression CreateContainsExistFilterForContainsWithValuesOnProjection(SetExpression handledSource,
			Expression handledOperand, IEntityRelation correlationRelationOfSource)
		{
			// the source set is not a projection of an entity so we produce a IN filter with the IN value to be the projection
			SetAlias subSetAlias = handledSource.Alias;
			// The correlation predicate is built before checking whether the source is a query.
			IPredicateExpression exposedSetCorrelationCorrelationPredicate = LinqUtils.CreatePredicateExpressionFromCorrelationRelation(
																									correlationRelationOfSource, 
																									this.FrameworkElementCreator, 
																									this.TrackedMappings);

			// get the handled source expression as a query if it is created that way by the inside construct. 
			QueryExpression sourceAsQuery = handledSource as QueryExpression;
			// A source that is not a query yields an empty filter expression instead of a
			// predicate.
			if(sourceAsQuery == null)
			{
				// we can't handle this. 
				return new FilterExpression();
			}
			// The correlation predicate is added to the source before folding, so it ends up
			// inside the derived table.
			sourceAsQuery.AddPredicateToFilter(exposedSetCorrelationCorrelationPredicate);
			// we have to fold the query expression of the exposed set into a derived table in the query expression with the correlated predicate
			var derivedTable = CreateDerivedTable(sourceAsQuery, subSetAlias.AliasString);
			
			IRelationCollection rel = new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable));
			
			// create a field inside the derived table scope. 
			IEntityFieldCore field = this.FrameworkElementCreator.CreateDerivedTableReferencingField(derivedTable.GetEntityFieldCore(0).Alias, subSetAlias, ((IFieldInfo)derivedTable.GetEntityFieldCore(0)).DataType);
			field.ObjectAlias = subSetAlias.AliasString;
			// The set filter compares the operand with the values of the source query, scoped to
			// the sub-set alias.
			IPredicateExpression subSetExpressionFilter = CreateSetFilterForCorrelatedSetWithValues(handledOperand, subSetAlias, sourceAsQuery);

			// produce filter
			FilterExpression filterToReturn = new FilterExpression()
			{
				PredicateElement = this.FrameworkElementCreator.CreateFieldCompareSetPredicate(
					null, field, SetOperator.In, subSetExpressionFilter, rel, null, null, 0, string.Empty, false)
			};

			// done
			return filterToReturn;
		}

		#endregion
	}
}
