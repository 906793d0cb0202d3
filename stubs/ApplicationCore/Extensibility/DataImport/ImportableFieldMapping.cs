// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The mapping of a field onto a target field, to import.
	/// </summary>
	public class ImportableFieldMapping
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the model field mapped.
		/// </summary>
		public ImportableMappableFieldWrapper MappedField { get; set; }

		/// <summary>
		/// Gets or sets the target field (null if unmapped).
		/// </summary>
		public ImportableDBField MappedTarget { get; set; }

		/// <summary>
		/// Gets or sets the sequence used for the field (null if none).
		/// </summary>
		public ImportableDBSequence SequenceToUse { get; set; }

		/// <summary>
		/// Gets or sets the full type name of the type converter used (empty if none).
		/// </summary>
		public string TypeConverterToUse { get; set; }
		#endregion
	}
}
