using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which compares a field with a value: field operator @value, e.g. [Customers].[Country] = @p1.
	/// </summary>
	[Serializable]
	public class FieldCompareValuePredicate : FieldPredicate
	{
		#region Class Member Declarations
		private ComparisonOperator _operator;
		private object _value;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor which compares the field with its current value.
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="operatorToUse">The operator.</param>
		public FieldCompareValuePredicate(IEntityField field, ComparisonOperator operatorToUse)
			: this(field, null, operatorToUse, (field == null) ? null : field.CurrentValue)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="operatorToUse">The operator.</param>
		/// <param name="value">The value to compare with.</param>
		public FieldCompareValuePredicate(IEntityField field, ComparisonOperator operatorToUse, object value)
			: this(field, null, operatorToUse, value)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="operatorToUse">The operator.</param>
		/// <param name="value">The value to compare with.</param>
		public FieldCompareValuePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ComparisonOperator operatorToUse, object value)
			: base(field, persistenceInfo, PredicateType.FieldCompareValuePredicate)
		{
			_operator = operatorToUse;
			_value = value;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate, e.g. [Customers].[Country] = @p1, or NOT ([Customers].[Country] = @p1) if negated. The value becomes
		/// a parameter typed after the field.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			string toReturn = this.FieldToQueryText(inHavingClause) + this.DatabaseSpecificCreator.ConvertComparisonOperator(_operator) + this.ValueToQueryText(_value, inHavingClause);
			return this.Negate ? "NOT (" + toReturn + ")" : toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		public ComparisonOperator Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}

		/// <summary>
		/// Gets or sets the value to compare with.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}
		#endregion
	}
}
