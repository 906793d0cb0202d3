namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Linq generic constants static class
	/// </summary>
	public static class LinqConstants
	{
		/// <summary>
		/// The prefix of all aliases which are used for the projection and which point to aggregate results.
		/// </summary>
		public static readonly string AggregateResultFieldAlias = "LPAV_";
	}
}
