namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Aspects of a navigator a DataScope takes into account, set per navigator or as the default of all navigators.
	/// </summary>
	[System.Flags]
	public enum NavigatorAspectType
	{
		/// <summary>No aspect.</summary>
		None = 0
	}
}
