namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// Preset values of the MS Access driver.
	/// </summary>
	public static class AccessPresets
	{
		/// <summary>The scale of Currency values unless the connection data says otherwise.</summary>
		public const int DefaultCurrencyScale = 2;
	}
}
