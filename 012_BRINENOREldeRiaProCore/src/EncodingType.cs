namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// The text encodings the designer writes files in.
	/// </summary>
	public enum EncodingType
	{
		/// <summary>UTF-8.</summary>
		Utf8,
		/// <summary>UTF-16, little endian.</summary>
		Unicode,
		/// <summary>ASCII.</summary>
		Ascii
	}
}
