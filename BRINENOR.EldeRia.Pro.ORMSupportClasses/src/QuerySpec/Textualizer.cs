/*
 * Turns a query specification object graph into indented plain text, one line per item, by
 * overriding the hooks of its base traverser. Each override writes a heading through Append,
 * raises _indentLevel, prints or traverses its parts, then lowers the level again, so nesting in
 * the text mirrors nesting in the objects. The object-typed Traverse sends queries, prefetch paths
 * and nested query specifications to their Handle methods and then calls the base traversal.
 * Predicates are routed by their InstanceType to one handler per predicate kind. All output
 * collects in one StringBuilder read through Result, and nothing clears it, so text from repeated
 * traversals on one instance accumulates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Textualizer class which will take a queryspecification object and output a textual representation of it.
	/// </summary>
	public class Textualizer : QueryApiObjectTraverser
	{
		/// <summary>
		/// Receives every line written by Append; it is created once in the constructor and never
		/// reset.
		/// </summary>
		private StringBuilder _builder;
		/// <summary>
		/// Number of tab characters put before each line. Every method below raises and lowers it
		/// in matched pairs on each path, so the level is back at its starting value when a method
		/// returns normally.
		/// </summary>
		private int _indentLevel;

		/// <summary>
		/// Initializes a new instance of the <see cref="Textualizer"/> class.
		/// </summary>
		/// <param name="initialIndentLevel">Initial indent level on traversal.</param>
		public Textualizer(int initialIndentLevel)
		{
			_builder = new StringBuilder();
			// The value must be zero or more, because Append builds the indent with new
			// string('\t', level), which throws on a negative count. For example, 1 starts every
			// top-level heading with one tab.
			_indentLevel = initialIndentLevel;
		}

		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(object objectToTraverse)
		{
			// A null object writes nothing and skips the base traversal too.
			if(objectToTraverse == null)
			{
				return;
			}
			// The three type tests are tried in order and at most one handler runs; any other type
			// writes nothing here.
			var asQuery = objectToTraverse as QuerySpec;
			if(asQuery != null)
			{
				HandleQuery(asQuery);
			}
			else
			{
				var asPrefetchPath = objectToTraverse as IPrefetchPathCore;
				if(asPrefetchPath != null)
				{
					HandlePrefetchPath(asPrefetchPath);
				}
				else
				{
					var asNestedQuerySpec = objectToTraverse as NestedQuerySpecification;
					if(asNestedQuerySpec != null)
					{
						HandleNestedQuerySpecification(asNestedQuerySpec);
					}
				}
			}
			// Runs for every non-null object, including ones a handler already printed, and only
			// after that handler's lines are written.
			base.Traverse(objectToTraverse);
		}


		/// <summary>
		/// Handles the nested query specification.
		/// </summary>
		/// <param name="nestedQuery">The nested query.</param>
		public virtual void HandleNestedQuerySpecification(NestedQuerySpecification nestedQuery)
		{
			// Correlation filters end up two levels below this heading and the nested query one
			// level below it.
			Append("Nested query specification:");
			_indentLevel++;
			Append("Correlation filters:");
			_indentLevel++;
			// The cast to object routes the call through the object overload, so its type dispatch
			// and base traversal apply.
			Traverse((object)nestedQuery.CorrelationFilters);
			_indentLevel--;
			Traverse((object)nestedQuery.NestedQuery);
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the prefetch path.
		/// </summary>
		/// <param name="path">The path.</param>
		public virtual void HandlePrefetchPath(IPrefetchPathCore path)
		{
			Append("Prefetch path:");
			_indentLevel++;
			// Cast throws InvalidCastException if an item of the path is not an
			// IPrefetchPathElementCore.
			foreach(var element in path.Cast<IPrefetchPathElementCore>())
			{
				// Nodes sit one level under "Prefetch path:" and their details one level further.
				// A sub path adds three levels: at level 0, nodes print at 1, "SubPath:" at 2, and
				// the sub path's nodes at 4.
				Append("Node : {0}", GetTargetEntityOfNode(element));
				_indentLevel++;
				// A limit of zero or less means no line is written.
				if(element.MaxAmountOfItemsToReturn > 0)
				{
					Append("MaxAmountOfItemsToReturn: {0}", element.MaxAmountOfItemsToReturn);
				}
				Append("Property name: {0}", element.PropertyName);
				Append("Over relationship: {0}", element.Relation.ToString());
				// Prints the negation of NoCaching, so an element with NoCaching false shows True.
				Append("Ignoring parent's caching directive: {0}", (!element.NoCaching).ToString());
				if(!element.Filter.IsEmpty())
				{
					Traverse(element.Filter);
				}
				// Relations are passed on unconditionally; the relation collection override writes
				// nothing when the collection is empty and has no alias.
				Traverse(element.FilterRelations);
				if(element.Sorter.Count > 0)
				{
					Traverse(element.Sorter);
				}
				if(element.ExcludedIncludedFields != null && element.ExcludedIncludedFields.Count > 0)
				{
					// The heading states whether the listed fields are the ones excluded or the
					// ones included.
					Append("{0} fields: ", element.ExcludedIncludedFields.ExcludeContainedFields ? "Excluded" : "Included");
					_indentLevel++;
					// Calls the base class's enumerable overload directly, with the fields one
					// level under the heading.
					base.Traverse((IEnumerable<IEntityFieldCore>)element.ExcludedIncludedFields);
					_indentLevel--;
				}
				if(element.SubPath != null && element.SubPath.Count > 0)
				{
					Append("SubPath:");
					_indentLevel++;
					// Recursion ends when an element has no sub path or an empty one.
					HandlePrefetchPath(element.SubPath);
					_indentLevel--;
				}
				_indentLevel--;
			}
			_indentLevel--;
		}


		/// <summary>
		/// Handles the query.
		/// </summary>
		/// <param name="query">The query to handle.</param>
		public virtual void HandleQuery(QuerySpec query)
		{
			// Unlike the typed overloads, this method is public and checks for null itself.
			if(query == null)
			{
				return;
			}
			Append("Nested query:");
			_indentLevel++;
			// The query renders itself, taking the raised level as its indent. Its text is passed
			// as an argument and not as the format, so braces inside it are not read as format
			// items.
			Append("{0}", query.ToString(_indentLevel));
			_indentLevel--;
		}


		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(DerivedTableDefinition objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("DerivedTableDefinition: {0}", objectToTraverse.Alias);
			_indentLevel++;
			// The flag is printed only when it is false, so this line always reads "Allow
			// duplicates: False".
			if(!objectToTraverse.AllowDuplicates)
			{
				Append("Allow duplicates: {0}", objectToTraverse.AllowDuplicates);
			}
			Append("Field count: {0}", objectToTraverse.FieldCount);
			if(objectToTraverse.MaxNumberOfItemsToReturn > 0)
			{
				Append("MaxNumberOfItemsToReturn: {0}", objectToTraverse.MaxNumberOfItemsToReturn);
			}
			// Called inside the raised level, so whatever the base traversal prints sits under the
			// DerivedTableDefinition heading.
			base.Traverse(objectToTraverse);
			_indentLevel--;
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IDbFunctionCall objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("DBFunctionCall: {0}", objectToTraverse.FunctionName);
			_indentLevel++;
			// Catalog and schema lines appear only when those names are non-empty.
			if(!string.IsNullOrEmpty(objectToTraverse.CatalogName))
			{
				Append("Catalog name: {0}", objectToTraverse.CatalogName);
			}
			if(!string.IsNullOrEmpty(objectToTraverse.SchemaName))
			{
				Append("Schema name: {0}", objectToTraverse.SchemaName);
			}
			Append("Arguments:");
			_indentLevel++;
			// The base traversal runs two levels below the function name, under the "Arguments:"
			// label.
			base.Traverse(objectToTraverse);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="field">The field.</param>
		public override void Traverse(IEntityFieldCore field)
		{
			if(field == null)
			{
				return;
			}
			// Example: Name "Id", Alias "CustomerId", empty ObjectAlias,
			// ActualContainingObjectName and ContainingObjectName both "Customer", no aggregate,
			// gives "Field: Customer.Id As CustomerId".
			string objectName = (string.IsNullOrEmpty(field.ObjectAlias) ? field.ActualContainingObjectName : field.ObjectAlias);
			string definedIn = string.Empty;
			// A suffix is added only when the actual containing object differs from the one that
			// defines the field.
			if(field.ActualContainingObjectName != field.ContainingObjectName)
			{
				definedIn = string.Format(". Defined in: {0}", field.ContainingObjectName);
			}
			string alias = string.Empty;
			// The alias is shown only when it is set and differs from the field name.
			if(field.Name != field.Alias && !string.IsNullOrEmpty(field.Alias))
			{
				alias = string.Format(" As {0}", field.Alias);
			}
			string aggregate = string.Empty;
			if(field.AggregateFunctionToApply != AggregateFunction.None)
			{
				aggregate = string.Format(". Aggregate: {0}", field.AggregateFunctionToApply.ToString());
			}
			Append("Field: {0}.{1}{2}{3}{4}", objectName, field.Name, alias, definedIn, aggregate);
			_indentLevel++;
			// Called inside the raised level, so the base traversal's output for the field sits
			// one level under its line.
			base.Traverse(field);
			_indentLevel--;
		}

		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("Expression: ({0})", objectToTraverse.GetType().Name);
			_indentLevel++;
			// A function mapping expression is printed through HandleFunctionMapping in place of
			// the operand layout.
			var asMapping = objectToTraverse as FunctionMappingExpression;
			if(asMapping != null)
			{
				Append("Function mapping:");
				_indentLevel++;
				HandleFunctionMapping(asMapping);
				_indentLevel--;
			}
			else
			{
				// The "Left operand:" label and its extra level appear only when there is a right
				// operand. A single-operand expression prints its operand directly one level under
				// the Expression heading.
				bool hasRightOperand = objectToTraverse.RightOperand != null;
				if(objectToTraverse.LeftOperand != null)
				{
					if(hasRightOperand)
					{
						Append("Left operand:");
						_indentLevel++;
					}
					TraverseExpressionOperand(objectToTraverse.LeftOperand);
					if(hasRightOperand)
					{
						_indentLevel--;
					}
				}
				if(objectToTraverse.RightOperand != null)
				{
					// The operator is printed only between two operands, never for a single left
					// operand.
					Append("Operator: {0}", objectToTraverse.Operator.ToString());
					Append("Right operand:");
					_indentLevel++;
					TraverseExpressionOperand(objectToTraverse.RightOperand);
					_indentLevel--;
				}
			}
			_indentLevel--;
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IGroupByCollection objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("GroupByCollection:");
			_indentLevel++;
			base.Traverse(objectToTraverse);
			_indentLevel--;
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			// InstanceType decides the layout: predicate expressions list their elements, and
			// every other kind goes through TraversePredicate.
			if(objectToTraverse.InstanceType == (int)PredicateType.Expression)
			{
				Append("PredicateExpression:");
				_indentLevel++;
				if(objectToTraverse.Negate)
				{
					Append("NOT");
				}
				// Operators print as plain lines at the same level as the predicates they join.
				// Element types other than Operator and Predicate print nothing.
				foreach(IPredicateExpressionElement element in (IPredicateExpression)objectToTraverse)
				{
					switch(element.Type)
					{
						case PredicateExpressionElementType.Operator:
							Append(((PredicateExpressionOperator)element.Contents).ToString());
							break;
						case PredicateExpressionElementType.Predicate:
							// If Contents is not an IPredicate, the cast gives null and the null
							// check in this overload writes nothing.
							Traverse(element.Contents as IPredicate);
							break;
					}
				}
				_indentLevel--;
			}
			else
			{
				Append("Predicate:");
				_indentLevel++;
				TraversePredicate(objectToTraverse);
				_indentLevel--;
			}
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IRelationCollection objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			string selectListAlias = string.Empty;
			if(!string.IsNullOrEmpty(objectToTraverse.SelectListAlias))
			{
				selectListAlias = string.Format(" ({0})", objectToTraverse.SelectListAlias);
			}
			// An empty collection with no select-list alias produces no output at all.
			if(!string.IsNullOrEmpty(selectListAlias) || objectToTraverse.Count > 0)
			{
				Append("RelationCollection:{0}", selectListAlias);
				_indentLevel++;
				for(int i = 0; i < objectToTraverse.Count; i++)
				{
					var toProcess = objectToTraverse[i];
					var asEntityRelation = toProcess as IEntityRelation;
					// Items that are neither entity relations nor dynamic relations are passed
					// over without output.
					if(asEntityRelation == null)
					{
						var asDynamicRelation = toProcess as IDynamicRelation;
						if(asDynamicRelation != null)
						{
							// Without a right operand there is no DynamicRelation heading or
							// operand labels, and the left operand prints directly at the
							// collection's inner level.
							if(asDynamicRelation.RightOperand != null)
							{
								Append("DynamicRelation:");
								_indentLevel++;
								Append("Left operand{0} :", string.IsNullOrEmpty(asDynamicRelation.AliasLeftOperand) ? string.Empty : string.Format(" (Alias: '{0}')", asDynamicRelation.AliasLeftOperand));
								_indentLevel++;
							}
							// The flag decides which cast is valid for the operand: a derived
							// table or a field.
							if(asDynamicRelation.LeftOperandIsDerivedTable)
							{
								Traverse((DerivedTableDefinition)asDynamicRelation.LeftOperand);
							}
							else
							{
								Traverse((IEntityFieldCore)asDynamicRelation.LeftOperand);
								if(asDynamicRelation.LeftOperandInheritanceInfo != null)
								{
									Traverse(asDynamicRelation.LeftOperandInheritanceInfo.RelationsToHierarchyRoot);
								}
							}
							if(asDynamicRelation.RightOperand != null)
							{
								// Trace from inner level C: "Left operand" prints at C+1 and its
								// operand at C+2. This drop brings the join type and "Right
								// operand" label back to C+1, and the right operand prints at C+2.
								_indentLevel--;
								Append("Join type: {0}", asDynamicRelation.JoinType);
								Append("Right operand{0} :", string.IsNullOrEmpty(asDynamicRelation.AliasRightOperand) ? string.Empty : string.Format(" (Alias: '{0}')", asDynamicRelation.AliasRightOperand));
								_indentLevel++;
								if(asDynamicRelation.RightOperandIsDerivedTable)
								{
									Traverse((DerivedTableDefinition)asDynamicRelation.RightOperand);
								}
								else
								{
									Traverse((IEntityFieldCore)asDynamicRelation.RightOperand);
									if(asDynamicRelation.RightOperandInheritanceInfo != null)
									{
										Traverse(asDynamicRelation.RightOperandInheritanceInfo.RelationsToHierarchyRoot);
									}
								}
								_indentLevel--;
							}
							// The On clause label prints at C+1 when there is a right operand and
							// at C without one, because of the conditional levels around it.
							if(asDynamicRelation.OnClause != null)
							{
								Append("On clause:");
								_indentLevel++;
								Traverse(asDynamicRelation.OnClause);
								_indentLevel--;
							}
							// Undoes the level raised with the DynamicRelation heading, so the
							// next relation starts at C again.
							if(asDynamicRelation.RightOperand != null)
							{
								_indentLevel--;
							}
						}
					}
					else
					{
						Append("EntityRelation:");
						_indentLevel++;
						// Entity relations are described only by their own ToString text, one
						// level under the heading.
						Append(asEntityRelation.ToString());
						_indentLevel--;
					}
				}
				_indentLevel--;
			}
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(IScalarQueryExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("ScalarQueryExpression:");
			_indentLevel++;
			base.Traverse(objectToTraverse);
			_indentLevel--;
		}
		
		/// <summary>
		/// Traverses the specified object to traverse.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void Traverse(ISortExpression objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			Append("SortExpression:");
			_indentLevel++;
			foreach(ISortClause clause in objectToTraverse)
			{
				// Each clause prints its field, then its sort operator one level deeper.
				Traverse(clause.FieldToSortCore);
				_indentLevel++;
				Append(clause.SortOperatorToUse.ToString());
				_indentLevel--;
			}
			_indentLevel--;
		}


		/// <summary>
		/// Prepares the predicate to be able to convert it to SQL.
		/// </summary>
		/// <param name="objectToTraverse">The object to traverse.</param>
		public override void TraversePredicate(IPredicate objectToTraverse)
		{
			if(objectToTraverse == null)
			{
				return;
			}
			// Each case casts with as, so an object whose InstanceType does not match its class
			// reaches the handler as null. Kinds without a case write only a placeholder line.
			switch((PredicateType)objectToTraverse.InstanceType)
			{
				case PredicateType.FieldBetweenPredicate:
					HandleBetweenPredicate(objectToTraverse as FieldBetweenPredicate);
					break;
				case PredicateType.FieldCompareExpressionPredicate:
					HandleExpressionPredicate(objectToTraverse as FieldCompareExpressionPredicate);
					break;
				case PredicateType.FieldCompareNullPredicate:
					HandleCompareNullPredicate(objectToTraverse as FieldCompareNullPredicate);
					break;
				case PredicateType.FieldCompareRangePredicate:
					HandleCompareRangePredicate(objectToTraverse as FieldCompareRangePredicate);
					break;
				case PredicateType.FieldCompareSetPredicate:
					HandleCompareSetPredicate(objectToTraverse as FieldCompareSetPredicate);
					break;
				case PredicateType.FieldCompareValuePredicate:
					HandleCompareValuePredicate(objectToTraverse as FieldCompareValuePredicate);
					break;
				case PredicateType.FieldFullTextSearchPredicate:
					HandleFullTextSearchPredicate(objectToTraverse as FieldFullTextSearchPredicate);
					break;
				case PredicateType.FieldLikePredicate:
					HandleLikePredicate(objectToTraverse as FieldLikePredicate);
					break;
				default:
					Append("Unknown predicate type. ");
					break;
			}
		}


		/// <summary>
		/// Handles the like predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleLikePredicate(FieldLikePredicate predicate)
		{
			Append("FieldLikePredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			// Writes "LIKE" or "NOT LIKE", with the pattern one level below.
			Append("{0}LIKE", predicate.Negate ? "NOT " : string.Empty);
			_indentLevel++;
			Append("{0}", predicate.Pattern);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the full text search predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleFullTextSearchPredicate(FieldFullTextSearchPredicate predicate)
		{
			Append("FieldFullTextSearchPredicate:");
			_indentLevel++;
			// The flag decides whether the search targets a list of fields or a single field, and
			// only that target is printed.
			if(predicate.TargetIsFieldList)
			{
				Append("Fields:");
				_indentLevel++;
				foreach(IEntityFieldCore toFilter in predicate.FieldsList)
				{
					Traverse(toFilter);
				}
				_indentLevel--;
			}
			else
			{
				Append("Field:");
				_indentLevel++;
				Traverse(predicate.FieldCore);
				_indentLevel--;
			}

			// The operator name is printed with "NOT " before it when the predicate is negated,
			// and the pattern goes one level below.
			Append("{0}{1}", predicate.Negate ? "NOT " : string.Empty, predicate.OperatorToUse.ToString());
			_indentLevel++;
			Append("{0}", predicate.Pattern);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the compare value predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleCompareValuePredicate(FieldCompareValuePredicate predicate)
		{
			Append("FieldCompareValuePredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			Append("{0}{1}", predicate.Negate ? "NOT " : string.Empty, predicate.Operator.ToString());
			_indentLevel++;
			// The compared value goes through HandleConstant, so null shows as "<null>" and long
			// values are cut to 100 characters.
			HandleConstant(predicate.Value);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the compare value set predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleCompareSetPredicate(FieldCompareSetPredicate predicate)
		{
			Append("FieldCompareSetPredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			Append("{0}{1}", predicate.Negate ? "NOT " : string.Empty, predicate.OperatorToUse.ToString());
			Append("Set field:");
			_indentLevel++;
			Traverse(predicate.SetFieldCore);
			_indentLevel--;
			// Any non-zero limit is printed, negative ones included.
			if(predicate.MaxNumberOfItemsToReturn != 0)
			{
				Append("Max. number of items to return: {0}", predicate.MaxNumberOfItemsToReturn);
			}
			// Filter, relations, group-by and sorter of the subquery print one level deeper than
			// the "Set field:" label; each null part writes nothing through its overload's null
			// check.
			_indentLevel++;
			Traverse(predicate.SetFilter);
			Traverse(predicate.SetRelations);
			Traverse(predicate.GroupByClause);
			Traverse(predicate.SetSorter);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the compare value range predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleCompareRangePredicate(FieldCompareRangePredicate predicate)
		{
			Append("FieldCompareRangePredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			Append("{0}IN", predicate.Negate ? "NOT " : string.Empty);
			_indentLevel++;
			// Each value is converted by ConstantToString and the results are joined in
			// parentheses; values 1, null and 3 give "(1, <null>, 3)".
			Append("({0})", string.Join(", ", ((IEnumerable<object>)predicate.Values).Select(v => ConstantToString(v)).ToArray()));
			_indentLevel--;
			_indentLevel--;
		}
		
		
		/// <summary>
		/// Handles the compare to null predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleCompareNullPredicate(FieldCompareNullPredicate predicate)
		{
			Append("FieldCompareNullPredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			// NOT follows IS here ("IS NOT NULL"), unlike the other handlers, which put NOT before
			// the operator.
			Append("IS{0} NULL", predicate.Negate ? " NOT" : string.Empty);
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the expression predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleExpressionPredicate(FieldCompareExpressionPredicate predicate)
		{
			Append("FieldCompareExpressionPredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			Append("{0}{1}", predicate.Negate ? "NOT " : string.Empty, predicate.Operator.ToString());
			_indentLevel++;
			Traverse(predicate.ExpressionToCompareWith);
			_indentLevel--;
			_indentLevel--;
		}
		
		/// <summary>
		/// Handles the between predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		protected virtual void HandleBetweenPredicate(FieldBetweenPredicate predicate)
		{
			Append("FieldBetweenPredicate:");
			_indentLevel++;
			Append("Field:");
			_indentLevel++;
			Traverse(predicate.FieldCore);
			_indentLevel--;
			Append("{0}BETWEEN", predicate.Negate ? "NOT " : string.Empty);
			_indentLevel++;
			// Each bound is printed either as a field or as a constant, as its flag says; the two
			// bounds are separated by an "AND" line.
			if(predicate.BeginIsField)
			{
				Traverse(predicate.FieldBeginCore);
			}
			else
			{
				HandleConstant(predicate.ValueBegin);
			}
			_indentLevel--;
			Append("AND");
			_indentLevel++;
			if(predicate.EndIsField)
			{
				Traverse(predicate.FieldEndCore);
			}
			else
			{
				HandleConstant(predicate.ValueEnd);
			}
			_indentLevel--;
			_indentLevel--;
		}

		/// <summary>
		/// Handles the constant.
		/// </summary>
		/// <param name="value">The value.</param>
		protected virtual void HandleConstant(object value)
		{
			// Subclasses can override this to change how constants in value and between predicates
			// are shown.
			Append("Constant: {0}", ConstantToString(value));
		}


		/// <summary>
		/// Constants to string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private string ConstantToString(object value)
		{
			// Null is shown as the text "<null>" and not as an empty string.
			if(value == null)
			{
				return "<null>";
			}
			string toReturn = value.ToString();
			// Long text is cut to its first 100 characters; a 250-character value prints only
			// characters 0 to 99.
			if(toReturn.Length > 100)
			{
				toReturn = toReturn.Substring(0, 100);
			}
			return toReturn;
		}


		/// <summary>
		/// Handles the function mapping.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		protected virtual void HandleFunctionMapping(FunctionMappingExpression mapping)
		{
			// The mapping's own ToString text is printed at the current level, with its parameters
			// one level below a "Parameters:" label.
			Append("{0}", mapping.ToString());
			if(mapping.MappingParameters.Count > 0)
			{
				Append("Parameters:");
				_indentLevel++;
				foreach(object toTraverse in mapping.MappingParameters)
				{
					// Parameters go through the object overload, so their type dispatch and base
					// traversal apply.
					Traverse(toTraverse);
				}
				_indentLevel--;
			}
		}



		/// <summary>
		/// Appends the specified line to the builder, and adds indent.
		/// </summary>
		/// <param name="toAppend">To append.</param>
		/// <param name="arguments">The arguments.</param>
		private void Append(string toAppend, params object[] arguments)
		{
			// The indent is one tab per level. toAppend is used as a composite format string, so
			// callers pass free text as arguments to keep braces in it from being parsed.
			_builder.Append(new string('\t', _indentLevel));
			_builder.AppendFormat(toAppend, arguments);
			_builder.Append(Environment.NewLine);
		}

		/// <summary>
		/// Gets the target entity of node.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		private string GetTargetEntityOfNode(IPrefetchPathElementCore element)
		{
			// Any element that is neither of the two known element classes, or whose entity name
			// can't be read, is shown as "Unknown".
			string toReturn = "Unknown";
			if(element != null)
			{
				var asEntity = element as PrefetchPathElement;
				// Any exception while reading the entity name, such as a null RetrievalCollection,
				// is swallowed, and the name stays "Unknown".
				try
				{
					if(asEntity == null)
					{
						var asEntity2 = element as PrefetchPathElement2;
						if(asEntity2 != null)
						{
							toReturn = asEntity2.RetrievalCollection.EntityFactoryToUse.ForEntityName;
						}
					}
					else
					{
						toReturn = asEntity.RetrievalCollection.EntityFactoryToUse.ForEntityName;
					}
				}
				catch
				{
					// not supported
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the result, the textualized query.
		/// </summary>
		public string Result
		{
			// Builds the string from everything appended so far; it can be read at any time and
			// again after further traversals.
			get { return _builder.ToString(); }
		}
	}
}
