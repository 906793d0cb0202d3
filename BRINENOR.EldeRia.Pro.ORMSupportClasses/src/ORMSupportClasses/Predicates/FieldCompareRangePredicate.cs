using System;
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which tests whether a field's value is in a list of values: field IN (@p1, @p2, ...), or NOT IN if negated.
	/// </summary>
	[Serializable]
	public class FieldCompareRangePredicate : FieldPredicate
	{
		#region Class Member Declarations
		private List<object> _values;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="values">The values.</param>
		public FieldCompareRangePredicate(IEntityField field, params object[] values)
			: base(field, null, PredicateType.FieldCompareRangePredicate)
		{
			this.InitClass(false, values);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT IN.</param>
		/// <param name="values">The values.</param>
		public FieldCompareRangePredicate(IEntityField field, bool negate, params object[] values)
			: base(field, null, PredicateType.FieldCompareRangePredicate)
		{
			this.InitClass(negate, values);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="values">The values.</param>
		public FieldCompareRangePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, IList values)
			: base(field, persistenceInfo, PredicateType.FieldCompareRangePredicate)
		{
			this.InitClass(false, values);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT IN.</param>
		/// <param name="values">The values.</param>
		public FieldCompareRangePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, bool negate, params object[] values)
			: base(field, persistenceInfo, PredicateType.FieldCompareRangePredicate)
		{
			this.InitClass(negate, values);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is NOT IN.</param>
		/// <param name="values">The values.</param>
		public FieldCompareRangePredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, bool negate, IList values)
			: base(field, persistenceInfo, PredicateType.FieldCompareRangePredicate)
		{
			this.InitClass(negate, values);
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Initializes the values and the negate flag.
		/// </summary>
		private void InitClass(bool negate, IList values)
		{
			_values = new List<object>();
			if(values != null)
			{
				foreach(object value in values)
				{
					_values.Add(value);
				}
			}
			this.Negate = negate;
		}


		/// <summary>
		/// Creates the SQL of this predicate: field IN (@p1, @p2, ...). Every value becomes a parameter typed after the field. An empty list of
		/// values can't be emitted as IN (), so it becomes a predicate which is always false (always true if negated).
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			if(_values.Count <= 0)
			{
				return this.Negate ? "1=1" : "1=0";
			}
			string fieldText = this.FieldToQueryText(inHavingClause);
			QueryFragments valueFragments = new QueryFragments(", ", _values.Count);
			foreach(object value in _values)
			{
				valueFragments.AddFragment(this.ValueToQueryText(value, inHavingClause));
			}
			return fieldText + (this.Negate ? " NOT IN (" : " IN (") + valueFragments.ToString() + ")";
		}


		/// <summary>
		/// Gets the framework elements in this predicate: the field and the values which are fields.
		/// </summary>
		/// <returns>list with the elements</returns>
		public override List<object> GetFrameworkElementsInPredicate()
		{
			List<object> toReturn = base.GetFrameworkElementsInPredicate();
			foreach(object value in _values)
			{
				if(value is IEntityFieldCore)
				{
					toReturn.Add(value);
				}
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the values.
		/// </summary>
		public IList Values
		{
			get { return _values; }
		}
		#endregion
	}
}
