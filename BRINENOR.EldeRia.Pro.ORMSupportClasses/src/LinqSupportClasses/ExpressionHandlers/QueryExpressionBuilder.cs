using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionClasses;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using Expression = System.Linq.Expressions.Expression;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses.ExpressionHandlers
{
	/// <summary>
	/// Builds query expressions: handles linq expressions which build up the query for the resultset.
	/// </summary>
	public partial class QueryExpressionBuilder : GenericExpressionHandler
	{
		/// <summary>
		/// Handles the expression which represents an aggregate expression where the source query isn't a normal set but e.g. a query.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <param name="handledSource">The handled source of the aggregate, this is the normal set or a query referencing the normal set.</param>
		/// <param name="handledSourceAsQuery">The handled source as a query. If handledSource isn't a query, this object will have the normal set as the FROM clause.</param>
		/// <param name="handledArgument">The handled argument, if any, which is to be used inside the aggregate function.</param>
		/// <returns></returns>
		/// <remarks>The query language only has aggregates on sets. handledSource is a normal set, either directly or it's a query referencing a normal set. </remarks>
		private Expression HandleAggregateExpressionReferencingNormalSet(AggregateExpression expressionToHandle, 
																Expression handledSource, 
																QueryExpression handledSourceAsQuery, 
																Expression handledArgument)
		{
			IEntityFieldCore aggregateResultField = null;
			IRelationCollection relationsToUse = null;
			IPredicateExpression predicateToUse = null;
			ISortExpression sorterToUse = null;
			IGroupByCollection groupByToUse = null;
			
			// Null when the source is a query rather than a normal set; a non-null value with
			// RequiresProjection set forces the derived-table path below.
			var doneAsNormalSet = (handledSource as SetExpression);

			switch(expressionToHandle.Function)
			{
				case AggregateFunction.CountRow:
				case AggregateFunction.CountBigRow:
					// The inner doneAsNormalSet != null test adds nothing: when the first operand
					// is false the set is known to be non-null.
					if(doneAsNormalSet == null || (doneAsNormalSet != null && !doneAsNormalSet.RequiresProjection))
					{
						// the source query isn't based on a norma set, or it's based on a normal set but there's no projection requirement. We can just grab
						// the first field from the projection and will multi-item project if argument isn't empty
						if(handledSourceAsQuery.Projection==null ||											// there's no projection, grab any field
						   (handledSourceAsQuery.Projection != null &&											// projection not empty...
						    (handledSourceAsQuery.Projection.TypeOfProjection == ProjectionType.SingleItemProjection ||	// ...single elem projection..
							(handledSourceAsQuery.Projection.TypeOfProjection == ProjectionType.ValueListProjection &&		// ... or value element projection with precount.
							 handledSourceAsQuery.AllowDuplicates &&
							 ((ValueListProjectionDefinition)handledSourceAsQuery.Projection).NestedQueries.Count <= 0))))
						{
							// grab first field from projection & apply aggr. on that
							handledSourceAsQuery.InsertProjectionIfEmpty(handledSourceAsQuery.Alias, this.FrameworkElementCreator);
							// Taking the first field works for a count over rows because the
							// aggregate only needs some field of the row, not a particular one.
							aggregateResultField = LinqUtils.GrabFirstUsuableFieldInProjection(handledSourceAsQuery.Projection, this.GeneratedCodeElementCreator);
							// For a row count the argument is a predicate, so it narrows the
							// counted rows instead of naming the counted value.
							if(handledArgument != null)
							{
								// apply argument as a filter
								var handledArgAsFilter = CoerceToFilterExpression(handledArgument);
								// A filter is created even if the argument later turns out not to
								// be a valid filter, so FilterToUse is never null past this point
								// on this path.
								if(handledSourceAsQuery.FilterToUse == null)
								{
									handledSourceAsQuery.FilterToUse = new PredicateExpression();
								}
								// Null means the argument couldn't be coerced to a filter. Only
								// its relations are kept, so the joins it needs are still present
								// in the query.
								if(handledArgAsFilter == null)
								{
									// Not a valid form (like an entityfieldexpression), just merge any relations if required
									var propagatingTargetInstance = handledArgument as IRelationPropagator;
									if(propagatingTargetInstance != null && !propagatingTargetInstance.RelationsToUse.IsEmpty())
									{
										// The second argument is false here, while the EntityField
										// aggregate path below passes true.
										handledSourceAsQuery.MergeRelationCollection(propagatingTargetInstance.RelationsToUse, false);
									}
								}
								else
								{
									// The argument is ANDed with any filter the source query
									// already has, so both restrict the counted rows.
									handledSourceAsQuery.FilterToUse.AddWithAnd(handledArgAsFilter.PredicateElement);
									if(!handledArgAsFilter.RelationCollectionElement.IsEmpty())
									{
										handledSourceAsQuery.MergeRelationCollection(handledArgAsFilter.RelationCollectionElement, false);
									}
								}
							}

							// ignore any sorters on the underlying query, they're irrelevant for the total query we produce
							handledSourceAsQuery.SorterToUse = null;

							// use the filter, relations, group by and sorter from the query to avoid pivot tables in the aggregate, as they're not required.
							predicateToUse = handledSourceAsQuery.FilterToUse;
							// These are read after SorterToUse was set to null, so sorterToUse is
							// always null on this path.
							relationsToUse = handledSourceAsQuery.RelationsToUse;
							sorterToUse = handledSourceAsQuery.SorterToUse;
							groupByToUse = handledSourceAsQuery.GroupByToUse;
						}
						else
						{
							// we can't use the fast approach: make it a derived table and then create the aggregate
							var derivedTable = CreateDerivedTable(handledSourceAsQuery, expressionToHandle.Alias.AliasString);
							// The derived table becomes the only FROM element of the scalar query.
							// Its rows are counted through the first field the derived table
							// exposes.
							relationsToUse = new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable));
							// Field index 0 assumes the derived table has at least one field.
							aggregateResultField = this.FrameworkElementCreator.CreateDerivedTableReferencingField(derivedTable.GetEntityFieldCore(0).Alias, 
																									 expressionToHandle.Alias, 
																									 expressionToHandle.Type);
							// Here the argument is only used if it already is a FilterExpression.
							// No coercion is tried, so other argument forms are silently ignored
							// on this path.
							if(handledArgument != null)
							{
								// apply argument as a filter
								var handledArgAsFilter = handledArgument as FilterExpression;
								if(handledArgAsFilter != null)
								{
									predicateToUse = new PredicateExpression(handledArgAsFilter.PredicateElement);
									if(!handledArgAsFilter.RelationCollectionElement.IsEmpty())
									{
										// The cast assumes the filter's relation collection is the
										// concrete RelationCollection type; any other
										// implementation throws InvalidCastException.
										relationsToUse.AddRange((RelationCollection)handledArgAsFilter.RelationCollectionElement);
									}
								}
							}
						}
					}
					else
					{
						// it's based on a normal set but there IS a projection requirement: we'll have to use this set in a count
						// based on a join: if there's a filter on it we'll have to include it, otherwise the count would concern the entire
						// table (of the nested query).
						var derivedTable = CreateDerivedTable(handledSourceAsQuery, expressionToHandle.Alias.AliasString);
						// A projection is required, so the set is wrapped as a derived table, and
						// its own filter travels inside the derived table's query.
						relationsToUse = new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable));
						aggregateResultField = this.FrameworkElementCreator.CreateDerivedTableReferencingField(derivedTable.GetEntityFieldCore(0).Alias, 
																									 expressionToHandle.Alias, 
																									 expressionToHandle.Type);
						// apply argument as a filter
						if(handledArgument != null)
						{
							// As in the branch above, only an argument that already is a
							// FilterExpression is applied.
							var handledArgAsFilter = handledArgument as FilterExpression;
							if(handledArgAsFilter != null)
							{
								predicateToUse = new PredicateExpression(handledArgAsFilter.PredicateElement);
								if(!handledArgAsFilter.RelationCollectionElement.IsEmpty())
								{
									relationsToUse.AddRange((RelationCollection)handledArgAsFilter.RelationCollectionElement);
								}
							}
						}
					}
					// Any other argument form leaves predicateToUse null, so the count covers
					// every row of the derived table.
					break;
				case AggregateFunction.Count:
				case AggregateFunction.CountDistinct:
				case AggregateFunction.Avg:
				case AggregateFunction.AvgDistinct:
				case AggregateFunction.Max:
				case AggregateFunction.Min:
				case AggregateFunction.Sum:
				case AggregateFunction.SumDistinct:
				case AggregateFunction.StDev:
				case AggregateFunction.StDevDistinct:
				case AggregateFunction.Variance:
				case AggregateFunction.VarianceDistinct:
					// With no argument, e.g. Sum() over a query that projects a single value, the
					// value must come from the source query's own projection.
					if(handledArgument == null)
					{
						// No argument available: we should NOT be based on a normal set but rather on a single value set of size 1 with selectable value0 as the field
						relationsToUse = new RelationCollection();
						// The helper receives relationsToUse and may fill it. The collection must
						// exist before the call.
						aggregateResultField = HandleAggregateFunctionNoArgumentTargetingQuery(expressionToHandle, handledSourceAsQuery, relationsToUse);
					}
					else
					{
						// we can get an EntityFieldExpression, or we can get anything remote. A remote element we'll have to make
						// fit, with an entityfield expression we should be able to fit directly. If it's based on a normal set without a nested query
						// we don't have to alter anything, otherwise we make the query a derived table and the aggregate will be on
						// the derived table. This way we have a clean aggregate that will work in 90% of the cases. An aggregate in more
						// exotic cases (distincts with things like id< or id > to restrict the set) can result in unexpected results.
						switch(handledArgument.NodeType)
						{
							// A plain field argument is aggregated directly, but its object alias
							// has to point at whichever set the SQL ends up selecting from.
							case (ExpressionType)EldeRiaProExpressionType.EntityField:
								// use argument directly
								var constantArg = (EntityFieldExpression)handledArgument;
								aggregateResultField = constantArg.FieldObject;
								// A query source, or a normal set that needs a projection, can't
								// be aggregated in place, so it is wrapped in a derived table
								// named after the aggregate's alias.
								if((handledSource.NodeType.GetEldeRiaProExpressionType() == EldeRiaProExpressionType.Query)	||
									(doneAsNormalSet != null && doneAsNormalSet.RequiresProjection))
								{
									// create derived table.
									var derivedTable = CreateDerivedTable(handledSourceAsQuery, expressionToHandle.Alias.AliasString);
									relationsToUse = new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTable));
									// The field is re-pointed at the derived table's alias;
									// otherwise it would still reference the inner set's alias,
									// which the outer query doesn't contain.
									aggregateResultField.ObjectAlias = expressionToHandle.Alias.AliasString;
								}
								else
								{
									// it's a normal set, but we might have to add relations to this aggregate. These are added by e.g. fetch
									// statements. So we have to grab the relations as presented with this field argument.
									if(!constantArg.RelationsToUse.IsEmpty())
									{
										// Relations carried by the field argument, e.g. ones added
										// by fetch statements, are merged into the source first,
										// so the RelationsToUse read below already includes them.
										handledSourceAsQuery.MergeRelationCollection(constantArg.RelationsToUse, true);
									}

									relationsToUse = handledSourceAsQuery.RelationsToUse;
									predicateToUse = handledSourceAsQuery.FilterToUse;
									sorterToUse = handledSourceAsQuery.SorterToUse;
									groupByToUse = handledSourceAsQuery.GroupByToUse;
									// On a normal set the field stays bound to the alias of the
									// set that contains it.
									aggregateResultField.ObjectAlias = constantArg.AliasOfContainingSet.AliasString;
								}
								break;
							// Computed arguments such as a.Price * a.Qty get their own derived
							// table, so the aggregate runs over a single column.
							case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
								// make a derived table query and reference the first field in the query
								var expressionAsExpressionExpression = handledArgument as EldeRiaProExpressionExpression;
								IEntityFieldCore referencedDerivedTableField;
								// referencedDerivedTableField names the column in the derived
								// table that holds the computed value.
								var derivedTableQuery = CreateDerivedTableForScalar(expressionAsExpressionExpression, expressionToHandle, handledSourceAsQuery, out referencedDerivedTableField);
								relationsToUse = new RelationCollection(this.GeneratedCodeElementCreator.CreateDynamicRelation(derivedTableQuery));
								aggregateResultField = this.FrameworkElementCreator.CreateDerivedTableReferencingField(referencedDerivedTableField.Alias,
																										 expressionToHandle.Alias, 
																										 expressionToHandle.Type);
								// The source's filter isn't copied here, unlike its sorter and
								// group-by.
								sorterToUse = handledSourceAsQuery.SorterToUse;
								groupByToUse = handledSourceAsQuery.GroupByToUse;
								// Argument node types other than these two fall out of the switch
								// with no field, and trigger the exception below.
								break;
						}
					}
					break;
			}

			// Reached for unhandled aggregate functions or argument shapes, and when the
			// projection yields no usable field.
			if(aggregateResultField == null)
			{
				throw new ORMQueryConstructionException("Aggregate function can't be applied as it's not possible to find a field to apply the aggregate on");
			}

			// apply the aggregate function to the aggregateResultField
			aggregateResultField.AggregateFunctionToApply = expressionToHandle.Function;
			
			// set the alias of the aggregate function result to a single field so we can grab it out.
			aggregateResultField.Alias = LinqConstants.AggregateResultFieldAlias;
			
			// construct the scalar query expression so it's usable in other expressions, and wrap it in a EldeRiaProExpressionExpression so we can
			// store it more easily in the tree.
			var asScalarQueryExpression = new ScalarQueryExpression(aggregateResultField, predicateToUse, relationsToUse, sorterToUse, groupByToUse, false);
			var retValue = new EldeRiaProExpressionExpression(expressionToHandle.Type, asScalarQueryExpression);
			// Query hints of the source are passed on so they aren't lost when the source is
			// folded into a scalar subquery.
			retValue.AddQueryHints(handledSourceAsQuery.QueryHints);
			return retValue;
		}
		

		/// <summary>
		/// Handles the binary expression with a left or right operator being artihmetic or bit-wise.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns></returns>
		protected override Expression HandleBinaryExpressionArithmeticOrBitOperator(BinaryExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleBinaryExpressionArithmeticOperator");
			EldeRiaProExpressionExpression newBinaryExpr = null;

			// go into left & right
			Expression left = HandleExpression(expressionToHandle.Left).RemoveUnaryQuoteExpressionWrappers().RemoveConvertExpressionWrappers();
			// Quote and Convert wrappers are removed so the switches below see the real node type;
			// e.g. (int)x + 1 matches the EntityField/Constant case.
			Expression right = HandleExpression(expressionToHandle.Right).RemoveUnaryQuoteExpressionWrappers().RemoveConvertExpressionWrappers();

			ExOp theOperator = ExOp.None;
			switch(expressionToHandle.NodeType)
			{
				case ExpressionType.Add:
				case ExpressionType.AddChecked:
					theOperator = ExOp.Add;
					break;
				case ExpressionType.And:
					theOperator = ExOp.BitwiseAnd;
					break;
				case ExpressionType.AndAlso:
					theOperator = ExOp.And;
					break;
				case ExpressionType.Divide:
					theOperator = ExOp.Div;
					break;
				case ExpressionType.Equal:
					theOperator = ExOp.Equal;
					break;
				case ExpressionType.ExclusiveOr:
					theOperator = ExOp.BitwiseXor;
					break;
				case ExpressionType.GreaterThan:
					theOperator = ExOp.GreaterThan;
					break;
				case ExpressionType.GreaterThanOrEqual:
					theOperator = ExOp.GreaterEqual;
					break;
				case ExpressionType.LessThan:
					theOperator = ExOp.LesserThan;
					break;
				case ExpressionType.LessThanOrEqual:
					theOperator = ExOp.LessEqual;
					break;
				case ExpressionType.Modulo:
					theOperator = ExOp.Mod;
					break;
				case ExpressionType.Multiply:
				case ExpressionType.MultiplyChecked:
					theOperator = ExOp.Mul;
					break;
				case ExpressionType.Or:
					theOperator = ExOp.BitwiseOr;
					break;
				case ExpressionType.OrElse:
					theOperator = ExOp.Or;
					break;
				case ExpressionType.Subtract:
				case ExpressionType.SubtractChecked:
					theOperator = ExOp.Sub;
					break;
				// No operator exists for shifts, so they become a database function call, and
				// newBinaryExpr is already set when the switch ends.
				case ExpressionType.LeftShift:
				case ExpressionType.RightShift:
					// no maching operator for shift, we will produce a dbfunctioncall for this.
					newBinaryExpr = HandleShiftOperatorInExpression(expressionToHandle.Type, left, right, expressionToHandle.NodeType);
					break;
				default:
					throw new ORMQueryConstructionException(string.Format("Operator '{0}' isn't supported.", expressionToHandle.NodeType));
			}
			
			// Operand shapes not listed below, e.g. Constant with Constant, leave ExpressionObject
			// unset.
			if(newBinaryExpr==null)
			{
				// no special parsing required, just do a straight replacement
				newBinaryExpr = new EldeRiaProExpressionExpression(expressionToHandle.Type);
				switch(left.NodeType)
				{
					case ExpressionType.Constant:
						var leftConstant = (ConstantExpression)left;
						switch(right.NodeType)
						{
							case (ExpressionType)EldeRiaProExpressionType.EntityField:
								var rightEntityFieldExpression = (EntityFieldExpression)right;
								// A constant only sits on the left when a field or expression sits
								// on the right. The right side's relations are still added, so its
								// joins stay in the query.
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftConstant.Value, theOperator, rightEntityFieldExpression.FieldObject);
								// accept relations from the right expression
								newBinaryExpr.AddRelations(rightEntityFieldExpression.RelationsToUse);
								break;
							case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
								var rightAsExpression = (EldeRiaProExpressionExpression)right;
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftConstant.Value, theOperator, rightAsExpression.ExpressionObject);
								// accept relations from the right expression
								newBinaryExpr.AddRelations(rightAsExpression.RelationsToUse);
								break;
						}
						break;
					case (ExpressionType)EldeRiaProExpressionType.EntityField:
						var leftEntityFieldExpression = (EntityFieldExpression)left;
						// add relations 
						newBinaryExpr.AddRelations(leftEntityFieldExpression.RelationsToUse);
						switch(right.NodeType)
						{
							case ExpressionType.Constant:
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftEntityFieldExpression.FieldObject, theOperator, ((ConstantExpression)right).Value);
								break;
							case (ExpressionType)EldeRiaProExpressionType.EntityField:
								var rightEntityFieldExpr = (EntityFieldExpression)right;
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftEntityFieldExpression.FieldObject, theOperator, rightEntityFieldExpr.FieldObject);
								newBinaryExpr.AddRelations(rightEntityFieldExpr.RelationsToUse);
								break;
							case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
								var rightExpression = (EldeRiaProExpressionExpression)right;
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftEntityFieldExpression.FieldObject, theOperator, rightExpression.ExpressionObject);
								newBinaryExpr.AddRelations(rightExpression.RelationsToUse);
								break;
						}
						break;
					case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
						var leftExpressionExpression = (EldeRiaProExpressionExpression)left;
						// add relations
						newBinaryExpr.AddRelations(leftExpressionExpression.RelationsToUse);
						switch(right.NodeType)
						{
							case ExpressionType.Constant:
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftExpressionExpression.ExpressionObject, theOperator, ((ConstantExpression)right).Value);
								break;
							case (ExpressionType)EldeRiaProExpressionType.EntityField:
								var rightEntityFieldExpr = (EntityFieldExpression)right;
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftExpressionExpression.ExpressionObject, theOperator, rightEntityFieldExpr.FieldObject);
								newBinaryExpr.AddRelations(rightEntityFieldExpr.RelationsToUse);
								break;
							case (ExpressionType)EldeRiaProExpressionType.EldeRiaProExpression:
								var rightExpression = (EldeRiaProExpressionExpression)right;
								newBinaryExpr.ExpressionObject = new BRINENOR.EldeRia.Pro.ORMSupportClasses.Expression(leftExpressionExpression.ExpressionObject, theOperator, rightExpression.ExpressionObject);
								newBinaryExpr.AddRelations(rightExpression.RelationsToUse);
								break;
						}
						break;
				}
			}

			TraceScopeEnd("QueryExpressionBuilder::HandleBinaryExpressionArithmeticOperator");
			return HandleEldeRiaProExpressionExpression(newBinaryExpr);
		}

		
		/// <summary>
		/// Handles the shift operator (left shift or right shift) in the expression arguments, valueToShift and amount are left and right of the operator, but they're
		/// abstracted the basic BinaryExpression.
		/// </summary>
		/// <param name="targetType">The type needed, resulting type of all this.</param>
		/// <param name="valueToShift">The value to shift.</param>
		/// <param name="numberOfBits">The amount.</param>
		/// <param name="operatorToUse">The operator to use.</param>
		/// <returns></returns>
		protected virtual EldeRiaProExpressionExpression HandleShiftOperatorInExpression(Type targetType, Expression valueToShift, Expression numberOfBits, ExpressionType operatorToUse)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleShiftOperatorInExpression");
			// a bit shift left, e.g. (x<<y) will be converted to a dbfunctioncall targeting "LeftShift" with non-nested arguments. Later on we'll fix the
			// exact name of LeftShift from this placeholder. 
			string operatorFunctionTarget = "LeftShift";
			if(operatorToUse == ExpressionType.RightShift)
			{
				// operator function target is changed
				operatorFunctionTarget = "RightShift";
			}
			// find a function with two parameters, any type: nobody knows the type, later on resolvement will kick in and find a suitable form.
			var leftShiftMapping = this.FindFunctionMapping(operatorFunctionTarget, typeof(object), 2);
			if(leftShiftMapping==null)
			{
				throw new ORMQueryConstructionException(string.Format("No useful way found to handle the bitshift operator {0}",operatorToUse));
			}
			// create a dbfunctioncall expression transformation
			var dbFunctionCallExpression = new DbFunctionCallExpression(targetType, leftShiftMapping, 
												new System.Collections.ObjectModel.ReadOnlyCollection<Expression>(new List<Expression>() {valueToShift, numberOfBits}));
			TraceScopeEnd("QueryExpressionBuilder::HandleShiftOperatorInExpression");
			// The cast assumes HandleDbFunctionCallExpression returns an
			// EldeRiaProExpressionExpression; any other type throws here.
			return (EldeRiaProExpressionExpression)HandleDbFunctionCallExpression(dbFunctionCallExpression);
		}


		/// <summary>
		/// Handles the binary expression, which contains an operator, left and right expression.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns></returns>
		protected override Expression HandleBinaryExpression(BinaryExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleBinaryExpression");
			Expression retValue;
			switch(expressionToHandle.NodeType)
			{
				case ExpressionType.Coalesce:
					// e.g. (a ?? b). This is not implemented as a c# ternary operator as that is more complex, instead we'll do a dbfunctioncall to 
					// coalesce. We allow that for scalar expressions only as the expression class doesn't support null values in the construction, which
					// is required for using coalesce with complex expressions.
					// This can also be used in where-clauses where it's not possible to see coalesce as a value get and a filter clause on the return value is applied. 
					{
						// go into left & right
						var left = HandleExpression(expressionToHandle.Left).RemoveConvertExpressionWrappers();
						var right = HandleExpression(expressionToHandle.Right).RemoveConvertExpressionWrappers();

						// and generate an expression out of these.
						var returnTypeIsBoolean = expressionToHandle.Type.IsOfType(typeof(System.Boolean));
						// Outside a projection a boolean coalesce only feeds a filter, so the left
						// operand is used alone; the right operand is dropped from the result.
						if(!this._insideProjectionScope.Peek() && returnTypeIsBoolean)
						{
							// we're not inside a projection and the type of the expression is boolean so we can simply ignore the coalesce part, as
							// the return value will be be same. The rest of each expression however is still relevant, so we discard the coalesce part.
							retValue = left;
						}
						else
						{
							// build coalesce function call.
							string functionCallPattern = "COALESCE({0}, {1})";
							var mappedFunction = FindFunctionMapping("Coalesce", typeof(object), 2);
							if(mappedFunction != null)
							{
								functionCallPattern = mappedFunction.Pattern;
							}
							var dbFunctionCallValue = new DbFunctionCall(functionCallPattern, new object[] 
																	{LinqUtils.CreateUsableDbFunctionCallParameterValue(left, this.FrameworkElementCreator, this.FunctionMappings),
																	 LinqUtils.CreateUsableDbFunctionCallParameterValue(right, this.FrameworkElementCreator, this.FunctionMappings)});
						
							// The COALESCE call already yields a value, so it isn't wrapped again
							// when it is boolean.
							var returnValue = new EldeRiaProExpressionExpression(expressionToHandle.Type, dbFunctionCallValue)
							{
								RequiresWrappingInProjectionIfBoolean = false
							};

							// if left/right expressions has relations, accept them:
							var leftAsPropagator = left as IRelationPropagator;
							if(leftAsPropagator != null)
							{
								returnValue.AddRelations(leftAsPropagator.RelationsToUse);
							}
							var rightAsPropagator = right as IRelationPropagator;
							if(rightAsPropagator != null)
							{
								returnValue.AddRelations(rightAsPropagator.RelationsToUse);
							}
							retValue = returnValue;
						}
					}
					break;
				default:
					{
						retValue = base.HandleBinaryExpression(expressionToHandle);
					}
					break;
			}
			
			TraceScopeEnd("QueryExpressionBuilder::HandleBinaryExpression");
			return retValue;
		}

		/// <summary>
		/// Handles the group by key reference expression which references a group by key expression in a group by query optimization and replaces it with the GroupBy key expression.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns></returns>
		protected override Expression HandleGroupByKeyReferenceExpression(GroupByKeyReferenceExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleGroupByKeyReferenceExpression");
			Expression retValue = null;
			// This assumes a group-by expression is registered under the alias. A missing one
			// would lead to a null dereference of groupByExpr below.
			var groupByExpr = this.TrackedMappings.FindGroupByExpression(expressionToHandle.GroupByAlias);

			// now, we either have a field, in which case we can go into EntityFieldExpression result, or we get a set of fields, in which case we have to produce a complex type.
			// In the latter case, we won't do it here, but in the enclosing member init expression, so we'll simply reference the alias here, so the enclosing expression will
			// produce a member init expression with correct mappings.
			// A field can be produced directly. 
			List<IEntityFieldCore> fieldsInKey = LinqUtils.GetAllFieldsFromProjection(groupByExpr.Key.ProjectionToUse, this.GeneratedCodeElementCreator);

			switch(groupByExpr.Key.ProjectionLambda.Body.NodeType)
			{
				case (ExpressionType)EldeRiaProExpressionType.EntityField:
					// it's a single field, the groupByExpr.Key is already replaced with the handled version.
					var clonedField = LinqUtils.CloneField(fieldsInKey[0], true);
					clonedField.ObjectAlias = groupByExpr.Alias.AliasString;
					// The type comes from the handled body, so it matches what the handled key
					// actually produces.
					retValue = new EntityFieldExpression(clonedField, groupByExpr.Key.HandledProjectionLambdaBody.Type, groupByExpr.Alias);
					break;
				case (ExpressionType)EldeRiaProExpressionType.Projection:
					// it's a nested unmapped type: the query engine can't deal with these. Make the set a derived table of this set and use the first columnname.
					retValue = new EntityFieldExpression(this.FrameworkElementCreator.CreateDerivedTableReferencingField(fieldsInKey[0].Alias, 
																															groupByExpr.Alias, 
																															groupByExpr.Key.HandledProjectionLambdaBody.Type), groupByExpr.Alias);
					break;
				case ExpressionType.MemberInit:
				case ExpressionType.New:
					{
						// it's a member init or new construction: inserting the projection is done by inlining the projection in this expression in the query where
						// this group by expression is defined. For this we have to re-hook things up, so it's easier to first handle the expression here and then handle
						// it in the query.
						// We first produce a clone of the projection (to avoid parameters clash, especially when used in filter expressions on the return value of the group by queries)
						var cloner = new Cloner(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings) {CopyRelationsInEntityFieldExpressionClones = false};
						Expression handledExpression = cloner.HandleExpression(groupByExpr.Key.ProjectionLambda.Body);

						// now treat this expression as the original expression and re-write it to match with the right target sets etc. If it contains
						// further groupby references, these will be dealt with as well because we call the virtual HandleExpression method. This HandleExpression method will find this method
						// and call it again, so the new expression will then be handled in one go. At this point we have the entire projection as we need it. We now have to inject
						// query elements into this projection so the target set for all elements have the alias to which the group by query refers (g).

						// handle it
						handledExpression = this.HandleExpression(handledExpression);

						// gather all the static names, required by the injector
						var localFunctionProducer = new LocalFunctionProducer(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings);
						// Run only to collect the element-to-parameter-name map that the injector
						// needs.
						localFunctionProducer.HandleExpression(handledExpression);

						// take all element names present in the GroupByKeyReference, and create query elements which are references to the derived table and the correct field from the derived table.
						// this step re-wires the cloned expression so it refers to the groupby expression (g).
						var injector = new DerivedTableFieldInjector(this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings, groupByExpr.Alias, localFunctionProducer.GatheredElementToParameterName);
						retValue = injector.HandleExpression(handledExpression);
					}
					break;
				case ExpressionType.Constant:
					// it's a constant: re-create the constant, ignoring the clone of the expression
					retValue = Expression.Constant(((ConstantExpression)groupByExpr.Key.ProjectionLambda.Body).Value);
					// Any other body node type leaves retValue null.
					break;
			}

			TraceScopeEnd("QueryExpressionBuilder::HandleGroupByKeyReferenceExpression");
			return retValue;
		}
		
		
		/// <summary>
		/// Handles the member expression.
		/// </summary>
		/// <param name="expressionToHandle">The expression to handle.</param>
		/// <returns></returns>
		/// <remarks>
		/// First checks if the expression to handle is a projection of a nested query of a group by clause which can be satisfied by the meta data/CLR
		/// classes instead of a DbFunctionCall. In all other cases, the default processing is called.</remarks>
		protected override Expression HandleMemberExpression(MemberExpression expressionToHandle)
		{
			TraceScopeStart("QueryExpressionBuilder::HandleMemberExpression");
			Expression retValue = null;
			var handled = false;

			switch(expressionToHandle.Expression.NodeType.GetEldeRiaProExpressionType())
			{
				case EldeRiaProExpressionType.GroupByKeyReference:
					// we're accessing a projection in a grouped query which refers to an element in the nested query. If the element is found as a field in
					// the projection, it's used directly. If the handled key is a single field and there's a function mapping for the member accessed, a function call
					// on that field is produced. In all other cases we will use the handling as-is (GenericExpressionHandler.HandleMemberExpression)
					Expression handledLambdaBodyOfGroupByExpression = this.HandleExpression(expressionToHandle.Expression);
					switch(handledLambdaBodyOfGroupByExpression.NodeType)
					{
						case ExpressionType.MemberInit:
						case ExpressionType.New:
							// it's either an anonymous type element or an projection type (with members calculated in the projection). Try to find the element
							// with the same name as memberexpr.Member.Name in the code_projection list. If it's there, we can do optimum matching/mapping. Otherwise
							// we revert to the default way of handling (calling the baseclass method).
							Object projectionLambdaElement;
							// TryGetValue leaves projectionLambdaElement null when the member
							// isn't in the projection, and then the base class handles the member
							// below.
							LinqUtils.CoerceLinqExpressionToProjectionListExpression(handledLambdaBodyOfGroupByExpression, this.GeneratedCodeElementCreator, this.FrameworkElementCreator, this.TrackedMappings, this.FunctionMappings).ElementsPerName.TryGetValue(expressionToHandle.Member.Name, out projectionLambdaElement);
							var fieldElement = projectionLambdaElement as IEntityFieldCore;
							if(fieldElement != null)
							{
								// found, use the field as return value. Queryfields don't have .Alias but .ObjectAlias. The .ObjectAlias is an alias representing a normal
								// set. This means that we have to replace the ObjectAlias with the alias found with the ObjectAlias in the tracked mappings.
								retValue = new EntityFieldExpression(fieldElement, TrackedMappings.FindAliasForAliasString(fieldElement.ObjectAlias));
								handled = true;
							}
							break;
						case (ExpressionType)EldeRiaProExpressionType.EntityField:
							// a single field: if the member accessed has a function mapping, produce a function call with the field as argument.
							var memberFunctionMapping = FindFunctionMapping(expressionToHandle.Member);
							// Without a mapping, e.g. a CLR-only member, the base handler takes
							// over.
							if(memberFunctionMapping != null)
							{
								var functionArguments = new List<Expression>() {handledLambdaBodyOfGroupByExpression};
								retValue = HandleExpression(new DbFunctionCallExpression(expressionToHandle.Type, memberFunctionMapping, 
																	new System.Collections.ObjectModel.ReadOnlyCollection<Expression>(functionArguments)));
								handled = true;
							}
							break;
					}
					break;
			}
			if(!handled)
			{
				// let the baseclass handle this
				_insideInMemoryCodeScope.Push(true);
				retValue = base.HandleMemberExpression(expressionToHandle);
				_insideInMemoryCodeScope.Pop();
			}
			
			TraceScopeEnd("QueryExpressionBuilder::HandleMemberExpression");
			return retValue;
		}
	}
}
