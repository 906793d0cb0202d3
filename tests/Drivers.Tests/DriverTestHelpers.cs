using System.Collections.Generic;
using System.IO;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using DesignerHost;
using Xunit;

// DriverLocator loads the driver assemblies with Assembly.LoadFrom, which under Mono can fail when two test classes do so at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Drivers.Tests
{
	/// <summary>
	/// Creates drivers and fills their connection data the way DesignerHost's catalog command does.
	/// </summary>
	internal static class DriverTestHelpers
	{
		/// <summary>
		/// Creates the driver with the short name specified through the DriverLocator, fills its connection-data collector with the
		/// values specified (per property name) and returns the driver, with its connection elements set.
		/// </summary>
		internal static DBDriverBase Connect(string driverName, Dictionary<string, string> values)
		{
			var driver = DriverLocator.CreateDriver(driverName);
			CatalogCommand.ApplyConnectionData(driver, values);
			return driver;
		}


		/// <summary>
		/// Runs DesignerHost's catalog command with the arguments specified and returns its exit code and the text written to its error writer.
		/// </summary>
		internal static int RunCatalog(out string error, params string[] arguments)
		{
			var errorWriter = new StringWriter();
			var result = new CatalogCommand(TextWriter.Null, errorWriter).Run(arguments);
			error = errorWriter.ToString();
			return result;
		}
	}
}
