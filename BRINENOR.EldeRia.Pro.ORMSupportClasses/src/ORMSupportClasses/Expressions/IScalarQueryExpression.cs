namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a scalar query expression: a sub query which returns a single value, used as an expression operand.
	/// </summary>
	public interface IScalarQueryExpression : IExpression
	{
		/// <summary>
		/// Gets the field to select.
		/// </summary>
		IEntityFieldCore SelectField { get; }
		/// <summary>
		/// Gets the filter of the sub query. Null if none.
		/// </summary>
		IPredicate FilterToUse { get; }
		/// <summary>
		/// Gets the relations of the sub query. Null if none.
		/// </summary>
		IRelationCollection RelationsToUse { get; }
		/// <summary>
		/// Gets the sorter of the sub query. Null if none.
		/// </summary>
		ISortExpression SorterToUse { get; }
		/// <summary>
		/// Gets the group by clause of the sub query. Null if none.
		/// </summary>
		IGroupByCollection GroupByClause { get; }
	}
}
