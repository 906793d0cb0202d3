/*
 * Names the PostgreSQL data types as enum members with explicit integer values running from 0 to
 * 35 without gaps, closed by a count member.
 */
using System;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Custom PostgreSql database types enum.
	/// </summary>
	public enum PgSqlDbTypes
	{ 
	    Boolean=0,
		Box=1,
		Bytea=2,
		Char=3,
		Circle=4,
		Date=5,
		Real=6,
		Double=7,
		Smallint=8,
		Integer=9,
		Bigint=10,
		Line=11,
		LSeg=12,
		Money=13,
		Numeric=14,
		Path=15,
		Point=16,
		Polygon=17,
		Refcursor=18,
		Text=19,
		Time=20,
		TimeTz=21,
		Timestamp=22,
		TimestampTz=23,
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
		/// Not a data type: 36 equals the number of members above, since they run 0 through 35, so
		/// new types must take 36 and raise this value.
		/// </summary>
		AmountOfDbTypes=36
	}
}
