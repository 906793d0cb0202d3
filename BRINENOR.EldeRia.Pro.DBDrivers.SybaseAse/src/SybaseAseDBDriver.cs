using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SybaseAse
{
	/// <summary>
	/// Driver for Adaptive Server Enterprise (Sybase ASE), through the Sybase.Data.AseClient provider. Its connection data is collected by its own control, SybaseAseConnectionData, which the
	/// driver provides through IDBConnectionDataControlProvider. The sources hold no catalog retrieval and no type tables for this
	/// database, so the driver builds the connection string and connects, and has no catalog retriever and no DB types.
	/// </summary>
	public class SybaseAseDBDriver : DBDriverBase, IDBConnectionDataControlProvider
	{
		#region Class Member Declarations
		/// <summary>Hardcoded driver type</summary>
		private const string driverType = "Sybase ASE DBDriver";
		/// <summary>Hardcoded driver vendor</summary>
		private const string driverVendor = "Example Vendor bv";
		/// <summary>Hardcoded driver copyright</summary>
		private const string driverCopyright = "(c)2002-2025 Example Vendor, all rights reserved.";
		/// <summary>Hardcoded driver id</summary>
		private const string driverID = "C3F8D2B4-7E91-4A6D-8B0F-5D2A9E4C1B72";
		#endregion


		/// <summary>CTor</summary>
		public SybaseAseDBDriver() : base(0, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
		{
			InitDataStructures();
		}


		/// <summary>
		/// Creates the control through which the user specifies the connection data of this driver.
		/// </summary>
		/// <param name="isForRefresh">Whether the connect dialog runs to refresh the catalog; the control is the same.</param>
		/// <returns>a new SybaseAseConnectionData control</returns>
		public IConnectionDataControl CreateConnectionDataControl(bool isForRefresh)
		{
			return new SybaseAseConnectionData(this);
		}


		#region Data structure overrides
		/// <summary>
		/// Fills the rdbms aspects containers for this driver: none are known.
		/// </summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
		}


		/// <summary>
		/// Fills the type arrays: the driver has no DB types.
		/// </summary>
		protected override void FillDbTypeConvertArrays()
		{
		}


		/// <summary>
		/// Fills the .NET to DB type rules: the driver has no DB types.
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
		}


		/// <summary>
		/// Fills the sort order per DB type: the driver has no DB types.
		/// </summary>
		protected override void FillDBTypeSortOrderList()
		{
		}


		/// <summary>
		/// Gets the DB type as enum member name: empty, as the driver has no DB types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			return string.Empty;
		}


		/// <summary>
		/// Returns false: the driver has no DB types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override bool DBTypeIsNumeric(int dbType)
		{
			return false;
		}
		#endregion


		#region Connection
		/// <summary>
		/// Constructs the connection string from the connection elements the SybaseAseConnectionData control fills: the server, the port (if given), the database, the login and the password, then
		/// the custom fragments.
		/// </summary>
		/// <param name="connectionElementsToUse">A dictionary with the key/value pairs to put into a connection string</param>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var toReturn = new StringBuilder();
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Data Source", connectionElementsToUse.GetValue(ConnectionElement.Server) ?? string.Empty);
			var port = connectionElementsToUse.GetValue(ConnectionElement.Port);
			if(!string.IsNullOrWhiteSpace(port))
			{
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Port", port.Trim());
			}
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Database", connectionElementsToUse.GetValue(ConnectionElement.Database) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "UID", connectionElementsToUse.GetValue(ConnectionElement.Login) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "PWD", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
			AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets the invariant name of the Adaptive Server Enterprise (Sybase ASE) ADO.NET provider.
		/// </summary>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			return new List<string>() { "Sybase.Data.AseClient" };
		}


		/// <summary>
		/// Returns null: the connection data is collected by the control this driver provides (CreateConnectionDataControl).
		/// </summary>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return null;
		}


		/// <summary>
		/// Gets what the driver connects to: the server and its version.
		/// </summary>
		public override string GetTargetDescription()
		{
			return string.Format("{0} (Server: {1}. Version: {2}.)", this.DBDriverType, this.ConnectionElements.GetValue(ConnectionElement.Server), this.ServerVersion);
		}
		#endregion


		#region Meta-data retrieval
		/// <summary>
		/// Returns null: the sources hold no catalog retrieval for this database.
		/// </summary>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return null;
		}


		/// <summary>
		/// Gets the system sequences: @@IDENTITY.
		/// </summary>
		public override List<DBSequence> GetAllSystemSequences()
		{
			return new List<DBSequence>() { new DBSequence("@@IDENTITY") };
		}
		#endregion


		/// <summary>
		/// Gets the version of this driver: the version of its assembly.
		/// </summary>
		private static string GetDriverVersion()
		{
			return typeof(SybaseAseDBDriver).Assembly.GetName().Version.ToString();
		}
	}
}
