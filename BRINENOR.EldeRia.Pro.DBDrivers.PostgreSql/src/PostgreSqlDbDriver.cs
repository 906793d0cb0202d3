using System;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Net;
using Npgsql;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Class implementing the IDatabaseDriverCore interface for the PostgreSQL database 
	/// </summary>
	public class PostgreSqlDBDriver : DBDriverBase
	{
		#region Class Member Declarations
		/// <summary>Hardcoded driver type</summary>
		private const string driverType = "PostgreSql DBDriver";
		/// <summary>Hardcoded driver vendor</summary>
		private const string driverVendor = "Example Vendor bv";
		/// <summary>Hardcoded driver copyright</summary>
		private const string driverCopyright = "(c)2002-2025 Example Vendor, all rights reserved.";
		/// <summary>Hardcoded driver id</summary>
		private const string driverID = "88EBFD8C-CBDD-4452-88AF-1C99E41A123F";
		#endregion


		/// <summary>CTor</summary>
		public PostgreSqlDBDriver() : base((int)PgSqlDbTypes.AmountOfDbTypes, 
												driverType,
												driverVendor, 
												GetDriverVersion(),
												driverCopyright, 
												driverID,
												"Database")
		{
			InitDataStructures();
		}		


		/// <summary>
		/// Produces a full name for execution of a selectionstatement. For postgre it uses "schema"."name" notation, which requires
		/// quoting due to it being case sensitive.
		/// </summary>
		/// <param name="element">element to produce the name for.</param>
		/// <returns>"schema"."name" form, including quotes. If the element has no schema, the routine falls back to the base class implementation.</returns>
		protected override string ProduceFullNameForCommandExecution(DBSchemaElement element)
		{
			if(element.ContainingSchema == null)
			{
				return base.ProduceFullNameForCommandExecution(element);
			}
			// Quoting keeps the case of both parts: schema Sales and table Order give
			// "Sales"."Order", whereas unquoted identifiers are folded to lower case by
			// PostgreSQL. Elements without a schema use the base form.
			return string.Format("\"{0}\".\"{1}\"", element.ContainingSchema.SchemaOwner, element.Name);
		}


		#region FillRdbmsFunctionalityAspects Override
		/// <summary>
		/// Fills the rdbms aspects containers for this driver.
		/// </summary>
		protected override void FillRdbmsFunctionalityAspects()
		{
			// view RdbmsFunctionalityAspect enumeration in Driver code base for the meaning of the list entries below.
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.AutoIncrementColumns);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.CatalogRetrieval);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.DiscreteParameters);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.Parameters);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.SchemaInformation);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StoredProcCatalogSupport);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.StoredProcedures);
			base.RdbmsFunctionalityAspects.Add(RdbmsFunctionalityAspect.TableValuedFunctions);
		}
		#endregion


		#region FillDbTypeConvertArrays Override
		/// <summary>
		/// Fills both arrays with DBTypes, the string and the unsigned int32 representation of the dbtype: the DbTypes as given in the
		/// provider's documentation, not the dbtype properties string values!
		/// </summary>
		protected override void FillDbTypeConvertArrays()
		{
			// For the types array we can use the PostgreSql.net PgSqlType values converted to int

			DBTypesAsProviderType[(int)PgSqlDbTypes.Bit]			= PgSqlDbTypes.Bit.ToString();
			// Each PgSqlDbTypes member is written at its own int index in all three arrays, which
			// keeps the provider name, .NET type and type string for a member in step.
			DBTypesAsProviderType[(int)PgSqlDbTypes.Boolean]		= PgSqlDbTypes.Boolean.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Box]			= PgSqlDbTypes.Box.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Bytea]			= PgSqlDbTypes.Bytea.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Char]			= PgSqlDbTypes.Char.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Circle]			= PgSqlDbTypes.Circle.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Date]			= PgSqlDbTypes.Date.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Double]			= PgSqlDbTypes.Double.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Real]			= PgSqlDbTypes.Real.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Inet]			= PgSqlDbTypes.Inet.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Smallint]		= PgSqlDbTypes.Smallint.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Integer]		= PgSqlDbTypes.Integer.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Bigint]			= PgSqlDbTypes.Bigint.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Interval]		= PgSqlDbTypes.Interval.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Line]			= PgSqlDbTypes.Line.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.LSeg]			= PgSqlDbTypes.LSeg.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Money]			= PgSqlDbTypes.Money.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Numeric]		= PgSqlDbTypes.Numeric.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Path]			= PgSqlDbTypes.Path.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Point]			= PgSqlDbTypes.Point.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Polygon]		= PgSqlDbTypes.Polygon.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Refcursor]		= PgSqlDbTypes.Refcursor.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Text]			= PgSqlDbTypes.Text.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Time]			= PgSqlDbTypes.Time.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Timestamp]		= PgSqlDbTypes.Timestamp.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.TimestampTz]	= PgSqlDbTypes.TimestampTz.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.TimeTz]			= PgSqlDbTypes.TimeTz.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Uuid]			= PgSqlDbTypes.Uuid.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Varchar]		= PgSqlDbTypes.Varchar.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Json]			= PgSqlDbTypes.Json.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Jsonb]			= PgSqlDbTypes.Jsonb.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Geometry]		= PgSqlDbTypes.Geometry.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Citext]			= PgSqlDbTypes.Citext.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Xml]			= PgSqlDbTypes.Xml.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Geography]		= PgSqlDbTypes.Geography.ToString();
			DBTypesAsProviderType[(int)PgSqlDbTypes.Array]			= PgSqlDbTypes.Array.ToString();

			// For the NET Types array, we can again use the PgSqlType list to find the correct NET type for each type 
			DBTypesAsNETType[(int)PgSqlDbTypes.Bit]			= typeof(System.Boolean);
			DBTypesAsNETType[(int)PgSqlDbTypes.Boolean]		= typeof(System.Boolean);
			DBTypesAsNETType[(int)PgSqlDbTypes.Box]			= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Bytea]		= typeof(System.Byte[]);
			DBTypesAsNETType[(int)PgSqlDbTypes.Char]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Circle]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Date]		= typeof(System.DateTime);
			DBTypesAsNETType[(int)PgSqlDbTypes.Double]		= typeof(System.Double);
			DBTypesAsNETType[(int)PgSqlDbTypes.Real]		= typeof(System.Single);
			DBTypesAsNETType[(int)PgSqlDbTypes.Inet]		= typeof(IPAddress);
			DBTypesAsNETType[(int)PgSqlDbTypes.Smallint]	= typeof(System.Int16);
			DBTypesAsNETType[(int)PgSqlDbTypes.Integer]		= typeof(System.Int32);
			DBTypesAsNETType[(int)PgSqlDbTypes.Bigint]		= typeof(System.Int64);
			DBTypesAsNETType[(int)PgSqlDbTypes.Interval]	= typeof(System.TimeSpan);
			DBTypesAsNETType[(int)PgSqlDbTypes.Line]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.LSeg]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Money]		= typeof(System.Decimal);
			DBTypesAsNETType[(int)PgSqlDbTypes.Numeric]		= typeof(System.Decimal);
			DBTypesAsNETType[(int)PgSqlDbTypes.Path]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Point]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Polygon]		= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Refcursor]	= typeof(System.Object);
			DBTypesAsNETType[(int)PgSqlDbTypes.Text]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Time]		= typeof(System.TimeSpan);
			DBTypesAsNETType[(int)PgSqlDbTypes.Timestamp]	= typeof(System.DateTime);
			DBTypesAsNETType[(int)PgSqlDbTypes.TimestampTz] = typeof(System.DateTime);
			// Time maps to TimeSpan but TimeTz to DateTimeOffset, while both Timestamp and
			// TimestampTz map to DateTime.
			DBTypesAsNETType[(int)PgSqlDbTypes.TimeTz]		= typeof(System.DateTimeOffset);
			DBTypesAsNETType[(int)PgSqlDbTypes.Uuid]		= typeof(System.Guid);
			DBTypesAsNETType[(int)PgSqlDbTypes.Varchar]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Json]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Jsonb]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Geometry]	= typeof(SpatialGeometry);
			DBTypesAsNETType[(int)PgSqlDbTypes.Citext]		= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Xml]			= typeof(System.String);
			DBTypesAsNETType[(int)PgSqlDbTypes.Geography]	= typeof(SpatialGeography);
			DBTypesAsNETType[(int)PgSqlDbTypes.Array]		= typeof(System.Array);

			// For the dbTypesAsString, we're using the direct string names, which are the same as the Provider type names, e.g.
			// "bool", "money", etc.
			DBTypesAsString[(int)PgSqlDbTypes.Bit]			= "bit";
			DBTypesAsString[(int)PgSqlDbTypes.Boolean]		= "bool";
			DBTypesAsString[(int)PgSqlDbTypes.Box]			= "box";
			DBTypesAsString[(int)PgSqlDbTypes.Bytea]		= "bytea";
			DBTypesAsString[(int)PgSqlDbTypes.Char]			= "char";
			DBTypesAsString[(int)PgSqlDbTypes.Circle]		= "circle";
			DBTypesAsString[(int)PgSqlDbTypes.Date]			= "date";
			// These are PostgreSQL's short type names, e.g. float8 for Double and int2 for
			// Smallint. ConvertStringToDBType accepts these as well as the longer spellings.
			DBTypesAsString[(int)PgSqlDbTypes.Double]		= "float8";
			DBTypesAsString[(int)PgSqlDbTypes.Real]			= "float4";
			DBTypesAsString[(int)PgSqlDbTypes.Inet]			= "inet";
			DBTypesAsString[(int)PgSqlDbTypes.Smallint]		= "int2";
			DBTypesAsString[(int)PgSqlDbTypes.Integer]		= "int4";
			DBTypesAsString[(int)PgSqlDbTypes.Bigint]		= "int8";
			DBTypesAsString[(int)PgSqlDbTypes.Interval]		= "interval";
			DBTypesAsString[(int)PgSqlDbTypes.Line]			= "line";
			DBTypesAsString[(int)PgSqlDbTypes.LSeg]			= "lseg";
			DBTypesAsString[(int)PgSqlDbTypes.Money]		= "money";
			DBTypesAsString[(int)PgSqlDbTypes.Numeric]		= "numeric";
			DBTypesAsString[(int)PgSqlDbTypes.Path]			= "path";
			DBTypesAsString[(int)PgSqlDbTypes.Point]		= "point";
			DBTypesAsString[(int)PgSqlDbTypes.Polygon]		= "polygon";
			DBTypesAsString[(int)PgSqlDbTypes.Refcursor]	= "refcursor";
			DBTypesAsString[(int)PgSqlDbTypes.Text]			= "text";
			DBTypesAsString[(int)PgSqlDbTypes.Time]			= "time";
			DBTypesAsString[(int)PgSqlDbTypes.TimeTz]		= "timetz";
			DBTypesAsString[(int)PgSqlDbTypes.Timestamp]	= "timestamp";
			DBTypesAsString[(int)PgSqlDbTypes.TimestampTz]	= "timestamptz";
			DBTypesAsString[(int)PgSqlDbTypes.Uuid]			= "uuid";
			DBTypesAsString[(int)PgSqlDbTypes.Varchar]		= "varchar";
			DBTypesAsString[(int)PgSqlDbTypes.Json]			= "json";
			DBTypesAsString[(int)PgSqlDbTypes.Jsonb]		= "jsonb";
			DBTypesAsString[(int)PgSqlDbTypes.Geometry]		= "geometry";
			DBTypesAsString[(int)PgSqlDbTypes.Citext]       = "citext";
			DBTypesAsString[(int)PgSqlDbTypes.Xml]          = "xml";
			DBTypesAsString[(int)PgSqlDbTypes.Geography]	= "geography";
			DBTypesAsString[(int)PgSqlDbTypes.Array]        = "array";
		}


		/// <summary>
		/// Gets the DB Type of the driver as the name of the enum member it corresponds with.
		/// </summary>
		/// <param name="dbType"></param>
		/// <returns></returns>
		public override string GetDbTypeAsEnumStringValue(int dbType)
		{
			// Without this check, casting an undefined value and calling ToString would return its
			// digits, e.g. "9999". Callers get "INVALID" instead.
			if(!System.Enum.IsDefined(typeof(PgSqlDbTypes), dbType))
			{
				return "INVALID";
			}
			return ((PgSqlDbTypes)dbType).ToString();
		}
		#endregion


		#region FillNETToDBTypeConversionsList Override
		/// <summary>
		/// Fills the NETToDBTypeConversions list with System.NET Framework -&gt; Specific DB Provider Type Conversions. You can view
		/// this list as a set of rules to convert a System.NET type to a dbtype combination of dbType, length, scale and precision. Some
		/// rules are mandatory, others are optional. Please see the NET2DBTypeConversion class for details. 
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			// Default mappings to db type.
			var dbcLength1 = (Func<int, bool>)(length => length <= 0 || length > 10485760);
			// dbcLength1 and dbcLength2 put every length on exactly one side: 10485760 goes to
			// dbcLength2, while 10485761, 0 and -5 go to dbcLength1. dbcLength5 and dbcLength6
			// split the same way at 2000.
			var dbcLength2 = (Func<int, bool>)(length => length > 0 && length <= 10485760);
			var dbcLength3 = (Func<int, bool>)(length => length <= 0);
			var dbcLength4 = (Func<int, bool>)(length => length < 0);
			var dbcLength5 = (Func<int, bool>)(length => length <= 0 || length > 2000);
			var dbcLength6 = (Func<int, bool>)(length => length > 0 && length <= 2000);
			var dbcLength7 = (Func<int, bool>)(length => length <= 0 || length >= 8192);
			// With dcScale1, precision 10 and scale 2 meet both the Money and Numeric rules. Scale
			// 0 or 3, precision 20, or precision 0 meet only Numeric. A negative precision meets
			// neither.
			var dcPrecision1 = (Func<int, bool> )(p=>(p > 0 && p <= 19));
			var dcPrecision2 = (Func<int, bool> )(p=>(p >= 0));
			var dcScale1 = (Func<int, bool> )(s=>(s > 0 && s <= 2));
			
			// Boolean maps to both Bit and Boolean. The sort order list ranks Boolean (0) ahead of
			// Bit (1).
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Boolean), (int)PgSqlDbTypes.Bit, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Boolean), (int)PgSqlDbTypes.Boolean, 0, 0, 0));
			// Circle has entries in the three type arrays but no rule in this list, while Box,
			// Line, LSeg, Path, Point, Polygon and Geometry all take System.Object.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Box, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Line, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.LSeg, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Path, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Point, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Polygon, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Object), (int)PgSqlDbTypes.Geometry, 0, 0, 0));
			
			// String mappings
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength1, null, null, (int)PgSqlDbTypes.Text, 1073741824, 0, 0));
			// Several string rules can match the same length. A length of 50 meets the Char and
			// Varchar rules (dbcLength2). 0 meets Text, Char (dbcLength3) and Citext. -1 meets
			// those three plus Varchar (dbcLength4). 9000 meets Char, Varchar and Citext. The
			// Json, Jsonb and Xml rules carry no length predicate.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength2, null, null, (int)PgSqlDbTypes.Char,-1, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength3, null, null, (int)PgSqlDbTypes.Char, 10485760, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength2, null, null, (int)PgSqlDbTypes.Varchar, -1, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength4, null, null, (int)PgSqlDbTypes.Varchar, 10485760, 0, 0)); 
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), dbcLength7, null, null, (int)PgSqlDbTypes.Citext, 1073741824, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), null, null, null, (int)PgSqlDbTypes.Json, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), null, null, null, (int)PgSqlDbTypes.Jsonb, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), null, null, null, (int)PgSqlDbTypes.Xml, 0, 0, 0)); 

			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.TimeSpan), (int)PgSqlDbTypes.Time, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.TimeSpan), (int)PgSqlDbTypes.Interval, 0, 0, 0));

			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)PgSqlDbTypes.Date, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)PgSqlDbTypes.Timestamp, 0, 0, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)PgSqlDbTypes.TimestampTz, 0, 0, 0));

			// Decimal. When precision is > 0 and <= 19 and scale is > 0 and <= 2, go to money
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, dcPrecision1, dcScale1, (int)PgSqlDbTypes.Money, 0, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, dcPrecision2, null, (int)PgSqlDbTypes.Numeric, 0, -1, -1));

			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTimeOffset), (int)PgSqlDbTypes.TimeTz, 0, 0, 0));
			
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Net.IPAddress), (int)PgSqlDbTypes.Inet, 0, 0, 0));

			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Int16), (int)PgSqlDbTypes.Smallint, 0, -1, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Int32), (int)PgSqlDbTypes.Integer, 0, -1, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Int64), (int)PgSqlDbTypes.Bigint, 0, -1, 0));
			
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Double), (int)PgSqlDbTypes.Double, 0, -1, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Single), (int)PgSqlDbTypes.Real, 0, -1, 0));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Guid), (int)PgSqlDbTypes.Uuid, -1, -1, -1));
			
			// byte arrays go to Bytea
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), dbcLength5, null, null, (int)PgSqlDbTypes.Bytea, 0, 0, 0));
			// Byte arrays of length 1 to 2000 take this rule and all other lengths the one above.
			// Both map to Bytea and differ only in the length value passed.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), dbcLength6, null, null, (int)PgSqlDbTypes.Bytea, -1, 0, 0));

			// Spatial types
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialGeometry), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialGeometryCollection), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialGeography), (int)PgSqlDbTypes.Geography, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialLineString), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialMultiLineString), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialMultiPoint), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialMultiPolygon), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialPoint), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(SpatialPolygon), (int)PgSqlDbTypes.Geometry, -1, -1, -1));
		}
		#endregion


		#region FillDBTypeSortOrderList Override
		/// <summary>
		/// Fills the DBTypeSortOrderList with type categories. This is used by converters to find the most appropriate converting
		/// rule for converting other data types to the .NET provider types. Within a category all dbtypes (which are still distinct)
		/// are assigned a value. Lower values are considered "more preferred". The class will filter out all unsupported dbtypes so
		/// you don't need to filter them out.
		/// </summary>
		protected override void FillDBTypeSortOrderList()
		{
			// category boolean type
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Boolean, 0);
			// Values restart at 0 in every category, so they only rank types against others in the
			// same category.
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Bit, 1);

			// category spatial type 
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Box, 0);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Line, 1);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.LSeg, 2);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Path, 3);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Point, 4);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Polygon, 5);

			// category character type 
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Varchar, 0);
			// Within character types Varchar is preferred, then Char, then Text, with Json, Jsonb,
			// Citext and Xml after those.
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Char, 1);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Text, 2);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Json, 3);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Jsonb, 4);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Citext, 5);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Xml, 6);
			
			// category date time type
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Date, 0);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Timestamp, 1);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.TimestampTz, 2);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Time, 3);
			SortOrderPerDBType.Add((int)PgSqlDbTypes.TimeTz, 4);
			
			// category currency type
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Numeric, 0);
			// Numeric (0) is preferred over Money (1) for decimal values.
			SortOrderPerDBType.Add((int)PgSqlDbTypes.Money, 1);
		}

		/// <summary> Gets the supported decimal-like data types. Overridden as Postgre doesn't support Decimal</summary>
		protected override List<int> GetDecimalTypes()
		{
			return new List<int>() {(int)PgSqlDbTypes.Numeric};
		}


		/// <summary> Gets the supported currency data types. Overridden as Postgre doesn't support Decimal</summary>
		protected override List<int> GetCurrencyTypes()
		{
			return new List<int>() {(int)PgSqlDbTypes.Money};
		}


		/// <summary> Gets the supported fixed length types. Overridden as Postgre doesn't support Decimal</summary>
		protected override List<int> GetFixedLengthTypes()
		{
			return new List<int>() {(int)PgSqlDbTypes.Char};
		}
		

		/// <summary> Gets the supported variable length types. Overridden as Postgre doesn't support Decimal</summary>
		protected override List<int> GetVariableLengthTypes()
		{
			// Char is the only fixed-length type; Text, Json, Jsonb, Citext and Xml count as
			// variable-length alongside Varchar.
			return new List<int>() {(int)PgSqlDbTypes.Varchar, (int)PgSqlDbTypes.Text, (int)PgSqlDbTypes.Json, (int)PgSqlDbTypes.Jsonb, (int)PgSqlDbTypes.Citext, (int)PgSqlDbTypes.Xml};
		}
		#endregion


		#region Type Mapping
		/// <summary> Converts the user defined type in the schema to the DBType enum as defined by the driver.</summary>
		/// <param name="dbTypeName">user defined type in schema</param>
		/// <returns>A value of the driver defined type as int (= the enum value)</returns>
		public override int ConvertStringToDBType(string dbTypeName)
		{
			// Lower-casing first makes the match case-insensitive, so "INT4", "int4" and "integer"
			// all give Integer. A null name throws NullReferenceException here. Any unlisted name,
			// such as "cidr", falls through to Varchar.
			return dbTypeName.ToLowerInvariant() switch
			{
				"array" => (int)PgSqlDbTypes.Array,
				"bool" => (int)PgSqlDbTypes.Boolean,
				"boolean" => (int)PgSqlDbTypes.Boolean,
				"bit" => (int)PgSqlDbTypes.Bit,
				"box" => (int)PgSqlDbTypes.Box,
				"bytea" => (int)PgSqlDbTypes.Bytea,
				"char" => (int)PgSqlDbTypes.Char,
				"character" => (int)PgSqlDbTypes.Char,
				"citext" => (int)PgSqlDbTypes.Citext,
				"circle" => (int)PgSqlDbTypes.Circle,
				"date" => (int)PgSqlDbTypes.Date,
				"inet" => (int)PgSqlDbTypes.Inet,
				"real" => (int)PgSqlDbTypes.Real,
				"float4" => (int)PgSqlDbTypes.Real,
				"single precision" => (int)PgSqlDbTypes.Real,
				"float8" => (int)PgSqlDbTypes.Double,
				"double precision" => (int)PgSqlDbTypes.Double,
				"geometry" => (int)PgSqlDbTypes.Geometry,
				"geography" => (int)PgSqlDbTypes.Geography,
				"int2" => (int)PgSqlDbTypes.Smallint,
				"smallint" => (int)PgSqlDbTypes.Smallint,
				"int4" => (int)PgSqlDbTypes.Integer,
				"integer" => (int)PgSqlDbTypes.Integer,
				"int8" => (int)PgSqlDbTypes.Bigint,
				"bigint" => (int)PgSqlDbTypes.Bigint,
				"interval" => (int)PgSqlDbTypes.Interval,
				"json" => (int)PgSqlDbTypes.Json,
				"jsonb" => (int)PgSqlDbTypes.Jsonb,
				"line" => (int)PgSqlDbTypes.Line,
				"lseg" => (int)PgSqlDbTypes.LSeg,
				"money" => (int)PgSqlDbTypes.Money,
				"numeric" => (int)PgSqlDbTypes.Numeric,
				"path" => (int)PgSqlDbTypes.Path,
				"point" => (int)PgSqlDbTypes.Point,
				"polygon" => (int)PgSqlDbTypes.Polygon,
				"refcursor" => (int)PgSqlDbTypes.Refcursor,
				"text" => (int)PgSqlDbTypes.Text,
				"user-defined" => (int)PgSqlDbTypes.Text,  // this is for view columns whose concrete type could not be determined.
				"time" => (int)PgSqlDbTypes.Time,
				"time without time zone" => (int)PgSqlDbTypes.Time,
				"time without timezone" => (int)PgSqlDbTypes.Time,
				"timetz" => (int)PgSqlDbTypes.TimeTz,
				"time with time zone" => (int)PgSqlDbTypes.TimeTz,
				"time with timezone" => (int)PgSqlDbTypes.TimeTz,
				"timestamp" => (int)PgSqlDbTypes.Timestamp,
				"timestamp without time zone" => (int)PgSqlDbTypes.Timestamp,
				"timestamp without timezone" => (int)PgSqlDbTypes.Timestamp,
				"timestamptz" => (int)PgSqlDbTypes.TimestampTz,
				"timestamp with time zone" => (int)PgSqlDbTypes.TimestampTz,
				"timestamp with timezone" => (int)PgSqlDbTypes.TimestampTz,
				"uuid" => (int)PgSqlDbTypes.Uuid,
				"varchar" => (int)PgSqlDbTypes.Varchar,
				"character varying" => (int)PgSqlDbTypes.Varchar,
				"xml" => (int)PgSqlDbTypes.Xml,

				// default mapping
				_ => (int)PgSqlDbTypes.Varchar
			};
		}
		#endregion


		#region DBTypeIsNumeric Override
		/// <summary>
		/// Checks the type of the DBType (int) passed in and returns true if it's a numeric type, false otherwise. 
		/// </summary>
		/// <param name="dbType">The DBType as int of which to check the type.</param>
		/// <returns>true if numeric, false otherwise.</returns>
		public override bool DBTypeIsNumeric(int dbType)
		{
			var toReturn = false;
			// Casting an undefined int does not throw; it simply equals none of the members below,
			// so the result is false. Money counts as numeric here; Bit does not.
			PgSqlDbTypes dbTypeAsPgType = (PgSqlDbTypes)dbType;
			if( dbTypeAsPgType == PgSqlDbTypes.Integer || 
				dbTypeAsPgType == PgSqlDbTypes.Smallint ||
				dbTypeAsPgType == PgSqlDbTypes.Bigint ||
				dbTypeAsPgType == PgSqlDbTypes.Real ||
				dbTypeAsPgType == PgSqlDbTypes.Double ||
				dbTypeAsPgType == PgSqlDbTypes.Numeric ||
				dbTypeAsPgType == PgSqlDbTypes.Money )
			{
				toReturn = true;
			}
			return toReturn;
		}
		#endregion


		#region Driver interface implementation

		/// <summary>
		/// Creates a new CatalogRetriever instance, specific for this driver. It's up to you to write an implementation for this
		/// class. You might want to use configuration settings for the driver's configuration section to control which system table IDs
		/// to use. 
		/// </summary>
		/// <returns>a new DBCatalogRetriever instance if there's catalog support, or null</returns>
		public override DBCatalogRetriever CreateCatalogRetriever()
		{
			return new PostgreSqlCatalogRetriever(this);
		}

		/// <summary>
		/// Creates a new ConnectionDataCollector which implements the driver specific code to pull connection information from databases
		/// when they're loaded or refreshed.
		/// </summary>
		/// <returns>a new ConnectionDataCollector instance</returns>
		public override ConnectionDataBase CreateConnectionDataCollector()
		{
			return new PostgreSqlConnectionData(this);
		}

		
		/// <summary>
		/// Gets all the catalog names found in the database specified by the connection string. For Postgre we return the connection element
		/// or the 'postgres' default catalog
		/// </summary>
		/// <returns>A list of catalog names</returns>
		public override List<string> GetAllCatalogNames()
		{
			var toReturn = new List<string>();
			// Exactly one catalog is returned: the configured catalog name, or "postgres" when the
			// lookup yields null.
			var catalogName = this.ConnectionElements.GetValue(ConnectionElement.CatalogName) ?? "postgres";
			toReturn.Add(catalogName);
			return toReturn;
		}
		

		/// <summary>
		/// Gets all the schema names found in the database specified by the connection string 
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the schema names for</param>
		/// <returns>A list of schema names</returns>
		public override List<string> GetAllSchemaNames(string catalogName)
		{
			var schemaTable = new DataTable();
			using(DbConnection conn = this.CreateConnection())
			{
				base.SetCatalogNameAsDefault(conn, catalogName);
				DbDataAdapter adapter = base.CreateDataAdapter(conn, @"SELECT * FROM information_schema.schemata");
				adapter.Fill(schemaTable);
				var toReturnList = schemaTable.AsEnumerable()
											  .Select(row => new { Row=row, SchemaName = row.Value<string>("schema_name")})
											  .Where(g => !g.SchemaName.StartsWith("pg_") && g.SchemaName.ToLowerInvariant() != "information_schema")
											  .Select(g => g.SchemaName);
				return toReturnList.ToList();
			}
		}

		/// <summary>
		/// Gets all the stored procedure names defined in the target database, per schema. The only element in the DBElementName objects returned should 
		/// be the name of the stored procedure, without schema owner prefix.
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the stored procedure names for</param>
		/// <param name="schemaName">Name of the schema to retrieve the stored procedure names for</param>		
		/// <returns>A list of stored procedure names but no other info</returns>
		public override List<DBElementName> GetAllStoredProcedureNames(string catalogName, string schemaName)
		{
			return GetAllProcsOrTableValuedFunctionNames(catalogName, schemaName, true);
		}


		/// <summary>
		/// Gets all the table valued function names defined in the target database, per schema. The only element in the DBElementName objects returned should 
		/// be the name of the function, without schema owner prefix.
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the function names for</param>
		/// <param name="schemaName">Name of the schema to retrieve the function names for</param>		
		/// <returns>A list of function names but no other info</returns>
		public override List<DBElementName> GetAllTableValuedFunctionNames(string catalogName, string schemaName)
		{
			return GetAllProcsOrTableValuedFunctionNames(catalogName, schemaName, false);
		}
		

		/// <summary>
		/// Gets all the tablenames defined in the target database, per schema. The only element in the DBElementName objects returned should be the 
		/// name of the table, without schema owner prefix.
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the table names for</param>
		/// <param name="schemaName">Name of the schema to retrieve the table names for</param>
		/// <returns>A list of table names but no other info</returns>
		public override List<DBElementName> GetAllTableNames(string catalogName, string schemaName)
		{
			// PostgreSql doesn't have separate lists for tables and views, so we have to filter each out.
			var tableQuery = @"SELECT t.table_name, obj_description(c.oid, 'pg_class') as table_comment FROM 
												information_schema.tables t
													INNER JOIN 
												pg_class c ON c.relname = t.table_name 
													INNER JOIN 
												pg_namespace s ON s.nspname = t.table_schema AND s.oid = c.relnamespace 
											WHERE t.table_schema = @schemaName AND t.table_type='BASE TABLE'";
			// pg_class is joined on the name and then narrowed through pg_namespace on both name
			// and oid. This ensures a same-named relation in another schema adds no row and
			// supplies no comment.
			using(DbConnection conn = this.CreateConnection())
			{
				base.SetCatalogNameAsDefault(conn, catalogName);
				DbDataAdapter adapter = base.CreateDataAdapter(conn, tableQuery);
				AddSchemaNameParameter(adapter, schemaName);
				var tableTable = new DataTable();
				adapter.Fill(tableTable);
				// Tables whose name starts with "pg_ts_" in any casing are dropped from the
				// result.
				var toReturn = tableTable.AsEnumerable()
										 .Select(row => new { Row=row, TableName = row.Value<string>("table_name")})
										 .Where(g => !g.TableName.ToLowerInvariant().StartsWith("pg_ts_"))
										 .Select(g => new DBElementName(g.TableName, g.Row.Value<string>("table_comment")));
				return toReturn.ToList();
			}
		}


		/// <summary>
		/// Gets all the views defined in the target database, per schema. The only element in the DBElementName objects returned should be the 
		/// name of the view, without schema owner prefix.
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the view names for</param>
		/// <param name="schemaName">Name of the schema to retrieve the view names for</param>
		/// <returns>A list of view names but no other info</returns>
		public override List<DBElementName> GetAllViewNames(string catalogName, string schemaName)
		{
			var toReturn = new List<DBElementName>();

			var viewQuery = @"SELECT t.table_name, obj_description(c.oid, 'pg_class') as table_comment 
											FROM  
												information_schema.views t
													INNER JOIN 
												pg_class c ON c.relname = t.table_name
													INNER JOIN 
												pg_namespace s ON s.nspname = t.table_schema AND s.oid = c.relnamespace 
											WHERE t.table_schema = @schemaName";
			// Views are read with the same name-and-namespace join as tables, so each view gets
			// its own comment only.
			using(DbConnection conn = this.CreateConnection())
			{
				base.SetCatalogNameAsDefault(conn, catalogName);
				DbDataAdapter adapter = base.CreateDataAdapter(conn, viewQuery);
				AddSchemaNameParameter(adapter, schemaName);
				var viewTable = new DataTable();
				adapter.Fill(viewTable);
				viewTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>("table_name"), row.Value<string>("table_comment")))
										.ForEach(l => toReturn.Add(l));
			}

			// materialized views only in server >= 9.3
			if((this.MajorServerVersionNumber >= 9 && this.MinorServerVersionNumber >= 3) || this.MajorServerVersionNumber > 9)
			{
				// includes materialized view names
				viewQuery = @"SELECT matviewname as table_name from pg_matviews WHERE schemaname = @schemaName";
				// The version test above admits 9.3 and later. 9.3 and 9.10 pass the first clause,
				// 10.0 passes the second, and 9.2 or 8.4 pass neither. Materialized views are read
				// over a second connection and appended after the regular views, with an empty
				// comment and IsMaterializedView set.
				using(DbConnection conn = this.CreateConnection())
				{
					base.SetCatalogNameAsDefault(conn, catalogName);
					DbDataAdapter adapter = base.CreateDataAdapter(conn, viewQuery);
					AddSchemaNameParameter(adapter, schemaName);
					var viewTable = new DataTable();
					adapter.Fill(viewTable);
					viewTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>("table_name"), string.Empty){IsMaterializedView=true})
											.ForEach(l => toReturn.Add(l));
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Produce a summary string which tells the user what the driver connects too. This can be a filename, ip address / name with
		/// port address, a catalog name, schema name. The routine should return all necessary items to gain the uniqueness of the
		/// connection to the target. For a full example, see the interface class specification documentation for this routine
		/// </summary>
		/// <returns>a string value which will display what the driver connects too</returns>
		public override string GetTargetDescription()
		{
			// Gives, for example, "PostgreSql DBDriver (Server: dbhost. Version: ...)", with the
			// server element and version as reported.
			return string.Format("{0} (Server: {1}. Version: {2}.)", this.DBDriverType, 
				this.ConnectionElements[ConnectionElement.Server], 
				this.ServerVersion);
		}


		/// <summary>
		/// Constructs a connection string using the passed in key value pairs. It's up to the driver how these are put into a connection string,
		/// it's up to the driver to use its knowledge of the connection string format to put these pairs into a connection string. The driver has to
		/// use the right delimiter for pairs and assignments. It also has to encrypt passwords / usernames etc. much like it has to decrypt those 
		/// tokens found in the string. The database driver gets back a list of raw, unencrypted key value pairs. The driver should encrypt passwords
		/// and other values inside the connectionstring as necessary.
		/// </summary>
		/// <param name="connectionElementsToUse">A dictionary with the key/value pairs to put into a connection string</param>
		/// <returns>a connection string with properly encrypted passwords etc</returns>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElementsToUse)
		{
			var toReturn = new StringBuilder();
			// Each of the five elements is always written; a missing one is passed as an empty
			// value. SslMode is only written when the element is present and its value is not
			// "disable" in any casing, so "Disable" is omitted too. Custom fragments are appended
			// last.
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Database", connectionElementsToUse.GetValue(ConnectionElement.CatalogName) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Server", connectionElementsToUse.GetValue(ConnectionElement.Server) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Port", connectionElementsToUse.GetValue(ConnectionElement.Port) ?? string.Empty);
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "User Id", connectionElementsToUse.GetValue(ConnectionElement.Username) ?? string.Empty);				
			DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "Password", connectionElementsToUse.GetValue(ConnectionElement.Password) ?? string.Empty);				
			if (connectionElementsToUse.ContainsKey(ConnectionElement.SslModePostgreSql))
			{
				var sslModeSetting = connectionElementsToUse.GetValue(ConnectionElement.SslModePostgreSql) ?? string.Empty;
				if (sslModeSetting.ToLowerInvariant() != "disable")
				{
					DbConnectionStringBuilder.AppendKeyValuePair(toReturn, "SslMode", sslModeSetting);
				}
			}
			AppendCustomFragmentsToConnectionString(toReturn, connectionElementsToUse);
			return toReturn.ToString();
		}


		/// <summary>
		/// Gets all sequences supported by the target database
		/// </summary>
		/// <returns>
		/// A list of all system defined sequences by the target database
		/// </returns>
		public override List<DBSequence> GetAllSystemSequences()
		{
			// A single system sequence, "SystemIdentity", is reported regardless of the connected
			// server.
			return new List<DBSequence>() { new DBSequence("SystemIdentity")};
		}


		/// <returns>the default schema name for the target RDBMS</returns>
		public override string GetDefaultSchemaName()
		{
			return "public";
		}
		#endregion

		/// <summary>
		///     Obtains the db provider factory instance.
		/// </summary>
		/// <returns>instance of the factory, or null if not possible</returns>
		protected override DbProviderFactory ObtainDbProviderFactoryInstance() => NpgsqlFactory.Instance;


		/// <summary>
		/// Only Char, Varchar, Citext, Json and Jsonb parameters get an explicit NpgsqlDbType set
		/// through reflection. Every other type, and every lookup below that finds nothing, returns
		/// the parameter exactly as the base class built it.
		/// </summary>
		public override DbParameter CreateParameter(DbCommand parentCommand, DBStoredProcedureParameter parameter)
		{
			var toReturn = base.CreateParameter(parentCommand, parameter);

			// character and json typed parameters get an explicit NpgsqlDbType.
			switch(parameter.TypeDefinition.DBType)
			{
				case (int)PgSqlDbTypes.Char:
				case (int)PgSqlDbTypes.Varchar:
				case (int)PgSqlDbTypes.Citext:
				case (int)PgSqlDbTypes.Json:
				case (int)PgSqlDbTypes.Jsonb:
					break;
				default:
					return toReturn;
			}

			// The enum is looked up by simple name in the assembly that defines the command's
			// runtime type. A command from another provider yields null here, and the parameter is
			// returned untouched.
			var typeEnumType = parentCommand.GetType()
											.Assembly.GetTypes()
											.FirstOrDefault(t => t.IsEnum && t.Name == "NpgsqlDbType");
			if(typeEnumType == null)
			{
				// not this type, apparently not the right assembly loaded/referenced. Return toReturn
				return toReturn;
			}

			// find enum member's value whose name is equal to the string in GetDbTypeAsEnumStringValue() for the parameter's db type. If not found, return toReturn, otherwise pass
			// the enum value to the parameter assuming the property is a property of type NpgsqlDbType
			var enumValue = typeEnumType.GetEnumValues()
										.Cast<object>()
										.FirstOrDefault(v => Enum.GetName(typeEnumType, v) == GetDbTypeAsEnumStringValue(parameter.TypeDefinition.DBType));
			// Matching is by member name, so this relies on the PgSqlDbTypes member name equalling
			// the NpgsqlDbType member name; for example, PgSqlDbTypes.Jsonb gives "Jsonb". If no
			// name matches, the parameter keeps whatever type the base class gave it.
			if(enumValue == null)
			{
				// not the right enum type.
				return toReturn;
			}
			// The property is looked up by name on the parameter's runtime type, so a parameter
			// object without an NpgsqlDbType property is returned unchanged.
			var parameterDbTypeProperty = toReturn.GetType().GetProperty("NpgsqlDbType");
			if(parameterDbTypeProperty == null)
			{
				return toReturn;
			}
			parameterDbTypeProperty.SetValue(toReturn, (Enum)enumValue);
			return toReturn;
		}
		

		/// <summary>
		/// Gets all the stored procedure names defined in the target database, per schema. The only element in the DBElementName objects returned should 
		/// be the name of the stored procedure, without schema owner prefix.
		/// </summary>
		/// <param name="catalogName">Name of the catalog to retrieve the stored procedure names for</param>
		/// <param name="schemaName">Name of the schema to retrieve the stored procedure names for</param>		
		/// <param name="procs">if set to true returns procedures (functions which do not return a result) otherwise table valued functions</param>
		/// <returns>A list of stored procedure names but no other info</returns>
		private List<DBElementName> GetAllProcsOrTableValuedFunctionNames(string catalogName, string schemaName, bool procs)
		{
			// DISTINCT applies to all four selected columns. Overloads that share a name but
			// differ in return type or comment therefore still give one row each, with the same
			// routine_name.
			string spQuery = @"SELECT DISTINCT r.proname AS routine_name, proretset AS returnsResultSet, obj_description(r.oid, 'pg_proc') as proc_comment, t.typname AS returnType 
								FROM pg_proc r 
									INNER JOIN pg_namespace n on r.pronamespace = n.oid
									INNER JOIN pg_type t on r.prorettype = t.oid
								WHERE n.nspname = @schemaName";

			if(procs)
			{
				// only procedures return non refcursor
				spQuery += " and t.typname!='refcursor'";
				
				// if server is v11 or higher, we have to filter out procedures (prokind='p')
				if(this.MajorServerVersionNumber >= 11)
				{
					// The prokind clause is only added for major version 11 and later; older
					// servers get the query without it. Rows with prokind 'p' are left out of this
					// list.
					spQuery += " and r.prokind!='p'";
				}
			}
			else
			{
				// Only set-returning routines (proretset 't') that don't return refcursor count as
				// table valued functions. Such a routine also passes the procs filter above, so it
				// appears in both this list and the stored procedure list.
				spQuery += " and proretset='t' and t.typname!='refcursor'";
			}

			using(DbConnection conn = this.CreateConnection())
			{
				base.SetCatalogNameAsDefault(conn, catalogName);
				DbDataAdapter adapter = base.CreateDataAdapter(conn, spQuery);
				AddSchemaNameParameter(adapter, schemaName);
				var spTable = new DataTable();
				adapter.Fill(spTable);
				// A null comment becomes an empty string.
				var toReturn = spTable.AsEnumerable().Select(row => new DBElementName(row.Value<string>("routine_name"), row.Value<string>("proc_comment") ?? string.Empty));
				return toReturn.ToList();
			}
		}


		/// <summary>
		/// Adds the schema name as the @schemaName parameter to the select command of the adapter specified.
		/// </summary>
		/// <param name="adapter">the adapter whose select command receives the parameter</param>
		/// <param name="schemaName">the schema name to pass as value</param>
		private static void AddSchemaNameParameter(DbDataAdapter adapter, string schemaName)
		{
			var schemaNameParameter = adapter.SelectCommand.CreateParameter();
			schemaNameParameter.ParameterName = "@schemaName";
			// A null schema name is sent as an empty string rather than DBNull. The parameter name
			// must match the @schemaName placeholder used in every query of this class.
			schemaNameParameter.Value = schemaName ?? string.Empty;
			adapter.SelectCommand.Parameters.Add(schemaNameParameter);
		}


		/// <summary>
		/// Gets the driver version of this driver 
		/// </summary>
		/// <returns>the driver version of this driver</returns>
		private static string GetDriverVersion()
		{
			// This must be static because it runs in the base constructor's argument list, before
			// the instance exists. It reads the file version of the assembly file on disk.
			return FileVersionInfo.GetVersionInfo(typeof(PostgreSqlDBDriver).Assembly.Location).FileVersion;
		}

	}
}
