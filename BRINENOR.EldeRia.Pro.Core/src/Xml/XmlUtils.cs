using System.IO;
using System.Text;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Helpers to read and write XML.
	/// </summary>
	public static class XmlUtils
	{
		/// <summary>
		/// Creates an indenting XML writer over the stream specified, in the encoding specified.
		/// </summary>
		/// <param name="output">The stream to write to.</param>
		/// <param name="encoding">The encoding to write in.</param>
		/// <returns>the writer; the caller disposes it</returns>
		public static XmlWriter CreateXmlWriter(Stream output, Encoding encoding)
		{
			var settings = new XmlWriterSettings() { Encoding = encoding, Indent = true, IndentChars = "\t", CloseOutput = false };
			return XmlWriter.Create(output, settings);
		}
	}
}
