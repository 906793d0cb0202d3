namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// The DB types of SQL Server, as the SqlServerDBDriver indexes its type arrays with them. AmountOfSqlDbTypes is the number of types.
	/// </summary>
	public enum SqlDbTypes
	{
		/// <summary>bigint</summary>
		BigInt,
		/// <summary>binary</summary>
		Binary,
		/// <summary>bit</summary>
		Bit,
		/// <summary>char</summary>
		Char,
		/// <summary>datetime</summary>
		DateTime,
		/// <summary>decimal</summary>
		Decimal,
		/// <summary>float</summary>
		Float,
		/// <summary>image</summary>
		Image,
		/// <summary>int</summary>
		Int,
		/// <summary>money</summary>
		Money,
		/// <summary>nchar</summary>
		NChar,
		/// <summary>ntext</summary>
		NText,
		/// <summary>nvarchar</summary>
		NVarChar,
		/// <summary>real</summary>
		Real,
		/// <summary>uniqueidentifier</summary>
		UniqueIdentifier,
		/// <summary>smalldatetime</summary>
		SmallDateTime,
		/// <summary>smallint</summary>
		SmallInt,
		/// <summary>smallmoney</summary>
		SmallMoney,
		/// <summary>text</summary>
		Text,
		/// <summary>timestamp (rowversion)</summary>
		Timestamp,
		/// <summary>tinyint</summary>
		TinyInt,
		/// <summary>varbinary</summary>
		VarBinary,
		/// <summary>varchar</summary>
		VarChar,
		/// <summary>sql_variant</summary>
		Variant,
		/// <summary>xml</summary>
		Xml,
		/// <summary>A CLR user defined type (also geography, geometry and hierarchyid).</summary>
		Udt,
		/// <summary>date</summary>
		Date,
		/// <summary>time</summary>
		Time,
		/// <summary>datetime2</summary>
		DateTime2,
		/// <summary>datetimeoffset</summary>
		DateTimeOffset,
		/// <summary>numeric</summary>
		Numeric,
		/// <summary>The number of types above.</summary>
		AmountOfSqlDbTypes
	}
}
