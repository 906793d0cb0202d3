// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The source of a field of a document.
	/// </summary>
	public interface IDocumentFieldSource
	{
		/// <summary>
		/// Gets the kind of source.
		/// </summary>
		DocumentFieldSourceType SourceType { get; }
	}
}
