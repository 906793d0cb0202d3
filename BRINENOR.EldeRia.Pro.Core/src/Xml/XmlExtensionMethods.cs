using System;
using System.Collections.Generic;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Extension methods for XmlWriter and XmlReader, used to write and read the meta-data elements. Reading works with
	/// subtree readers: GetSubtreeReader returns a reader positioned on the element the reader is on, and ReadNext moves
	/// that reader to the next child element of it, skipping the content of a child which wasn't read.
	/// </summary>
	public static class XmlExtensionMethods
	{
		/// <summary>
		/// Writes the attribute specified, but only if the value isn't the default value of its type.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="value">The value, which decides whether the attribute is written.</param>
		/// <param name="valueAsString">The value as text, which is written.</param>
		public static void WriteOptionalAttributeString<T>(this XmlWriter writer, string name, T value, string valueAsString)
		{
			if(EqualityComparer<T>.Default.Equals(value, default(T)))
			{
				return;
			}
			writer.WriteAttributeString(name, valueAsString);
		}


		/// <summary>
		/// Writes the attribute specified, but only if the value isn't null or empty.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="value">The value.</param>
		public static void WriteOptionalAttributeString(this XmlWriter writer, string name, string value)
		{
			if(string.IsNullOrEmpty(value))
			{
				return;
			}
			writer.WriteAttributeString(name, value);
		}


		/// <summary>
		/// Gets a reader over the element the reader is on (moving to the first content node first if the reader isn't on an
		/// element yet), positioned on that element. When the returned reader is disposed, the reader passed in is positioned
		/// on the end of that element.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>a reader over the current element and its content, positioned on the element</returns>
		public static XmlReader GetSubtreeReader(this XmlReader reader)
		{
			MoveToElement(reader);
			XmlReader toReturn = reader.ReadSubtree();
			toReturn.Read();
			return toReturn;
		}


		/// <summary>
		/// Moves the reader to the next child element of the root element of the reader, which is normally a reader
		/// obtained with GetSubtreeReader. On the root element it moves to the first child element; on a child element which
		/// wasn't read (no subtree reader was taken on it), it skips that element's content.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>true if the reader is on the next child element, false if there are no more child elements</returns>
		public static bool ReadNext(this XmlReader reader)
		{
			if(reader.ReadState == ReadState.Initial)
			{
				reader.MoveToContent();
			}
			else
			{
				if(reader.NodeType == XmlNodeType.Attribute)
				{
					reader.MoveToElement();
				}
				if((reader.NodeType == XmlNodeType.Element) && (reader.Depth > 0))
				{
					// a child element which wasn't consumed: skip it with its content
					reader.Skip();
				}
				else
				{
					reader.Read();
				}
			}
			while(!reader.EOF && (reader.ReadState == ReadState.Interactive))
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if(reader.Depth > 0)
						{
							return true;
						}
						// the root element itself (after MoveToContent): move into it.
						break;
					case XmlNodeType.EndElement:
						if(reader.Depth == 0)
						{
							// end of the root element: no more children.
							return false;
						}
						break;
				}
				reader.Read();
			}
			return false;
		}


		/// <summary>
		/// Gets the value of the attribute with the name specified of the element the reader is on. Throws an XmlException if
		/// the attribute isn't there.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <returns>the value of the attribute</returns>
		public static string GetMandatoryAttribute(this XmlReader reader, string name)
		{
			string toReturn = reader.GetAttribute(name);
			if(toReturn == null)
			{
				var sourceInfo = reader.GetXmlSourceInfoForCurrentElement();
				throw new XmlException(string.Format("The mandatory attribute '{0}' is missing on element '{1}'.", name, reader.LocalName), null,
									   sourceInfo.LineNumber, sourceInfo.LinePosition);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the attribute with the name specified of the element the reader is on, converted with the
		/// function specified, or the default value specified if the attribute isn't there.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="converter">The function to convert the attribute's text to the value.</param>
		/// <param name="defaultValue">The value to return if the attribute isn't there.</param>
		/// <returns>the converted value of the attribute, or the default value</returns>
		public static T GetOptionalAttribute<T>(this XmlReader reader, string name, Func<string, T> converter, T defaultValue = default(T))
		{
			string value = reader.GetAttribute(name);
			if(value == null)
			{
				return defaultValue;
			}
			return converter(value);
		}


		/// <summary>
		/// Gets the location in the XML source of the element the reader is on (moving to the first content node first if
		/// the reader isn't on a node yet).
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>the source info, with line number and position 0 if the reader has no line information</returns>
		public static XmlSourceInfo GetXmlSourceInfoForCurrentElement(this XmlReader reader)
		{
			if(reader.ReadState == ReadState.Initial)
			{
				reader.MoveToContent();
			}
			var lineInfo = reader as IXmlLineInfo;
			if((lineInfo == null) || !lineInfo.HasLineInfo())
			{
				return new XmlSourceInfo(0, 0);
			}
			return new XmlSourceInfo(lineInfo.LineNumber, lineInfo.LinePosition);
		}


		/// <summary>
		/// Makes sure the reader is on an element: moves from an attribute to its element, and from the start of the
		/// document (or whitespace, comments etc.) to the first element.
		/// </summary>
		private static void MoveToElement(XmlReader reader)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.MoveToContent();
			}
			if(reader.NodeType != XmlNodeType.Element)
			{
				var sourceInfo = reader.GetXmlSourceInfoForCurrentElement();
				throw new XmlException(string.Format("An element was expected, but the reader is on a node of type '{0}'.", reader.NodeType), null,
									   sourceInfo.LineNumber, sourceInfo.LinePosition);
			}
		}
	}
}
