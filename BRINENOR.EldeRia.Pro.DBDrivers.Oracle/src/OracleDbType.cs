namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// The DB types the Oracle driver's conversion rules and parameters name, under the names of the provider's type enum. Each has the value
	/// of the OracleDbTypes member it stands for, as the driver indexes its type arrays with them.
	/// </summary>
	public enum OracleDbType
	{
		/// <summary>BLOB</summary>
		Blob = OracleDbTypes.Blob,
		/// <summary>CHAR</summary>
		Char = OracleDbTypes.Char,
		/// <summary>CLOB</summary>
		Clob = OracleDbTypes.Clob,
		/// <summary>DATE</summary>
		Date = OracleDbTypes.Date,
		/// <summary>DOUBLE PRECISION</summary>
		Double = OracleDbTypes.DoublePrecision,
		/// <summary>FLOAT</summary>
		Float = OracleDbTypes.Float,
		/// <summary>INTERVAL DAY TO SECOND</summary>
		IntervalDaySecond = OracleDbTypes.IntervalDayToSecond,
		/// <summary>INTERVAL YEAR TO MONTH</summary>
		IntervalYearMonth = OracleDbTypes.IntervalYearToMonth,
		/// <summary>LONG</summary>
		LongVarChar = OracleDbTypes.Long,
		/// <summary>LONG RAW</summary>
		LongRaw = OracleDbTypes.LongRaw,
		/// <summary>NCHAR</summary>
		NChar = OracleDbTypes.NChar,
		/// <summary>NCLOB</summary>
		NClob = OracleDbTypes.NClob,
		/// <summary>NUMBER</summary>
		Number = OracleDbTypes.Number,
		/// <summary>NVARCHAR2</summary>
		NVarChar = OracleDbTypes.NVarChar2,
		/// <summary>RAW</summary>
		Raw = OracleDbTypes.Raw,
		/// <summary>REF CURSOR</summary>
		Cursor = OracleDbTypes.RefCursor,
		/// <summary>TIMESTAMP</summary>
		Timestamp = OracleDbTypes.TimeStamp,
		/// <summary>TIMESTAMP WITH LOCAL TIME ZONE</summary>
		TimestampLocal = OracleDbTypes.TimeStampWithLocalTimeZone,
		/// <summary>TIMESTAMP WITH TIME ZONE</summary>
		TimestampWithTZ = OracleDbTypes.TimeStampWithTimeZone,
		/// <summary>VARCHAR2</summary>
		VarChar = OracleDbTypes.VarChar2,
		/// <summary>BINARY_DOUBLE</summary>
		BinaryDouble = OracleDbTypes.BinaryDouble
	}
}
