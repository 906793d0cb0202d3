namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Enum with possible entity states
	/// </summary>
	public enum EntityState
	{
		/// <summary>
		/// New is zero, so a default-initialized state reads as New.
		/// </summary>
		New=0,
		Fetched=1,
		OutOfSync=2,
		Deleted=3
	}
}
