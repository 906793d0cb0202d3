using System.ComponentModel.Design;
#if NETCORE
using BRINENOR.EldeRia.Pro.ORMSupportClasses.NetCore.Extensions;
#endif

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper class to enable/disable design-mode support.
	/// </summary>
	public static class DesignTimeTracker
	{
		/// <summary>
		/// Gets or sets a value indicating whether we're currently in design mode.
		/// </summary>
		public static bool InDesignMode;
	}
}
