/*
 * Sets up an Oracle driver on top of a shared driver base. The constructor hands the base the
 * identity strings and a version read from the assembly file, then calls InitDataStructures. The
 * overrides fill per-type lookup tables keyed by Oracle type numbers: three arrays indexed by
 * OracleDbTypes, a list of .NET-to-database conversions gated by length or precision predicates, a
 * rank table, the fixed and variable length type lists, and the provider invariant name.
 * CreateParameter adjusts the base's parameters for cursor types by setting a provider property
 * through reflection, and caches the reflected type and property on the instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// Simple DbDriver wrapper class for Oracle databases.
	/// </summary>
	public class OracleDBDriver : OracleDBDriverBase
	{
		#region Class Member Declarations
		private const string driverType = "Oracle DBDriver using MS Oracle";
		private const string driverVendor = "Northwind Tools bv";
		private const string driverCopyright = "(c)2002-2025 Northwind Tools, all rights reserved.";
		/// <summary>
		/// Identifier string handed to the base constructor unchanged.
		/// </summary>
		private const string driverID = "DE158D99-1B10-4d88-8DEA-888E7930FF40"; // Globally unique driver identifier
		/// <summary>
		/// Cache for the provider's OracleType enum, found by reflection on the first cursor
		/// parameter. It stays null when the lookup fails, so the lookup is tried again on the next
		/// cursor parameter.
		/// </summary>
		private Type _oracleDbTypeEnum;
		/// <summary>
		/// Cache for the OracleType property of the provider's parameter class. It is filled lazily
		/// alongside the enum field and shared by all later cursor parameters of this instance.
		/// </summary>
		private PropertyInfo _parameterOracleTypeProperty;
		#endregion

		#region Class Constructor
		/// <summary>
		/// GetDriverVersion is static because it runs as a base constructor argument, before the
		/// instance exists.
		/// </summary>
		public OracleDBDriver() : base(47, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
		{
			// Runs once per instance, after the base constructor has received the identity values.
			this.InitDataStructures();
		}
		#endregion

		#region Base Class Override
		
		/// <summary>
		/// Builds the parameter through the base, then changes it only when the parameter's
		/// declared type is a cursor. Any other parameter is returned exactly as the base created
		/// it.
		/// </summary>
		public override DbParameter CreateParameter(DbCommand parentCommand, DBStoredProcedureParameter parameter)
		{
			var toReturn = base.CreateParameter(parentCommand, parameter);
			// Compares against the OracleDbType enum, not the OracleDbTypes enum that indexes the
			// arrays in FillDbTypeConvertArrays.
			if(parameter.TypeDefinition.DBType == (int)OracleDbType.Cursor)
			{
				if(_oracleDbTypeEnum == null)
				{
					// The enum is looked up in whatever assembly defines the concrete parameter
					// class. If that assembly has no such type, the lookup yields null and the
					// cursor type is never set.
					_oracleDbTypeEnum = toReturn.GetType().Assembly.GetType("System.Data.OracleClient.OracleType");
				}
				if(_parameterOracleTypeProperty == null)
				{
					// Reflection is used so this code needs no compile-time reference to the
					// provider's parameter class. It is read from the type of the first cursor
					// parameter seen and then reused.
					_parameterOracleTypeProperty = toReturn.GetType().GetProperty("OracleType");
				}
				// Both lookups must succeed. Otherwise the parameter keeps whatever type the base
				// gave it and no exception is raised here.
				if(_oracleDbTypeEnum != null && _parameterOracleTypeProperty != null)
				{
					// Enum.Parse turns the member name into the provider's enum value, and the
					// third argument is null because OracleType is not an indexed property.
					_parameterOracleTypeProperty.SetValue(toReturn, Enum.Parse(_oracleDbTypeEnum, "Cursor"), null);
				}
			}
			// The same object the base created is returned, changed in place when it is a cursor
			// parameter.
			return toReturn;
		}


		#region Data structures initialization

		/// <summary>
		/// Fills the Db Type conversion arrays pointed to from the inherited datafields DBTypesAsString and DBTypesAsNETType. This array
		/// is used to convert a databasetype to it's proper .NET object type and a string representation.
		/// </summary>
		protected override void FillDbTypeConvertArrays()
		{
			// DBTypesAsProviderType
			// order has to be according to OracleDbType enum
			this.DBTypesAsProviderType[(int)OracleDbTypes.BFile] = "BFile";
			// The three blocks fill three parallel arrays at the same index, so each type's
			// provider type name, .NET type and display name line up. PL/SQL integer subtypes such
			// as BINARY_INTEGER, NATURAL, POSITIVE and SIGNTYPE all share the Int32 provider type.
			this.DBTypesAsProviderType[(int)OracleDbTypes.BinaryInteger] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Blob] = "Blob";
			// BOOLEAN is carried as a single byte here, and its .NET type below is byte to match.
			this.DBTypesAsProviderType[(int)OracleDbTypes.Boolean] = "Byte";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Char] = "Char";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Character] = "Char";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Clob] = "Clob";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Date] = "DateTime";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Dec] = "Number";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Decimal] = "Number";
			this.DBTypesAsProviderType[(int)OracleDbTypes.DoublePrecision] = "Double";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Float] = "Double";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Int] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Integer] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.IntervalDayToSecond] = "IntervalDayToSecond";
			this.DBTypesAsProviderType[(int)OracleDbTypes.IntervalYearToMonth] = "IntervalYearToMonth";
			// LONG is given the LongVarChar provider type, the same type the string conversions
			// use for their long-text LOB entry.
			this.DBTypesAsProviderType[(int)OracleDbTypes.Long] = "LongVarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.LongRaw] = "LongRaw";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Natural] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.NaturalN] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.NChar] = "NChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.NClob] = "NClob";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Number] = "Number";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Numeric] = "Number";
			this.DBTypesAsProviderType[(int)OracleDbTypes.NVarChar2] = "NVarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.PlsInteger] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Positive] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.PositiveN] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Raw] = "Raw";
			// REAL uses the Float provider type and float in .NET, while DOUBLE PRECISION and
			// FLOAT above use Double.
			this.DBTypesAsProviderType[(int)OracleDbTypes.Real] = "Float";
			// REF CURSOR uses the Cursor provider type. Its .NET type below is object because a
			// cursor has no single scalar value.
			this.DBTypesAsProviderType[(int)OracleDbTypes.RefCursor] = "Cursor";
			// ROWID, UROWID and XMLTYPE are all treated as VarChar and handled as strings in .NET.
			this.DBTypesAsProviderType[(int)OracleDbTypes.RowId] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.SignType] = "Int32";
			this.DBTypesAsProviderType[(int)OracleDbTypes.SmallInt] = "Int16";
			this.DBTypesAsProviderType[(int)OracleDbTypes.String] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.TimeStamp] = "Timestamp";
			this.DBTypesAsProviderType[(int)OracleDbTypes.TimeStampWithLocalTimeZone] = "TimestampLocal";
			this.DBTypesAsProviderType[(int)OracleDbTypes.TimeStampWithTimeZone] = "TimestampWithTZ";
			this.DBTypesAsProviderType[(int)OracleDbTypes.URowId] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.VarChar] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.VarChar2] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.XmlType] = "VarChar";
			this.DBTypesAsProviderType[(int)OracleDbTypes.Float4] = "Double";
			this.DBTypesAsProviderType[(int)OracleDbTypes.BinaryDouble] = "Double";
			this.DBTypesAsProviderType[(int)OracleDbTypes.BinaryFloat] = "Float";
			
			// DBTypesAsNETType
			this.DBTypesAsNETType[(int)OracleDbTypes.BFile] = typeof(byte[]);
			// The .NET type is set separately from the provider name, so the two do not always
			// look alike. For example, FLOAT uses the provider name "Double" but the .NET type
			// decimal.
			this.DBTypesAsNETType[(int)OracleDbTypes.BinaryInteger] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.Blob] = typeof(byte[]);
			this.DBTypesAsNETType[(int)OracleDbTypes.Boolean] = typeof(byte);
			this.DBTypesAsNETType[(int)OracleDbTypes.Char] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.Character] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.Clob] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.Date] = typeof(System.DateTime);
			this.DBTypesAsNETType[(int)OracleDbTypes.Dec] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.Decimal] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.DoublePrecision] = typeof(double);
			this.DBTypesAsNETType[(int)OracleDbTypes.Float] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.Int] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.Integer] = typeof(int);
			// INTERVAL DAY TO SECOND maps to TimeSpan. The reverse conversion for TimeSpan is
			// IntervalDaySecond in FillNETToDBTypeConversionsList.
			this.DBTypesAsNETType[(int)OracleDbTypes.IntervalDayToSecond] = typeof(TimeSpan);
			// INTERVAL YEAR TO MONTH maps to long, matching the Int64 to IntervalYearMonth
			// conversion added later.
			this.DBTypesAsNETType[(int)OracleDbTypes.IntervalYearToMonth] = typeof(long);
			this.DBTypesAsNETType[(int)OracleDbTypes.Long] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.LongRaw] = typeof(byte[]);
			this.DBTypesAsNETType[(int)OracleDbTypes.Natural] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.NaturalN] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.NChar] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.NClob] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.Number] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.Numeric] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.NVarChar2] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.PlsInteger] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.Positive] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.PositiveN] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.Raw] = typeof(byte[]);
			this.DBTypesAsNETType[(int)OracleDbTypes.Real] = typeof(float);
			// A cursor is stored as object because the value is a result set rather than a single
			// column value.
			this.DBTypesAsNETType[(int)OracleDbTypes.RefCursor] = typeof(System.Object);
			this.DBTypesAsNETType[(int)OracleDbTypes.RowId] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.SignType] = typeof(int);
			this.DBTypesAsNETType[(int)OracleDbTypes.SmallInt] = typeof(short);
			this.DBTypesAsNETType[(int)OracleDbTypes.String] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.TimeStamp] = typeof(System.DateTime);
			this.DBTypesAsNETType[(int)OracleDbTypes.TimeStampWithLocalTimeZone] = typeof(System.DateTime);
			this.DBTypesAsNETType[(int)OracleDbTypes.TimeStampWithTimeZone] = typeof(System.DateTime);
			this.DBTypesAsNETType[(int)OracleDbTypes.URowId] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.VarChar] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.VarChar2] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.XmlType] = typeof(string);
			this.DBTypesAsNETType[(int)OracleDbTypes.Float4] = typeof(decimal);
			this.DBTypesAsNETType[(int)OracleDbTypes.BinaryDouble] = typeof(double);
			this.DBTypesAsNETType[(int)OracleDbTypes.BinaryFloat] = typeof(float);

			// fill arrays with info, 0-based.
			this.DBTypesAsString[(int)OracleDbTypes.BFile] = "BFILE";
			// These are the type names as written in Oracle DDL and PL/SQL. Multi-word types such
			// as "DOUBLE PRECISION" keep their spaces.
			this.DBTypesAsString[(int)OracleDbTypes.BinaryInteger] = "BINARY_INTEGER";
			this.DBTypesAsString[(int)OracleDbTypes.Blob] = "BLOB";
			this.DBTypesAsString[(int)OracleDbTypes.Boolean] = "BOOLEAN";
			this.DBTypesAsString[(int)OracleDbTypes.Char] = "CHAR";
			this.DBTypesAsString[(int)OracleDbTypes.Character] = "CHARACTER";
			this.DBTypesAsString[(int)OracleDbTypes.Clob] = "CLOB";
			this.DBTypesAsString[(int)OracleDbTypes.Date] = "DATE";
			this.DBTypesAsString[(int)OracleDbTypes.Dec] = "DEC";
			this.DBTypesAsString[(int)OracleDbTypes.Decimal] = "DECIMAL";
			this.DBTypesAsString[(int)OracleDbTypes.DoublePrecision] = "DOUBLE PRECISION";
			this.DBTypesAsString[(int)OracleDbTypes.Float] = "FLOAT";
			this.DBTypesAsString[(int)OracleDbTypes.Int] = "INT";
			this.DBTypesAsString[(int)OracleDbTypes.Integer] = "INTEGER";
			this.DBTypesAsString[(int)OracleDbTypes.IntervalDayToSecond] = "INTERVAL DAY TO SECOND";
			this.DBTypesAsString[(int)OracleDbTypes.IntervalYearToMonth] = "INTERVAL YEAR TO MONTH";
			this.DBTypesAsString[(int)OracleDbTypes.Long] = "LONG";
			this.DBTypesAsString[(int)OracleDbTypes.LongRaw] = "LONG RAW";
			this.DBTypesAsString[(int)OracleDbTypes.Natural] = "NATURAL";
			this.DBTypesAsString[(int)OracleDbTypes.NaturalN] = "NATURALN";
			this.DBTypesAsString[(int)OracleDbTypes.NChar] = "NCHAR";
			this.DBTypesAsString[(int)OracleDbTypes.NClob] = "NCLOB";
			this.DBTypesAsString[(int)OracleDbTypes.Number] = "NUMBER";
			this.DBTypesAsString[(int)OracleDbTypes.Numeric] = "NUMERIC";
			this.DBTypesAsString[(int)OracleDbTypes.NVarChar2] = "NVARCHAR2";
			this.DBTypesAsString[(int)OracleDbTypes.PlsInteger] = "PLS_INTEGER";
			this.DBTypesAsString[(int)OracleDbTypes.Positive] = "POSITIVE";
			this.DBTypesAsString[(int)OracleDbTypes.PositiveN] = "POSITIVEN";
			this.DBTypesAsString[(int)OracleDbTypes.Raw] = "RAW";
			this.DBTypesAsString[(int)OracleDbTypes.Real] = "REAL";
			this.DBTypesAsString[(int)OracleDbTypes.RefCursor] = "REF CURSOR";
			this.DBTypesAsString[(int)OracleDbTypes.RowId] = "ROWID";
			this.DBTypesAsString[(int)OracleDbTypes.SignType] = "SIGNTYPE";
			this.DBTypesAsString[(int)OracleDbTypes.SmallInt] = "SMALLINT";
			this.DBTypesAsString[(int)OracleDbTypes.String] = "STRING";
			this.DBTypesAsString[(int)OracleDbTypes.TimeStamp] = "TIMESTAMP";
			this.DBTypesAsString[(int)OracleDbTypes.TimeStampWithLocalTimeZone] = "TIMESTAMP WITH LOCAL TIME ZONE";
			this.DBTypesAsString[(int)OracleDbTypes.TimeStampWithTimeZone] = "TIMESTAMP WITH TIME ZONE";
			this.DBTypesAsString[(int)OracleDbTypes.URowId] = "UROWID";
			this.DBTypesAsString[(int)OracleDbTypes.VarChar] = "VARCHAR";
			this.DBTypesAsString[(int)OracleDbTypes.VarChar2] = "VARCHAR2";
			this.DBTypesAsString[(int)OracleDbTypes.XmlType] = "XMLTYPE";
			// Float4 is not an Oracle keyword, so its display text carries a size note instead.
			this.DBTypesAsString[(int)OracleDbTypes.Float4] = "FLOAT (4 bytes)";
			this.DBTypesAsString[(int)OracleDbTypes.BinaryDouble] = "BINARY_DOUBLE";
			this.DBTypesAsString[(int)OracleDbTypes.BinaryFloat] = "BINARY_FLOAT";
		}


		/// <summary>
		/// Fills the NET Type to Database Type conversion table used by the DBDriver. Every .NET Type is coupled to zero or more
		/// DB types. These mappings are used by each elementfactory when creating a new command objects or type definition object.
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			// The length predicate makes the binary LOB types match either a length of 0 or a
			// length above 2000. For example, a length of 5000 matches Blob and LongRaw but not
			// Raw.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.Blob, int.MaxValue, 0, 0));		// varbinary blob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.LongRaw, int.MaxValue, 0, 0));	// longvarbinary blob      
			// Raw covers exactly the lengths the two LOB entries above leave out, 1 through 2000.
			// Together the three entries cover every non-negative length.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.Raw, -1, 0, 0));				// varbinary
			
			// String entries use two limits: 4000 for the single-byte types and 2000 for the
			// national (N-prefixed) types. For example, a length of 3000 matches Clob,
			// LongVarChar, NClob, Char and VarChar, but not NChar or NVarChar.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 4000)); }), null, null, (int)OracleDbType.Clob, int.MaxValue, 0, 0));				// varchar clob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 4000)); }), null, null, (int)OracleDbType.LongVarChar, int.MaxValue, 0, 0));			// longvarchar clob
			// NClob switches over at 2000, not 4000. A length from 2001 to 4000 therefore matches
			// NClob as well as the plain VarChar and Char entries.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.NClob, int.MaxValue, 0, 0));				// nvarchar clob
			// A length of 0 never matches these sized entries, so a string with no length only
			// matches the LOB entries above.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 4000)); }), null, null, (int)OracleDbType.Char, -1, 0, 0));					// char
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.NChar, -1, 0, 0));				// nchar
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 4000)); }), null, null, (int)OracleDbType.VarChar, -1, 0, 0));				// varchar
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.NVarChar, -1, 0, 0));				// nvarchar
			
			// These overloads have no predicates, so every DateTime is a candidate for all four
			// date and timestamp types.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.Date, 0, 0,0));																	// date
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.Timestamp, 0, 0, 0));															// timestamp
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.TimestampLocal, 0, 0, 0));														// timestamp with local timezone
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.TimestampWithTZ, 0, 0, 0));														// timestamp with timezone
			
			// With no predicate, Number matches any decimal.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), (int)OracleDbType.Number, 0, -1, -1));															// number type, wildcard precision and scale
			// The null in the first predicate slot leaves length unchecked, and the second
			// predicate limits these entries to the precision range it tests. A decimal with
			// precision 10 matches Number, Float and Double, while precision 0 matches only
			// Number.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, p => (p > 0)&&(p < 126), null, (int)OracleDbType.Float, 0, -1, -1));											// float type, precision between 1 and 126		
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, p => (p > 0)&&(p < 126), null, (int)OracleDbType.Double, 0, -1, -1));										// double type, precision between 1 and 126		

			// Double and the interval types each have exactly one target type, so no predicate or
			// ranking is needed to choose among them.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Double), (int)OracleDbType.BinaryDouble, 0, 0,0));														// binary_double (.NET double)
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.TimeSpan), (int)OracleDbType.IntervalDaySecond, 0, 0,0));													// interval day to second (.net timespan)
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Int64), (int)OracleDbType.IntervalYearMonth, 0, 0,0));														// interval year to month (.net long)
		}


		/// <summary>
		/// Fills the attribute SortOrderPerDbType, which imposes an order to select the proper NETType the Db type has to be converted to. For
		/// example, on an Oracle database varchar and number small fields (below 4 chars) are defined when executing a concat statement, which returns
		/// string data or an or-statements on number/int results which returns int's. So a mapping has to be defined pointing to the correct order in
		/// which the conversions in the SortOrderPerDBType have to be traversed and considered.
		///</summary>
		protected override void FillDBTypeSortOrderList()
		{
			// Ranks start again at 0 for each group of types that share a .NET type: byte arrays,
			// two runs of string types, dates and decimals. The rank number only has meaning
			// within its own group.
			this.SortOrderPerDBType.Add((int)OracleDbType.Blob, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.LongRaw, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.Raw, 2);

			// The string types are ranked in two separate runs: LOB types 0 to 2 and sized types 0
			// to 3. Each run orders the national type before the single-byte one.
			this.SortOrderPerDBType.Add((int)OracleDbType.NClob, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.Clob, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.LongVarChar, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.NVarChar, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.VarChar, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.NChar, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.Char, 3);

			// Date ranks ahead of the timestamp types, and timestamp with time zone ranks ahead of
			// local time zone.
			this.SortOrderPerDBType.Add((int)OracleDbType.Date, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.Timestamp, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.TimestampWithTZ, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.TimestampLocal, 3);

			// Number ranks 0, ahead of Float and Double, which are the two decimal conversions
			// gated by a precision predicate.
			this.SortOrderPerDBType.Add((int)OracleDbType.Number, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.Float, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.Double, 2);
		}


		/// <summary>
		/// Gets a List with the fixed length types, which could be extended with precison/scale/length properties in a metadata
		/// editor.
		/// </summary>
		protected override List<int> GetFixedLengthTypes()
		{
			// A new list is built on every call, so changes a caller makes to it do not affect
			// later calls.
			return new List<int>() { (int)OracleDbType.NChar, (int)OracleDbType.Char };
		}


		/// <summary>
		/// Gets a List with the variable length types, which both could be extended with precison/scale/length properties in a metadata editor.
		/// </summary>
		protected override List<int> GetVariableLengthTypes()
		{
			// Only the sized string types are listed. Raw and the numeric types are in neither
			// this list nor the fixed-length list.
			return new List<int>() { (int)OracleDbType.NVarChar, (int)OracleDbType.VarChar };
		}


		/// <summary>
		/// Gets a list of invariant Names of DbProviderFactories supported by this driver.
		/// </summary>
		/// <returns> a list of strings</returns>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			// The single entry is the invariant name used to find the provider factory through
			// DbProviderFactories.
			return new List<string>()
				   {
					   "System.Data.OracleClient"
				   };
		}
		#endregion
		#endregion


		#region Utility functions
		/// <summary>
		/// Reads the file version resource of the assembly containing this driver class, so the
		/// reported version follows the built binary rather than a constant.
		/// </summary>
		private static string GetDriverVersion()
		{
			var info = FileVersionInfo.GetVersionInfo(typeof(OracleDBDriver).Assembly.Location);
			// FileVersion is the version string from the file's version resource, as
			// FileVersionInfo reports it.
			return info.FileVersion;
		}
		#endregion
	}
}
