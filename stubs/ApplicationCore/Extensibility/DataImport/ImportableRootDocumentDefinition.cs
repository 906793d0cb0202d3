// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A root document of a derived model, to import.
	/// </summary>
	public class ImportableRootDocumentDefinition
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableRootDocumentDefinition()
		{
			this.Fields = new List<ImportableDocumentField>();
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
		/// Gets or sets the derived model the document is in.
		/// </summary>
		public ImportableDerivedModel ContainingModel { get; set; }

		/// <summary>
		/// Gets or sets the name of the derived model to place the document in.
		/// </summary>
		public string DestinationDerivedModelName { get; set; }

		/// <summary>
		/// Gets the fields of the document.
		/// </summary>
		public List<ImportableDocumentField> Fields { get; private set; }
		#endregion
	}
}
