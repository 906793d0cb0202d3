using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which compares a field with the set of values of a sub query: field IN (SELECT setField FROM ... WHERE setFilter), EXISTS (sub
	/// query), or field operator [ANY | ALL] (sub query). The sub query is created by the db specific creator; its parameters are merged into
	/// the parameters of this predicate.
	/// </summary>
	[Serializable]
	public class FieldCompareSetPredicate : Predicate
	{
		#region Class Member Declarations
		private readonly IEntityFieldCore _field, _setField;
		private readonly IFieldPersistenceInfo _persistenceInfo, _setFieldPersistenceInfo;
		private SetOperator _operatorToUse;
		private IPredicate _setFilter;
		private IRelationCollection _setRelations;
		private ISortExpression _setSorter;
		private IGroupByCollection _groupByClause;
		private long _maxNumberOfItemsToReturn;
		private bool _allowDuplicatesInSubQuery;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor with SelfServicing fields.
		/// </summary>
		/// <param name="field">The field to compare. Can be null for EXISTS.</param>
		/// <param name="setField">The field to select in the sub query.</param>
		/// <param name="operatorToUse">The set operator.</param>
		/// <param name="setFilter">The filter of the sub query. Can be null.</param>
		/// <param name="setRelations">The relations of the sub query. Can be null.</param>
		/// <param name="objectAlias">The alias of the object of field. Can be empty.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of rows of the sub query, 0 for no limit.</param>
		/// <param name="setSorter">The sorter of the sub query. Can be null.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is negated.</param>
		/// <param name="groupByClause">The group by clause of the sub query. Can be null.</param>
		public FieldCompareSetPredicate(IEntityField field, IEntityField setField, SetOperator operatorToUse, IPredicate setFilter, IRelationCollection setRelations,
										string objectAlias, long maxNumberOfItemsToReturn, ISortExpression setSorter, bool negate, IGroupByCollection groupByClause)
			: this(field, null, setField, null, operatorToUse, setFilter, setRelations, objectAlias, maxNumberOfItemsToReturn, setSorter, negate, groupByClause)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field to compare. Can be null for EXISTS.</param>
		/// <param name="persistenceInfo">The persistence info of field. Null for a SelfServicing field.</param>
		/// <param name="setField">The field to select in the sub query.</param>
		/// <param name="setFieldPersistenceInfo">The persistence info of setField. Null for a SelfServicing field.</param>
		/// <param name="operatorToUse">The set operator.</param>
		/// <param name="setFilter">The filter of the sub query. Can be null.</param>
		/// <param name="setRelations">The relations of the sub query. Can be null.</param>
		/// <param name="objectAlias">The alias of the object of field. Can be empty.</param>
		/// <param name="maxNumberOfItemsToReturn">The maximum number of rows of the sub query, 0 for no limit.</param>
		/// <param name="setSorter">The sorter of the sub query. Can be null.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is negated.</param>
		/// <param name="groupByClause">The group by clause of the sub query. Can be null.</param>
		public FieldCompareSetPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, IEntityFieldCore setField, IFieldPersistenceInfo setFieldPersistenceInfo,
										SetOperator operatorToUse, IPredicate setFilter, IRelationCollection setRelations, string objectAlias, long maxNumberOfItemsToReturn,
										ISortExpression setSorter, bool negate, IGroupByCollection groupByClause)
		{
			this.SetInstanceType(PredicateType.FieldCompareSetPredicate);
			_field = field;
			_persistenceInfo = persistenceInfo ?? (field as IFieldPersistenceInfo);
			_setField = setField;
			_setFieldPersistenceInfo = setFieldPersistenceInfo ?? (setField as IFieldPersistenceInfo);
			_operatorToUse = operatorToUse;
			_setFilter = setFilter;
			_setRelations = setRelations;
			_maxNumberOfItemsToReturn = maxNumberOfItemsToReturn;
			_setSorter = setSorter;
			_groupByClause = groupByClause;
			_allowDuplicatesInSubQuery = true;
			this.ObjectAlias = objectAlias;
			this.Negate = negate;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate, e.g. [Customers].[CustomerID] IN (SELECT [Orders].[CustomerID] FROM [Orders] WHERE ...), NOT IN / NOT
		/// EXISTS / NOT (...) if negated.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text</returns>
		/// <exception cref="ORMQueryConstructionException">if there's no field to select in the sub query, or no field to compare for an operator
		/// other than EXISTS.</exception>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			IEntityFieldCore fieldToSelect = _setField ?? _field;
			if(fieldToSelect == null)
			{
				throw new ORMQueryConstructionException("A set predicate needs a field to select in its sub query.");
			}
			string fieldText = string.Empty;
			if(_operatorToUse != SetOperator.Exist)
			{
				if(_field == null)
				{
					throw new ORMQueryConstructionException(string.Format("A set predicate with operator {0} needs a field to compare.", _operatorToUse));
				}
				fieldText = QueryApiHelper.FieldToQueryText(_field, _persistenceInfo, this.ObjectAlias, this.DatabaseSpecificCreator, inHavingClause, this.Parameters);
			}
			QueryParameters subQueryParameters = new QueryParameters(new IEntityFieldCore[] { fieldToSelect },
																	 new IFieldPersistenceInfo[] { (_setField == null) ? _persistenceInfo : _setFieldPersistenceInfo })
			{
				FilterToUse = _setFilter,
				RelationsToUse = _setRelations,
				SorterToUse = _setSorter,
				GroupByToUse = _groupByClause,
				RowsToTake = (int)_maxNumberOfItemsToReturn,
				AllowDuplicates = _allowDuplicatesInSubQuery
			};
			string subQueryText = "(" + QueryApiHelper.SubQueryToQueryText(subQueryParameters, this.DatabaseSpecificCreator, this.Parameters) + ")";
			switch(_operatorToUse)
			{
				case SetOperator.Exist:
					return (this.Negate ? "NOT EXISTS " : "EXISTS ") + subQueryText;
				case SetOperator.In:
					return fieldText + (this.Negate ? " NOT IN " : " IN ") + subQueryText;
			}
			string toReturn = fieldText + " " + FieldCompareSetPredicate.OperatorToText(_operatorToUse) + " " + subQueryText;
			return this.Negate ? "NOT (" + toReturn + ")" : toReturn;
		}


		/// <summary>
		/// Gets the framework elements in this predicate: the field, the set field and the sub query's filter, relations, sorter and group by.
		/// </summary>
		/// <returns>list with the elements</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			List<object> toReturn = new List<object>();
			foreach(object element in new object[] { _field, _setField, _setFilter, _setRelations, _setSorter, _groupByClause })
			{
				if(element != null)
				{
					toReturn.Add(element);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Converts the comparison set operator specified to its SQL text, e.g. "= ANY".
		/// </summary>
		private static string OperatorToText(SetOperator operatorToConvert)
		{
			string toReturn = operatorToConvert.ToString();
			string quantifier = string.Empty;
			if(toReturn.EndsWith("Any"))
			{
				quantifier = " ANY";
				toReturn = toReturn.Substring(0, toReturn.Length - 3);
			}
			else if(toReturn.EndsWith("All"))
			{
				quantifier = " ALL";
				toReturn = toReturn.Substring(0, toReturn.Length - 3);
			}
			switch(toReturn)
			{
				case "Equal":
					return "=" + quantifier;
				case "LessEqual":
					return "<=" + quantifier;
				case "LesserThan":
					return "<" + quantifier;
				case "GreaterEqual":
					return ">=" + quantifier;
				case "GreaterThan":
					return ">" + quantifier;
				case "NotEqual":
					return "<>" + quantifier;
			}
			throw new ORMQueryConstructionException(string.Format("The set operator '{0}' can't be used in a set predicate.", operatorToConvert));
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the field to compare.
		/// </summary>
		public IEntityFieldCore FieldCore
		{
			get { return _field; }
		}

		/// <summary>
		/// Gets the persistence info of the field to compare.
		/// </summary>
		public IFieldPersistenceInfo PersistenceInfo
		{
			get { return _persistenceInfo; }
		}

		/// <summary>
		/// Gets the field selected in the sub query.
		/// </summary>
		public IEntityFieldCore SetFieldCore
		{
			get { return _setField; }
		}

		/// <summary>
		/// Gets or sets the set operator.
		/// </summary>
		public SetOperator OperatorToUse
		{
			get { return _operatorToUse; }
			set { _operatorToUse = value; }
		}

		/// <summary>
		/// Gets or sets the filter of the sub query.
		/// </summary>
		public IPredicate SetFilter
		{
			get { return _setFilter; }
			set { _setFilter = value; }
		}

		/// <summary>
		/// Gets or sets the relations of the sub query.
		/// </summary>
		public IRelationCollection SetRelations
		{
			get { return _setRelations; }
			set { _setRelations = value; }
		}

		/// <summary>
		/// Gets or sets the sorter of the sub query.
		/// </summary>
		public ISortExpression SetSorter
		{
			get { return _setSorter; }
			set { _setSorter = value; }
		}

		/// <summary>
		/// Gets or sets the group by clause of the sub query.
		/// </summary>
		public IGroupByCollection GroupByClause
		{
			get { return _groupByClause; }
			set { _groupByClause = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of rows of the sub query, 0 for no limit.
		/// </summary>
		public long MaxNumberOfItemsToReturn
		{
			get { return _maxNumberOfItemsToReturn; }
			set { _maxNumberOfItemsToReturn = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the sub query may return duplicate rows (no DISTINCT). True by default.
		/// </summary>
		public bool AllowDuplicatesInSubQuery
		{
			get { return _allowDuplicatesInSubQuery; }
			set { _allowDuplicatesInSubQuery = value; }
		}
		#endregion
	}
}
