using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BRINENOR.EldeRia.Pro.Core.Xml;

namespace BRINENOR.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// Name-value pairs defined on an element, e.g. its description. Stored in XML as a CustomProperties element with a
	/// Property element (Name, Value) per pair.
	/// </summary>
	public class CustomProperties : Dictionary<string, string>
	{
		#region Constants
		private const string ElementName = "CustomProperties";
		private const string PropertyElementName = "Property";
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="CustomProperties"/> class.
		/// </summary>
		public CustomProperties()
		{
		}


		/// <summary>
		/// Writes the properties as a CustomProperties element, ordered by name. Nothing is written if there are no properties.
		/// </summary>
		/// <param name="serializer">The serializer to write with.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count <= 0)
			{
				return;
			}
			var writer = serializer.Writer;
			writer.WriteStartElement(ElementName);
			foreach(var pair in this.OrderBy(kvp => kvp.Key, serializer.GetNameOrderingComparer()))
			{
				writer.WriteStartElement(PropertyElementName);
				writer.WriteAttributeString("Name", pair.Key);
				writer.WriteAttributeString("Value", pair.Value ?? string.Empty);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Replaces the properties with the ones read from the CustomProperties element the reader is on. When done, the reader
		/// is on the end of that element.
		/// </summary>
		/// <param name="reader">The reader, positioned on the CustomProperties element.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			this.Clear();
			using(var subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					if(subReader.LocalName == PropertyElementName)
					{
						this[subReader.GetMandatoryAttribute("Name")] = subReader.GetOptionalAttribute("Value", s => s, string.Empty);
					}
				}
			}
		}
	}
}
