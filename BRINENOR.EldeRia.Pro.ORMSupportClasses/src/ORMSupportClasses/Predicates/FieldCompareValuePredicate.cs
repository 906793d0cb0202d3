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
		/// Evaluates the predicate on the entity specified, in memory: the current value of the entity's field of the same name compared with
		/// the value (converted to the field's type) with the operator; null compares as smallest. Negated if Negate is set.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if the entity matches</returns>
		protected override bool InterpretPredicate(IEntityCore entity)
		{
			IEntityFieldCore entityField = entity.Fields[this.FieldCore.Name];
			if(entityField == null)
			{
				throw new ORMGeneralOperationException(string.Format("The entity '{0}' has no field '{1}'.", entity.GetType().Name, this.FieldCore.Name));
			}
			object fieldValue = entityField.CurrentValue;
			object value = _value;
			if((fieldValue != null) && (value != null) && (value.GetType() != fieldValue.GetType()) && (value is IConvertible))
			{
				value = Convert.ChangeType(value, fieldValue.GetType(), System.Globalization.CultureInfo.InvariantCulture);
			}
			int comparison = System.Collections.Comparer.DefaultInvariant.Compare(fieldValue, value);
			bool toReturn;
			switch(_operator)
			{
				case ComparisonOperator.Equal:
					toReturn = comparison == 0;
					break;
				case ComparisonOperator.NotEqual:
					toReturn = comparison != 0;
					break;
				case ComparisonOperator.LessEqual:
					toReturn = comparison <= 0;
					break;
				case ComparisonOperator.LesserThan:
					toReturn = comparison < 0;
					break;
				case ComparisonOperator.GreaterEqual:
					toReturn = comparison >= 0;
					break;
				case ComparisonOperator.GreaterThan:
					toReturn = comparison > 0;
					break;
				default:
					throw new NotSupportedException(string.Format("The operator '{0}' can't be evaluated in memory.", _operator));
			}
			return toReturn ^ this.Negate;
		}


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
