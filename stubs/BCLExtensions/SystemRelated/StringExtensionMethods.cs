// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.

namespace BRINENOR.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for strings.
	/// </summary>
	public static class StringExtensionMethods
	{
		/// <summary>
		/// Formats the string specified with the arguments specified, as string.Format does.
		/// </summary>
		/// <param name="format">The format string.</param>
		/// <param name="arguments">The arguments.</param>
		/// <returns>the formatted string</returns>
		public static string AsFormatted(this string format, params object[] arguments)
		{
			return string.Format(format, arguments);
		}
	}
}
