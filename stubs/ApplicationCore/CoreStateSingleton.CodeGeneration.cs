// Stand-in of the designer's application core (not among the sources): the parts of the core state the code generator
// reads: the program's configuration and the code generation meta-data.
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The state of the designer's core: what the code generator reads.
	/// </summary>
	public partial class CoreStateSingleton
	{
		/// <summary>
		/// Gets the driver with the ID given from the cache.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="resetDriver">If true the driver is reset (its cached connection data cleared) first.</param>
		public DBDriverBase GetDriverInstanceFromCache(string driverID, bool resetDriver)
		{
			var toReturn = this.GetDriverInstanceFromCache(driverID);
			if(resetDriver && (toReturn != null))
			{
				toReturn.Reset();
			}
			return toReturn;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets / sets the program's configuration.
		/// </summary>
		public ApplicationConfiguration ConfigurationSettings { get; set; } = new ApplicationConfiguration();

		/// <summary>
		/// Gets / sets the code generation meta-data loaded.
		/// </summary>
		public CodeGenerationMetaDataStore LoadedCodeGenerationMetaDataStore { get; set; } = new CodeGenerationMetaDataStore();
		#endregion
	}
}
