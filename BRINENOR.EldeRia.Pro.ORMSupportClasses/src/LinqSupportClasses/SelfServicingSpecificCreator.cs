/*
 * Creates the SelfServicing query objects: prefetch paths, field predicates, sort clauses, and
 * fields that either wrap an expression or refer to a derived table's column by name. Expression
 * fields get their names from one static counter that every instance shares. The SetAlias overload
 * of CreateDerivedTableReferencingField delegates to the string overload and then hands the new
 * field to the alias.
 */
using System;
using System.Collections;
using System.Threading;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The SelfServicing flavour of the query object factory: EntityField fields and PrefetchPath paths.
	/// </summary>
	public class SelfServicingSpecificCreator : ITemplateGroupSpecificCreator
	{
		#region Class Member Declarations
		/// <summary>
		/// Shared by all instances and threads, and only changed through Interlocked.Increment, so
		/// two concurrent callers never get the same number.
		/// </summary>
		private static int _artificialFieldCounter;
		#endregion

		/// <summary>CTor</summary>
		public SelfServicingSpecificCreator()
		{
		}

		/// <inheritdoc/>
		public IPrefetchPathCore CreatePrefetchPathObject(int entityType)
		{
			return new PrefetchPath(entityType);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldCompareValuePredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, object compareOperand)
		{
			return new FieldCompareValuePredicate(fieldToCompare, null, predicateOperator, compareOperand);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldCompareExpressionPredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, IExpression compareOperand)
		{
			return new FieldCompareExpressionPredicate(fieldToCompare, null, predicateOperator, compareOperand);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldCompareNullPredicate(IEntityFieldCore fieldToCompare)
		{
			return new FieldCompareNullPredicate(fieldToCompare, null);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldCompareRangePredicate(IEntityFieldCore fieldToCompare, IList valueRange)
		{
			return new FieldCompareRangePredicate(fieldToCompare, null, valueRange);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldLikePredicate(IEntityFieldCore fieldToCompare, string pattern)
		{
			return new FieldLikePredicate(fieldToCompare, null, pattern);
		}

		/// <inheritdoc/>
		public IEntityFieldCore CreateExpressionField(IExpression expressionToWrapInField, Type dataType)
		{
			// Each wrapped expression gets a new name from the shared counter, so two expression
			// fields in one query never share a name.
			return new EntityField(this.CreateNewArtificialFieldName(), expressionToWrapInField, dataType);
		}

		/// <inheritdoc/>
		public string CreateNewArtificialFieldName()
		{
			// Interlocked.Increment returns the value after incrementing, so starting from 0 the
			// first call yields "LPFA_1" and the next "LPFA_2".
			return "LPFA_" + Interlocked.Increment(ref _artificialFieldCounter);
		}

		/// <inheritdoc/>
		public IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, SetAlias objectAlias, Type dataType)
		{
			// Builds the field from the alias's string form, then lets the SetAlias object
			// register that field.
			var toReturn = this.CreateDerivedTableReferencingField(fieldName, objectAlias.AliasString, dataType);
			objectAlias.SetObjectAliasForField(toReturn);
			return toReturn;
		}

		/// <inheritdoc/>
		public IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, string objectAlias, Type dataType)
		{
			// The cast selects the EntityField constructor that takes an IExpression; with no
			// expression, the field refers to the derived table's column by its name and object
			// alias.
			return new EntityField(fieldName, (IExpression)null, dataType) { ObjectAlias = objectAlias };
		}

		/// <inheritdoc/>
		public ISortClause CreateSortClause(IEntityFieldCore fieldToSort, SortOperator operatorToUse, SetAlias objectAlias)
		{
			// The sort clause takes the alias as a plain string, not the SetAlias object.
			return new SortClause(fieldToSort, null, operatorToUse, objectAlias.AliasString);
		}

		/// <inheritdoc/>
		public IPredicate CreateFieldCompareSetPredicate(IEntityFieldCore fieldToCompare, IEntityFieldCore setField, SetOperator operatorToUse, IPredicate setFilter,
														 IRelationCollection setRelations, ISortExpression setSorter, IGroupByCollection setGroupBy, long maxNumberOfItemsToReturn,
														 string objectAlias, bool negate)
		{
			// without a field to compare, the predicate is whether the set has a row: EXISTS.
			return new FieldCompareSetPredicate(fieldToCompare, null, setField, null, (fieldToCompare == null) ? SetOperator.Exist : operatorToUse, setFilter, setRelations,
												objectAlias, maxNumberOfItemsToReturn, setSorter, negate, setGroupBy);
		}
	}
}
