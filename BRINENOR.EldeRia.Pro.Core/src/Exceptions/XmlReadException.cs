using System;
using BRINENOR.EldeRia.Pro.Core.Xml;

namespace BRINENOR.EldeRia.Pro.Core.Exceptions
{
	/// <summary>
	/// Exception thrown when reading an element from XML fails. It wraps the original exception and holds the location of
	/// the element in the XML source.
	/// </summary>
	public class XmlReadException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlReadException"/> class.
		/// </summary>
		/// <param name="innerException">The exception which made reading fail.</param>
		/// <param name="sourceInfo">The location of the element which was read.</param>
		public XmlReadException(Exception innerException, XmlSourceInfo sourceInfo)
			: base(CreateMessage(innerException, sourceInfo), innerException)
		{
			this.SourceInfo = sourceInfo;
		}


		/// <summary>
		/// Creates the message from the inner exception and the source location.
		/// </summary>
		private static string CreateMessage(Exception innerException, XmlSourceInfo sourceInfo)
		{
			string innerMessage = innerException == null ? string.Empty : innerException.Message;
			if(sourceInfo == null)
			{
				return string.Format("Error while reading XML: {0}", innerMessage);
			}
			return string.Format("Error while reading the XML element at line {0}, position {1}: {2}", sourceInfo.LineNumber, sourceInfo.LinePosition, innerMessage);
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the location in the XML source of the element which was read.
		/// </summary>
		public XmlSourceInfo SourceInfo { get; private set; }
		#endregion
	}
}
