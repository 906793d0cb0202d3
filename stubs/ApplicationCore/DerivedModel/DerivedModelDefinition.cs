// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Xml;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A derived model: a set of root documents derived from the entity model for a target framework, with its settings.
	/// Enumerating it gives its root documents.
	/// </summary>
	public class DerivedModelDefinition : IEnumerable<RootDocumentDefinition>
	{
		#region Class Member Declarations
		private readonly List<RootDocumentDefinition> _rootDocuments;
		#endregion


		/// <summary>
		/// Creates a new, empty derived model.
		/// </summary>
		/// <param name="name">The name of the model.</param>
		/// <param name="targetFrameworkName">The name of the target framework.</param>
		public DerivedModelDefinition(string name, string targetFrameworkName)
		{
			this.Name = name;
			this.TargetFrameworkName = targetFrameworkName;
			this.ObjectID = Guid.NewGuid();
			this.Settings = new Dictionary<string, string>();
			this._rootDocuments = new List<RootDocumentDefinition>();
		}


		/// <summary>
		/// Adds the root document specified.
		/// </summary>
		/// <param name="toAdd">The document to add.</param>
		public void Add(RootDocumentDefinition toAdd)
		{
			this._rootDocuments.Add(toAdd);
		}


		/// <summary>
		/// Writes the settings of the model, as they are carried along with an import, through the serializer specified.
		/// </summary>
		/// <param name="serializer">The serializer to write with.</param>
		public void SerializeSettingContentsForImport(ProjectSerializer serializer)
		{
			serializer.Writer.WriteStartElement("Settings");
			foreach(var setting in this.Settings)
			{
				serializer.Writer.WriteStartElement("Setting");
				serializer.Writer.WriteAttributeString("Name", setting.Key);
				serializer.Writer.WriteAttributeString("Value", setting.Value ?? string.Empty);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Returns an enumerator over the root documents.
		/// </summary>
		/// <returns>the enumerator</returns>
		public IEnumerator<RootDocumentDefinition> GetEnumerator()
		{
			return this._rootDocuments.GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the id of the model.
		/// </summary>
		public Guid ObjectID { get; private set; }

		/// <summary>
		/// Gets or sets the name of the model.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the name of the framework the model targets.
		/// </summary>
		public string TargetFrameworkName { get; private set; }

		/// <summary>
		/// Gets the settings of the model, per name.
		/// </summary>
		public Dictionary<string, string> Settings { get; private set; }
		#endregion
	}
}
