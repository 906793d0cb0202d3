// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A resultset of a stored procedure or table valued function, to import.
	/// </summary>
	public class ImportableDBResultset : ImportableDBTarget
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the procedure or function which returns the resultset.
		/// </summary>
		public ImportableDBTarget ParentStoredProcedure { get; set; }
		#endregion
	}
}
