namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The prefetch path of the Adapter flavour, which is not built yet; the runtime configuration sets its default flag.
	/// </summary>
	public class PrefetchPath2
	{
		/// <summary>
		/// Gets or sets the default of the flag which makes the sub queries of a prefetch path use the limit and sorter of the root query.
		/// </summary>
		public static bool UseRootMaxLimitAndSorterInPrefetchPathSubQueriesDefault { get; set; }
	}
}
