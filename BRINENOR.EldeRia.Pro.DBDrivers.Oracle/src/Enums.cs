namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// Enum for the supported Oracle db types. Names within this enum can differ from the names in the oracle documentation. when an enum value
	/// should be used, ensure the documentation text is checked for which value to use.
	/// 
	/// </summary>
	public enum OracleDbTypes
	{
		/// <summary>
		/// Members take implicit integer values from zero upward, so inserting or reordering one
		/// shifts the value of every member after it.
		/// </summary>
		BFile,
		/// <summary>
		/// synonym for PlsInteger
		/// </summary>
		BinaryInteger,
		Blob,
		Boolean,
		Char,
		/// <summary>
		/// synonym for char
		/// </summary>
		Character,
		Clob,
		Date,
		/// <summary>
		/// synonym for decimal
		/// </summary>
		Dec,
		Decimal,
		/// <summary>
		/// synonym for double
		/// </summary>
		DoublePrecision,
		Float,
		/// <summary>
		/// synonym for number
		/// </summary>
		Int,
		/// <summary>
		/// synonym for number
		/// </summary>
		Integer,
		IntervalDayToSecond,
		IntervalYearToMonth,
		Long,
		LongRaw,
		/// <summary>
		/// subtype of positive
		/// </summary>
		Natural,
		/// <summary>
		/// subtype of positivung
		/// </summary>
		NaturalN,
		NChar,
		NClob,
		Number,
		/// <summary>
		/// synonym for Number
		/// </summary>
		Numeric,
		NVarChar2,
		/// <summary>
		/// synonym for binary_integer
		/// </summary>
		PlsInteger,
		/// <summary>
		/// subtype of binary_integer
		/// </summary>
		Positive,
		/// <summary>
		/// subtype of binary_integer
		/// </summary>
		PositiveN,
		Raw,
		/// <summary>
		/// synonym for 'real'
		/// </summary>
		Real,
		/// <summary>
		/// Oracle refcursor
		/// </summary>
		RefCursor,
		RowId,
		/// <summary>
		/// subtype of binary_integer
		/// </summary>
		SignType,
		/// <summary>
		/// synonym for Integer
		/// </summary>
		SmallInt,
		/// <summary>
		/// synonym for VarChar2
		/// </summary>
		String,
		TimeStamp,
		TimeStampWithLocalTimeZone,
		TimeStampWithTimeZone,
		URowId,
		/// <summary>
		/// Synonym for VarChar2
		/// </summary>
		VarChar,
		VarChar2,
		XmlType,
		/// <summary>
		/// Placed after the older members instead of in alphabetical order, so the implicit integer
		/// value of every member declared above keeps its position.
		/// </summary>
		Float4,
		/// <summary>
		/// Binary Double
		/// </summary>
		BinaryDouble,
		/// <summary>
		/// Binary Float
		/// </summary>
		BinaryFloat,
		/// <summary>
		/// Notsupported User Defined Type
		/// </summary>
		NotSupportedUserDefinedType,
		/// <summary>
		/// Json
		/// </summary>
		Json,
		/// <summary>
		/// Amount.of oracle supported datatypes. 
		/// </summary>
		/// <summary>
		/// A user defined (object, collection or record) type; the retriever accepts it only if the provider supports such types.
		/// </summary>
		AbstractUdt,
		AmountOfOracleDbTypes	// always last element without a preceding comma
	};

	/// <summary>
	/// Enum which represent the supported connectionstring builder mechanisms
	/// </summary>
	public enum ConnectionDataConfigType
	{
		//connection data are located in a tnsnames.ora file. This is the prefered method.
		TNSNamesOra,

		//connection data are passed as configuration data.
		CliLess
	};
}
