// Stand-in of the designer's application core (not among the sources): an exception, written from its callers (the project importer).
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Thrown by an importer which can't go on, e.g. because its source can't be loaded.
	/// </summary>
	[Serializable]
	public class ImporterAbortException : Exception
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The exception which caused the abort.</param>
		public ImporterAbortException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
