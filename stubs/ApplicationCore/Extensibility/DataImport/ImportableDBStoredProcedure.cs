// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A stored procedure to import; its fields are its parameters.
	/// </summary>
	public class ImportableDBStoredProcedure : ImportableDBTarget
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableDBStoredProcedure()
		{
			this.Resultsets = new List<ImportableDBResultset>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the number of resultsets the procedure returns.
		/// </summary>
		public int NumberOfResultsets { get; set; }

		/// <summary>
		/// Gets the resultsets of the procedure.
		/// </summary>
		public List<ImportableDBResultset> Resultsets { get; private set; }
		#endregion
	}
}
