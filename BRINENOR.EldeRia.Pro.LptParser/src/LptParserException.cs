using System;

namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// Thrown by the LptParser when an .lpt template has a tag that isn't closed or an unknown directive.
	/// </summary>
	public class LptParserException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		public LptParserException(string message) : base(message) {}
	}
}
