namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// What a DataScope does with the rows on the FK side of a relation when the entity on its PK side is deleted.
	/// </summary>
	public enum CascadeActionType
	{
		/// <summary>Nothing.</summary>
		None,
		/// <summary>The rows are deleted.</summary>
		Delete,
		/// <summary>The FK fields of the rows are set to null (or the default value of their type when not nullable).</summary>
		Update
	}
}
