// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The state of the designer's core: the database drivers found in the driver folder, with their configurations, per driver ID.
	/// </summary>
	public partial class CoreStateSingleton
	{
		#region Class Member Declarations
		private const string DriverAssemblyFilePattern = "BRINENOR.EldeRia.Pro.DBDrivers.*.dll";
		private static readonly CoreStateSingleton _instance = new CoreStateSingleton();
		private readonly Dictionary<string, DatabaseDriverConfiguration> _driverConfigurations;
		private readonly Dictionary<string, DBDriverBase> _driverInstances;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		private CoreStateSingleton()
		{
			this._driverConfigurations = new Dictionary<string, DatabaseDriverConfiguration>(StringComparer.OrdinalIgnoreCase);
			this._driverInstances = new Dictionary<string, DBDriverBase>(StringComparer.OrdinalIgnoreCase);
		}


		/// <summary>
		/// Gets the single instance.
		/// </summary>
		public static CoreStateSingleton GetInstance()
		{
			return _instance;
		}


		/// <summary>
		/// Initializes the core state: finds the database drivers in the driver assemblies (BRINENOR.EldeRia.Pro.DBDrivers.*.dll) in the folder
		/// specified and caches a configuration per driver, keyed by the driver's ID. Drivers already cached are kept.
		/// </summary>
		/// <param name="driverFolder">The folder with the driver assemblies.</param>
		/// <param name="informationLogFunc">Receives (message, caption) for each driver found.</param>
		/// <param name="warningLogFunc">Receives (message, caption) for each driver assembly which can't be loaded.</param>
		/// <param name="errorLogFunc">Receives (message, caption) when the driver folder doesn't exist.</param>
		public void Initialize(string driverFolder, Action<string, string> informationLogFunc, Action<string, string> warningLogFunc, Action<string, string> errorLogFunc)
		{
			if(string.IsNullOrEmpty(driverFolder) || !Directory.Exists(driverFolder))
			{
				errorLogFunc?.Invoke(string.Format("The driver folder '{0}' doesn't exist.", driverFolder), "Loading drivers");
				return;
			}
			foreach(var file in Directory.GetFiles(driverFolder, DriverAssemblyFilePattern).OrderBy(f => f, StringComparer.Ordinal))
			{
				try
				{
					foreach(var type in GetLoadableTypes(Assembly.LoadFrom(file)))
					{
						if(!type.IsClass || type.IsAbstract || !typeof(DBDriverBase).IsAssignableFrom(type) || (type.GetConstructor(Type.EmptyTypes) == null))
						{
							continue;
						}
						var driver = (DBDriverBase)Activator.CreateInstance(type);
						this.RegisterDriver(driver);
						informationLogFunc?.Invoke(string.Format("Driver '{0}' ({1}) loaded from '{2}'.", driver.DBDriverID, type.FullName, Path.GetFileName(file)), "Loading drivers");
					}
				}
				catch(Exception ex)
				{
					warningLogFunc?.Invoke(string.Format("The driver assembly '{0}' couldn't be loaded: {1}", Path.GetFileName(file), ex.Message), "Loading drivers");
				}
			}
		}


		/// <summary>
		/// Adds the driver specified to the cache, with a configuration made from the driver's own data.
		/// </summary>
		/// <param name="driver">The driver to add.</param>
		public void RegisterDriver(DBDriverBase driver)
		{
			this._driverInstances[driver.DBDriverID] = driver;
			this._driverConfigurations[driver.DBDriverID] = new DatabaseDriverConfiguration(driver);
		}


		/// <summary>
		/// Gets the configuration of the driver with the ID specified.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>the configuration, or null if no such driver was found</returns>
		public DatabaseDriverConfiguration GetDriverConfigurationFromCache(string driverID)
		{
			DatabaseDriverConfiguration toReturn;
			return (driverID != null) && this._driverConfigurations.TryGetValue(driverID, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Gets the instance of the driver with the ID specified.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>the driver instance, or null if no such driver was found</returns>
		public DBDriverBase GetDriverInstanceFromCache(string driverID)
		{
			DBDriverBase toReturn;
			return (driverID != null) && this._driverInstances.TryGetValue(driverID, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Gets the types of the assembly specified which can be loaded.
		/// </summary>
		private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch(ReflectionTypeLoadException ex)
			{
				return ex.Types.Where(t => t != null);
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the driver instances found by Initialize.
		/// </summary>
		public IEnumerable<DBDriverBase> DriverInstances
		{
			get { return this._driverInstances.Values; }
		}
		#endregion
	}
}
