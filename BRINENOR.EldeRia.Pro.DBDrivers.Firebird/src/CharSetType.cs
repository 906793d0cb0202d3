namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>
	/// Maps firebird charset values to constants. 
	/// Note that not all values of charsettype are valid Firebird charset IDs. 
	/// </summary>
	public enum CharSetType
	{
		/// <summary>
		/// Values are implicit, counting from zero in declaration order, so inserting or reordering
		/// members shifts every later value.
		/// </summary>
		NONE,
		ASCII,
		BIG_5Big5,
		DOS437,
		DOS850,
		DOS860,
		DOS861,
		DOS863,
		DOS865,
		EUCJ_0208, 
		GB_2312,
		ISO8859_1,
		ISO8859_2,
		KSC_5601,
		ISO2022_JP,
		SJIS_0208,
		UNICODE_FSS,
		UTF8,
		WIN1250, 
		WIN1251,
		WIN1252,
		WIN1253,
		WIN1254,
		WIN1257
	}
}
