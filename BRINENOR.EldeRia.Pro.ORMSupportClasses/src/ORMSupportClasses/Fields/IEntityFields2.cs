namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a collection of Adapter entity fields.
	/// </summary>
	public interface IEntityFields2 : IEntityFieldsCore
	{
		/// <summary>
		/// Gets or sets the field at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		new IEntityField2 this[int index] { get; set; }
	}
}
