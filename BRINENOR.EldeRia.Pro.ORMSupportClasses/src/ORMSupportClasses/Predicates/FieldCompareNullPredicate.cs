using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Predicate which tests a field for NULL: field IS NULL, or field IS NOT NULL if negated.
	/// </summary>
	[Serializable]
	public class FieldCompareNullPredicate : FieldPredicate
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		public FieldCompareNullPredicate(IEntityField field) : this(field, null, false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The SelfServicing field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is IS NOT NULL.</param>
		public FieldCompareNullPredicate(IEntityField field, bool negate) : this(field, null, negate)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		public FieldCompareNullPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo) : this(field, persistenceInfo, false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="negate">if set to <c>true</c> the predicate is IS NOT NULL.</param>
		public FieldCompareNullPredicate(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, bool negate)
			: base(field, persistenceInfo, PredicateType.FieldCompareNullPredicate)
		{
			this.Negate = negate;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Creates the SQL of this predicate: field IS NULL or field IS NOT NULL.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the aggregate function of the field is applied.</param>
		/// <returns>the SQL text</returns>
		public override string ToQueryText(bool inHavingClause)
		{
			this.PrepareToQueryText();
			return this.FieldToQueryText(inHavingClause) + (this.Negate ? " IS NOT NULL" : " IS NULL");
		}
		#endregion
	}
}
