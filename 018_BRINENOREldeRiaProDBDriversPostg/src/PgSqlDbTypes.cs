using System;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Custom PostgreSql database types enum.
	/// </summary>
	public enum PgSqlDbTypes
	{ 
	    Bool=0,
		Box=1,
		Bytea=2,
		Char=3,
		Circle=4,
		Date=5,
		Float4=6,
		Float8=7,
		Int2=8,
		Int4=9,
		Int8=10,
		Line=11,
		LSeg=12,
		Money=13,
		Numeric=14,
		Path=15,
		Point=16,
		Polygon=17,
		RefCursor=18,
		Text=19,
		Time=20,
		Timetz=21,
		Timestamp=22,
		Timestamptz=23,
		Varchar=24,
		Inet=25,
		Bit=26,
		Interval=27,
		Uuid=28,
		Json=29,
		Jsonb=30,
        Geometry = 31,
        Citext = 32,
		Xml = 33,
        Geography = 34,
        Array = 35,
		/// <summary>
		/// Count of the members above, not a data type; it stays one past the highest real value
		/// and must be raised when a type is added.
		/// </summary>
		AmountOfDbTypes=36
	}
}
