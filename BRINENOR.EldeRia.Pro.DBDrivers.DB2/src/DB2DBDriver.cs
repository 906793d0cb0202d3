namespace BRINENOR.EldeRia.Pro.DBDrivers.DB2
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Linq;
	using System.Text;
	using BRINENOR.EldeRia.Pro.DBDriverCore;
	using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
	using BRINENOR.Tools.BCLExtensions.DataRelated;
	
	/// <summary>
	/// DBDriver for IBM DB2.
	/// </summary>
	public class DB2DBDriver : DBDriverBase
	{
		private const string driverType = "IBM DB2 DBDriver";
		private const string driverVendor = "Contoso Software";
		private const string driverCopyright = "(c)2002-2025 Contoso Software, all rights reserved.";
		private const string driverID = "BB438EBA-A0B5-4236-A2B8-64D828A138AF";

		/// <summary>
		/// CTor
		/// </summary>
		public DB2DBDriver()
			: base((int)DB2Types.AmountOfDB2Types, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
		{
			this.InitDataStructures();
		}


		/// <summary>
		/// Produces the full name for the passed element for use in the command executor. This name is the identifier used for the element in e.g. a where clause
		/// </summary>
		/// <param name="element">Element to produce full name of</param>
		/// <returns>Full name of the element</returns>
		protected override string ProduceFullNameForCommandExecution(DBSchemaElement element)
		{
			// no schema for this element
			return (null == element.ContainingSchema) ? base.ProduceFullNameForCommandExecution(element) : String.Format("\"{0}\".\"{1}\"", element.ContainingSchema.SchemaOwner, element.Name);
		}


		/// <summary>
		/// Fills the RdbmsFunctionalityAspects list
		/// </summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
			this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.AutoIncrementing);
			this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.InheritedFetch);
			this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.ScalarResult);
			this.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.ResultSetAwareSqlExecution);
		}


		/// <summary>
		/// Fills the DB type convert arrays. These arrays are directly indexed, so fill according to the index positions as specified in the .Net DB Driver's contract.
		/// </summary>
		protected override void FillDbTypeConvertArrays()
		{
			// These arrays are indexed by the DB2Types value. Every type listed here must also be
			// set in the .NET type array and the string array below, or lookups for it find no
			// entry.
			this.DBTypesAsProviderType[(int)DB2Types.BigInt] = "BigInt";
			this.DBTypesAsProviderType[(int)DB2Types.Blob] = "Blob";
			this.DBTypesAsProviderType[(int)DB2Types.Char] = "Char";
			this.DBTypesAsProviderType[(int)DB2Types.Binary] = "Binary";
			this.DBTypesAsProviderType[(int)DB2Types.Clob] = "Clob";
			this.DBTypesAsProviderType[(int)DB2Types.Date] = "Date";
			this.DBTypesAsProviderType[(int)DB2Types.DbClob] = "DbClob";
			this.DBTypesAsProviderType[(int)DB2Types.Decimal] = "Decimal";
			// The provider type name "Double" differs from the enum name DoublePrecision. This
			// value must match the provider's own type name, not the enum.
			this.DBTypesAsProviderType[(int)DB2Types.DoublePrecision] = "Double";
			this.DBTypesAsProviderType[(int)DB2Types.Float] = "Float";
			this.DBTypesAsProviderType[(int)DB2Types.Graphic] = "Graphic";
			this.DBTypesAsProviderType[(int)DB2Types.Int] = "Integer";
			this.DBTypesAsProviderType[(int)DB2Types.LongVarChar] = "LongVarChar";
			this.DBTypesAsProviderType[(int)DB2Types.LongVarCharForBitData] = "LongVarBinary";
			this.DBTypesAsProviderType[(int)DB2Types.LongVarGraphic] = "LongVarGraphic";
			this.DBTypesAsProviderType[(int)DB2Types.Real] = "Real";
			this.DBTypesAsProviderType[(int)DB2Types.SmallInt] = "SmallInt";
			this.DBTypesAsProviderType[(int)DB2Types.Time] = "Time";
			this.DBTypesAsProviderType[(int)DB2Types.Timestamp] = "Timestamp";
			this.DBTypesAsProviderType[(int)DB2Types.VarChar] = "VarChar";
			this.DBTypesAsProviderType[(int)DB2Types.VarBinary] = "VarBinary";
			this.DBTypesAsProviderType[(int)DB2Types.VarGraphic] = "VarGraphic";
			this.DBTypesAsProviderType[(int)DB2Types.Xml] = "Xml";

			this.DBTypesAsNETType[(int)DB2Types.BigInt] = typeof(Int64);
			this.DBTypesAsNETType[(int)DB2Types.Blob] = typeof(byte[]);
			this.DBTypesAsNETType[(int)DB2Types.Char] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Binary] = typeof(byte[]);
			this.DBTypesAsNETType[(int)DB2Types.Clob] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Date] = typeof(DateTime);
			this.DBTypesAsNETType[(int)DB2Types.DbClob] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Decimal] = typeof(decimal);
			this.DBTypesAsNETType[(int)DB2Types.DoublePrecision] = typeof(double);
			this.DBTypesAsNETType[(int)DB2Types.Float] = typeof(double);
			this.DBTypesAsNETType[(int)DB2Types.Graphic] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Int] = typeof(int);
			this.DBTypesAsNETType[(int)DB2Types.LongVarChar] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.LongVarCharForBitData] = typeof(byte[]);
			this.DBTypesAsNETType[(int)DB2Types.LongVarGraphic] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Real] = typeof(Single);
			this.DBTypesAsNETType[(int)DB2Types.SmallInt] = typeof(Int16);
			this.DBTypesAsNETType[(int)DB2Types.Time] = typeof(TimeSpan);
			this.DBTypesAsNETType[(int)DB2Types.Timestamp] = typeof(DateTime);
			this.DBTypesAsNETType[(int)DB2Types.VarChar] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.VarBinary] = typeof(byte[]);
			this.DBTypesAsNETType[(int)DB2Types.VarGraphic] = typeof(string);
			this.DBTypesAsNETType[(int)DB2Types.Xml] = typeof(string);

			this.DBTypesAsString[(int)DB2Types.BigInt] = "BIGINT";
			this.DBTypesAsString[(int)DB2Types.Blob] = "BLOB";
			this.DBTypesAsString[(int)DB2Types.Char] = "CHAR";
			// This text must stay identical to a case in ConvertStringToDBType, so that a type
			// written out as a string converts back to Binary.
			this.DBTypesAsString[(int)DB2Types.Binary] = "CHAR FOR BIT DATA";
			this.DBTypesAsString[(int)DB2Types.Clob] = "CLOB";
			this.DBTypesAsString[(int)DB2Types.Date] = "DATE";
			this.DBTypesAsString[(int)DB2Types.DbClob] = "DBCLOB";
			this.DBTypesAsString[(int)DB2Types.Decimal] = "DECIMAL";
			this.DBTypesAsString[(int)DB2Types.DoublePrecision] = "DOUBLE PRECISION";
			this.DBTypesAsString[(int)DB2Types.Float] = "FLOAT";
			this.DBTypesAsString[(int)DB2Types.Graphic] = "GRAPHIC";
			this.DBTypesAsString[(int)DB2Types.Int] = "INT";
			this.DBTypesAsString[(int)DB2Types.LongVarChar] = "LONG VARCHAR";
			this.DBTypesAsString[(int)DB2Types.LongVarCharForBitData] = "LONG VARCHAR FOR BIT DATA";
			this.DBTypesAsString[(int)DB2Types.LongVarGraphic] = "LONG VARGRAPHIC";
			this.DBTypesAsString[(int)DB2Types.Real] = "REAL";
			this.DBTypesAsString[(int)DB2Types.SmallInt] = "SMALLINT";
			this.DBTypesAsString[(int)DB2Types.Time] = "TIME";
			this.DBTypesAsString[(int)DB2Types.Timestamp] = "TIMESTAMP";
			this.DBTypesAsString[(int)DB2Types.VarChar] = "VARCHAR";
			// "VARCHAR FOR BIT DATA" converts back to VarBinary in ConvertStringToDBType. Keep the
			// two in step.
			this.DBTypesAsString[(int)DB2Types.VarBinary] = "VARCHAR FOR BIT DATA";
			this.DBTypesAsString[(int)DB2Types.VarGraphic] = "VARGRAPHIC";
			this.DBTypesAsString[(int)DB2Types.Xml] = "XML";
		}
		

		/// <summary>
		/// Fills the NET to DB type conversions list. Add the biggest types first, so if the length of the .Net field is
		/// larger than the maximum of the Size type, the correct size-unlimited type can be found for the field. Add them in order of size, biggest first.
		/// Always set the length in bytes, and the precision and scale parameter.
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			// byte[] 
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte[]), l => l == 0 || (l >= 32672), null, null, (int)DB2Types.Blob, Int32.MaxValue));
			// The byte[] ranges overlap. A length of 100 satisfies both VarBinary (1..32671) and
			// Binary (1..254), so the order of these entries decides between them. Keep the
			// biggest type first, as the summary requires.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte[]), l => l > 0 && (l < 32672), null, null, (int)DB2Types.VarBinary, -1));
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(byte[]), l => l > 0 && (l <= 254), null, null, (int)DB2Types.Binary, -1));
			
			// string
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l == 0 || (l >= 32672), null, null, (int)DB2Types.Clob, Int32.MaxValue));
			// DbClob takes any length above 16336, which is half of 32672, and also 0. It reaches
			// the 1073741823 maximum sooner than Clob and Xml do. A length of 20000 matches
			// DbClob, VarGraphic is ruled out, and VarChar also matches.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l == 0 || (l > 16336), null, null, (int)DB2Types.DbClob, 1073741823));
			// Xml uses a strict "> 32672" where Clob uses ">=". A string of exactly 32672
			// therefore matches Clob and VarChar but not Xml or DbClob.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l == 0 || (l > 32672), null, null, (int)DB2Types.Xml, Int32.MaxValue));
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l > 0 && (l <= 16336), null, null, (int)DB2Types.VarGraphic, -1));
			// The Graphic limit of 127 is half of the Char limit of 254, just as the VarGraphic
			// limit of 16336 is half of 32672.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l > 0 && (l <= 127), null, null, (int)DB2Types.Graphic, -1));
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l > 0 && (l <= 254), null, null, (int)DB2Types.Char, -1));
			// VarChar accepts 32672 inclusively, while VarBinary stops at 32671. A string of 32672
			// can map to VarChar, but a byte[] of 32672 only matches Blob.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(string), l => l > 0 && (l <= 32672), null, null, (int)DB2Types.VarChar, -1));

			// DateTime
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(DateTime), (int)DB2Types.Date, 0, 0, 0));
			// DateTime has two candidates and no length predicate. The sort order below puts
			// Timestamp first, as Date would drop the time of day.
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(DateTime), (int)DB2Types.Timestamp, 0, 0, 0));

			// double
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(double), (int)DB2Types.Float, 0, 0, 0));

			// Int64
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(Int64), (int)DB2Types.BigInt, 0, 19, 0));
			
			// Single
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(Single), (int)DB2Types.Real, 0, 0, 0));

			// Decimal
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(decimal), (int)DB2Types.Decimal, 0, -1, -1));

			// int
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(int), (int)DB2Types.Int, 0, 10, 0));
			
			// Int16
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(Int16), (int)DB2Types.SmallInt, 0, 5, 0));

			// TimeSpan
			this.NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(TimeSpan), (int)DB2Types.Time, 0, 0, 0));
		}


		/// <summary>
		/// Fills the dictionary DBTypeSortOrderList, containing the sort order per DB type (e.g. ntext is shown higher up in the list than int, float or varchar(max))
		/// </summary>
		protected override void FillDBTypeSortOrderList()
		{
			// description type
			this.SortOrderPerDBType.Add((int)DB2Types.Binary, 0);
			this.SortOrderPerDBType.Add((int)DB2Types.VarBinary, 1);
			this.SortOrderPerDBType.Add((int)DB2Types.Blob, 2);
			
			// name type
			this.SortOrderPerDBType.Add((int)DB2Types.VarChar, 0);
			this.SortOrderPerDBType.Add((int)DB2Types.Char, 1);
			this.SortOrderPerDBType.Add((int)DB2Types.Graphic, 2);
			this.SortOrderPerDBType.Add((int)DB2Types.VarGraphic, 3);
			this.SortOrderPerDBType.Add((int)DB2Types.Clob, 4);
			this.SortOrderPerDBType.Add((int)DB2Types.DbClob, 5);
			this.SortOrderPerDBType.Add((int)DB2Types.Xml, 6);
			
			// date type
			this.SortOrderPerDBType.Add((int)DB2Types.Date, 1);
			this.SortOrderPerDBType.Add((int)DB2Types.Timestamp, 0);
		}


		/// <summary>
		/// Gets the fixed length types.
		/// </summary>
		/// <returns></returns>
		protected override List<int> GetFixedLengthTypes()
		{
			// Only Char is reported as fixed length. Binary and Graphic are fixed-width too, but
			// they are not listed.
			return new List<int> { (int)DB2Types.Char };
		}


		/// <summary>
		/// Gets the variable length types.
		/// </summary>
		/// <returns></returns>
		protected override List<int> GetVariableLengthTypes()
		{
			// Only VarChar is reported as variable length.
			return new List<int> { (int)DB2Types.VarChar };
		}


		/// <summary>
		/// Converts the dbType to an enum string value which can be put into the code as a valid db type. 
		/// Return an empty string if the dbType is undefined or invalid. 
		/// </summary>
		/// <param name="dbType">Integer representation of the DbType</param>
		/// <returns>enum string value belonging to that type</returns>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			if(!Enum.IsDefined(typeof(DB2Types), dbType))
			{
				return "INVALID";
			}
			// This yields the enum member name, e.g. "DoublePrecision", not the SQL type text
			// "DOUBLE PRECISION".
			return ((DB2Types)dbType).ToString();
		}


		/// <summary>
		/// Converts the parameter string value to an integer representation of 
		/// the dbtype (e.g. a conversion back from the string view of the db type)
		/// </summary>
		/// <param name="dbTypeName">string containing textual representation of the dbtype</param>
		/// <returns>integer representation of the dbtype</returns>
		public override int ConvertStringToDBType(string dbTypeName)
		{
			// Upper-casing makes the lookup case-insensitive. A null name throws here. Length or
			// precision suffixes are not stripped, so "VARCHAR(50)" falls through to Undefined.
			switch(dbTypeName.ToUpperInvariant())
			{
				case "SMALLINT":
					return (int)DB2Types.SmallInt;
				case "INT":
				case "INTEGER":
					return (int)DB2Types.Int;
				case "BIGINT":
					return (int)DB2Types.BigInt;
				case "FLOAT":
					return (int)DB2Types.Float;
				case "REAL":
					return (int)DB2Types.Real;
				case "DOUBLE":
				case "DOUBLE PRECISION":
					return (int)DB2Types.DoublePrecision;
				case "DEC":
				case "NUM":
				case "DECIMAL":
				case "NUMERIC":
					return (int)DB2Types.Decimal;
				case "CHAR":
				case "CHARACTER":
					return (int)DB2Types.Char;
				case "CHARACTER FOR BIT DATA":
				case "CHAR FOR BIT DATA":
					return (int)DB2Types.Binary;
				case "VARCHAR":
				case "CHARACTER VARYING":
				case "CHAR VARYING":
					return (int)DB2Types.VarChar;
				case "LONG VARCHAR":
					return (int)DB2Types.LongVarChar;
				case "VARCHAR FOR BIT DATA":
				case "CHARACTER VARYING FOR BIT DATA":
				case "CHAR VARYING FOR BIT DATA":
					return (int)DB2Types.VarBinary;
				case "BLOB":
				case "BINARY LARGE OBJECT":
					return (int)DB2Types.Blob;
				case "CLOB":
				case "CHARACTER LARGE OBJECT":
				case "CHAR LARGE OBJECT":
					return (int)DB2Types.Clob;
				case "DBCLOB":
				case "DOUBLE-BYTE CHARACTER LARGE OBJECT":
				case "DOUBLE-BYTE CHAR LARGE OBJECT":
					return (int)DB2Types.DbClob;
				case "GRAPHIC":
					return (int)DB2Types.Graphic;
				case "GRAPHIC VARYING":
				case "VARGRAPHIC":
					return (int)DB2Types.VarGraphic;
				case "LONG GRAPHIC VARYING":
				case "LONG VARGRAPHIC":
					return (int)DB2Types.LongVarGraphic;
				case "DATE":
					return (int)DB2Types.Date;
				case "TIME":
					return (int)DB2Types.Time;
				case "TIMESTAMP":
					return (int)DB2Types.Timestamp;
				case "XML":
					return (int)DB2Types.Xml;
				default:
					// Any unrecognised name, including an empty one, maps to Undefined rather than
					// throwing.
					return (int)DB2Types.Undefined;
			}
		}


		/// <summary>
		/// Determines whether the specified dbType is numeric.
		/// </summary>
		/// <param name="dbType">Type of the db.</param>
		/// <returns>
		/// 	<c>true</c> if the specified dbType is numeric; otherwise, <c>false</c>.
		/// </returns>
		public override bool DBTypeIsNumeric(int dbType)
		{
			bool toReturn = false;
			switch ((DB2Types)dbType)
			{
				case DB2Types.BigInt:
				case DB2Types.Decimal:
				case DB2Types.DoublePrecision:
				case DB2Types.Float:
				case DB2Types.Int:
				case DB2Types.Real:
				case DB2Types.SmallInt:
					toReturn = true;
					break;
				// These cases leave toReturn false, the same result as any type not listed.
				case DB2Types.Graphic:
				case DB2Types.LongVarChar:
				case DB2Types.LongVarCharForBitData:
				case DB2Types.LongVarGraphic:
					break;
			}

			return toReturn;
		}


		/// <summary>
		/// Gets all catalog names in the DB2 database.
		/// </summary>
		/// <returns>List with the names of the catalogs in the database.</returns>
		public override List<string> GetAllCatalogNames()
		{
			// Capacity 1, because exactly one catalog name is ever returned.
			List<string> toReturn = new List<string>(1);
			// DB2 is exposed as a single catalog named after the connected database. When no
			// Database element is set, it falls back to "Default".
			string databaseName = this.ConnectionElements.GetValue(ConnectionElement.Database) ?? "Default";
			toReturn.Add(databaseName);
			return toReturn;
		}


		 /// <summary>
		 /// Gets all schema names in the catalog specified.
		 /// </summary>
		 /// <param name="catalogName">Catalog name to get schema names for.</param>
		 /// <returns>
		 /// A list with the schema names form the catalog specified.
		 /// </returns>
		public override List<string> GetAllSchemaNames(string catalogName)
		{
			DataTable schemaNames = new DataTable();
			// catalogName is not used. The query lists every schema visible through the current
			// connection.
			DbDataAdapter adapter = this.CreateDataAdapter("SELECT * FROM SYSIBM.SYSSCHEMATA;");
			adapter.Fill(schemaNames);
			// Names are trimmed before the prefix test. Any schema starting with SYS or NULLID is
			// dropped, e.g. both "SYSTOOLS" and "SYSTEMDATA". A null NAME becomes an empty string
			// and is kept.
			return schemaNames.AsEnumerable()
						.Select(row => new { row, schemaName=(row.Value<string>("NAME")??String.Empty).Trim()})
						.Where(g=>!g.schemaName.StartsWith("SYS") && !g.schemaName.StartsWith("NULLID"))
						.Select(g=>g.schemaName)
						.ToList();
		}


		/// <summary>
		/// Gets all stored procedure names in the schema of the catalog specified. Specify NULL for the schema
		/// name for RDBMS systems which don't support schemas or if you want to retrieve the element for the root schema.
		/// </summary>
		/// <param name="catalogName">Catalog name to get stored procedure names for.</param>
		/// <param name="schemaName">Schema name to get stored procedure names for.</param>
		/// <returns>
		/// A list with the stored procedure names from the catalog and schema specified.
		/// </returns>
		public override List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			// don't fetch the procedures which are actually functions, filter on functiontype for scalar ('S') and table ('T') functions.
			string escapedSchemaName = (schemaName ?? string.Empty).Replace("'", "''");
			// The schema name is embedded as a literal, with each single quote doubled ("O'Brien"
			// becomes "O''Brien"). A null schema name becomes an empty literal. DISTINCT works
			// over all three columns, so overloads differing in RESULT_SETS or REMARKS still
			// produce repeated names.
			string query = $"SELECT DISTINCT ROUTINENAME, RESULT_SETS, REMARKS FROM SYSIBM.SYSROUTINES where ROUTINESCHEMA='{escapedSchemaName}' AND FUNCTION_TYPE NOT IN ('S', 'T')";
			DataTable routines = new DataTable();
			DbDataAdapter adapter = this.CreateDataAdapter(query);
			adapter.Fill(routines);

			// Rows without a ROUTINENAME are skipped. A null REMARKS becomes an empty description.
			return routines.AsEnumerable()
					.Select(row => new { row, routineName=row.Value<string>("ROUTINENAME")})
					.Where(g=>g.routineName!=null)
					.Select(g => new DBElementName(g.routineName.Trim(), (g.row.Value<string>("REMARKS") ?? string.Empty)))
					.ToList();
		}


		/// <summary>
		/// Gets all table names in the schema of the catalog specified. Specify NULL for the schema
		/// name for RDBMS systems which don't support schemas or if you want to retrieve the element for the root schema.
		/// </summary>
		/// <param name="catalogName">Catalog name to get table names for.</param>
		/// <param name="schemaName">Schema name to get table names for.</param>
		/// <returns>
		/// A list with the table names from the catalog and schema specified.
		/// </returns>
		public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			// "T" is the SYSIBM.SYSTABLES type code used here for tables. catalogName is not
			// passed on.
			return this.GetAllTableViewNames(schemaName, "T");
		}


		/// <summary>
		/// Gets all view names in the schema of the catalog specified. Specify NULL for the schema
		/// name for RDBMS systems which don't support schemas or if you want to retrieve the element for the root schema.
		/// </summary>
		/// <param name="catalogName">Catalog name to get view names for.</param>
		/// <param name="schemaName">Schema name to get view names for.</param>
		/// <returns>
		/// A list with the view names from the catalog and schema specified.
		/// </returns>
		public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			// "V" selects views from the same SYSIBM.SYSTABLES query.
			return this.GetAllTableViewNames(schemaName, "V");
		}


		/// <summary>
		/// Gets all the elements for the system sequences dropdown in the grid. They're filtered based on the datatype of the field mapped on the
		/// column at runtime.
		/// </summary>
		/// <returns>List of DBSequence instances to show in the grid</returns>
		public override List<DBSequence> GetAllSystemSequences()
		{
			// IDENTITY_VAL_LOCAL() returns the most recent identity value assigned in the session.
			// It is the only system sequence offered.
			return new List<DBSequence> { new DBSequence("IDENTITY_VAL_LOCAL()") };
		}


		/// <summary>
		/// Creates the catalog retriever.
		/// </summary>
		/// <returns>Specific db catalog retriever.</returns>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return new DB2CatalogRetriever(this);
		}


		/// <summary>
		/// Creates the connection data collector.
		/// </summary>
		/// <returns>Specific ConnectionDataBase descendent instance.</returns>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return new DB2ConnectionData(this);
		}


		/// <summary>
		/// Gets the description for the target of this driver, which contains summary info to show in the 'all dialogs'
		/// </summary>
		/// <returns>String describing the target of this driver</returns>
		public override string GetTargetDescription()
		{
			return string.Format("{0} (Server: {1}. Version: {2}.)", this.DBDriverType, this.ConnectionElements[ConnectionElement.Server], this.ServerVersion);
		}


		/// <summary>
		/// Gets the invariant names of the DbProviderFactories to scan together with this DBDriver.
		/// </summary>
		/// <returns></returns>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			return new List<string>()
					   {
						   "IBM.Data.DB2"
					   };
		}


		/// <summary>
		/// Constructs the connection string from the connection elements specified and the driver specific logic. If the connection 
		/// string can't be constructed because the elements are missing or invalid, NULL can be returned.
		/// </summary>
		/// <param name="connectionElementsToUse">The connection elements to use.</param>
		/// <returns>Constructed connection string.</returns>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			StringBuilder connectionString = new StringBuilder();
			// Database is always written first, even when empty. The literal ";Server=" below
			// relies on the builder already holding this pair.
			DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "Database", connectionElementsToUse.GetValue(ConnectionElement.Database) ?? string.Empty);
			if((connectionElementsToUse.GetValue(ConnectionElement.Port) ?? String.Empty).Length > 0)
			{
				// With a port, Server is written as "host:port", e.g. server "db1" and port
				// "50000" give ";Server=db1:50000". This value goes through AppendFormat, so
				// AppendKeyValuePair's quoting is not applied to it.
				connectionString.AppendFormat(";Server={0}:{1}", connectionElementsToUse.GetValue(ConnectionElement.Server) ?? string.Empty, connectionElementsToUse.GetValue(ConnectionElement.Port) ?? string.Empty);
			}
			else
			{
				// Without a port, AppendKeyValuePair adds the separator and quotes the value when
				// needed.
				DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "Server", connectionElementsToUse.GetValue(ConnectionElement.Server) ?? string.Empty);
			}
			DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "UID", connectionElementsToUse.GetValue(ConnectionElement.Username) ?? string.Empty); 
			DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "PWD", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
			// Custom fragments are appended after the standard keys.
			this.AppendCustomFragmentsToConnectionString(connectionString, connectionElementsToUse);
			return connectionString.ToString();
		}
		


		/// <summary>
		/// Converts the schema element to its full name for an SQL Query so it can be placed in the FROM clause of an SQL query to select for example
		/// plain entity data.
		/// </summary>
		/// <param name="sourceElement">DB schema element of a type which can be used in a FROM clause, to convert.</param>
		/// <returns>
		/// The name to place into a query, which can be used in a FROM clause (provided the actual source element is of a type which actually can be part of a
		/// FROM clause).
		/// </returns>
		protected override string ConvertSchemaElementToFullNameForSqlQuery(IProjectElementMapTargetElement sourceElement)
		{
			// ContainingSchema is dereferenced without a null check, so the source element must
			// belong to a schema. Both parts are wrapped separately, giving the form
			// "schema"."name".
			return string.Format("{0}.{1}", WrapIdentifier(sourceElement.ContainingSchema.SchemaOwner), WrapIdentifier(sourceElement.Name));
		}


		/// <summary>
		/// Creates the select top 100 query from the sourceElement specified, which can be used in the form editor's datagridview after 
		/// an user requested a preview of the mapped target of a field in the elementfields grid. The query is based on the type specified.
		/// </summary>
		/// <param name="sourceElement">Source element to use as target for the query</param>
		/// <param name="fieldProvider">field provider</param>
		/// <returns>
		/// Query string build for use in the form editor.
		/// </returns>
		protected override string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			// fetch all fields based on the sourceElement and with the type specified.
			return this.CreateSelectAllQuery(sourceElement, fieldProvider) + Environment.NewLine + "FETCH FIRST 100 ROWS ONLY OPTIMIZE FOR 100 ROWS";
		}


		/// <summary>
		/// Gets all the table or view names contained in the specified schema with the type specified.
		/// </summary>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="typeValue"></param>
		/// <returns>list with the table or view names of the type specified</returns>
		private List<DBElementName> GetAllTableViewNames(string schemaName, string typeValue)
		{
			// Same quote doubling as for routines. SYSTABLES is filtered by CREATOR, which acts as
			// the schema here.
			string escapedSchemaName = (schemaName ?? string.Empty).Replace("'", "''");
			string query = $"SELECT NAME, REMARKS FROM SYSIBM.SYSTABLES WHERE CREATOR='{escapedSchemaName}' AND TYPE='{typeValue}';";
			DataTable tables = new DataTable();
			DbDataAdapter adapter = this.CreateDataAdapter(query);
			adapter.Fill(tables);
			
			// Rows with a null NAME are skipped. Names are trimmed, and a null REMARKS becomes an
			// empty description.
			return tables.AsEnumerable()
						.Select(row => new { row, name=row.Value<string>("NAME")})
						.Where(g=>g.name!=null)
						.Select(g=>new DBElementName(g.name.Trim(), (g.row.Value<string>("REMARKS") ?? String.Empty)))
						.ToList();
		}

		/// <summary>
		/// Gets the driver version
		/// </summary>
		/// <returns></returns>
		private static string GetDriverVersion()
		{
			// The version reported is the file version of this driver's assembly, read from its
			// file on disk.
			return System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(DB2DBDriver).Assembly.Location).FileVersion;
		}
	}
}
