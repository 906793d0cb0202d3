using System;
using System.Linq;
using System.Data.Common;
using System.Data.SqlTypes;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.LinqSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Contains factory methods to create predicates
	/// </summary>
	internal static class PredicateFactoryMethods
	{
		#region Class Member Methods

		
		/// <summary>Creates a <see cref="FieldCompareValuePredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="predicateOperator">The operator to use in the predicate.</param>
		/// <param name="compareOperand">The operand to use to compare the field fieldToCompare with.</param>
		/// <returns></returns>
		internal static IPredicate CreateFieldCompareValuePredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, object compareOperand)
		{
			// A null operand never becomes a value comparison. NotEqual gives IS NOT NULL, and
			// every other operator, including GreaterThan or Like-style ones, gives IS NULL.
			if(compareOperand==null)
			{
				return CreateFieldCompareNullPredicate(fieldToCompare, predicateOperator==ComparisonOperator.NotEqual);
			}
			
			// If the field to compare is an EntityField, a self servicing field is used.
			FieldCompareValuePredicate toReturn = null;
			if(fieldToCompare is IEntityField)
			{
				toReturn = new FieldCompareValuePredicate((IEntityField)fieldToCompare, predicateOperator, compareOperand);
			}
			else
			{
				toReturn = new FieldCompareValuePredicate(fieldToCompare, null, predicateOperator, compareOperand);
			}

			// A field with a function call expression compared to a bool value is used as a boolean expression itself: the operator
			// is removed and the predicate is negated when compared with != true or == false.
			if(compareOperand is bool)
			{
				if(fieldToCompare.ExpressionToApply is DbFunctionCall || fieldToCompare.ExpressionToApply is FunctionMappingExpression)
				{
					bool compareOperandValueToUse = (bool)compareOperand;
					toReturn.Operator = ComparisonOperator.None;
					if((predicateOperator == ComparisonOperator.NotEqual && compareOperandValueToUse) || (predicateOperator == ComparisonOperator.Equal && !compareOperandValueToUse))
					{
						toReturn.Negate = true;
					}
				}
			}
			
			// If the field is of an enum type and the value isn't an enum value, convert the value to the enum value if it's defined.
			// Otherwise, an enum value is converted to its Int32 representation.
			if(fieldToCompare.DataType!=null && fieldToCompare.DataType.IsEnum && toReturn.Value!=null && !toReturn.Value.GetType().IsEnum && fieldToCompare.ExpressionToApply==null && fieldToCompare.AggregateFunctionToApply==AggregateFunction.None)
			{
				object toConvert = toReturn.Value;
				if(toConvert.GetType() != Enum.GetUnderlyingType(fieldToCompare.DataType))
				{
					toConvert = Convert.ChangeType(toConvert, Enum.GetUnderlyingType(fieldToCompare.DataType));
				}
				if(Enum.IsDefined(fieldToCompare.DataType, toConvert))
				{
					toReturn.Value = Enum.Parse(fieldToCompare.DataType, Enum.GetName(fieldToCompare.DataType, toConvert));
				}
			}
			else if(compareOperand.GetType().IsEnum)
			{
				toReturn.Value = Convert.ToInt32(compareOperand);
			}
			return toReturn;
		}


		/// <summary>Creates a <see cref="FieldBetweenPredicate"/> instance</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="valueBegin">The value begin.</param>
		/// <param name="valueEnd">The value end.</param>
		/// <param name="negate">Negate or not.</param>
		/// <returns></returns>
		internal static IPredicate CreateFieldBetweenPredicate(IEntityFieldCore fieldToCompare, object valueBegin, object valueEnd, bool negate)
		{
			// If any of the three operands is an IEntityField, all of them go to the
			// self-servicing form, so fields of both kinds are never mixed in one predicate.
			if((fieldToCompare is IEntityField)
					|| (valueBegin is IEntityField)
					|| (valueEnd is IEntityField))
			{
				// use EntityFields and self servicing fields
				IEntityField fieldToCoerce = FieldExtensionMethods.CoerceToSelfServicingField(fieldToCompare) as IEntityField;
				
				object valueToCoerceBegin = valueBegin;
				object valueToCoerceEnd = valueEnd;
				// Only field operands are coerced. Plain values and null bounds pass through
				// unchanged.
				if((valueBegin!=null) && (valueBegin is IEntityFieldCore))
				{
					IEntityFieldCore fieldToCoerceBegin = (IEntityFieldCore)valueBegin;
					valueToCoerceBegin = FieldExtensionMethods.CoerceToSelfServicingField(fieldToCoerceBegin) as IEntityField;
				}
				if((valueEnd!=null) && (valueEnd is IEntityFieldCore))
				{
					IEntityFieldCore fieldToCoerceEnd = (IEntityFieldCore)valueEnd;
					valueToCoerceEnd = FieldExtensionMethods.CoerceToSelfServicingField(fieldToCoerceEnd) as IEntityField;
				}
				
				return new FieldBetweenPredicate(fieldToCoerce, valueToCoerceBegin, valueToCoerceEnd, negate);
			}
			
			return new FieldBetweenPredicate(fieldToCompare, null, valueBegin, valueEnd, negate);
		}


		/// <summary>Creates a <see cref="FieldCompareExpressionPredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field on the LHS of the predicate.</param>
		/// <param name="predicateOperator">The operator type to use to compare the field, on the LHS with either a value, or another field, subquery etc. on the RHS.</param>
		/// <param name="compareOperand">The expression to use as the RHS expression in the comparison predicate.</param>
		/// <returns></returns>
		internal static IPredicate CreateFieldCompareExpressionPredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, IExpression compareOperand)
		{
			if(fieldToCompare is IEntityField)
			{
				return new FieldCompareExpressionPredicate((IEntityField)fieldToCompare, predicateOperator, compareOperand);
			}
			return new FieldCompareExpressionPredicate(fieldToCompare, null, predicateOperator, compareOperand);
		}


		/// <summary>Creates a <see cref="FieldCompareNullPredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <returns></returns>
		internal static IPredicate CreateFieldCompareNullPredicate(IEntityFieldCore fieldToCompare)
		{
			// Non-negated: IS NULL.
			return CreateFieldCompareNullPredicate(fieldToCompare, false);
		}
		
		
		/// <summary>Creates a <see cref="FieldCompareNullPredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="negate">When set to <b>true</b> the predicate operator sense is negated.</param>
		/// <returns></returns>
		internal static IPredicate CreateFieldCompareNullPredicate(IEntityFieldCore fieldToCompare, bool negate)
		{
			if(fieldToCompare is IEntityField)
			{
				return new FieldCompareNullPredicate((IEntityField)fieldToCompare, negate);
			}
			return new FieldCompareNullPredicate(fieldToCompare, null, negate);
		}


		/// <summary>Creates a <see cref="FieldCompareRangePredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="negate">if set to <c>true</c> [negate].</param>
		/// <param name="values">The values.</param>
		internal static IPredicate CreateFieldCompareRangePredicate(IEntityFieldCore fieldToCompare, bool negate, params object[] values)
		{
			if(fieldToCompare is IEntityField)
			{
				// selfservicing field
				return new FieldCompareRangePredicate((IEntityField)fieldToCompare, negate, values);
			}
			return new FieldCompareRangePredicate(fieldToCompare, null, negate, values);
		}
		
		
		/// <summary>Creates a <see cref="FieldLikePredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="pattern">The pattern.</param>
		/// <param name="escapeCharacter">The escape character.</param>
		/// <returns></returns>
		internal static FieldLikePredicate CreateFieldLikePredicate(IEntityFieldCore fieldToCompare, string pattern, char? escapeCharacter=null)
		{
			FieldLikePredicate toReturn = null;
			// Unlike the other factories, this walks the whole field tree. A field that only holds
			// an IEntityField inside its expression still takes the self-servicing form.
			if(DetermineWhetherSSCTorShouldBeUsed(fieldToCompare))
			{
				toReturn = new FieldLikePredicate(fieldToCompare.CoerceToSelfServicingField() as IEntityField, pattern);
			}
			else
			{
				toReturn = new FieldLikePredicate(fieldToCompare, null, pattern);
			}
			
			// Assigned only when given, so a predicate created without one keeps its own default
			// escape character.
			if(escapeCharacter.HasValue)
			{
				toReturn.EscapeCharacter = escapeCharacter;
			}
			return toReturn;
		}


		/// <summary>Creates a <see cref="FieldCompareSetPredicate"/> instance.</summary>
		/// <param name="fieldToCompare">The field to compare. If null, logic is assigned a default expression yielding true.</param>
		/// <param name="setField">The set field to compare fieldToCompare with, or null if a subquery is used.</param>
		/// <param name="setOperator">The set operator to use.</param>
		/// <param name="setFilter">The predicate containing the filter for the subquery, or null for no predicate, or if setField isn't used.</param>
		/// <param name="setRelations">The set relations to use for the subquery, or null if no relations have to be used, or setField isn't used.</param>
		/// <param name="maxNumberOfItemsToReturn">The max number of items to return.</param>
		/// <param name="sorter">The sort expression to use, or null for no sort expressions. Used when subquery has to have a TOP (maxNumberOfRecordsToReturn) clause.</param>
		/// <param name="setGroupBy">GROUP BY information for the set fetch.</param>
		/// <param name="allowDuplicates">Flag to let the generated SELECT statement which is part of the predicate allow duplicates or not. This is only useful
		/// for SQL Server targets, as it allows to specify SELECT DISTINCT instead of SELECT. In SQL Server it can be beneficial performance wise to enable
		/// this flag for a field compare set predicate
		/// </param>
		/// <returns>Created IPredicate instance.</returns>
		internal static IPredicate CreateFieldCompareSetPredicate(IEntityFieldCore fieldToCompare, IEntityFieldCore setField, SetOperator setOperator, IPredicate setFilter, IRelationCollection setRelations, long maxNumberOfItemsToReturn, ISortExpression sorter, IGroupByCollection setGroupBy, bool allowDuplicates)
		{
			// If the field to compare or the set field is an EntityField, self servicing fields are used.
			IEntityField entityFieldToCompare = fieldToCompare as IEntityField;
			IEntityField entityFieldSetToCompare = setField as IEntityField;
			// If either field is an IEntityField, the other one is coerced too. A null
			// fieldToCompare or setField stays null.
			if(entityFieldToCompare != null || entityFieldSetToCompare != null)
			{
				if(fieldToCompare != null && entityFieldToCompare == null)
				{
					entityFieldToCompare = FieldExtensionMethods.CoerceToSelfServicingField(fieldToCompare) as IEntityField;
				}
				if(setField != null && entityFieldSetToCompare == null)
				{
					entityFieldSetToCompare = FieldExtensionMethods.CoerceToSelfServicingField(setField) as IEntityField;
				}
				FieldCompareSetPredicate toReturn = new FieldCompareSetPredicate(entityFieldToCompare, entityFieldSetToCompare,
					setOperator, setFilter, setRelations, string.Empty, maxNumberOfItemsToReturn, sorter, false, setGroupBy);
				// The constructor is given false for this flag, so the caller's choice has to be
				// applied afterwards, in both branches.
				toReturn.AllowDuplicatesInSubQuery = allowDuplicates;
				return toReturn;
			}
			else
			{
				FieldCompareSetPredicate toReturn = new FieldCompareSetPredicate(fieldToCompare, null, setField, null, setOperator, setFilter, setRelations, string.Empty, maxNumberOfItemsToReturn, sorter, false, setGroupBy);
				toReturn.AllowDuplicatesInSubQuery = allowDuplicates;
				return toReturn;
			}
		}


		/// <summary>Create a FieldCompareSetPredicate by 'moving' the query contained in the set to make the scalar query a field compare set predicate with a value on the RHS.</summary>
		/// <param name="query">The query.</param>
		/// <param name="setOperator">The set operator to use in the predicate.</param>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <returns>A new FieldCompareSetPredicate instance.</returns>
		internal static IPredicate CreateFieldCompareSetPredicate(QuerySpec query, SetOperator setOperator, IEntityFieldCore fieldToCompare)
		{
			var derivedTableToUse = query.ToDerivedTable();
			// The first field of the derived table, the query's first projection, is the set field
			// the LHS is compared with.
			var fieldInSet = derivedTableToUse.GetEntityFieldCore(0);
			if(query.DetermineIfWrappingAsDerivedTableIsRequiredForScalarQuery())
			{
				// the query has to be wrapped in a derived table. The set field has to target the derived table.
				var fieldToCompareCloned = ((IEntityFieldCore)fieldInSet.Clone(true)).Source(derivedTableToUse.Alias);
				// The set query reads from the derived table through the dynamic relation. Its
				// filter, sort, group-by and limit are therefore not passed again: 0 and nulls are
				// used for them.
				return PredicateFactoryMethods.CreateFieldCompareSetPredicate(fieldToCompare, fieldToCompareCloned, setOperator, null, new RelationCollection(query.Creator.CreateDynamicRelation(derivedTableToUse)),
									0, null, null, derivedTableToUse.AllowDuplicates);
			}
			else
			{
				// Without wrapping, the derived table's own filter, relations, limit, sort and
				// group-by become the subquery's parts directly.
				return PredicateFactoryMethods.CreateFieldCompareSetPredicate(fieldToCompare, fieldInSet, setOperator, derivedTableToUse.Filter, derivedTableToUse.Relations,
											derivedTableToUse.MaxNumberOfItemsToReturn, derivedTableToUse.Sorter, derivedTableToUse.GroupBy, derivedTableToUse.AllowDuplicates);
			}
		}
		#endregion


		#region Private methods

		/// <summary>
		/// Determines if the predicate constructor indicated should use SSCTorS or not.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>true if SSCTorS should be used, false otherwise</returns>
		private static bool DetermineWhetherSSCTorShouldBeUsed(IEntityFieldCore field)
		{
			EntityFieldFinder fieldFinder = new EntityFieldFinder();
			fieldFinder.Traverse(field);
			// One IEntityField anywhere is enough. A tree with no fields found gives false.
			return fieldFinder.FieldsFound.Any(f => f is IEntityField);
		}
		#endregion
	}
}
