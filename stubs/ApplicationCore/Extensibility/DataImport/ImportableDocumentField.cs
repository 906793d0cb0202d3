// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field of an importable document.
	/// </summary>
	public class ImportableDocumentField
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the source of the field.
		/// </summary>
		public ImportableIDocumentFieldSource Source { get; set; }
		#endregion
	}
}
