// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A view to import.
	/// </summary>
	public class ImportableDBView : ImportableDBTarget
	{

	}
}
