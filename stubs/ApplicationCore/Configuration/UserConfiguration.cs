// Stand-in of the designer's application core (not among the sources): the configuration, written from its callers (the project importer).
using System;
using System.Collections.Generic;
using System.Xml;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// The user's preferences, which the designer keeps in a file of its own in the user's application data folder, as
	/// name/value pairs: &lt;Preferences&gt;&lt;Preference Name="..." Value="..."/&gt;...&lt;/Preferences&gt;.
	/// </summary>
	public class UserConfiguration
	{
		#region Constants
		private const string RootElementName = "Preferences";
		private const string PreferenceElementName = "Preference";
		#endregion


		/// <summary>
		/// Creates a new instance without preferences.
		/// </summary>
		public UserConfiguration()
		{
			this.Preferences = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}


		/// <summary>
		/// Reads the preferences from the reader specified, which is positioned before the root element.
		/// </summary>
		/// <param name="reader">The reader to read from.</param>
		/// <exception cref="XmlException">When the XML is malformed or its root isn't a Preferences element.</exception>
		public void DeserializeFromReader(XmlReader reader)
		{
			reader.MoveToContent();
			if(reader.NodeType != XmlNodeType.Element || reader.LocalName != RootElementName)
			{
				throw new XmlException(string.Format("The preferences must start with a {0} element, not '{1}'.", RootElementName, reader.LocalName));
			}
			this.Preferences.Clear();
			if(reader.IsEmptyElement)
			{
				return;
			}
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element && reader.LocalName == PreferenceElementName)
				{
					var name = reader.GetAttribute("Name");
					if(string.IsNullOrEmpty(name))
					{
						throw new XmlException("A preference without a Name attribute.");
					}
					this.Preferences[name] = reader.GetAttribute("Value") ?? string.Empty;
				}
			}
		}


		/// <summary>
		/// Writes the preferences to the writer specified, as DeserializeFromReader reads them.
		/// </summary>
		/// <param name="writer">The writer to write to.</param>
		public void SerializeToWriter(XmlWriter writer)
		{
			writer.WriteStartElement(RootElementName);
			foreach(var preference in this.Preferences)
			{
				writer.WriteStartElement(PreferenceElementName);
				writer.WriteAttributeString("Name", preference.Key);
				writer.WriteAttributeString("Value", preference.Value ?? string.Empty);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the preferences, per name (case insensitive).
		/// </summary>
		public Dictionary<string, string> Preferences { get; private set; }
		#endregion
	}
}
