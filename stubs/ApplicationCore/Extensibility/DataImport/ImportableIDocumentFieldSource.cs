// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The source of a field of an importable document: an entity field or an embedded document.
	/// </summary>
	public interface ImportableIDocumentFieldSource
	{

	}
}
