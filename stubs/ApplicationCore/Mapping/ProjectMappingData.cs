// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping data of a project: per database (driver ID) the meta-data and the mappings onto it.
	/// </summary>
	public class ProjectMappingData
	{
		/// <summary>
		/// CTor
		/// </summary>
		public ProjectMappingData()
		{
			this.MappingDataPerDriverID = new KeyedCommandifiedList<DatabaseMappingData, string>(d => d.DriverID, "DriverID");
		}


		/// <summary>
		/// Gets the mapping data of the driver specified, creating it when the project has none for that driver yet.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		public DatabaseMappingData GetOrCreateMappingDataForDriver(string driverID)
		{
			var toReturn = this.MappingDataPerDriverID.FindFirstByKey(driverID);
			if(toReturn == null)
			{
				toReturn = new DatabaseMappingData(driverID);
				this.MappingDataPerDriverID.Add(toReturn);
			}
			return toReturn;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the mapping data per database, keyed by driver ID.
		/// </summary>
		public KeyedCommandifiedList<DatabaseMappingData, string> MappingDataPerDriverID { get; private set; }
		#endregion
	}
}
