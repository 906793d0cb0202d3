// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The configuration as the project importer loads it: the designer's executable's .config file and the driver folder.
	/// </summary>
	public partial class ApplicationConfiguration
	{
		/// <summary>
		/// Creates a new, empty configuration.
		/// </summary>
		public ApplicationConfiguration()
		{
		}


		/// <summary>
		/// Creates the configuration from the designer's executable's configuration, with the folder the drivers are loaded from.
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
