using System;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>
	/// Maps firebird db types to constants. 
	/// Note that not all values of firebirddbtype are valid Firebird DbType values. 
	/// </summary>
	public enum FirebirdDbTypes
	{
		Array,
		Binary,
		Char,
		Date,
		Decimal,
		Double,
		Float,
		SmallInt,
		Integer,
		BigInt,
		Numeric,
		Text,
		Time, 
		TimeStamp,
		VarChar,
		Guid, 
		Boolean,
		Int128,
		/// <summary>
		/// Keep this last: its value counts the members above it, 18 here, so add new types before
		/// it.
		/// </summary>
		AmountOfFirebirdDbTypes
	}
}
