// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// A correctable message which is an error.
	/// </summary>
	public class ErrorMessage : CorrectableMessage
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="source">What the message is about, e.g. "Customer mapping".</param>
		/// <param name="isCorrectable">True if the message's corrections correct the issue.</param>
		/// <param name="messageFormat">The text of the message, as a format string.</param>
		/// <param name="formatArguments">The arguments of the format string.</param>
		public ErrorMessage(string source, bool isCorrectable, string messageFormat, params object[] formatArguments)
			: base(source, true, string.Empty, isCorrectable, messageFormat, formatArguments)
		{
		}
	}
}
