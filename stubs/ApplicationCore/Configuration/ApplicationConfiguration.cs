// Stand-in of the designer's application core (not among the sources): the configuration, written from its callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The designer's application configuration: its executable's .config file and the folder the drivers are loaded from.
	/// </summary>
	public class ApplicationConfiguration
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="configuration">The configuration of the designer's executable.</param>
		/// <param name="driverFolder">The folder the drivers are loaded from.</param>
		public ApplicationConfiguration(System.Configuration.Configuration configuration, string driverFolder)
		{
			this.Configuration = configuration;
			this.DriverFolder = driverFolder;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the configuration of the designer's executable.
		/// </summary>
		public System.Configuration.Configuration Configuration { get; private set; }

		/// <summary>
		/// Gets the folder the drivers are loaded from.
		/// </summary>
		public string DriverFolder { get; private set; }
		#endregion
	}
}
