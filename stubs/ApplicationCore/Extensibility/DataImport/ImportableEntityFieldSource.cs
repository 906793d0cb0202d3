// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An entity field as the source of a document field.
	/// </summary>
	public class ImportableEntityFieldSource : ImportableIDocumentFieldSource
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the element (entity or value type, over its path) which holds the field.
		/// </summary>
		public ImportableReferencedElement SourceElement { get; set; }

		/// <summary>
		/// Gets or sets the field.
		/// </summary>
		public ImportableField SourceField { get; set; }
		#endregion
	}
}
