// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A stored procedure call to import.
	/// </summary>
	public class ImportableSPCall : ImportableGroupableModelElement
	{

	}
}
