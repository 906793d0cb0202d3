// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A table valued function to import; its fields are its parameters.
	/// </summary>
	public class ImportableDBTableValuedFunction : ImportableDBTarget
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the resultset of the function.
		/// </summary>
		public ImportableDBResultset Resultset { get; set; }
		#endregion
	}
}
