namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the definition of a derived table: a sub query with an alias used as an element of a FROM clause.
	/// </summary>
	public interface IDerivedTableDefinition
	{
		/// <summary>
		/// Gets the field with the index specified of the derived table's select list.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>the field</returns>
		IEntityFieldCore GetEntityFieldCore(int index);
		/// <summary>
		/// Gets the fields of the derived table's select list.
		/// </summary>
		/// <returns>the fields</returns>
		IEntityFieldCore[] GetFieldsAsArray();

		/// <summary>
		/// Gets the alias of the derived table.
		/// </summary>
		string Alias { get; }
		/// <summary>
		/// Gets the number of fields in the derived table's select list.
		/// </summary>
		int FieldCount { get; }
		/// <summary>
		/// Gets the filter of the derived table's query. Null if none.
		/// </summary>
		IPredicate Filter { get; }
		/// <summary>
		/// Gets the relations of the derived table's query. Null if none.
		/// </summary>
		IRelationCollection Relations { get; }
		/// <summary>
		/// Gets the sorter of the derived table's query. Null if none.
		/// </summary>
		ISortExpression Sorter { get; }
		/// <summary>
		/// Gets the group by clause of the derived table's query. Null if none.
		/// </summary>
		IGroupByCollection GroupBy { get; }
		/// <summary>
		/// Gets the maximum number of rows of the derived table's query. 0 means no limit.
		/// </summary>
		int MaxNumberOfItemsToReturn { get; }
		/// <summary>
		/// Gets a value indicating whether duplicate rows are allowed (no DISTINCT).
		/// </summary>
		bool AllowDuplicates { get; }
	}
}
