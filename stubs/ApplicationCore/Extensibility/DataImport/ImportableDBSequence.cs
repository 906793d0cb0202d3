// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A sequence to import.
	/// </summary>
	public class ImportableDBSequence
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the sequence.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the sequence is a system sequence (not in a schema).
		/// </summary>
		public bool IsSystemSequence { get; set; }

		/// <summary>
		/// Gets or sets the name of the catalog.
		/// </summary>
		public string Catalog { get; set; }

		/// <summary>
		/// Gets or sets the name of the schema.
		/// </summary>
		public string Schema { get; set; }
		#endregion
	}
}
