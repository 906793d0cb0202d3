using System;
using System.Collections;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Factory of the query objects whose classes differ per flavour of the generated code (SelfServicing, Adapter): predicates, fields, sort
	/// clauses and prefetch paths.
	/// </summary>
	public interface ITemplateGroupSpecificCreator
	{
		/// <summary>Creates a prefetch path for the entity type specified.</summary>
		IPrefetchPathCore CreatePrefetchPathObject(int entityType);
		/// <summary>Creates a field compare value predicate.</summary>
		IPredicate CreateFieldCompareValuePredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, object compareOperand);
		/// <summary>Creates a field compare expression predicate.</summary>
		IPredicate CreateFieldCompareExpressionPredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, IExpression compareOperand);
		/// <summary>Creates a field compare null predicate.</summary>
		IPredicate CreateFieldCompareNullPredicate(IEntityFieldCore fieldToCompare);
		/// <summary>Creates a field compare range (IN) predicate.</summary>
		IPredicate CreateFieldCompareRangePredicate(IEntityFieldCore fieldToCompare, IList valueRange);
		/// <summary>Creates a field like predicate.</summary>
		IPredicate CreateFieldLikePredicate(IEntityFieldCore fieldToCompare, string pattern);
		/// <summary>Creates a field whose value is the expression specified.</summary>
		IEntityFieldCore CreateExpressionField(IExpression expressionToWrapInField, Type dataType);
		/// <summary>Creates a new name for a field made by the provider.</summary>
		string CreateNewArtificialFieldName();
		/// <summary>Creates a field which refers to the field with the name specified in the derived table with the alias specified.</summary>
		IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, SetAlias objectAlias, Type dataType);
		/// <summary>Creates a field which refers to the field with the name specified in the derived table with the alias specified.</summary>
		IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, string objectAlias, Type dataType);
		/// <summary>Creates a sort clause.</summary>
		ISortClause CreateSortClause(IEntityFieldCore fieldToSort, SortOperator operatorToUse, SetAlias objectAlias);
		/// <summary>Creates a field compare set (IN / EXISTS) predicate.</summary>
		IPredicate CreateFieldCompareSetPredicate(IEntityFieldCore fieldToCompare, IEntityFieldCore setField, SetOperator operatorToUse, IPredicate setFilter,
												  IRelationCollection setRelations, ISortExpression setSorter, IGroupByCollection setGroupBy, long maxNumberOfItemsToReturn,
												  string objectAlias, bool negate);
	}
}
