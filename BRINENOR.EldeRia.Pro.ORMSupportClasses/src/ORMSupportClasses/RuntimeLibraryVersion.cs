namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>Structure containing version information about the Runtime Library + build information</summary>
	[System.Serializable]
	public struct RuntimeLibraryVersion
	{
		/// <summary>Holds the version of the runtime library: 3.5.0.0</summary>
		public static readonly string Version = "3.5.0.0";
		/// <summary>Holds the build identifier of the runtime library: 01132014</summary>
		public static readonly string Build = "01132014";
	}
}
