// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An embedded document (or array of them) as the source of a document field.
	/// </summary>
	public class ImportableEmbeddedDocumentDefinition : ImportableIDocumentFieldSource
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableEmbeddedDocumentDefinition()
		{
			this.Fields = new List<ImportableDocumentField>();
			this.SetOfSubtypes = new List<ImportableEntity>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the element (entity or value type, over its path) the document is derived from.
		/// </summary>
		public ImportableReferencedElement RootElement { get; set; }

		/// <summary>
		/// Gets or sets the kind of source (embedded document or array).
		/// </summary>
		public DocumentFieldSourceType SourceType { get; set; }

		/// <summary>
		/// Gets the fields of the document.
		/// </summary>
		public List<ImportableDocumentField> Fields { get; private set; }

		/// <summary>
		/// Gets the subtypes included.
		/// </summary>
		public List<ImportableEntity> SetOfSubtypes { get; private set; }
		#endregion
	}
}
