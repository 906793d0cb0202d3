// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A table valued function call to import.
	/// </summary>
	public class ImportableTvfCall : ImportableGroupableModelElement
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the element (entity or typed view) the call returns, or null.
		/// </summary>
		public ImportableGroupableModelElement ReturnElement { get; set; }
		#endregion
	}
}
