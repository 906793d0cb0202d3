// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A unique constraint of a table, to import: the fields it spans.
	/// </summary>
	public class ImportableDBUniqueConstraint : List<ImportableDBField>
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the constraint.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the custom properties of the constraint.
		/// </summary>
		public CustomProperties CustomProperties { get; set; }
		#endregion
	}
}
