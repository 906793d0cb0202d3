using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// Driver for SQL Server (2000 and up) and SQL Azure, through the framework's System.Data.SqlClient provider. A server holds several
	/// catalogs (databases), each with schemas.
	/// </summary>
	public class SqlServerDBDriver : DBDriverBase
	{
		#region Class Member Declarations
		/// <summary>Hardcoded driver type</summary>
		private const string driverType = "SQL Server DBDriver";
		/// <summary>Hardcoded driver vendor</summary>
		private const string driverVendor = "Example Vendor bv";
		/// <summary>Hardcoded driver copyright</summary>
		private const string driverCopyright = "(c)2002-2025 Example Vendor, all rights reserved.";
		/// <summary>Hardcoded driver id</summary>
		private const string driverID = "2D18D138-1DD2-467E-86CC-4838250611AE";

		// per DB type: the name in the database, the provider (SqlDbType) name and the .NET type.
		private static readonly Dictionary<SqlDbTypes, Tuple<string, string, Type>> _typeTable = new Dictionary<SqlDbTypes, Tuple<string, string, Type>>()
		{
			{ SqlDbTypes.BigInt, Tuple.Create("bigint", "BigInt", typeof(long)) },
			{ SqlDbTypes.Binary, Tuple.Create("binary", "Binary", typeof(byte[])) },
			{ SqlDbTypes.Bit, Tuple.Create("bit", "Bit", typeof(bool)) },
			{ SqlDbTypes.Char, Tuple.Create("char", "Char", typeof(string)) },
			{ SqlDbTypes.DateTime, Tuple.Create("datetime", "DateTime", typeof(DateTime)) },
			{ SqlDbTypes.Decimal, Tuple.Create("decimal", "Decimal", typeof(decimal)) },
			{ SqlDbTypes.Float, Tuple.Create("float", "Float", typeof(double)) },
			{ SqlDbTypes.Image, Tuple.Create("image", "Image", typeof(byte[])) },
			{ SqlDbTypes.Int, Tuple.Create("int", "Int", typeof(int)) },
			{ SqlDbTypes.Money, Tuple.Create("money", "Money", typeof(decimal)) },
			{ SqlDbTypes.NChar, Tuple.Create("nchar", "NChar", typeof(string)) },
			{ SqlDbTypes.NText, Tuple.Create("ntext", "NText", typeof(string)) },
			{ SqlDbTypes.NVarChar, Tuple.Create("nvarchar", "NVarChar", typeof(string)) },
			{ SqlDbTypes.Real, Tuple.Create("real", "Real", typeof(float)) },
			{ SqlDbTypes.UniqueIdentifier, Tuple.Create("uniqueidentifier", "UniqueIdentifier", typeof(Guid)) },
			{ SqlDbTypes.SmallDateTime, Tuple.Create("smalldatetime", "SmallDateTime", typeof(DateTime)) },
			{ SqlDbTypes.SmallInt, Tuple.Create("smallint", "SmallInt", typeof(short)) },
			{ SqlDbTypes.SmallMoney, Tuple.Create("smallmoney", "SmallMoney", typeof(decimal)) },
			{ SqlDbTypes.Text, Tuple.Create("text", "Text", typeof(string)) },
			{ SqlDbTypes.Timestamp, Tuple.Create("timestamp", "Timestamp", typeof(byte[])) },
			{ SqlDbTypes.TinyInt, Tuple.Create("tinyint", "TinyInt", typeof(byte)) },
			{ SqlDbTypes.VarBinary, Tuple.Create("varbinary", "VarBinary", typeof(byte[])) },
			{ SqlDbTypes.VarChar, Tuple.Create("varchar", "VarChar", typeof(string)) },
			{ SqlDbTypes.Variant, Tuple.Create("sql_variant", "Variant", typeof(object)) },
			{ SqlDbTypes.Xml, Tuple.Create("xml", "Xml", typeof(string)) },
			{ SqlDbTypes.Udt, Tuple.Create("udt", "Udt", typeof(object)) },
			{ SqlDbTypes.Date, Tuple.Create("date", "Date", typeof(DateTime)) },
			{ SqlDbTypes.Time, Tuple.Create("time", "Time", typeof(TimeSpan)) },
			{ SqlDbTypes.DateTime2, Tuple.Create("datetime2", "DateTime2", typeof(DateTime)) },
			{ SqlDbTypes.DateTimeOffset, Tuple.Create("datetimeoffset", "DateTimeOffset", typeof(DateTimeOffset)) },
			{ SqlDbTypes.Numeric, Tuple.Create("numeric", "Decimal", typeof(decimal)) },
		};
		#endregion


		/// <summary>CTor</summary>
		public SqlServerDBDriver() : base((int)SqlDbTypes.AmountOfSqlDbTypes, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, "Initial Catalog")
		{
			InitDataStructures();
		}


		#region Data structure overrides
		/// <summary>
		/// Fills the rdbms aspects containers for this driver.
		/// </summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.AutoIncrementColumns);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.CatalogRetrieval);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.Parameters);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SchemaInformation);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StoredProcCatalogSupport);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StoredProcedures);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.TableValuedFunctions);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SupportsResultsets);
		}


		/// <summary>
		/// Fills the type arrays, per SqlDbTypes member: the type name, the SqlDbType name and the .NET type.
		/// </summary>
		protected override void FillDbTypeConvertArrays()
		{
			foreach(var pair in _typeTable)
			{
				this.DBTypesAsString[(int)pair.Key] = pair.Value.Item1;
				this.DBTypesAsProviderType[(int)pair.Key] = pair.Value.Item2;
				this.DBTypesAsNETType[(int)pair.Key] = pair.Value.Item3;
			}
		}


		/// <summary>
		/// Fills the rules to convert a .NET type to a SQL Server type: strings go to nvarchar up to 4000 characters, beyond that to
		/// nvarchar(max); byte arrays to varbinary up to 8000 bytes, else varbinary(max).
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			var rules = this.NETToDBTypeConversions;
			rules.Add(new NETToDBTypeConversion(typeof(long), (int)SqlDbTypes.BigInt));
			rules.Add(new NETToDBTypeConversion(typeof(bool), (int)SqlDbTypes.Bit));
			rules.Add(new NETToDBTypeConversion(typeof(byte), (int)SqlDbTypes.TinyInt));
			rules.Add(new NETToDBTypeConversion(typeof(short), (int)SqlDbTypes.SmallInt));
			rules.Add(new NETToDBTypeConversion(typeof(int), (int)SqlDbTypes.Int));
			rules.Add(new NETToDBTypeConversion(typeof(float), (int)SqlDbTypes.Real));
			rules.Add(new NETToDBTypeConversion(typeof(double), (int)SqlDbTypes.Float));
			rules.Add(new NETToDBTypeConversion(typeof(decimal), (int)SqlDbTypes.Decimal));
			rules.Add(new NETToDBTypeConversion(typeof(decimal), (int)SqlDbTypes.Money, -1, 19, 4));
			rules.Add(new NETToDBTypeConversion(typeof(Guid), (int)SqlDbTypes.UniqueIdentifier));
			rules.Add(new NETToDBTypeConversion(typeof(DateTime), (int)SqlDbTypes.DateTime2));
			rules.Add(new NETToDBTypeConversion(typeof(DateTime), (int)SqlDbTypes.DateTime));
			rules.Add(new NETToDBTypeConversion(typeof(DateTime), (int)SqlDbTypes.Date));
			rules.Add(new NETToDBTypeConversion(typeof(TimeSpan), (int)SqlDbTypes.Time));
			rules.Add(new NETToDBTypeConversion(typeof(DateTimeOffset), (int)SqlDbTypes.DateTimeOffset));
			rules.Add(new NETToDBTypeConversion(typeof(string), l => (l > 0) && (l <= 4000), null, null, (int)SqlDbTypes.NVarChar));
			rules.Add(new NETToDBTypeConversion(typeof(string), l => (l <= 0) || (l > 4000), null, null, (int)SqlDbTypes.NVarChar, int.MaxValue));
			rules.Add(new NETToDBTypeConversion(typeof(string), l => (l > 0) && (l <= 8000), null, null, (int)SqlDbTypes.VarChar));
			rules.Add(new NETToDBTypeConversion(typeof(byte[]), l => (l > 0) && (l <= 8000), null, null, (int)SqlDbTypes.VarBinary));
			rules.Add(new NETToDBTypeConversion(typeof(byte[]), l => (l <= 0) || (l > 8000), null, null, (int)SqlDbTypes.VarBinary, int.MaxValue));
			rules.Add(new NETToDBTypeConversion(typeof(object), (int)SqlDbTypes.Variant));
		}


		/// <summary>
		/// Fills the sort order per DB type: within a category the more common type first.
		/// </summary>
		protected override void FillDBTypeSortOrderList()
		{
			var order = new[] { SqlDbTypes.NVarChar, SqlDbTypes.VarChar, SqlDbTypes.NChar, SqlDbTypes.Char, SqlDbTypes.NText, SqlDbTypes.Text, SqlDbTypes.Xml,
								SqlDbTypes.Int, SqlDbTypes.BigInt, SqlDbTypes.SmallInt, SqlDbTypes.TinyInt, SqlDbTypes.Bit, SqlDbTypes.Decimal, SqlDbTypes.Numeric,
								SqlDbTypes.Money, SqlDbTypes.SmallMoney, SqlDbTypes.Float, SqlDbTypes.Real, SqlDbTypes.DateTime2, SqlDbTypes.DateTime,
								SqlDbTypes.SmallDateTime, SqlDbTypes.Date, SqlDbTypes.Time, SqlDbTypes.DateTimeOffset, SqlDbTypes.VarBinary, SqlDbTypes.Binary,
								SqlDbTypes.Image, SqlDbTypes.Timestamp, SqlDbTypes.UniqueIdentifier, SqlDbTypes.Variant, SqlDbTypes.Udt };
			for(int i = 0; i < order.Length; i++)
			{
				this.SortOrderPerDBType[(int)order[i]] = i;
			}
		}


		/// <summary>
		/// Gets the fixed length types: char, nchar and binary.
		/// </summary>
		protected override List<int> GetFixedLengthTypes()
		{
			return new List<int>() { (int)SqlDbTypes.Char, (int)SqlDbTypes.NChar, (int)SqlDbTypes.Binary };
		}


		/// <summary>
		/// Gets the variable length types: varchar, nvarchar and varbinary.
		/// </summary>
		protected override List<int> GetVariableLengthTypes()
		{
			return new List<int>() { (int)SqlDbTypes.VarChar, (int)SqlDbTypes.NVarChar, (int)SqlDbTypes.VarBinary };
		}
		#endregion


		#region Type conversions
		/// <summary>
		/// Gets the DB type as the name of the SqlDbType member values of it are passed with (numeric as Decimal).
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			return this.ConvertDBTypeToDBNETProviderType(dbType);
		}


		/// <summary>
		/// Returns true for the integer, decimal, floating point and currency types.
		/// </summary>
		/// <param name="dbType">The DB type.</param>
		public override bool DBTypeIsNumeric(int dbType)
		{
			switch((SqlDbTypes)dbType)
			{
				case SqlDbTypes.BigInt:
				case SqlDbTypes.Decimal:
				case SqlDbTypes.Float:
				case SqlDbTypes.Int:
				case SqlDbTypes.Money:
				case SqlDbTypes.Real:
				case SqlDbTypes.SmallInt:
				case SqlDbTypes.SmallMoney:
				case SqlDbTypes.TinyInt:
				case SqlDbTypes.Numeric:
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// Converts a type name as found in the catalog to the DB type: besides the names of the types, rowversion is timestamp, sysname is
		/// nvarchar and the CLR types of the server (geography, geometry, hierarchyid) are UDTs.
		/// </summary>
		/// <param name="dbTypeName">Name of the type.</param>
		/// <returns>the DB type, or -1 if the name isn't known</returns>
		public override int ConvertStringToDBType(string dbTypeName)
		{
			switch((dbTypeName ?? string.Empty).Trim().ToLowerInvariant())
			{
				case "rowversion":
					return (int)SqlDbTypes.Timestamp;
				case "sysname":
					return (int)SqlDbTypes.NVarChar;
				case "geography":
				case "geometry":
				case "hierarchyid":
					return (int)SqlDbTypes.Udt;
				default:
					return base.ConvertStringToDBType((dbTypeName ?? string.Empty).Trim());
			}
		}
		#endregion


		#region Connection
		/// <summary>
		/// Constructs the connection string from the connection elements: the server, the catalog (if any), Windows authentication or the
		/// user and password, encryption, then the custom fragments.
		/// </summary>
		/// <param name="connectionElementsToUse">A dictionary with the key/value pairs to put into a connection string</param>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var toReturn = new StringBuilder();
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Data Source", connectionElementsToUse.GetValue(ConnectionElement.ServerName) ?? string.Empty);
			var catalogName = connectionElementsToUse.GetValue(ConnectionElement.CatalogName);
			if(!string.IsNullOrEmpty(catalogName))
			{
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Initial Catalog", catalogName);
			}
			if(IsTrue(connectionElementsToUse.GetValue(ConnectionElement.UseWindowsAuthentication)))
			{
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Integrated Security", "SSPI");
			}
			else
			{
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "User ID", connectionElementsToUse.GetValue(ConnectionElement.UserID) ?? string.Empty);
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);
			}
			if(IsTrue(connectionElementsToUse.GetValue(ConnectionElement.UseEncryption)))
			{
				DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Encrypt", "true");
			}
			AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets the invariant name of the framework's SQL Server provider.
		/// </summary>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			return new List<string>() { "System.Data.SqlClient" };
		}


		/// <summary>
		/// Creates the connection data collector of this driver.
		/// </summary>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return new SqlServerConnectionData(this);
		}


		/// <summary>
		/// Gets what the driver connects to: the server and its version.
		/// </summary>
		public override string GetTargetDescription()
		{
			return string.Format("{0} (Server: {1}. Version: {2}.)", this.DBDriverType, this.ConnectionElements.GetValue(ConnectionElement.ServerName), this.ServerVersion);
		}
		#endregion


		#region Meta-data retrieval
		/// <summary>
		/// Creates the catalog retriever of this driver.
		/// </summary>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return new SqlServerCatalogRetriever(this);
		}


		/// <summary>
		/// Gets the system sequences: @@IDENTITY and SCOPE_IDENTITY().
		/// </summary>
		public override List<DBSequence> GetAllSystemSequences()
		{
			return new List<DBSequence>() { new DBSequence("@@IDENTITY"), new DBSequence("SCOPE_IDENTITY()") };
		}


		/// <summary>
		/// Gets the default schema name: dbo.
		/// </summary>
		public override string GetDefaultSchemaName()
		{
			return "dbo";
		}


		/// <summary>
		/// Gets the names of the catalogs (databases) on the server the user has access to.
		/// </summary>
		public override List<string> GetAllCatalogNames()
		{
			return this.ReadNames(null, "SELECT name FROM master.dbo.sysdatabases WHERE HAS_DBACCESS(name) = 1 ORDER BY name", null).Select(n => n.Name).ToList();
		}


		/// <summary>
		/// Gets the names of the schemas in the catalog specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		public override List<string> GetAllSchemaNames(string catalogName)
		{
			return this.ReadNames(catalogName, "SELECT SCHEMA_NAME AS name FROM INFORMATION_SCHEMA.SCHEMATA ORDER BY SCHEMA_NAME", null).Select(n => n.Name).ToList();
		}


		/// <summary>
		/// Gets the names of the tables in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			return this.ReadNames(catalogName, "SELECT TABLE_NAME AS name FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schemaName AND TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME", schemaName);
		}


		/// <summary>
		/// Gets the names of the views in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			return this.ReadNames(catalogName, "SELECT TABLE_NAME AS name FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA = @schemaName ORDER BY TABLE_NAME", schemaName);
		}


		/// <summary>
		/// Gets the names of the stored procedures in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			return this.ReadNames(catalogName, "SELECT ROUTINE_NAME AS name FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_SCHEMA = @schemaName AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ROUTINE_NAME", schemaName);
		}


		/// <summary>
		/// Gets the names of the table valued functions in the schema specified.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		public override List<DBElementName> GetAllTableValuedFunctionNames(string catalogName, string schemaName)
		{
			return this.ReadNames(catalogName, "SELECT ROUTINE_NAME AS name FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_SCHEMA = @schemaName AND ROUTINE_TYPE = 'FUNCTION' AND DATA_TYPE = 'TABLE' ORDER BY ROUTINE_NAME", schemaName);
		}
		#endregion


		#region SQL text
		/// <summary>
		/// Wraps the identifier in square brackets.
		/// </summary>
		/// <param name="toWrap">The identifier to wrap.</param>
		protected override string WrapIdentifier(string toWrap)
		{
			return "[" + (toWrap ?? string.Empty).Replace("]", "]]") + "]";
		}


		/// <summary>
		/// Creates the query which selects the first 100 rows: SELECT TOP 100 ...
		/// </summary>
		protected override string CreateSelectTop100Query(IProjectElementMapTargetElement sourceElement, IProjectElementMapTargetElement fieldProvider)
		{
			return "SELECT TOP 100 " + this.CreateSelectAllQuery(sourceElement, fieldProvider).Substring(7);
		}


		/// <summary>
		/// Splits the SQL at the lines which hold only GO.
		/// </summary>
		protected override List<string> SplitSqlString(string sqlToExecute)
		{
			return this.SplitSqlStringWithLineDelimiter(sqlToExecute, "GO");
		}
		#endregion


		#region Private helpers
		/// <summary>
		/// Reads the 'name' column of the query specified on a connection to the catalog specified, with the schema name as @schemaName.
		/// </summary>
		private List<DBElementName> ReadNames(string catalogName, string query, string schemaName)
		{
			var namesTable = new DataTable();
			using(DbConnection conn = this.CreateConnection())
			{
				this.SetCatalogNameAsDefault(conn, catalogName);
				var command = this.CreateCommand(conn, query);
				if(schemaName != null)
				{
					this.CreateParameter(command, "@schemaName", DbType.String, 128, schemaName);
				}
				this.CreateDataAdapter(command).Fill(namesTable);
			}
			return namesTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>("name"))).ToList();
		}


		/// <summary>
		/// Returns true if the element value specified means 'true' ("true" or "1").
		/// </summary>
		private static bool IsTrue(string elementValue)
		{
			return string.Equals(elementValue, "true", StringComparison.OrdinalIgnoreCase) || (elementValue == "1");
		}


		/// <summary>
		/// Gets the version of this driver: the version of its assembly.
		/// </summary>
		private static string GetDriverVersion()
		{
			return typeof(SqlServerDBDriver).Assembly.GetName().Version.ToString();
		}
		#endregion
	}
}
