namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a relation between two operands (entities or derived tables) with an explicit ON clause.
	/// </summary>
	public interface IDynamicRelation : IRelation
	{
		/// <summary>
		/// Gets the left operand: a field of the left entity, or a DerivedTableDefinition.
		/// </summary>
		object LeftOperand { get; }
		/// <summary>
		/// Gets the right operand: a field of the right entity, a DerivedTableDefinition, or null if the left operand (a derived table) stands alone.
		/// </summary>
		object RightOperand { get; }
		/// <summary>
		/// Gets a value indicating whether the left operand is a derived table.
		/// </summary>
		bool LeftOperandIsDerivedTable { get; }
		/// <summary>
		/// Gets a value indicating whether the right operand is a derived table.
		/// </summary>
		bool RightOperandIsDerivedTable { get; }
		/// <summary>
		/// Gets the inheritance info of the left operand's entity, or null.
		/// </summary>
		IInheritanceInfo LeftOperandInheritanceInfo { get; }
		/// <summary>
		/// Gets the inheritance info of the right operand's entity, or null.
		/// </summary>
		IInheritanceInfo RightOperandInheritanceInfo { get; }
		/// <summary>
		/// Gets the persistence info of the left operand if it's a field, or null.
		/// </summary>
		IFieldPersistenceInfo LeftOperandPersistenceInfo { get; }
		/// <summary>
		/// Gets the persistence info of the right operand if it's a field, or null.
		/// </summary>
		IFieldPersistenceInfo RightOperandPersistenceInfo { get; }
		/// <summary>
		/// Gets the alias of the left operand.
		/// </summary>
		string AliasLeftOperand { get; }
		/// <summary>
		/// Gets the alias of the right operand.
		/// </summary>
		string AliasRightOperand { get; }
		/// <summary>
		/// Gets the ON clause of the join.
		/// </summary>
		IPredicate OnClause { get; }
		/// <summary>
		/// Gets the kind of join.
		/// </summary>
		JoinHint JoinType { get; }
	}
}
