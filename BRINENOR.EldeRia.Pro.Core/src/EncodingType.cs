namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The text encodings generated files can be written in (a project property).
	/// </summary>
	public enum EncodingType
	{
		/// <summary>UTF-8.</summary>
		UTF8,
		/// <summary>UTF-16, little endian.</summary>
		Unicode,
		/// <summary>7-bit ASCII.</summary>
		ASCII,
		/// <summary>Alias of UTF8, the name the importers use.</summary>
		Utf8 = UTF8
	}
}
