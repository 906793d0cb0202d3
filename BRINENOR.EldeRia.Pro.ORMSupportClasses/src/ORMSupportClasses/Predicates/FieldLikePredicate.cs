using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which matches a field with a pattern: field LIKE @pattern, or NOT LIKE if negated.
	/// </summary>
	[Serializable]
	public class FieldLikePredicate : FieldPredicate
	{
		#region Class Member Declarations
		private string _pattern;
		private char? _escapeCharacter;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="pattern">The pattern, with the SQL wildcards (% and _).</param>
		public FieldLikePredicate(IEntityField field, string pattern) : this(field, null, pattern, false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="pattern">The pattern, with the SQL wildcards (% and _).</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT LIKE.</param>
		public FieldLikePredicate(IEntityField field, string pattern, bool negate) : this(field, null, pattern, negate)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="pattern">The pattern, with the SQL wildcards (% and _).</param>
		public FieldLikePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, string pattern) : this(field, persistenceInfo, pattern, false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="pattern">The pattern, with the SQL wildcards (% and _).</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT LIKE.</param>
		public FieldLikePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, string pattern, bool negate)
			: base(field, persistenceInfo, PredicateType.FieldLikePredicate)
		{
			_pattern = pattern ?? string.Empty;
			this.Negate = negate;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate: field LIKE @p1, with ESCAPE 'c' if an escape character is set. The pattern becomes a parameter
		/// typed after the field's db type.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			string fieldText = this.FieldToQueryText(inHavingClause);
			DbParameter patternParameter = this.DatabaseSpecificCreator.CreateLikeParameter(_pattern, this.PersistenceInfo);
			this.Parameters.Add(patternParameter);
			string toReturn = fieldText + (this.Negate ? " NOT LIKE " : " LIKE ") + patternParameter.ParameterName;
			if(_escapeCharacter.HasValue)
			{
				toReturn += " ESCAPE '" + (_escapeCharacter.Value == '\'' ? "''" : _escapeCharacter.Value.ToString()) + "'";
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the pattern.
		/// </summary>
		public string Pattern
		{
			get { return _pattern; }
			set { _pattern = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the escape character of the pattern. Null if none.
		/// </summary>
		public char? EscapeCharacter
		{
			get { return _escapeCharacter; }
			set { _escapeCharacter = value; }
		}
		#endregion
	}
}
