using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// Base class of the Oracle drivers: what doesn't depend on the ADO.NET provider. It builds the connection string (through a TNS name or
	/// without client configuration), maps the type names of the data dictionary to OracleDbTypes, lists the schemas, tables, views,
	/// procedures and table valued functions from the ALL_* views and creates the catalog retriever. A derived class fills the type arrays
	/// and conversion rules for its provider.
	/// </summary>
	public abstract class OracleDBDriverBase : DBDriverBase
	{
		#region Class Member Declarations
		/// <summary>The port an Oracle listener listens on unless it is told otherwise.</summary>
		public const int DefaultPort = 1521;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="amountOfDbTypes">The number of DB types of the driver's DB type enum.</param>
		/// <param name="driverType">The driver type description.</param>
		/// <param name="driverVendor">The vendor of the driver.</param>
		/// <param name="driverVersion">The version of the driver.</param>
		/// <param name="driverCopyright">The copyright text of the driver.</param>
		/// <param name="driverID">The unique id of the driver.</param>
		/// <param name="catalogNameConnectionStringKey">The connection string key which holds the catalog; empty for Oracle.</param>
		protected OracleDBDriverBase(int amountOfDbTypes, string driverType, string driverVendor, string driverVersion, string driverCopyright, string driverID,
									 string catalogNameConnectionStringKey)
			: base(amountOfDbTypes, driverType, driverVendor, driverVersion, driverCopyright, driverID, catalogNameConnectionStringKey)
		{
		}


		#region Type conversions
		/// <summary>
		/// Converts a type name as the data dictionary reports it to the DB type. Size and precision parts are ignored (TIMESTAMP(6) WITH TIME
		/// ZONE is TIMESTAMP WITH TIME ZONE, INTERVAL DAY(2) TO SECOND(6) is INTERVAL DAY TO SECOND); a FLOAT of binary precision 63 is a REAL;
		/// PL/SQL BOOLEAN is BOOLEAN. Any other name (object, collection and record types) is a user defined type.
		/// </summary>
		/// <param name="oracleType">The type name.</param>
		/// <param name="precision">The precision the data dictionary reports for the type.</param>
		/// <returns>the OracleDbTypes value of the type</returns>
		public static int ConvertStringToDBType(string oracleType, int precision)
		{
			var name = Regex.Replace((oracleType ?? string.Empty).ToUpperInvariant(), @"\(\s*\d+(\s*,\s*\d+)?\s*\)", string.Empty);
			name = Regex.Replace(name, @"\s+", " ").Trim();
			switch(name)
			{
				case "FLOAT":
					return precision == 63 ? (int)OracleDbTypes.Real : (int)OracleDbTypes.Float;
				case "PL/SQL BOOLEAN":
					return (int)OracleDbTypes.Boolean;
				case "PL/SQL PLS INTEGER":
					return (int)OracleDbTypes.PlsInteger;
				case "PL/SQL BINARY INTEGER":
					return (int)OracleDbTypes.BinaryInteger;
				case "BINARY_FLOAT":
					return (int)OracleDbTypes.BinaryFloat;
				case "BINARY_DOUBLE":
					return (int)OracleDbTypes.BinaryDouble;
				case "JSON":
					return (int)OracleDbTypes.Json;
			}
			int toReturn;
			return _typeNames.TryGetValue(name, out toReturn) ? toReturn : (int)OracleDbTypes.AbstractUdt;
		}


		/// <summary>
		/// Converts a type name to the DB type, see ConvertStringToDBType(string, int).
		/// </summary>
		/// <param name="dbTypeName">Name of the type.</param>
		public override int ConvertStringToDBType(string dbTypeName)
		{
			return ConvertStringToDBType(dbTypeName, 0);
		}


		/// <summary>
		/// Returns true if the provider can pass values of user defined types. The base returns false.
		/// </summary>
		public virtual bool SupportsUserDefinedTypes()
		{
			return false;
		}


		/// <summary>
		/// Gets the DB type as the name of the provider's type enum member values of it are passed with.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			return this.ConvertDBTypeToDBNETProviderType(dbType);
		}


		/// <summary>
		/// Returns true for the integer, decimal and floating point types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override bool DBTypeIsNumeric(int dbType)
		{
			switch((OracleDbTypes)dbType)
			{
				case OracleDbTypes.BinaryInteger:
				case OracleDbTypes.Dec:
				case OracleDbTypes.Decimal:
				case OracleDbTypes.DoublePrecision:
				case OracleDbTypes.Float:
				case OracleDbTypes.Int:
				case OracleDbTypes.Integer:
				case OracleDbTypes.Natural:
				case OracleDbTypes.NaturalN:
				case OracleDbTypes.Number:
				case OracleDbTypes.Numeric:
				case OracleDbTypes.PlsInteger:
				case OracleDbTypes.Positive:
				case OracleDbTypes.PositiveN:
				case OracleDbTypes.Real:
				case OracleDbTypes.SignType:
				case OracleDbTypes.SmallInt:
				case OracleDbTypes.Float4:
				case OracleDbTypes.BinaryDouble:
				case OracleDbTypes.BinaryFloat:
					return true;
				default:
					return false;
			}
		}
		#endregion


		#region Data structure overrides
		/// <summary>
		/// Fills the rdbms aspects containers for this driver.
		/// </summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.UsesSequencesForIdentityFieldValues);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.CatalogRetrieval);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.Parameters);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SchemaInformation);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StoredProcedures);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.TableValuedFunctions);
		}
		#endregion


		#region Connection
		/// <summary>
		/// Constructs the connection string from the connection elements. With the TNSNamesOra configuration the data source is the service
		/// name as an alias of the client's tnsnames.ora; with CliLess it is a connect descriptor made of the server, port and service name.
		/// Then the user and password, then the custom fragments.
		/// </summary>
		/// <param name="connectionElementsToUse">A dictionary with the key/value pairs to put into a connection string</param>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var toReturn = new StringBuilder();
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Data Source", ProduceDataSource(connectionElementsToUse));
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "User ID", connectionElementsToUse.GetValue(ConnectionElement.UserID) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
			AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);
			return toReturn.ToString();
		}


		/// <summary>
		/// Creates the connection data collector of this driver.
		/// </summary>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return new OracleConnectionData(this);
		}


		/// <summary>
		/// Gets what the driver connects to: the data source and the server version.
		/// </summary>
		public override string GetTargetDescription()
		{
			return string.Format("{0} (Data source: {1}. Version: {2}.)", this.DBDriverType, ProduceDataSource(this.ConnectionElements), this.ServerVersion);
		}
		#endregion


		#region Meta-data retrieval
		/// <summary>
		/// Creates the catalog retriever of this driver.
		/// </summary>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return new OracleCatalogRetriever(this);
		}


		/// <summary>
		/// Gets the system sequences: none, as Oracle produces identity values through sequences of the schema.
		/// </summary>
		public override List<DBSequence> GetAllSystemSequences()
		{
			return new List<DBSequence>();
		}


		/// <summary>
		/// Gets the one catalog an Oracle connection offers, named after the service (or TNS name) connected to.
		/// </summary>
		public override List<string> GetAllCatalogNames()
		{
			var serviceName = this.ConnectionElements.GetValue(ConnectionElement.ServiceName);
			return new List<string>() { string.IsNullOrEmpty(serviceName) ? "Oracle" : serviceName.ToUpperInvariant() };
		}


		/// <summary>
		/// Gets the names of the schemas (users) the connected user can see.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		public override List<string> GetAllSchemaNames(string catalogName)
		{
			return this.ReadNames("SELECT USERNAME AS NAME FROM ALL_USERS ORDER BY USERNAME", null).Select(n => n.Name).ToList();
		}


		/// <summary>
		/// Gets the names of the tables in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			return this.ReadNames("SELECT TABLE_NAME AS NAME FROM ALL_TABLES WHERE OWNER = :schemaName ORDER BY TABLE_NAME", schemaName);
		}


		/// <summary>
		/// Gets the names of the views in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			return this.ReadNames("SELECT VIEW_NAME AS NAME FROM ALL_VIEWS WHERE OWNER = :schemaName ORDER BY VIEW_NAME", schemaName);
		}


		/// <summary>
		/// Gets the names of the stored procedures in the schema specified: the stand-alone procedures and the procedures of packages, as
		/// PACKAGE.PROCEDURE.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			return this.ReadNames(@"SELECT DISTINCT CASE WHEN p.OBJECT_TYPE = 'PACKAGE' THEN p.OBJECT_NAME || '.' || p.PROCEDURE_NAME ELSE p.OBJECT_NAME END AS NAME 
									FROM ALL_PROCEDURES p 
									WHERE p.OWNER = :schemaName AND (p.OBJECT_TYPE = 'PROCEDURE' OR (p.OBJECT_TYPE = 'PACKAGE' AND p.PROCEDURE_NAME IS NOT NULL 
										AND NOT EXISTS (SELECT 1 FROM ALL_ARGUMENTS a WHERE a.OWNER = p.OWNER AND a.PACKAGE_NAME = p.OBJECT_NAME 
														AND a.OBJECT_NAME = p.PROCEDURE_NAME AND a.POSITION = 0))) 
									ORDER BY 1", schemaName);
		}


		/// <summary>
		/// Gets the names of the table valued functions in the schema specified: the functions returning a collection, which are called
		/// through TABLE(), as PACKAGE.FUNCTION for functions of packages.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllTableValuedFunctionNames(string catalogName, string schemaName)
		{
			return this.ReadNames(@"SELECT DISTINCT CASE WHEN a.PACKAGE_NAME IS NULL THEN a.OBJECT_NAME ELSE a.PACKAGE_NAME || '.' || a.OBJECT_NAME END AS NAME 
									FROM ALL_ARGUMENTS a 
									WHERE a.OWNER = :schemaName AND a.POSITION = 0 AND a.DATA_LEVEL = 0 AND a.DATA_TYPE = 'TABLE' 
									ORDER BY 1", schemaName);
		}
		#endregion


		#region SQL text
		/// <summary>
		/// Creates the query which selects the first 100 rows, through ROWNUM.
		/// </summary>
		protected override string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			return "SELECT * FROM (" + this.CreateSelectAllQuery(sourceElement, fieldProvider) + ") WHERE ROWNUM <= 100";
		}
		#endregion


		#region Private helpers
		/// <summary>
		/// Produces the data source of the connection string from the connection elements specified.
		/// </summary>
		private static string ProduceDataSource(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var serviceName = connectionElementsToUse.GetValue(ConnectionElement.ServiceName) ?? string.Empty;
			ConnectionDataConfigType configType;
			if(!Enum.TryParse(connectionElementsToUse.GetValue(ConnectionElement.ConnectionDataConfigType), true, out configType) ||
			   (configType == ConnectionDataConfigType.TNSNamesOra))
			{
				return serviceName;
			}
			var port = connectionElementsToUse.GetValue(ConnectionElement.PortNumber);
			return string.Format("(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=(SERVICE_NAME={2})))",
								 connectionElementsToUse.GetValue(ConnectionElement.ServerName) ?? string.Empty, string.IsNullOrEmpty(port) ? DefaultPort.ToString() : port, serviceName);
		}


		/// <summary>
		/// Reads the NAME column of the query specified, with the schema name as :schemaName.
		/// </summary>
		private List<DBElementName> ReadNames(string query, string schemaName)
		{
			var namesTable = new DataTable();
			using(DbConnection conn = this.CreateConnection())
			{
				var command = this.CreateCommand(conn, query);
				if(schemaName != null)
				{
					this.CreateParameter(command, "schemaName", DbType.String, 128, schemaName);
				}
				this.CreateDataAdapter(command).Fill(namesTable);
			}
			return namesTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>("NAME"))).ToList();
		}


		/// <summary>
		/// Per type name as in the data dictionary (upper case, without sizes) the DB type.
		/// </summary>
		private static readonly Dictionary<string, int> _typeNames = new Dictionary<string, int>()
		{
			{ "BFILE", (int)OracleDbTypes.BFile }, { "BINARY_INTEGER", (int)OracleDbTypes.BinaryInteger }, { "BLOB", (int)OracleDbTypes.Blob },
			{ "BOOLEAN", (int)OracleDbTypes.Boolean }, { "CHAR", (int)OracleDbTypes.Char }, { "CHARACTER", (int)OracleDbTypes.Character },
			{ "CLOB", (int)OracleDbTypes.Clob }, { "DATE", (int)OracleDbTypes.Date }, { "DEC", (int)OracleDbTypes.Dec },
			{ "DECIMAL", (int)OracleDbTypes.Decimal }, { "DOUBLE PRECISION", (int)OracleDbTypes.DoublePrecision }, { "INT", (int)OracleDbTypes.Int },
			{ "INTEGER", (int)OracleDbTypes.Integer }, { "INTERVAL DAY TO SECOND", (int)OracleDbTypes.IntervalDayToSecond },
			{ "INTERVAL YEAR TO MONTH", (int)OracleDbTypes.IntervalYearToMonth }, { "LONG", (int)OracleDbTypes.Long }, { "LONG RAW", (int)OracleDbTypes.LongRaw },
			{ "NATURAL", (int)OracleDbTypes.Natural }, { "NATURALN", (int)OracleDbTypes.NaturalN }, { "NCHAR", (int)OracleDbTypes.NChar },
			{ "NCLOB", (int)OracleDbTypes.NClob }, { "NUMBER", (int)OracleDbTypes.Number }, { "NUMERIC", (int)OracleDbTypes.Numeric },
			{ "NVARCHAR2", (int)OracleDbTypes.NVarChar2 }, { "PLS_INTEGER", (int)OracleDbTypes.PlsInteger }, { "POSITIVE", (int)OracleDbTypes.Positive },
			{ "POSITIVEN", (int)OracleDbTypes.PositiveN }, { "RAW", (int)OracleDbTypes.Raw }, { "REAL", (int)OracleDbTypes.Real },
			{ "REF CURSOR", (int)OracleDbTypes.RefCursor }, { "ROWID", (int)OracleDbTypes.RowId }, { "SIGNTYPE", (int)OracleDbTypes.SignType },
			{ "SMALLINT", (int)OracleDbTypes.SmallInt }, { "STRING", (int)OracleDbTypes.String }, { "TIMESTAMP", (int)OracleDbTypes.TimeStamp },
			{ "TIMESTAMP WITH LOCAL TIME ZONE", (int)OracleDbTypes.TimeStampWithLocalTimeZone }, { "TIMESTAMP WITH TIME ZONE", (int)OracleDbTypes.TimeStampWithTimeZone },
			{ "UROWID", (int)OracleDbTypes.URowId }, { "VARCHAR", (int)OracleDbTypes.VarChar }, { "VARCHAR2", (int)OracleDbTypes.VarChar2 },
			{ "XMLTYPE", (int)OracleDbTypes.XmlType }
		};
		#endregion
	}
}
