using System;

namespace BRINENOR.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// The location of an element in an XML source, used to report where reading failed.
	/// </summary>
	public class XmlSourceInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlSourceInfo"/> class.
		/// </summary>
		/// <param name="lineNumber">The line number (1-based, 0 if unknown).</param>
		/// <param name="linePosition">The line position (1-based, 0 if unknown).</param>
		public XmlSourceInfo(int lineNumber, int linePosition)
		{
			this.LineNumber = lineNumber;
			this.LinePosition = linePosition;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the line number.
		/// </summary>
		public int LineNumber { get; private set; }

		/// <summary>
		/// Gets the line position.
		/// </summary>
		public int LinePosition { get; private set; }
		#endregion
	}
}
