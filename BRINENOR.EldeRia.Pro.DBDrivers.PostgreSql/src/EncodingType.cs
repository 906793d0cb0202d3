using System.Text;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Character encoding types. 
	/// </summary>
	public enum EncodingType
	{
		/// <summary>
		/// Ascii
		/// </summary>
		ASCII = 0,
		/// <summary>
		/// Unicode
		/// </summary>
		UNICODE
	}
}
