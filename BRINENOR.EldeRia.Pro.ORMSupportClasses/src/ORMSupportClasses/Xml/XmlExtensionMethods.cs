using System;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Extension methods of XmlReader and XmlWriter used by the XML (de)serialization of fields and query elements.
	/// </summary>
	public static class XmlExtensionMethods
	{
		/// <summary>
		/// Gets a reader over the current element and its descendants, positioned on the element. After the reader returned is closed, the
		/// reader specified is positioned on the end of the element.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>the subtree reader, positioned on the element</returns>
		public static XmlReader GetSubtreeReader(this XmlReader reader)
		{
			XmlReader toReturn = reader.ReadSubtree();
			toReturn.Read();
			return toReturn;
		}


		/// <summary>
		/// Moves the reader to the next element node.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>true if the reader is on an element node, false if the end was reached</returns>
		public static bool ReadNext(this XmlReader reader)
		{
			do
			{
				if(!reader.Read())
				{
					return false;
				}
			}
			while(reader.NodeType != XmlNodeType.Element);
			return true;
		}


		/// <summary>
		/// Reads the value of the element the reader is on, written by WriteValueAsElement.
		/// </summary>
		/// <param name="reader">The reader, positioned on the element.</param>
		/// <returns>the value; null if the value was null</returns>
		public static object ReadElementAsObject(this XmlReader reader)
		{
			string typeName = reader.GetAttribute("Type");
			string text = reader.IsEmptyElement ? string.Empty : reader.ReadElementContentAsString();
			return new XmlHelper().XmlValueToObject(typeName, text);
		}


		/// <summary>
		/// Writes the value specified as an element with the name specified, with the full name of the value's type as attribute Type.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="value">The value.</param>
		public static void WriteValueAsElement(this XmlWriter writer, string elementName, object value)
		{
			writer.WriteStartElement(elementName);
			bool isNull = (value == null) || (value == DBNull.Value);
			writer.WriteAttributeString("Type", isNull ? XmlHelper.UnknownTypeName : value.GetType().FullName);
			if(!isNull)
			{
				writer.WriteString(XmlHelper.ObjectToXmlValue(value));
			}
			writer.WriteEndElement();
		}
	}
}
