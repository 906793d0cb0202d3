namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a sort clause: a field with a sort direction.
	/// </summary>
	public interface ISortClause
	{
		/// <summary>
		/// Gets the field to sort on.
		/// </summary>
		IEntityFieldCore FieldToSortCore { get; }
		/// <summary>
		/// Gets the persistence info of the field to sort on. Null if the field is a SelfServicing field (which has its own) or targets an alias.
		/// </summary>
		IFieldPersistenceInfo PersistenceInfo { get; }
		/// <summary>
		/// Gets or sets the sort direction.
		/// </summary>
		SortOperator SortOperatorToUse { get; set; }
		/// <summary>
		/// Gets or sets the alias of the object the field belongs to. Empty if none.
		/// </summary>
		string ObjectAlias { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the alias of the field in the select list is emitted instead of the field (e.g. for
		/// fields with an expression or aggregate function in the select list).
		/// </summary>
		bool EmitAliasForExpressionAggregateField { get; set; }
	}
}
