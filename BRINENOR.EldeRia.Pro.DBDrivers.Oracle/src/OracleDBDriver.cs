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
		private const string driverID = "DE158D99-1B10-4d88-8DEA-888E7930FF40"; // Globally unique driver identifier
		private Type _oracleDbTypeEnum;
		private PropertyInfo _parameterOracleTypeProperty;
		#endregion

		#region Class Constructor
		/// <summary>
		/// The 47 passed to the base is left as it stands. The version is read from this assembly's
		/// file version each time a driver is constructed, which is why GetDriverVersion is static
		/// and usable in the base call.
		/// </summary>
		public OracleDBDriver() : base(47, driverType, driverVendor, GetDriverVersion(), driverCopyright, driverID, string.Empty)
		{
			this.InitDataStructures();
		}
		#endregion

		#region Base Class Override
		
		/// <summary>
		/// Only REF CURSOR parameters get extra work. The base parameter does not carry the
		/// client's own cursor type, so it is set through reflection on the OracleType property of
		/// the concrete parameter.
		/// </summary>
		public override DbParameter CreateParameter(DbCommand parentCommand, DBStoredProcedureParameter parameter)
		{
			var toReturn = base.CreateParameter(parentCommand, parameter);
			if(parameter.TypeDefinition.DBType == (int)OracleDbType.Cursor)
			{
				// Lookups are cached in fields after the first success. If a lookup returns null,
				// it is simply retried on the next cursor parameter.
				if(_oracleDbTypeEnum == null)
				{
					// The enum is looked up in the same assembly as the parameter's concrete type,
					// so no compile-time reference to that assembly is needed.
					_oracleDbTypeEnum = toReturn.GetType().Assembly.GetType("System.Data.OracleClient.OracleType");
				}
				if(_parameterOracleTypeProperty == null)
				{
					// The property is taken from the first cursor parameter's runtime type and
					// reused for every later parameter.
					_parameterOracleTypeProperty = toReturn.GetType().GetProperty("OracleType");
				}
				// If either the enum or the property is missing, the parameter is returned as the
				// base built it, with no cursor marking. Enum.Parse throws ArgumentException if
				// "Cursor" is not a member of the enum.
				if(_oracleDbTypeEnum != null && _parameterOracleTypeProperty != null)
				{
					_parameterOracleTypeProperty.SetValue(toReturn, Enum.Parse(_oracleDbTypeEnum, "Cursor"), null);
				}
			}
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
			this.DBTypesAsProviderType[0] = "BFile";
			// Each index here is an OracleDbType value and is shared by all three arrays. For
			// example, index 30 is "REF CURSOR" in DBTypesAsString, "Cursor" as provider type and
			// object as .NET type. Indexes run 0 to 44, so adding a type means filling the same
			// index in every array.
			this.DBTypesAsProviderType[1] = "Int32";
			this.DBTypesAsProviderType[2] = "Blob";
			this.DBTypesAsProviderType[3] = "Byte";
			this.DBTypesAsProviderType[4] = "Char";
			this.DBTypesAsProviderType[5] = "Char";
			this.DBTypesAsProviderType[6] = "Clob";
			this.DBTypesAsProviderType[7] = "DateTime";
			this.DBTypesAsProviderType[8] = "Number";
			this.DBTypesAsProviderType[9] = "Number";
			this.DBTypesAsProviderType[10] = "Double";
			this.DBTypesAsProviderType[11] = "Double";
			this.DBTypesAsProviderType[12] = "Int32";
			this.DBTypesAsProviderType[13] = "Int32";
			this.DBTypesAsProviderType[14] = "IntervalDayToSecond";
			this.DBTypesAsProviderType[15] = "IntervalYearToMonth";
			this.DBTypesAsProviderType[16] = "LongVarChar";
			this.DBTypesAsProviderType[17] = "LongRaw";
			this.DBTypesAsProviderType[18] = "Int32";
			this.DBTypesAsProviderType[19] = "Int32";
			this.DBTypesAsProviderType[20] = "NChar";
			this.DBTypesAsProviderType[21] = "NClob";
			this.DBTypesAsProviderType[22] = "Number";
			this.DBTypesAsProviderType[23] = "Number";
			this.DBTypesAsProviderType[24] = "NVarChar";
			this.DBTypesAsProviderType[25] = "Int32";
			this.DBTypesAsProviderType[26] = "Int32";
			this.DBTypesAsProviderType[27] = "Int32";
			this.DBTypesAsProviderType[28] = "Raw";
			this.DBTypesAsProviderType[29] = "Float";
			this.DBTypesAsProviderType[30] = "Cursor";
			this.DBTypesAsProviderType[31] = "VarChar";
			this.DBTypesAsProviderType[32] = "Int32";
			this.DBTypesAsProviderType[33] = "Int16";
			this.DBTypesAsProviderType[34] = "VarChar";
			this.DBTypesAsProviderType[35] = "Timestamp";
			this.DBTypesAsProviderType[36] = "TimestampLocal";
			this.DBTypesAsProviderType[37] = "TimestampWithTZ";
			this.DBTypesAsProviderType[38] = "VarChar";
			this.DBTypesAsProviderType[39] = "VarChar";
			this.DBTypesAsProviderType[40] = "VarChar";
			this.DBTypesAsProviderType[41] = "VarChar";
			this.DBTypesAsProviderType[42] = "Double";
			this.DBTypesAsProviderType[43] = "Double";
			this.DBTypesAsProviderType[44] = "Float";
			
			// DBTypesAsNETType
			this.DBTypesAsNETType[0] = typeof(byte[]);
			// Several SQL names share one .NET type, so the reverse lookup from a .NET type cannot
			// rely on this array alone.
			this.DBTypesAsNETType[1] = typeof(int);
			this.DBTypesAsNETType[2] = typeof(byte[]);
			this.DBTypesAsNETType[3] = typeof(byte);
			this.DBTypesAsNETType[4] = typeof(string);
			this.DBTypesAsNETType[5] = typeof(string);
			this.DBTypesAsNETType[6] = typeof(string);
			this.DBTypesAsNETType[7] = typeof(System.DateTime);
			this.DBTypesAsNETType[8] = typeof(decimal);
			this.DBTypesAsNETType[9] = typeof(decimal);
			this.DBTypesAsNETType[10] = typeof(double);
			this.DBTypesAsNETType[11] = typeof(decimal);
			this.DBTypesAsNETType[12] = typeof(int);
			this.DBTypesAsNETType[13] = typeof(int);
			this.DBTypesAsNETType[14] = typeof(TimeSpan);
			this.DBTypesAsNETType[15] = typeof(long);
			this.DBTypesAsNETType[16] = typeof(string);
			this.DBTypesAsNETType[17] = typeof(byte[]);
			this.DBTypesAsNETType[18] = typeof(int);
			this.DBTypesAsNETType[19] = typeof(int);
			this.DBTypesAsNETType[20] = typeof(string);
			this.DBTypesAsNETType[21] = typeof(string);
			this.DBTypesAsNETType[22] = typeof(decimal);
			this.DBTypesAsNETType[23] = typeof(decimal);
			this.DBTypesAsNETType[24] = typeof(string);
			this.DBTypesAsNETType[25] = typeof(int);
			this.DBTypesAsNETType[26] = typeof(int);
			this.DBTypesAsNETType[27] = typeof(int);
			this.DBTypesAsNETType[28] = typeof(byte[]);
			this.DBTypesAsNETType[29] = typeof(float);
			this.DBTypesAsNETType[30] = typeof(System.Object);
			this.DBTypesAsNETType[31] = typeof(string);
			this.DBTypesAsNETType[32] = typeof(int);
			this.DBTypesAsNETType[33] = typeof(short);
			this.DBTypesAsNETType[34] = typeof(string);
			this.DBTypesAsNETType[35] = typeof(System.DateTime);
			this.DBTypesAsNETType[36] = typeof(System.DateTime);
			this.DBTypesAsNETType[37] = typeof(System.DateTime);
			this.DBTypesAsNETType[38] = typeof(string);
			this.DBTypesAsNETType[39] = typeof(string);
			this.DBTypesAsNETType[40] = typeof(string);
			this.DBTypesAsNETType[41] = typeof(string);
			this.DBTypesAsNETType[42] = typeof(decimal);
			this.DBTypesAsNETType[43] = typeof(double);
			this.DBTypesAsNETType[44] = typeof(float);

			// fill arrays with info, 0-based.
			this.DBTypesAsString[0] = "BFILE";
			this.DBTypesAsString[1] = "BINARY_INTEGER";
			this.DBTypesAsString[2] = "BLOB";
			this.DBTypesAsString[3] = "BOOLEAN";
			this.DBTypesAsString[4] = "CHAR";
			this.DBTypesAsString[5] = "CHARACTER";
			this.DBTypesAsString[6] = "CLOB";
			this.DBTypesAsString[7] = "DATE";
			this.DBTypesAsString[8] = "DEC";
			this.DBTypesAsString[9] = "DECIMAL";
			this.DBTypesAsString[10] = "DOUBLE PRECISION";
			this.DBTypesAsString[11] = "FLOAT";
			this.DBTypesAsString[12] = "INT";
			this.DBTypesAsString[13] = "INTEGER";
			this.DBTypesAsString[14] = "INTERVAL DAY TO SECOND";
			this.DBTypesAsString[15] = "INTERVAL YEAR TO MONTH";
			this.DBTypesAsString[16] = "LONG";
			this.DBTypesAsString[17] = "LONG RAW";
			this.DBTypesAsString[18] = "NATURAL";
			this.DBTypesAsString[19] = "NATURALN";
			this.DBTypesAsString[20] = "NCHAR";
			this.DBTypesAsString[21] = "NCLOB";
			this.DBTypesAsString[22] = "NUMBER";
			this.DBTypesAsString[23] = "NUMERIC";
			this.DBTypesAsString[24] = "NVARCHAR2";
			this.DBTypesAsString[25] = "PLS_INTEGER";
			this.DBTypesAsString[26] = "POSITIVE";
			this.DBTypesAsString[27] = "POSITIVEN";
			this.DBTypesAsString[28] = "RAW";
			this.DBTypesAsString[29] = "REAL";
			this.DBTypesAsString[30] = "REF CURSOR";
			this.DBTypesAsString[31] = "ROWID";
			this.DBTypesAsString[32] = "SIGNTYPE";
			this.DBTypesAsString[33] = "SMALLINT";
			this.DBTypesAsString[34] = "STRING";
			this.DBTypesAsString[35] = "TIMESTAMP";
			this.DBTypesAsString[36] = "TIMESTAMP WITH LOCAL TIME ZONE";
			this.DBTypesAsString[37] = "TIMESTAMP WITH TIME ZONE";
			this.DBTypesAsString[38] = "UROWID";
			this.DBTypesAsString[39] = "VARCHAR";
			this.DBTypesAsString[40] = "VARCHAR2";
			this.DBTypesAsString[41] = "XMLTYPE";
			this.DBTypesAsString[42] = "FLOAT (4 bytes)";
			this.DBTypesAsString[43] = "BINARY_DOUBLE";
			this.DBTypesAsString[44] = "BINARY_FLOAT";
		}


		/// <summary>
		/// Fills the NET Type to Database Type conversion table used by the DBDriver. Every .NET Type is coupled to zero or more
		/// DB types. These mappings are used by each elementfactory when creating a new command objects or type definition object.
		/// </summary>
		protected override void FillNETToDBTypeConversionsList()
		{
			// A length of 0 selects only the unbounded types. For example, a byte[] of length 0 or
			// 5000 matches Blob and LongRaw, while a length of 1 to 2000 matches only Raw.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.Blob, int.MaxValue, 0, 0));		// varbinary blob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.LongRaw, int.MaxValue, 0, 0));	// longvarbinary blob      
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Byte[]), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.Raw, -1, 0, 0));				// varbinary
			
			// Single-byte string types allow up to 4000 and national ones up to 2000. For example,
			// length 3000 matches Char, VarChar and NClob, but not NChar or NVarChar. Length 0
			// matches Clob, LongVarChar and NClob.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 4000)); }), null, null, (int)OracleDbType.Clob, int.MaxValue, 0, 0));				// varchar clob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 4000)); }), null, null, (int)OracleDbType.LongVarChar, int.MaxValue, 0, 0));			// longvarchar clob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l == 0) || (l > 2000)); }), null, null, (int)OracleDbType.NClob, int.MaxValue, 0, 0));				// nvarchar clob
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 4000)); }), null, null, (int)OracleDbType.Char, -1, 0, 0));					// char
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.NChar, -1, 0, 0));				// nchar
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 4000)); }), null, null, (int)OracleDbType.VarChar, -1, 0, 0));				// varchar
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.String), ((l)=> { return ((l > 0) && (l <= 2000)); }), null, null, (int)OracleDbType.NVarChar, -1, 0, 0));				// nvarchar
			
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.Date, 0, 0,0));																	// date
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.Timestamp, 0, 0, 0));															// timestamp
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.TimestampLocal, 0, 0, 0));														// timestamp with local timezone
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.DateTime), (int)OracleDbType.TimestampWithTZ, 0, 0, 0));														// timestamp with timezone
			
			// This entry has no predicates, so it matches any decimal.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), (int)OracleDbType.Number, 0, -1, -1));															// number type, wildcard precision and scale
			// The check accepts precision 1 to 125; a precision of 126 itself fails it.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, p => (p > 0)&&(p < 126), null, (int)OracleDbType.Float, 0, -1, -1));											// float type, precision between 1 and 126		
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Decimal), null, p => (p > 0)&&(p < 126), null, (int)OracleDbType.Double, 0, -1, -1));										// double type, precision between 1 and 126		

			// Double, TimeSpan and Int64 each have exactly one target in this list, so no sort
			// order is registered for them.
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.Double), (int)OracleDbType.BinaryDouble, 0, 0,0));														// binary_double (.NET double)
			NETToDBTypeConversions.Add(new NETToDBTypeConversion(typeof(System.TimeSpan), (int)OracleDbType.IntervalDaySecond, 0, 0,0));													// interval day to second (.net timespan)
			// In this list, a long maps only to an interval, not to a numeric column.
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
			// Ranks restart at 0 within each group of types that share a .NET type. Only their
			// order within that group matters when several conversions match the same value.
			this.SortOrderPerDBType.Add((int)OracleDbType.Blob, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.LongRaw, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.Raw, 2);

			// The string types form two ranked sequences, one for the large-object types and one
			// for the length-bounded types. NClob and NVarChar both have rank 0.
			this.SortOrderPerDBType.Add((int)OracleDbType.NClob, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.Clob, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.LongVarChar, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.NVarChar, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.VarChar, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.NChar, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.Char, 3);

			this.SortOrderPerDBType.Add((int)OracleDbType.Date, 0);
			this.SortOrderPerDBType.Add((int)OracleDbType.Timestamp, 1);
			this.SortOrderPerDBType.Add((int)OracleDbType.TimestampWithTZ, 2);
			this.SortOrderPerDBType.Add((int)OracleDbType.TimestampLocal, 3);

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
			// A new list is built on each call, so callers may change it without affecting the
			// driver.
			return new List<int>() { (int)OracleDbType.NChar, (int)OracleDbType.Char };
		}


		/// <summary>
		/// Gets a List with the variable length types, which both could be extended with precison/scale/length properties in a metadata editor.
		/// </summary>
		protected override List<int> GetVariableLengthTypes()
		{
			return new List<int>() { (int)OracleDbType.NVarChar, (int)OracleDbType.VarChar };
		}


		/// <summary>
		/// Gets a list of invariant Names of DbProviderFactories supported by this driver.
		/// </summary>
		/// <returns> a list of strings</returns>
		protected override List<string> GetDbProviderFactoryInvariantNames()
		{
			// This is the provider factory invariant name matched against registered providers.
			// The reflection in CreateParameter also assumes this client's parameter type.
			return new List<string>()
				   {
					   "System.Data.OracleClient"
				   };
		}
		#endregion
		#endregion


		#region Utility functions
		private static string GetDriverVersion()
		{
			// This depends on Assembly.Location pointing at a file on disk. FileVersion is null
			// when the file carries no version resource.
			var info = FileVersionInfo.GetVersionInfo(typeof(OracleDBDriver).Assembly.Location);
			return info.FileVersion;
		}
		#endregion
	}
}
