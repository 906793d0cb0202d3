namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	using System.Collections;

	/// <summary>
	/// IDBDriver is the basic interface for any database driver in the DbDriverCore. 
	/// </summary>
	public interface IDBDriver 
	{
		/// <summary>Constructs the connectionstring based on the connecting elements supplied</summary>
		/// <param name="connectionElements">Hashtable with named connecting params</param>
		/// <returns>Connectionstring</returns>
		string ConstructConnectionString(Hashtable connectionElements);

		/// <summary>Retrieves the catalogs available at the given server and stores if locally for access</summary>
		/// <param name="serverName">name of server at which the databases are present</param>
		/// <returns>true if succesfull, false otherwise</returns>
		bool RetrieveCatalogs(string serverName);
		
		/// <summary>Retrieves the catalogs available at the given server with the given user id and password and stores it locally</summary>
		/// <param name="serverName">name of server at which the databases are present</param>
		/// <param name="userID">username</param>
		/// <param name="password">password</param>
		/// <returns>true if succesfull, false otherwise</returns>
		bool RetrieveCatalogs(string serverName, string userID, string password);

		/// <summary>
		/// Converts the DBType specified to the equivalent string type
		/// </summary>
		/// <param name="dbType">type to convert</param>
		/// <returns>DBType as string</returns>
		string DBType2String(int dbType);

		
		/// <summary>
		/// Converts the DBType specifed to a native .NET type
		/// </summary>
		/// <param name="dbType">type to convert</param>
		/// <returns>type represented by dbtype as .NET System.type type</returns>
		Type DBType2NETType(int dbType);


		/// <summary>
		/// Converts the DBType specified to the corresponding provider type name.
		/// </summary>
		/// <param name="dbType">type to convert</param>
		/// <returns>type represented by dbtype as string with the db provider type</returns>
		string DBType2DBNETProviderType(int dbType);


		/// <summary>
		/// Returns a bool value indicating that for the supplied DBType 'Not NULL' DDL constructs have to get additional inserts, when the
		/// supplied DBType is used in: "columnname [DBTYPE] Not NULL". Also a DEFAULT value might be inserted, if default values are supported.
		/// </summary>
		/// <param name="dbType">Type to check as a 'Not NULL value'</param>
		/// <returns>True if an insert value is required, false otherwise</returns>
		bool DBTypeRequiresInsertValue(int dbType);


		/// <summary>
		/// Returns a communication helper object which can retrieve catalogs from the db referenced by this instance.
		/// </summary>
		IDBCatalogRetriever CatalogRetrieverFactory();


		/// <summary>
		/// Determines whether the supplied dbType is an numeric type, so can be used with the 'identity' macro.
		/// </summary>
		/// <param name="dbType">The driver specific DBType value of the field.</param>
		/// <returns>True if numeric, identity macro can be used. False if otherwise.</returns>
		bool DBTypeIsNumeric(int dbType);


		/// <summary>
		/// This method is used retrieve a catalog from a database and place it in a format specific catalog zone. The
		/// method uses the supplied connecting elements to connect and read the catalog(s) necessary. This method should
		/// be used to retrieve catalog information.
		/// </summary>
		/// <param name="callBacks">Hashtable with the callback handlers  this method can use.</param>
		/// <param name="connectionElements">Hashtable with all connecting parameters like username, password, databases etc.</param>
		/// <param name="fetchFlags">SchemaFetchFlags which hint at specific behavior for this method depending on the state of a bit.</param>
		/// <param name="properties">Hashtable which contains properties which should control this retrieval operation.</param>
		/// <returns>ArrayList of DBCatalog type objects. They may not contain any data, except for the name of the catalog.</returns>
		ArrayList PopulateSelectedCatalogs(Hashtable callBacks, Hashtable connectionElements, SchemaFetchFlags fetchFlags, Hashtable properties);



		
		/// <summary>Sorted list with the catalogs found at the currently connected server.</summary>
		SortedList DBCatalogs { get; }


		/// <summary>Read only list of supported rdbms functionality aspects. When a functionality flag is present in this list,
		/// it's value indicates a boolean indicating it's usage. For more information about the flags please see RDBMSFunctionalityAspect enum.</summary>
		ArrayList RdbmsFunctionalityAspects { get; }



		/// <summary>retrieves the type of driver being used, e.g. SQLServer </summary>
		string DBDriverType { get; }

		/// <summary>retrieves the version of the Driver being used</summary>
		string DBDriverVersion { get; }			

		/// <summary>the company name producing the driver</summary>
		string DBDriverVendor { get; }

		/// <summary>Copyright information (static) for this driver</summary>
		string DBDriverCopyright { get; }

		/// <summary>Driver id used by plugin locators</summary>
		string DBDriverID { get; }		
		

		/// <summary>Type array with .NET Framework types for each supported dbType (see DBType2String)</summary>
		Type[] DBTypesAsNETType { get; }

		/// <summary>String array with the provider type information. Type information is in same order as DBType2String method returns</summary>
		string[] DBTypesAsProviderType { get; }

		/// <summary>SupportedDbTypes as a string converted type</summary>
		string[] DBTypesAsString { get; }
	}
}
