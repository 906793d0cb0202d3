// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A unique constraint of an importable entity or value type: the fields it spans.
	/// </summary>
	public class ImportableUniqueConstraint : List<ImportableField>
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the unique constraint.
		/// </summary>
		public string Name { get; set; }
		#endregion
	}
}
