// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field mapped onto a related field, to import.
	/// </summary>
	public class ImportableForf
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the field is read-only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets the field of the related entity the field maps onto.
		/// </summary>
		public ImportableField RelatedField { get; set; }

		/// <summary>
		/// Gets or sets the relationship used to reach the related entity.
		/// </summary>
		public ImportableRelationship UsedRelationship { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the relationship is walked through its start navigator.
		/// </summary>
		public bool ViaStartNavigator { get; set; }
		#endregion
	}
}
