// Stand-in of the designer's application core (not among the sources): the error a template throws to stop its own output;
// the emitting engine catches it.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Thrown by a template to abort the output of the element it runs for.
	/// </summary>
	public class TemplateAbortException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		public TemplateAbortException(string message) : base(message)
		{
		}
	}
}
