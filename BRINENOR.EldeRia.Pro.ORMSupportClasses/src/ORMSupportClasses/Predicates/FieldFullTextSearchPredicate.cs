using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Full text search predicate: CONTAINS(field, @p1) or FREETEXT(field, @p1), or over a list of fields: CONTAINS((field1, field2), @p1).
	/// </summary>
	[Serializable]
	public class FieldFullTextSearchPredicate : FieldPredicate
	{
		#region Class Member Declarations
		private readonly List<IEntityFieldCore> _fieldsList;
		private readonly FullTextSearchOperator _operatorToUse;
		private readonly string _pattern;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor for a search over the fields specified. The first field is the predicate's field.
		/// </summary>
		/// <param name="fields">The fields to search; one field makes a search over that field alone.</param>
		/// <param name="operatorToUse">The full text search operator.</param>
		/// <param name="pattern">The search pattern; it becomes a parameter.</param>
		public FieldFullTextSearchPredicate(IEntityFieldCore[] fields, FullTextSearchOperator operatorToUse, string pattern)
			: base((fields == null || fields.Length == 0) ? null : fields[0], null, PredicateType.FieldFullTextSearchPredicate)
		{
			_fieldsList = new List<IEntityFieldCore>(fields);
			_operatorToUse = operatorToUse;
			_pattern = pattern ?? string.Empty;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate. The pattern becomes a parameter typed after the first field.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate functions of the fields are applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			string target;
			if(this.TargetIsFieldList)
			{
				var fieldTexts = new List<string>();
				foreach(IEntityFieldCore field in _fieldsList)
				{
					fieldTexts.Add(QueryApiHelper.FieldToQueryText(field, null, this.ObjectAlias, this.DatabaseSpecificCreator, inHavingClause, this.Parameters));
				}
				target = "(" + string.Join(", ", fieldTexts) + ")";
			}
			else
			{
				target = this.FieldToQueryText(inHavingClause);
			}
			DbParameter patternParameter = this.DatabaseSpecificCreator.CreateParameter(this.FieldCore, this.PersistenceInfo, ParameterDirection.Input, _pattern);
			this.Parameters.Add(patternParameter);
			string toReturn = string.Format("{0}({1}, {2})", (_operatorToUse == FullTextSearchOperator.Freetext) ? "FREETEXT" : "CONTAINS", target, patternParameter.ParameterName);
			return this.Negate ? "NOT " + toReturn : toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the fields searched.
		/// </summary>
		public List<IEntityFieldCore> FieldsList
		{
			get { return _fieldsList; }
		}

		/// <summary>
		/// Gets a value indicating whether the search is over more than one field.
		/// </summary>
		public bool TargetIsFieldList
		{
			get { return _fieldsList.Count > 1; }
		}

		/// <summary>
		/// Gets the full text search operator.
		/// </summary>
		public FullTextSearchOperator OperatorToUse
		{
			get { return _operatorToUse; }
		}

		/// <summary>
		/// Gets the search pattern.
		/// </summary>
		public string Pattern
		{
			get { return _pattern; }
		}
		#endregion
	}
}
