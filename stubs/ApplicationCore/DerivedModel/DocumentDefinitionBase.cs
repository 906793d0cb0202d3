// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// Base class of the documents of a derived model: a document derived from an entity, with its fields.
	/// </summary>
	public abstract class DocumentDefinitionBase
	{
		/// <summary>
		/// Creates a new document.
		/// </summary>
		/// <param name="name">The name of the document.</param>
		/// <param name="rootElement">The entity the document is derived from.</param>
		protected DocumentDefinitionBase(string name, EntityDefinition rootElement)
		{
			this.Name = name;
			this.RootElement = rootElement;
			this.Fields = new List<DocumentFieldDefinition>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the document.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the entity the document is derived from.
		/// </summary>
		public EntityDefinition RootElement { get; private set; }

		/// <summary>
		/// Gets the fields of the document.
		/// </summary>
		public List<DocumentFieldDefinition> Fields { get; private set; }
		#endregion
	}
}
