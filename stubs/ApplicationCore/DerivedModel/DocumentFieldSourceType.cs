// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The kinds of source a field of a document has.
	/// </summary>
	public enum DocumentFieldSourceType
	{
		/// <summary>A field of an entity.</summary>
		EntityField,
		/// <summary>An embedded document.</summary>
		EmbeddedDocument,
		/// <summary>An array of embedded documents.</summary>
		EmbeddedDocumentArray
	}
}
