using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper class to convert values to and from their XML text form, as used by the XML (de)serialization of fields and query elements.
	/// A value is written as text with the full name of its type, and read back by converting the text to that type.
	/// </summary>
	public class XmlHelper
	{
		#region Class Member Declarations
		/// <summary>
		/// The type name written for a null value.
		/// </summary>
		internal const string UnknownTypeName = "Unknown";
		#endregion

		/// <summary>
		/// Creates a namespace manager for the node specified, with a prefix for the node's namespace, so child nodes can be selected with
		/// prefix + name.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="manager">The namespace manager created.</param>
		/// <param name="prefix">The prefix to place before child node names in XPath queries, e.g. "ns:", or empty if the node has no namespace.</param>
		public static void CreateXmlNamespaceManagerInfo(XmlNode node, out XmlNamespaceManager manager, out string prefix)
		{
			XmlDocument document = (node as XmlDocument) ?? node.OwnerDocument;
			manager = new XmlNamespaceManager(document.NameTable);
			prefix = string.Empty;
			if(!string.IsNullOrEmpty(node.NamespaceURI))
			{
				manager.AddNamespace("ns", node.NamespaceURI);
				prefix = "ns:";
			}
		}


		/// <summary>
		/// Gets or sets the name of the culture values are converted to XML text with; null or empty means the invariant culture.
		/// </summary>
		public static string CultureNameForXmlValueConversion { get; set; }


		/// <summary>
		/// Reads the format of the entity XML the reader specified is on: the Format attribute of its root element.
		/// </summary>
		/// <param name="reader">The reader; moved to the root element.</param>
		/// <returns>the format; None if the attribute is absent</returns>
		public static XmlFormatAspect GetXmlFormat(XmlReader reader)
		{
			reader.MoveToContent();
			string formatValue = reader.GetAttribute("Format");
			int format;
			if(string.IsNullOrEmpty(formatValue) || !int.TryParse(formatValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out format))
			{
				return XmlFormatAspect.None;
			}
			// the attribute holds all aspects written; the format is the compact flag among them.
			XmlFormatAspect aspects = (XmlFormatAspect)format;
			if((aspects & XmlFormatAspect.Compact25) == XmlFormatAspect.Compact25)
			{
				return XmlFormatAspect.Compact25;
			}
			return ((aspects & XmlFormatAspect.Compact20) == XmlFormatAspect.Compact20) ? XmlFormatAspect.Compact20 : XmlFormatAspect.None;
		}


		/// <summary>
		/// Sets the references between the entities read from an XML document: each reference gets the entity it refers to in its navigator.
		/// </summary>
		/// <param name="nodeEntityReferences">The references.</param>
		/// <param name="processedObjectIDs">The entities read, per object id.</param>
		public static void SetReadReferences(List<NodeEntityReference> nodeEntityReferences, Dictionary<Guid, IEntityCore> processedObjectIDs)
		{
			foreach(NodeEntityReference reference in nodeEntityReferences)
			{
				IEntityCore referenced;
				if((reference.Entity != null) && processedObjectIDs.TryGetValue(reference.ReferencedObjectID, out referenced))
				{
					reference.Entity.SetRelatedEntityProperty(reference.PropertyName, referenced);
				}
			}
		}


		private static CultureInfo GetConversionCulture()
		{
			return string.IsNullOrEmpty(CultureNameForXmlValueConversion) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(CultureNameForXmlValueConversion);
		}


		/// <summary>
		/// Converts the value specified to its XML text form.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>the text; empty for null</returns>
		public static string ObjectToXmlValue(object value)
		{
			if((value == null) || (value == DBNull.Value))
			{
				return string.Empty;
			}
			byte[] valueAsBytes = value as byte[];
			if(valueAsBytes != null)
			{
				return Convert.ToBase64String(valueAsBytes);
			}
			if(value is DateTime)
			{
				return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			}
			if(value is DateTimeOffset)
			{
				return XmlConvert.ToString((DateTimeOffset)value);
			}
			if(value is TimeSpan)
			{
				return XmlConvert.ToString((TimeSpan)value);
			}
			if(value is bool)
			{
				return XmlConvert.ToString((bool)value);
			}
			if(value is Enum)
			{
				return value.ToString();
			}
			IFormattable valueAsFormattable = value as IFormattable;
			if(valueAsFormattable != null)
			{
				return valueAsFormattable.ToString(null, GetConversionCulture());
			}
			return value.ToString();
		}


		/// <summary>
		/// Converts the XML text specified to a value of the type with the name specified.
		/// </summary>
		/// <param name="typeName">Full name of the type of the value, or "Unknown" for a null value.</param>
		/// <param name="xmlValue">The text.</param>
		/// <returns>the value</returns>
		/// <exception cref="ORMGeneralOperationException">if the type can't be found</exception>
		public object XmlValueToObject(string typeName, string xmlValue)
		{
			if(string.IsNullOrEmpty(typeName) || (typeName == UnknownTypeName))
			{
				return null;
			}
			Type valueType = XmlHelper.FindType(typeName);
			valueType = Nullable.GetUnderlyingType(valueType) ?? valueType;
			if(valueType == typeof(string))
			{
				return xmlValue ?? string.Empty;
			}
			if(string.IsNullOrEmpty(xmlValue))
			{
				return valueType == typeof(byte[]) ? new byte[0] : null;
			}
			if(valueType == typeof(byte[]))
			{
				return Convert.FromBase64String(xmlValue);
			}
			if(valueType == typeof(Guid))
			{
				return new Guid(xmlValue);
			}
			if(valueType == typeof(DateTime))
			{
				return XmlConvert.ToDateTime(xmlValue, XmlDateTimeSerializationMode.RoundtripKind);
			}
			if(valueType == typeof(DateTimeOffset))
			{
				return XmlConvert.ToDateTimeOffset(xmlValue);
			}
			if(valueType == typeof(TimeSpan))
			{
				return XmlConvert.ToTimeSpan(xmlValue);
			}
			if(valueType == typeof(bool))
			{
				return XmlConvert.ToBoolean(xmlValue);
			}
			if(valueType.IsEnum)
			{
				return Enum.Parse(valueType, xmlValue);
			}
			return Convert.ChangeType(xmlValue, valueType, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Finds the type with the full name specified, in the loaded assemblies if it's not a type of mscorlib.
		/// </summary>
		/// <param name="typeName">Full name of the type.</param>
		/// <returns>the type</returns>
		/// <exception cref="ORMGeneralOperationException">if the type can't be found</exception>
		internal static Type FindType(string typeName)
		{
			Type toReturn = Type.GetType(typeName, false);
			if(toReturn != null)
			{
				return toReturn;
			}
			foreach(var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				toReturn = assembly.GetType(typeName, false);
				if(toReturn != null)
				{
					return toReturn;
				}
			}
			throw new ORMGeneralOperationException(string.Format("The type '{0}' can't be found in the loaded assemblies.", typeName));
		}
	}
}
