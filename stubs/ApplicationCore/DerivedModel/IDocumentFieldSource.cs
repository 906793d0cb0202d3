// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer, and the code generator).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The source of a document field: an entity field or an embedded document.
	/// </summary>
	public interface IDocumentFieldSource
	{
		/// <summary>
		/// Gets the kind of source.
		/// </summary>
		DocumentFieldSourceType SourceType { get; }

		/// <summary>
		/// Gets the name of the source element (the field's or the embedded document's name).
		/// </summary>
		string ElementName { get; }
	}
}
