using System.Text;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// General utility methods: text encodings.
	/// </summary>
	public static partial class CoreUtils
	{
		/// <summary>
		/// Returns the text encoding for the encoding type specified.
		/// </summary>
		/// <param name="encodingType">The encoding type.</param>
		/// <returns>the encoding (UTF-8 with a byte order mark for UTF8)</returns>
		public static Encoding EncodingTypeToTextEncoding(EncodingType encodingType)
		{
			switch(encodingType)
			{
				case EncodingType.Unicode:
					return Encoding.Unicode;
				case EncodingType.ASCII:
					return Encoding.ASCII;
				default:
					return Encoding.UTF8;
			}
		}
	}
}
