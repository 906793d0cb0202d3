using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Sort clause: a field with a sort direction, e.g. [Customers].[CompanyName] ASC.
	/// </summary>
	[Serializable]
	public class SortClause : ISortClause
	{
		#region Class Member Declarations
		private readonly IEntityFieldCore _fieldToSort;
		private readonly IFieldPersistenceInfo _persistenceInfo;
		private SortOperator _sortOperatorToUse;
		private string _objectAlias;
		private bool _emitAliasForExpressionAggregateField;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldToSort">The SelfServicing field to sort on.</param>
		/// <param name="operatorToUse">The sort direction.</param>
		public SortClause(IEntityField fieldToSort, SortOperator operatorToUse) : this(fieldToSort, null, operatorToUse, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldToSort">The field to sort on.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="operatorToUse">The sort direction.</param>
		public SortClause(IEntityFieldCore fieldToSort, IFieldPersistenceInfo persistenceInfo, SortOperator operatorToUse)
			: this(fieldToSort, persistenceInfo, operatorToUse, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="fieldToSort">The field to sort on.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Null for a SelfServicing field.</param>
		/// <param name="operatorToUse">The sort direction.</param>
		/// <param name="objectAlias">The alias of the object the field belongs to. Empty if none.</param>
		public SortClause(IEntityFieldCore fieldToSort, IFieldPersistenceInfo persistenceInfo, SortOperator operatorToUse, string objectAlias)
		{
			ArgumentVerifier.CantBeNull(fieldToSort, "fieldToSort");
			_fieldToSort = fieldToSort;
			_persistenceInfo = persistenceInfo ?? (fieldToSort as IFieldPersistenceInfo);
			_sortOperatorToUse = operatorToUse;
			_objectAlias = objectAlias ?? string.Empty;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the field to sort on.
		/// </summary>
		public IEntityFieldCore FieldToSortCore
		{
			get { return _fieldToSort; }
		}

		/// <summary>
		/// Gets the persistence info of the field to sort on.
		/// </summary>
		public IFieldPersistenceInfo PersistenceInfo
		{
			get { return _persistenceInfo; }
		}

		/// <summary>
		/// Gets or sets the sort direction.
		/// </summary>
		public SortOperator SortOperatorToUse
		{
			get { return _sortOperatorToUse; }
			set { _sortOperatorToUse = value; }
		}

		/// <summary>
		/// Gets or sets the alias of the object the field belongs to. Empty if none: the field's own object alias is used.
		/// </summary>
		public string ObjectAlias
		{
			get { return _objectAlias; }
			set { _objectAlias = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the alias of the field in the select list is emitted instead of the field, if the field has an
		/// expression or aggregate function.
		/// </summary>
		public bool EmitAliasForExpressionAggregateField
		{
			get { return _emitAliasForExpressionAggregateField; }
			set { _emitAliasForExpressionAggregateField = value; }
		}
		#endregion
	}
}
