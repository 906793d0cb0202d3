// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).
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
			this.Settings = new DerivedModelSettings();
			this.RootDocuments = new List<RootDocumentDefinition>();
		}


		/// <summary>
		/// Adds the root document specified to the model.
		/// </summary>
		/// <param name="toAdd">The root document to add.</param>
		public void Add(RootDocumentDefinition toAdd)
		{
			this.RootDocuments.Add(toAdd);
		}


		/// <summary>
		/// Writes the model's settings as a Settings element with a Setting element (Name, Value) per setting, for an import.
		/// </summary>
		/// <param name="serializer">The serializer to write with.</param>
		public void SerializeSettingContentsForImport(ProjectSerializer serializer)
		{
			serializer.Writer.WriteStartElement("Settings");
			serializer.Writer.WriteStartElement("Setting");
			serializer.Writer.WriteAttributeString("Name", "DerivedElementClassNameSuffix");
			serializer.Writer.WriteAttributeString("Value", this.Settings.DerivedElementClassNameSuffix ?? string.Empty);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Gets the enumerator over the root documents.
		/// </summary>
		public IEnumerator<RootDocumentDefinition> GetEnumerator()
		{
			return this.RootDocuments.GetEnumerator();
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
		/// Gets the name of the target framework the model is for.
		/// </summary>
		public string TargetFrameworkName { get; private set; }

		/// <summary>
		/// Gets the settings of the model.
		/// </summary>
		public DerivedModelSettings Settings { get; private set; }

		/// <summary>
		/// Gets the root documents of the model.
		/// </summary>
		public List<RootDocumentDefinition> RootDocuments { get; private set; }
		#endregion
	}
}
