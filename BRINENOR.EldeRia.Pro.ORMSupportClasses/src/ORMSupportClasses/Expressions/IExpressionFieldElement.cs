namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an expression operand which is a field, with the persistence info of the field.
	/// </summary>
	public interface IExpressionFieldElement : IExpressionElement
	{
		/// <summary>
		/// Gets or sets the persistence info of the field.
		/// </summary>
		IFieldPersistenceInfo PersistenceInfo { get; set; }
	}
}
