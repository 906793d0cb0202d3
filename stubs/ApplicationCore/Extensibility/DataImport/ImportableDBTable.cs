// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A table to import.
	/// </summary>
	public class ImportableDBTable : ImportableDBTarget
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableDBTable()
		{
			this.UniqueConstraints = new List<ImportableDBUniqueConstraint>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the unique constraints of the table.
		/// </summary>
		public List<ImportableDBUniqueConstraint> UniqueConstraints { get; private set; }
		#endregion
	}
}
