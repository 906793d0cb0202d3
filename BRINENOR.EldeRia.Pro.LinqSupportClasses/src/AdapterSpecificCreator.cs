using System;
using System.Collections;
using System.Linq.Expressions;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Database/adapter specific implementation of <see cref="ITemplateGroupSpecificCreator"/>. Also takes care of aliasing so
	/// instances can be created for a correct aliased version of the field
	/// </summary>
	public class AdapterSpecificCreator : ITemplateGroupSpecificCreator
	{
		/// <summary>
		/// One counter per creator instance, so artificial field names are unique only among the
		/// fields made by the same creator.
		/// </summary>
		private int _fieldNameCounter;

		/// <summary>
		/// Ctor
		/// </summary>
		public AdapterSpecificCreator()
		{
		}
		

		/// <summary>
		/// Creates a prefetch path object for the adapter specific implementation.
		/// </summary>
		/// <param name="entityType">The entity type for the prefetch path to create.</param>
		/// <returns>
		/// A new prefetch path object
		/// </returns>
		public IPrefetchPathCore CreatePrefetchPathObject(int entityType)
		{
			// The entity type is the integer entity type code that PrefetchPath2 expects.
			return new PrefetchPath2(entityType);
		}


		/// <summary>
		/// Creates a predicate which compares the value of the field with the place holder, using the comparison operator given.
		/// </summary>
		/// <param name="fieldToCompare">The field to compare to the value identified by the place holder.</param>
		/// <param name="predicateOperator">The comparison operator to use for the comparison.</param>
		/// <param name="compareOperand">The comparison operand. Will be encapsulated in a parameter.</param>
		/// <returns>
		/// A predicate which can be used in a predicate expression.
		/// </returns>
		public IPredicate CreateFieldCompareValuePredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, object compareOperand)
		{
			// The null second argument is the persistence info; the adapter leaves it out when the
			// predicate is built.
			return new FieldCompareValuePredicate(fieldToCompare, null, predicateOperator, compareOperand);
		}


		/// <summary>
		/// Creates a predicate which compares the value of the field with the expression given, using the comparison operator given.
		/// </summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="predicateOperator">The comparison operator to use for the comparison.</param>
		/// <param name="compareOperand">The expression to use as the right hand operand of the comparison.</param>
		/// <returns>
		/// A predicate which can be used in a predicate expression.
		/// </returns>
		public IPredicate CreateFieldCompareExpressionPredicate(IEntityFieldCore fieldToCompare, ComparisonOperator predicateOperator, IExpression compareOperand)
		{
			return new FieldCompareExpressionPredicate(fieldToCompare, null, predicateOperator, compareOperand);
		}


		/// <summary>
		/// Creates the field compare null predicate.
		/// </summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <returns>
		/// a predicate which can be used to check whether a field contains NULL
		/// </returns>
		public IPredicate CreateFieldCompareNullPredicate(IEntityFieldCore fieldToCompare)
		{
			return new FieldCompareNullPredicate(fieldToCompare, null);
		}


		/// <summary>
		/// Creates the field compare range predicate.
		/// </summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="valueRange">The value range.</param>
		/// <returns>
		/// A predicate which can be used to check whether a field's value is inside a specific value range
		/// </returns>
		public IPredicate CreateFieldCompareRangePredicate(IEntityFieldCore fieldToCompare, IList valueRange)
		{
			return new FieldCompareRangePredicate(fieldToCompare, null, valueRange);
		}
		
		
		/// <summary>
		/// Creates the LIKE predicate.
		/// </summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="pattern">The pattern.</param>
		/// <returns>predicate for performing a LIKE comparison on a field.</returns>
		public IPredicate CreateFieldLikePredicate(IEntityFieldCore fieldToCompare, string pattern)
		{
			return new FieldLikePredicate(fieldToCompare, null, pattern);
		}


		/// <summary>
		/// Creates the expression field.
		/// </summary>
		/// <param name="expressionToWrapInField">The expression to wrap in field.</param>
		/// <param name="dataType">Type of the data.</param>
		/// <returns>
		/// A new expressionfield which acts as a EntityField
		/// </returns>
		public IEntityFieldCore CreateExpressionField(IExpression expressionToWrapInField, Type dataType)
		{
			// Each call uses the next artificial name, so two expression fields made by this
			// creator never share a name.
			return new EntityField2(this.CreateNewArtificialFieldName(), expressionToWrapInField, dataType);
		}


		/// <summary>
		/// Creates a new field name to use for a calculated expression field.
		/// </summary>
		/// <returns>
		/// a new field name to use for a calculated expression field.
		/// </returns>
		public string CreateNewArtificialFieldName()
		{
			// The counter is raised before formatting, so the first name is "LPFA_1", then
			// "LPFA_2", and so on.
			_fieldNameCounter++;
			return string.Format("LPFA_{0}", _fieldNameCounter);
		}


		/// <summary>
		/// Creates a new EntityField object which references the field name given, which is not a field in an entity
		/// </summary>
		/// <param name="fieldName">the name of the field which doesn't target a field in an entity</param>
		/// <param name="objectAlias">the alias to use for the object in which the field doesn't exist</param>
		/// <param name="dataType">the datatype of the field defined by the field name</param>
		/// <returns>
		/// A field object pointing to a field in a derived table, with an alias defined in the aliascontainer given
		/// </returns>
		public IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, SetAlias objectAlias, Type dataType)
		{
			// The field is made with an empty containing object name, so it is matched only by its
			// name and the alias it gets here.
			IEntityFieldCore toReturn = new EntityField2(fieldName, string.Empty, dataType);
			// The field is registered with the SetAlias, so renaming that alias later also renames
			// this field.
			objectAlias.SetObjectAliasForField(toReturn);
			return toReturn;
		}



		/// <summary>
		/// Creates a new EntityField object which references the field name given, which is not a field in an entity
		/// </summary>
		/// <param name="fieldName">the name of the field which doesn't target a field in an entity</param>
		/// <param name="objectAlias">string with the alias to use for the object in which the field doesn't exist</param>
		/// <param name="dataType">the datatype of the field defined by the field name</param>
		/// <returns>
		/// A field object pointing to a field in a derived table, with an alias defined in the aliascontainer given
		/// </returns>
		public IEntityFieldCore CreateDerivedTableReferencingField(string fieldName, string objectAlias, Type dataType)
		{
			// This version is not registered with any SetAlias, so a later ReplaceAliasString will
			// not reach this field.
			return new EntityField2(fieldName, string.Empty, dataType) { ObjectAlias = objectAlias };
		}


		/// <summary>
		/// Creates the sort clause for the field given. 
		/// </summary>
		/// <param name="fieldToSort">The field to sort.</param>
		/// <param name="operatorToUse">The operator to use.</param>
		/// <param name="objectAlias">Alias of the object</param>
		/// <returns>
		/// A new sort clause, for the field given.
		/// </returns>
		public ISortClause CreateSortClause(IEntityFieldCore fieldToSort, SortOperator operatorToUse, SetAlias objectAlias)
		{
			// The sort clause stores only the current alias string; it does not follow later
			// renames of objectAlias.
			return new SortClause(fieldToSort, null, operatorToUse, objectAlias.AliasString);
		}


		/// <summary>
		/// Creates a new field compare set predicate using the parameters specified
		/// </summary>
		/// <param name="fieldToCompare">The field to compare.</param>
		/// <param name="setField">The set field to compare the field to.</param>
		/// <param name="operatorToUse">the operator to use.</param>
		/// <param name="setFilter">The set filter.</param>
		/// <param name="setRelations">The set relations to follow from the <i>setField's</i> entity to <i>fieldToCompare's</i> entity.</param>
		/// <param name="setSorter">The set sorter.</param>
		/// <param name="setGroupBy">The set group info</param>
		/// <param name="maxNumberOfItemsToReturn">the max number of items the set should return, 0 means unlimited.</param>
		/// <param name="objectAlias">string with the alias of the object in which the field resides</param>
		/// <param name="negate">If set to <i>true</i> the predicate is negated</param>
		/// <returns>
		/// A predicate expression which can be added to a query on it's own (it's a full predicate) to be
		/// able to compare <i>fieldToCompare</i> with a results set defined by <i>setField</i> and a filter expression <i>setFilter</i>
		/// </returns>
		public IPredicate CreateFieldCompareSetPredicate(IEntityFieldCore fieldToCompare, IEntityFieldCore setField, SetOperator operatorToUse,
															   IPredicate setFilter, IRelationCollection setRelations, 
															   ISortExpression setSorter, IGroupByCollection setGroupBy, long maxNumberOfItemsToReturn, string objectAlias, bool negate)
		{
			// The null arguments are the persistence info of both fields; maxNumberOfItemsToReturn
			// 0 means no limit.
			return new FieldCompareSetPredicate(fieldToCompare, null, setField, null, operatorToUse, setFilter, setRelations, objectAlias,
				maxNumberOfItemsToReturn, setSorter, negate, setGroupBy);
		}
	}
}
