using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SybaseAsa
{
	/// <summary>
	/// Driver for SQL Anywhere (Sybase ASA), through the iAnywhere.Data.SQLAnywhere provider. Its connection data is collected by its own control, SybaseAsaConnectionData, which the
	/// driver provides through IDBConnectionDataControlProvider. The sources hold no catalog retrieval and no type tables for this
	/// database, so the driver builds the connection string and connects, and has no catalog retriever and no DB types.
	/// </summary>
	public class SybaseAsaDBDriver : DBDriverBase, IDBConnectionDataControlProvider
	{
		#region Class Member Declarations
		/// <summary>Hardcoded driver type</summary>
		private const string driverType = "Sybase ASA DBDriver";
		/// <summary>Hardcoded driver vendor</summary>
		private const string driverVendor = "Example Vendor bv";
		/// <summary>Hardcoded driver copyright</summary>
		private const string driverCopyright = "(c)2002-2025 Example Vendor, all rights reserved.";
		/// <summary>Hardcoded driver id</summary>
		private const string driverID = "6A1C3A0E-5B7E-4F0C-9D55-2F3E1B8C7A11";
		#endregion


		/// <summary>CTor</summary>
		public SybaseAsaDBDriver() : base(0, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
		{
			InitDataStructures();
		}


		/// <summary>
		/// Creates the control through which the user specifies the connection data of this driver.
		/// </summary>
		/// <param name="isForRefresh">Whether the connect dialog runs to refresh the catalog; the control is the same.</param>
		/// <returns>a new SybaseAsaConnectionData control</returns>
		public IConnectionDataControl CreateConnectionDataControl(bool isForRefresh)
		{
			return new SybaseAsaConnectionData(this);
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
		/// Constructs the connection string from the connection elements the SybaseAsaConnectionData control fills: the server (service) name, the database, the user and the password, then
		/// the custom fragments.
		/// </summary>
		/// <param name="connectionElementsToUse">A dictionary with the key/value pairs to put into a connection string</param>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var toReturn = new StringBuilder();
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "ServerName", connectionElementsToUse.GetValue(ConnectionElement.ServerInstanceIdentifier) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "DatabaseName", connectionElementsToUse.GetValue(ConnectionElement.DatabaseIdentifier) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "UserID", connectionElementsToUse.GetValue(ConnectionElement.UserIDIdentifier) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.PasswordIdentifier) ?? string.Empty);
			AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets the invariant name of the SQL Anywhere (Sybase ASA) ADO.NET provider.
		/// </summary>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			return new List<string>() { "iAnywhere.Data.SQLAnywhere" };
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
			return string.Format("{0} (Server: {1}. Version: {2}.)", this.DBDriverType, this.ConnectionElements.GetValue(ConnectionElement.ServerInstanceIdentifier), this.ServerVersion);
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
			return typeof(SybaseAsaDBDriver).Assembly.GetName().Version.ToString();
		}
	}
}
