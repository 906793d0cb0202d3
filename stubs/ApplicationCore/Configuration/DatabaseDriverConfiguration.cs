// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The configuration of one database driver, as the core caches it per driver ID.
	/// </summary>
	public partial class DatabaseDriverConfiguration
	{
		#region Class Member Declarations
		private const string DriverTypeSuffix = " DBDriver";
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driver">The driver this configuration is of.</param>
		public DatabaseDriverConfiguration(DBDriverBase driver)
		{
			this.DriverID = driver.DBDriverID;
			var driverType = driver.DBDriverType ?? string.Empty;
			this.DatabaseShortName = driverType.EndsWith(DriverTypeSuffix) ? driverType.Substring(0, driverType.Length - DriverTypeSuffix.Length) : driverType;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the ID of the driver.
		/// </summary>
		public string DriverID { get; private set; }

		/// <summary>
		/// Gets the short name of the database, e.g. "PostgreSql": the driver's type description without its " DBDriver" suffix.
		/// </summary>
		public string DatabaseShortName { get; private set; }
		#endregion
	}
}
