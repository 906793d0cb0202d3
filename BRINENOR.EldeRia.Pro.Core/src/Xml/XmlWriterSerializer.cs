using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// ISerializer implementation which wraps an XmlWriter. Names are ordered ordinally, so the output doesn't depend on
	/// the culture or on the order in which elements were added.
	/// </summary>
	public class XmlWriterSerializer : ISerializer, IDisposable
	{
		#region Class Member Declarations
		private readonly XmlWriter _writer;
		private readonly bool _ownsWriter;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="XmlWriterSerializer"/> class, which writes indented UTF-8 XML to the
		/// stream specified. The stream is left open when this instance is disposed.
		/// </summary>
		/// <param name="output">The stream to write to.</param>
		public XmlWriterSerializer(Stream output)
		{
			if(output == null)
			{
				throw new ArgumentNullException("output");
			}
			_writer = XmlWriter.Create(output, CreateSettings());
			_ownsWriter = true;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="XmlWriterSerializer"/> class, which writes indented XML to the
		/// text writer specified. The text writer is left open when this instance is disposed.
		/// </summary>
		/// <param name="output">The text writer to write to.</param>
		public XmlWriterSerializer(TextWriter output)
		{
			if(output == null)
			{
				throw new ArgumentNullException("output");
			}
			_writer = XmlWriter.Create(output, CreateSettings());
			_ownsWriter = true;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="XmlWriterSerializer"/> class, which writes to the writer specified.
		/// The writer is flushed but not closed when this instance is disposed.
		/// </summary>
		/// <param name="writer">The writer to use.</param>
		public XmlWriterSerializer(XmlWriter writer)
		{
			if(writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			_writer = writer;
			_ownsWriter = false;
		}


		/// <summary>
		/// Gets the comparer to use when elements are ordered by name before they're written: ordinal.
		/// </summary>
		/// <returns>an ordinal string comparer</returns>
		public IComparer<string> GetNameOrderingComparer()
		{
			return StringComparer.Ordinal;
		}


		/// <summary>
		/// Flushes the writer and, if this instance created it, closes it (which leaves the underlying stream or text writer open).
		/// </summary>
		public void Dispose()
		{
			if(_ownsWriter)
			{
				_writer.Close();
			}
			else
			{
				_writer.Flush();
			}
		}


		/// <summary>
		/// Creates the writer settings: indented, UTF-8 without byte order mark, output left open.
		/// </summary>
		private static XmlWriterSettings CreateSettings()
		{
			return new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t",
				Encoding = new UTF8Encoding(false),
				CloseOutput = false
			};
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the writer to write the XML to.
		/// </summary>
		public XmlWriter Writer
		{
			get { return _writer; }
		}
		#endregion
	}
}
