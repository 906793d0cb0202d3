using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>DBDriverBase implementation for the Firebird database</summary>
	public class FirebirdDBDriver : DBDriverBase
	{
		private const string driverType = "Firebird DBDriver";
		private const string driverVendor = "BelriRel bv";
		private const string driverCopyright = "(c)2002-2025 BelriRel, all rights reserved.";
		private const string driverID = "BCF16BE3-7E29-4E07-AC27-9FBF79D3CA7A";
		private static List<DBSequence> _systemSequences;


		/// <summary>Static CTor</summary>
		static FirebirdDBDriver()
		{
			// This one list is shared by all driver instances, and GetAllSystemSequences returns
			// it directly. Callers must not modify it, or every instance sees the change.
			_systemSequences = new List<DBSequence>
					{
						new DBSequence("SQL$DEFAULT")
					};
		}


		/// <summary>CTor</summary>
		public FirebirdDBDriver() : base(18,
										 driverType,
										 driverVendor,
										 GetDriverVersion(),
										 driverCopyright,
										 driverID,
										 string.Empty)
		{
			InitDataStructures();
		}


		/// <summary>Produces the full name for a schema element specified, to use in command executions. For example for an SP, the full name could be 'dbo.SP'. For a table,
		/// the full name could be 'Northwind.dbo.Customers' or 'dbo.Customers'. The name of the element is produced with all escape character needed to make it unique in yet</summary>
		/// <param name="element">DBSchemaElement to produce the full name for</param>
		/// <returns>Full name of element as specified.</returns>
		protected override string ProduceFullNameForCommandExecution(DBSchemaElement element)
		{
			// example for fully qualified name: READERS."animals"
			// implementation: adds double quotes around each name part e.g. "Package"."Procedure"
			if(MajorServerVersionNumber >= 3 && element.Name.Contains('.'))
			{
				// Split on '.' puts every part into its own quotes, so a name with two dots yields
				// three quoted parts.
				var parts = element.Name.Split('.');
				return string.Join(".", parts.Select(s => $"\"{s}\""));
			}
			return $"\"{element.Name}\"";
		}


		/// <summary>Fills the rdbms functionality aspects list for the target driver. Called by InitDataStructures()</summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.ExecuteNonQueryWithStoredProcedureCreatingResultSetsThrowsClientSideException);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SpResultSetFieldIsNullable);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StructuredDataTypeParameters);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.UnsizedVarcharIsLargerThanMaxSizePerTable);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.VarcharFieldWithUnlimitedLengthNotSupported);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.MustConvertParametersInSqlQueryToParamMarker);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.PaddingOccursInEqualityComparisonsWithCharFields);
			RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.ParametersAreOrderIndependent);
		}


		/// <summary>Fills both the DBTypesAsProviderType string array and the DBTypesAsNETType Type array. Called by InitDataStructures()</summary>
		protected override void FillDbTypeConvertArrays()
		{
			DBTypesAsProviderType[(int)FirebirdDbTypes.Array] = "Array";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Binary] = "Binary";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Char] = "Char";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Date] = "Date";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Decimal] = "Decimal";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Double] = "Double";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Float] = "Float";
			DBTypesAsProviderType[(int)FirebirdDbTypes.SmallInt] = "SmallInt";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Integer] = "Integer";
			DBTypesAsProviderType[(int)FirebirdDbTypes.BigInt] = "BigInt";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Numeric] = "Numeric";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Text] = "Text";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Time] = "Time";
			DBTypesAsProviderType[(int)FirebirdDbTypes.TimeStamp] = "TimeStamp";
			DBTypesAsProviderType[(int)FirebirdDbTypes.VarChar] = "VarChar";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Guid] = "Guid";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Boolean] = "Boolean";
			DBTypesAsProviderType[(int)FirebirdDbTypes.Int128] = "Int128";

			// Array columns map to System.Array, not to a typed array.
			DBTypesAsNETType[(int)FirebirdDbTypes.Array] = typeof(Array);
			DBTypesAsNETType[(int)FirebirdDbTypes.Binary] = typeof(byte[]);
			DBTypesAsNETType[(int)FirebirdDbTypes.Char] = typeof(string);
			DBTypesAsNETType[(int)FirebirdDbTypes.Date] = typeof(DateTime);
			DBTypesAsNETType[(int)FirebirdDbTypes.Decimal] = typeof(decimal);
			DBTypesAsNETType[(int)FirebirdDbTypes.Double] = typeof(double);
			DBTypesAsNETType[(int)FirebirdDbTypes.Float] = typeof(float);
			DBTypesAsNETType[(int)FirebirdDbTypes.SmallInt] = typeof(short);
			DBTypesAsNETType[(int)FirebirdDbTypes.Integer] = typeof(int);
			DBTypesAsNETType[(int)FirebirdDbTypes.BigInt] = typeof(long);
			DBTypesAsNETType[(int)FirebirdDbTypes.Numeric] = typeof(decimal);
			DBTypesAsNETType[(int)FirebirdDbTypes.Text] = typeof(string);
			// Time columns map to TimeSpan, a time of day without a date part.
			DBTypesAsNETType[(int)FirebirdDbTypes.Time] = typeof(TimeSpan);
			DBTypesAsNETType[(int)FirebirdDbTypes.TimeStamp] = typeof(DateTime);
			DBTypesAsNETType[(int)FirebirdDbTypes.VarChar] = typeof(string);
			DBTypesAsNETType[(int)FirebirdDbTypes.Guid] = typeof(Guid);
			DBTypesAsNETType[(int)FirebirdDbTypes.Boolean] = typeof(bool);
			// Int128 maps to BigInteger because .NET Framework has no built-in 128-bit integer
			// type.
			DBTypesAsNETType[(int)FirebirdDbTypes.Int128] = typeof(BigInteger);

			DBTypesAsString[(int)FirebirdDbTypes.Array] = "Array";
			DBTypesAsString[(int)FirebirdDbTypes.Binary] = "Blob";
			DBTypesAsString[(int)FirebirdDbTypes.Char] = "Char";
			DBTypesAsString[(int)FirebirdDbTypes.Date] = "Date";
			DBTypesAsString[(int)FirebirdDbTypes.Decimal] = "Decimal";
			DBTypesAsString[(int)FirebirdDbTypes.Double] = "Double precision";
			DBTypesAsString[(int)FirebirdDbTypes.Float] = "Float";
			DBTypesAsString[(int)FirebirdDbTypes.SmallInt] = "Smallint";
			DBTypesAsString[(int)FirebirdDbTypes.Integer] = "Integer";
			DBTypesAsString[(int)FirebirdDbTypes.BigInt] = "BigInt";
			DBTypesAsString[(int)FirebirdDbTypes.Numeric] = "Numeric";
			DBTypesAsString[(int)FirebirdDbTypes.Text] = "Text/Clob";
			DBTypesAsString[(int)FirebirdDbTypes.Time] = "Time";
			DBTypesAsString[(int)FirebirdDbTypes.TimeStamp] = "TimeStamp";
			DBTypesAsString[(int)FirebirdDbTypes.VarChar] = "VarChar";
			DBTypesAsString[(int)FirebirdDbTypes.Guid] = "Guid";
			DBTypesAsString[(int)FirebirdDbTypes.Boolean] = "Boolean";
			DBTypesAsString[(int)FirebirdDbTypes.Int128] = "Int128";
		}


		/// <summary>Fills the NETToDBTypeConversions for this driver. The NETToDBTypeConversions are used by DBParameters to set DataType objects automatically. Only for the most common
		/// .net Types a conversion is required, the other types will be converted to a string before they're shipped off to the database.</summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			// this table is based on the one in table C-1 of the User manual of Firebird.NET
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => (l == 0) || (l >= 32768), null, null, (int)FirebirdDbTypes.Text, int.MaxValue));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => (l > 0) && (l < 32768), null, null, (int)FirebirdDbTypes.VarChar));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => (l > 0) && (l < 32768), null, null, (int)FirebirdDbTypes.Char));
			// DateTime and decimal each appear twice, once for each database type they can target.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(DateTime), (int)FirebirdDbTypes.Date));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(DateTime), (int)FirebirdDbTypes.TimeStamp));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(decimal), (int)FirebirdDbTypes.Decimal, 0, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(decimal), (int)FirebirdDbTypes.Numeric, 0, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte[]), (int)FirebirdDbTypes.Binary, int.MaxValue));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(double), (int)FirebirdDbTypes.Double));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(float), (int)FirebirdDbTypes.Float));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(short), (int)FirebirdDbTypes.SmallInt));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(int), (int)FirebirdDbTypes.Integer));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(long), (int)FirebirdDbTypes.BigInt));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(Guid), (int)FirebirdDbTypes.Guid));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(bool), (int)FirebirdDbTypes.Boolean));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(BigInteger),(int) FirebirdDbTypes.Int128));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(TimeSpan), (int)FirebirdDbTypes.Time));
		}


		/// <summary>Fills the list that describes which DBType is to be sorted before another DBType, useful when creating the DDL for a database
		/// when for example tables are created and in parallel stored procedures are already syntax checked for tables, keep the datatype
		/// soring. Called by InitDataStructures()</summary>
		protected override void FillDBTypeSortOrderList()
		{
			// The numbers are ranks within a group of related types: VarChar before Char before
			// Text, TimeStamp before Date (which drops the time of day), and Decimal before
			// Numeric. That is why 0 and 1 occur more than once.
			SortOrderPerDBType.Add((int)FirebirdDbTypes.VarChar, 0);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.Char, 1);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.Text, 2);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.Date, 1);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.TimeStamp, 0);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.Decimal, 0);
			SortOrderPerDBType.Add((int)FirebirdDbTypes.Numeric, 1);
		}


		/// <summary>Called by InitDataStructures(). Fills the list of native DBTypes which are deemed of fixed length. Return an empty list if no such
		/// types apply.
		/// </summary>
		/// <returns></returns>
		protected override List<int> GetFixedLengthTypes()
		{
			var toReturn = new List<int> {(int)FirebirdDbTypes.Char};
			return toReturn;
		}


		/// <summary>Called by InitDataStructures(). Fills the list of native DBTypes which are deemed of variable length. Return an empty list if no such
		/// types apply.
		/// </summary>
		/// <returns></returns>
		protected override List<int> GetVariableLengthTypes()
		{
			var toReturn = new List<int> {(int)FirebirdDbTypes.VarChar};
			return toReturn;
		}


		/// <summary>
		/// Called by the constructor. Returns the driver's version. The version has to be in the following format: x.x.xxx.xxx
		/// </summary>
		/// <returns>the driver's version</returns>
		private static string GetDriverVersion() => FileVersionInfo.GetVersionInfo(typeof(FirebirdDBDriver).Assembly.Location).FileVersion;


		/// <summary>Returns the string value of the enum value indicated. If the value given isn't stored inside the enum, "INVALID" is returned</summary>
		/// <param name="dbType">integer value of the enum value</param>
		/// <returns>string value of the enum value</returns>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			// Values that aren't members of FirebirdDbTypes give "INVALID" instead of the bare
			// number that ToString would produce.
			if(!Enum.IsDefined(typeof(FirebirdDbTypes), dbType))
			{
				return "INVALID";
			}
			return ((FirebirdDbTypes)dbType).ToString();
		}


		/// <summary>
		/// Returns all system sequences known for this database.
		/// </summary>
		/// <returns>list of all system sequences in this database</returns>
		public override List<DBSequence> GetAllSystemSequences()
		{
			// This returns the shared static list itself, not a copy.
			return _systemSequences;
		}


		/// <summary>Converts the passed in db type to an integer, which is native to this db. Extra info for complex types is passed in. The returned integer is the native
		/// db type's integer enum equivalent. If the passed in string isn't a valid native db type, VarChar is returned.</summary>
		/// <param name="nativeType">The native type name as a string.</param>
		/// <param name="length">The length of the column</param>
		/// <param name="charSet">charSet of the column</param>
		/// <returns>the native type integer value of the string</returns>
		internal static int ConvertFbTypeToDBType(string nativeType, int length, string charSet)
		{
			// Any type name not listed below, including one in a different case, falls back to
			// VarChar. Names must arrive in lower case to match.
			int toReturn = (int)FirebirdDbTypes.VarChar;
			switch(nativeType)
			{
				case "array":
					toReturn = (int)FirebirdDbTypes.Array;
					break;
				case "bigint":
					toReturn = (int)FirebirdDbTypes.BigInt;
					break;
				case "blob":
					toReturn = (int)FirebirdDbTypes.Binary;
					break;
				case "boolean":
					toReturn = (int)FirebirdDbTypes.Boolean;
					break;
				case "char":
					switch(length)
					{
						// Sixteen characters in the OCTETS character set is the size of a Guid, so
						// such a column becomes Guid; any other CHAR(16) stays Char. charSet must
						// be non-null when the length is 16, because ToLowerInvariant is called on
						// it.
						case 16: // might be a guid. As it's an octet/hex based format, see if that's true
							switch(charSet.ToLowerInvariant())
							{
								case "octets":
									toReturn = (int)FirebirdDbTypes.Guid;
									break;
								default:
									toReturn = (int)FirebirdDbTypes.Char;
									break;
							}
							break;
						default:
							toReturn = (int)FirebirdDbTypes.Char;
							break;
					}

					break;
				case "date":
					toReturn = (int)FirebirdDbTypes.Date;
					break;
				case "long float":
				case "double precision":
					toReturn = (int)FirebirdDbTypes.Double;
					break;
				case "decimal":
				case "numeric":
					// Both decimal and numeric map to Decimal, so this method never returns
					// FirebirdDbTypes.Numeric.
					toReturn = (int)FirebirdDbTypes.Decimal;
					break;
				case "float":
					// Only a length above 24 maps to Double, so a length of 25 gives Double and 24
					// gives Float.
					toReturn = (length > 24) ? (int)FirebirdDbTypes.Double : (int)FirebirdDbTypes.Float;
					break;
				case "integer":
					toReturn = (int)FirebirdDbTypes.Integer;
					break;
				case "int128":
					toReturn = (int)FirebirdDbTypes.Int128;
					break;
				case "smallint":
					toReturn = (int)FirebirdDbTypes.SmallInt;
					break;
				// Only this exact text sub-type maps to Text; a plain "blob" maps to Binary.
				case "blob sub_type 1":
					toReturn = (int)FirebirdDbTypes.Text;
					break;
				case "time":
					toReturn = (int)FirebirdDbTypes.Time;
					break;
				case "timestamp":
					toReturn = (int)FirebirdDbTypes.TimeStamp;
					break;
				case "varchar":
					toReturn = (int)FirebirdDbTypes.VarChar;
					break;
			}

			return toReturn;
		}


		/// <summary>Returns true if the dbType specified is a numeric type, false otherwise</summary>
		/// <param name="dbType">the db type to check</param>
		/// <returns>true if the dbType specified is a numeric type, false otherwise</returns>
		public override bool DBTypeIsNumeric(int dbType)
		{
			bool toReturn = false;
			var t = (FirebirdDbTypes) dbType;
			// This test depends on the declaration order of FirebirdDbTypes. Every member declared
			// from Decimal through Numeric counts as numeric, so reordering the enum changes the
			// result. Int128 is checked separately because it lies outside that range. Casting an
			// undefined integer doesn't throw, and such a value simply compares outside the range.
			if((t >= FirebirdDbTypes.Decimal) && (t <= FirebirdDbTypes.Numeric) || (t == FirebirdDbTypes.Int128))
			{
				toReturn = true;
			}

			return toReturn;
		}


		/// <summary>Factory method, produces a native implementation of the DBCatalogRetriever object which has to be overriden by each
		/// dbdriver implementation because of the native nature of the Catalog classes.
		/// Implementation previously in the base class.</summary>
		/// <returns>Firebird native catalog retriever instance</returns>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return new FirebirdCatalogRetriever(this);
		}


		/// <summary>Factory method, produces a native implementation of the ConnectionDataBase object which has to be overriden by each
		/// dbdriver implementation because of the native nature of the Connection Data classes.</summary>
		/// <returns>Firebird native connection data collector instance</returns>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return new FirebirdConnectionData(this);
		}


		/// <summary>Returns a list of names of all StoredProcedures in the given schema of catalog</summary>
		/// <param name="catalogName">Catalog to search in</param>
		/// <param name="schemaName">Schema to search in</param>
		/// <returns>List of DBElementName objects with StoredProcedure names found in the given schema of the given catalog.</returns>
		public override List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			string packageNameField = "NULL AS PACKAGE_NAME";
			string filterOutPrivateSps = "";
			// Package names and the private flag are only queried from major version 3 on. Older
			// servers select a NULL PACKAGE_NAME instead, so the result table always has the same
			// two columns.
			if(MajorServerVersionNumber >= 3)
			{
				packageNameField = "RDB$PACKAGE_NAME AS PACKAGE_NAME";
				// COALESCE treats a NULL private flag as 0, so procedures without the flag set are
				// still listed. Only procedures flagged as private are excluded.
				filterOutPrivateSps = " AND COALESCE(RDB$PRIVATE_FLAG, 0) = 0";
			}
			var adapter = CreateDataAdapter($"SELECT RDB$PROCEDURE_NAME AS PROCEDURE_NAME, {packageNameField} FROM rdb$procedures WHERE RDB$SYSTEM_FLAG = 0{filterOutPrivateSps}");
			var resultTable = new DataTable();
			adapter.Fill(resultTable);
			// The names are trimmed because RDB$ name columns come back padded with trailing
			// spaces. Without the trim, the padding would end up inside the quoted identifiers. A
			// NULL or empty package name yields the bare procedure name; otherwise the result is
			// "PACKAGE.PROCEDURE".
			return resultTable.AsEnumerable().Select(row => new {row, procName = row.Value<string>("PROCEDURE_NAME")?.Trim()})
								.Select(g =>  new {g, packageName = g.row.Value<string>("PACKAGE_NAME")?.Trim() ?? string.Empty})
								.Select(g => new DBElementName(string.IsNullOrEmpty(g.packageName) ? g.g.procName : $"{g.packageName}.{g.g.procName}"))
								.ToList();
		}


		/// <summary>Returns a list of names of all Tables in the given schema of catalog</summary>
		/// <param name="catalogName">Catalog to search in</param>
		/// <param name="schemaName">Schema to search in</param>
		/// <returns>List of DBElementName objects with Table names found in the given schema of the given catalog.</returns>
		public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			// GetSchema restrictions are positional, and only the fourth one, the table type, is
			// set, so only tables are returned. Views pass null, which means no restrictions.
			return GetAllElementNames("Tables", new string[] { null, null, null, "TABLE" }, "TABLE_NAME");
		}


		/// <summary>Returns a list of names of all Views in the given schema of catalog</summary>
		/// <param name="catalogName">Catalog to search in</param>
		/// <param name="schemaName">Schema to search in</param>
		/// <returns>List of ViewName objects with View names found in the given schema of the given catalog.</returns>
		public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			return GetAllElementNames("Views", null, "VIEW_NAME");
		}


		/// <summary>Gets the target platform as a description: Database name, dbms server name and database server name (version)</summary>
		/// <returns>Target platform description</returns>
		/// <remarks>Implementation must detect if Catalog information is available. If not, "NA" must be reported.
		/// Target platform is a description commonly produced like this:
		/// - Server name: &lt;ConnectionString.DataSource value&gt; (e.g.: localhost)
		/// - Network address of Server: &lt;ConnectionString.DataSource value as IP&gt; (e.g.: 127.0.0.1)
		/// - Database name: &lt;ConnectionString.Database value&gt;
		/// - Database server name: &lt;ServerVersion&gt; (e.g.: localhost - 7.0.212)
		/// </remarks>
		public override string GetTargetDescription()
		{
			return $"{DBDriverType} (Server: {ConnectionElements[ConnectionElement.DataSource]}. Version: {ServerVersion}. Database File: {ConnectionElements[ConnectionElement.Database]}.)";
		}


		/// <summary>Constructs the connection string to connect with the specified database.</summary>
		/// <param name="connectionElementsToUse">A dictionary populated with connection string elements. These can be the elements inside the saved connection string but also
		/// the ones mapped onto a custom connection string. The keys of the dictionary contain the name of the element as found in the element enum.</param>
		/// <returns>A string with the native connection string for the .NET runtime on how to connect with the passed in database</returns>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var connectionStringToReturn = new StringBuilder();
			// Missing elements are written as empty values, so every key is always present in the
			// string. AppendKeyValuePair takes care of quoting values that contain separators.
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "Database", connectionElementsToUse.GetValue(ConnectionElement.Database) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "DataSource", connectionElementsToUse.GetValue(ConnectionElement.DataSource) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "User", connectionElementsToUse.GetValue(ConnectionElement.UserName) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "Port", connectionElementsToUse.GetValue(ConnectionElement.Port) ?? string.Empty);
			// Role is always written empty; no connection element feeds it.
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "Role", string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(connectionStringToReturn, "CharSet", connectionElementsToUse.GetValue(ConnectionElement.CharSet) ?? string.Empty);
			// Custom fragments are appended after the standard keys.
			AppendCustomFragmentsToConnectionString(connectionStringToReturn, connectionElementsToUse);
			return connectionStringToReturn.ToString();
		}


		/// <summary>Gets the name(s) to locate ADO.NET v2 Factory in .NET. These are normally names as in the &lt;DbProviderFactories&gt; section in the machine.config.
		/// If this driver doesn't implement/support the ADO.NET v2 factory, return empty list. As it's possible that multiple ADO.NET v2 Factories for the underlying driver
		/// exist, the list is returned. The order of the list has to be the order of preference for this DBMS (so the first name will be used first to create a factory).</summary>
		/// <returns>The provider invariant name of the DbProviderFactory implementation in .NET </returns>
		protected override List<string> GetDbProviderFactoryInvariantNames() { return new List<string> { "FirebirdSql.Data.FirebirdClient"}; }


		/// <summary>Tries to parse the major and minor server version number from the ServerVersion string and returns these as integer values in
		/// the out parameters majorVersion and minorVersion. If the server version string isn't recognized, the base implementation is used.</summary>
		protected override void ProduceMajorAndMinorServerVersionNumber(out int majorVersion, out int minorVersion)
		{
			// The version must be two word characters, a hyphen, one more word character, four
			// dot-separated numbers and then a space. For example, "AB-C3.0.5.33220 text" gives
			// major 3 and minor 0. A string that ends right after the numbers doesn't match and
			// falls back to the base parsing.
			var match = Regex.Match(ServerVersion, @"\w{2}-\w(\d+\.\d+\.\d+\.\d+) .*");
			if(!match.Success)
			{
				base.ProduceMajorAndMinorServerVersionNumber(out majorVersion, out minorVersion);
			}
			else
			{
				var version = new Version(match.Groups[1].Value);
				majorVersion = version.Major;
				minorVersion = version.Minor;
			}
		}


		/// <summary>Converts the passed in project mapping element to the full name of the element to be used in a Sql command request. Required for .Net drivers as they've
		/// to stick to native support in ado.net. This method is used to format a full name. The parameter is the mapping element from the part of the mapping structure which
		/// contains the mapping info for the target.</summary>
		/// <param name="sourceElement">Element to convert to a full name</param>
		/// <returns>Firebird native full name, which can be used in a SQL query send to the database server</returns>
		protected override string ConvertSchemaElementToFullNameForSqlQuery(IProjectElementMapTargetElement sourceElement)
		{
			return WrapIdentifier(sourceElement.Name);
		}


		/// <summary>Creates the native SQL select query for the target element to get the first 100 rows at the most. Use fieldProvider to obtain the
		/// list of fields to include in the result set. The number 100 is a fixed value. This method is used by the Add-In.
		/// Queries created should NOT be used in a command object to execute it, as these queries are not encoded to limit any problems with parameters.</summary>
		/// <param name="sourceElement">Project element map to create the SELECT TOP 100 query for</param>
		/// <param name="fieldProvider">Element which is able to provide the desired fields to return</param>
		/// <returns>native SQL query which SELECTs the top 100 rows from the sourceElement</returns>
		protected override string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			var fullSelectAll = CreateSelectAllQuery(sourceElement, fieldProvider);
			// replace the leading SELECT keyword with SELECT FIRST 100, keeping the rest of the query intact.
			if(fullSelectAll.Length < 7)
			{
				return fullSelectAll;
			}
			// Dropping the first 6 characters removes exactly the word SELECT and keeps the space
			// after it, so "SELECT \"A\" FROM \"T\"" becomes "SELECT FIRST 100 \"A\" FROM \"T\"".
			// This assumes the query from CreateSelectAllQuery starts with SELECT in those six
			// characters.
			return $"SELECT FIRST 100{fullSelectAll.Substring(6)}";
		}


		/// <summary>Refit the sql query passed in so it can be used inside a single command execution. Sp calls for example require this, but also non-standard SQL
		/// can require this call. Implementations should only take action if they're required. For this database the query is returned as-is.</summary>
		/// <param name="toSuffix">query to suffix with all necessary parts</param>
		/// <returns>query with necessary suffix aspects.</returns>
		protected override string SuffixSqlQueryForSingleCmdExecution(string toSuffix)
		{
			// This database needs no suffix for single-command execution, so the query passes
			// through unchanged.
			return toSuffix;
		}


		/// <summary>Gets all element names for the given schema. Used by GetAllTableNames and GetAllViewNames implementations.</summary>
		/// <param name="schemaCollectionName">Name of the schema collection to use.</param>
		/// <param name="restrictions">The restrictions array to use with the GetSchema call</param>
		/// <param name="nameFieldName">Name of the name field.</param>
		/// <returns>List of DBElementName objects with element names, found using the parameters passed in.</returns>
		private List<DBElementName> GetAllElementNames(string schemaCollectionName, string[] restrictions, string nameFieldName)
		{
			// The connection is opened here and always closed in the finally block, even when
			// GetSchema throws.
			var connectionToUse = CreateConnection();
			try
			{
				connectionToUse.Open();
				var resultTable = connectionToUse.GetSchema(schemaCollectionName, restrictions);
				// A NULL description becomes an empty string; the name column is passed through as
				// read.
				return resultTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>(nameFieldName), row.Value<string>("DESCRIPTION")??string.Empty)).ToList();
			}
			finally
			{
				connectionToUse.SafeClose(true);
			}
		}
	}
}
