using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace DesignerHost
{
	/// <summary>
	/// Finds the database drivers among the driver assemblies the host references (copied next to it by the build), the way the designer
	/// finds its driver plug-ins: every non-abstract DBDriverBase subclass in a BRINENOR.EldeRia.Pro.DBDrivers.*.dll file is a driver,
	/// named after its class without the "DBDriver" suffix, e.g. "PostgreSql".
	/// </summary>
	public static class DriverLocator
	{
		#region Class Member Declarations
		private const string DriverAssemblyFilePattern = "BRINENOR.EldeRia.Pro.DBDrivers.*.dll";
		private const string DriverClassSuffix = "DBDriver";
		#endregion


		/// <summary>
		/// Finds the driver classes in the driver assemblies next to this program.
		/// </summary>
		/// <returns>per short driver name (case insensitive) the driver class</returns>
		public static Dictionary<string, Type> FindDriverTypes()
		{
			var toReturn = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
			var folder = AppDomain.CurrentDomain.BaseDirectory;
			foreach(var file in Directory.GetFiles(folder, DriverAssemblyFilePattern).OrderBy(f => f, StringComparer.Ordinal))
			{
				foreach(var type in GetLoadableTypes(Assembly.LoadFrom(file)))
				{
					if(type.IsClass && !type.IsAbstract && typeof(DBDriverBase).IsAssignableFrom(type) && (type.GetConstructor(Type.EmptyTypes) != null))
					{
						toReturn[GetShortName(type)] = type;
					}
				}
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


		/// <summary>
		/// Gets the types of the assembly specified which can be loaded: a driver assembly whose provider isn't present still offers its
		/// other types.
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
	}
}
