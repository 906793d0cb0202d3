// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An element referenced from a document: an entity or a value type.
	/// </summary>
	public class ImportableReferencedElement
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the referenced entity, or null.
		/// </summary>
		public ImportableReferencedEntity ReferencedEntity { get; set; }

		/// <summary>
		/// Gets or sets the referenced value type, or null.
		/// </summary>
		public ImportableReferencedValueType ReferenceValueType { get; set; }
		#endregion
	}
}
