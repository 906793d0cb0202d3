using System;

namespace BRINENOR.EldeRia.Pro.TDLParser
{
	/// <summary>
	/// Thrown by the parser when a TDL template has a syntax error; the message names the template and the line.
	/// </summary>
	public class TDLParserException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		public TDLParserException(string message) : base(message) {}
	}
}
