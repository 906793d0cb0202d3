// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Thrown when a project file can't be read: it isn't well-formed, or it names something which isn't there.
	/// </summary>
	[Serializable]
	public class ProjectFileException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">What is wrong, with the file and the line.</param>
		/// <param name="innerException">The exception which caused it; may be null.</param>
		public ProjectFileException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
