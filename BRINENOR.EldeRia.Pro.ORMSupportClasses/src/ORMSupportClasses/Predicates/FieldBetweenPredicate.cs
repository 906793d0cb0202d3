using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which tests whether a field's value is between two values (or fields): field BETWEEN @begin AND @end, or NOT BETWEEN if negated.
	/// </summary>
	[Serializable]
	public class FieldBetweenPredicate : FieldPredicate
	{
		#region Class Member Declarations
		private readonly object _valueBegin, _valueEnd;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="valueBegin">The begin value, or a field.</param>
		/// <param name="valueEnd">The end value, or a field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT BETWEEN.</param>
		public FieldBetweenPredicate(IEntityField field, object valueBegin, object valueEnd, bool negate) : this(field, null, valueBegin, valueEnd, negate)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="valueBegin">The begin value, or a field.</param>
		/// <param name="valueEnd">The end value, or a field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT BETWEEN.</param>
		public FieldBetweenPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, object valueBegin, object valueEnd, bool negate)
			: base(field, persistenceInfo, PredicateType.FieldBetweenPredicate)
		{
			_valueBegin = valueBegin;
			_valueEnd = valueEnd;
			this.Negate = negate;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate: field BETWEEN begin AND end. Values become parameters typed after the field; field values are
		/// emitted as fields.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate functions of fields are applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			return this.FieldToQueryText(inHavingClause) + (this.Negate ? " NOT BETWEEN " : " BETWEEN ") + this.ValueToQueryText(_valueBegin, inHavingClause) +
				   " AND " + this.ValueToQueryText(_valueEnd, inHavingClause);
		}


		/// <summary>
		/// Gets the framework elements in this predicate: the field and the begin / end values which are fields.
		/// </summary>
		/// <returns>list with the elements</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			List<object> toReturn = base.GetFrameworkElementsInPredicate();
			if(this.BeginIsField)
			{
				toReturn.Add(_valueBegin);
			}
			if(this.EndIsField)
			{
				toReturn.Add(_valueEnd);
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the begin value.
		/// </summary>
		public object ValueBegin
		{
			get { return _valueBegin; }
		}

		/// <summary>
		/// Gets the end value.
		/// </summary>
		public object ValueEnd
		{
			get { return _valueEnd; }
		}

		/// <summary>
		/// Gets a value indicating whether the begin value is a field.
		/// </summary>
		public bool BeginIsField
		{
			get { return _valueBegin is IEntityFieldCore; }
		}

		/// <summary>
		/// Gets a value indicating whether the end value is a field.
		/// </summary>
		public bool EndIsField
		{
			get { return _valueEnd is IEntityFieldCore; }
		}

		/// <summary>
		/// Gets the begin value as a field, or null if it isn't a field.
		/// </summary>
		public IEntityFieldCore FieldBeginCore
		{
			get { return _valueBegin as IEntityFieldCore; }
		}

		/// <summary>
		/// Gets the end value as a field, or null if it isn't a field.
		/// </summary>
		public IEntityFieldCore FieldEndCore
		{
			get { return _valueEnd as IEntityFieldCore; }
		}
		#endregion
	}
}
