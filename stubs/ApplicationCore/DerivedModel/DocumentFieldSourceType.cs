// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The kinds of source of a document field.
	/// </summary>
	public enum DocumentFieldSourceType
	{
		/// <summary>A field of an entity.</summary>
		EntityField,
		/// <summary>An embedded document.</summary>
		EmbeddedDocument,
		/// <summary>An array of embedded documents.</summary>
		EmbeddedDocumentArray,
		/// <summary>A column of a view.</summary>
		ViewColumn,
		/// <summary>Alias of EmbeddedDocument, the name the code generator uses.</summary>
		SubElement = EmbeddedDocument
	}
}
