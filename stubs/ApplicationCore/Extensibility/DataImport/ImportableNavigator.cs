// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A navigator over a relationship, in a path.
	/// </summary>
	public class ImportableNavigator
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the relationship navigated.
		/// </summary>
		public ImportableRelationship Relationship { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether it is the start entity's navigator.
		/// </summary>
		public bool IsStartNavigator { get; set; }
		#endregion
	}
}
