using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DesignerHost
{
	/// <summary>
	/// Finds the database drivers among the driver assemblies the host references (copied next to it by the build) through the core
	/// state, as the designer finds its driver plug-ins; a driver is named after its class without the "DBDriver" suffix, e.g. "PostgreSql".
	/// </summary>
	public static class DriverLocator
	{
		#region Class Member Declarations
		private const string DriverClassSuffix = "DBDriver";
		#endregion


		/// <summary>
		/// Finds the driver classes in the driver assemblies next to this program.
		/// </summary>
		/// <returns>per short driver name (case insensitive) the driver class</returns>
		public static Dictionary<string, Type> FindDriverTypes()
		{
			var coreState = CoreStateSingleton.GetInstance();
			coreState.Initialize(AppDomain.CurrentDomain.BaseDirectory, null, null, null);
			var toReturn = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
			foreach(var driver in coreState.DriverInstances)
			{
				toReturn[GetShortName(driver.GetType())] = driver.GetType();
			}
			return toReturn;
		}


		/// <summary>
		/// Creates an instance of the driver with the short name specified.
		/// </summary>
		/// <param name="driverName">The short name of the driver, e.g. "PostgreSql" (case insensitive).</param>
		/// <returns>a new driver instance</returns>
		/// <exception cref="ArgumentException">if no driver has that name; the message lists the drivers found.</exception>
		public static DBDriverBase CreateDriver(string driverName)
		{
			var driverTypes = FindDriverTypes();
			Type driverType;
			if(string.IsNullOrEmpty(driverName) || !driverTypes.TryGetValue(driverName, out driverType))
			{
				throw new ArgumentException(string.Format("There's no driver named '{0}'. Drivers found: {1}.", driverName,
														  driverTypes.Count > 0 ? string.Join(", ", driverTypes.Keys.OrderBy(k => k, StringComparer.Ordinal)) : "none"));
			}
			return (DBDriverBase)Activator.CreateInstance(driverType);
		}


		/// <summary>
		/// Gets the short name of the driver class specified: its name without the "DBDriver" suffix.
		/// </summary>
		/// <param name="driverType">The driver class.</param>
		public static string GetShortName(Type driverType)
		{
			var name = driverType.Name;
			return name.EndsWith(DriverClassSuffix, StringComparison.OrdinalIgnoreCase) && (name.Length > DriverClassSuffix.Length)
						? name.Substring(0, name.Length - DriverClassSuffix.Length) : name;
		}
	}
}
