// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An m:n relationship to import, formed by two relationships with an intermediate entity.
	/// </summary>
	public class ImportableIndirectRelationship : ImportableRelationship
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the relationship between the start entity and the intermediate entity.
		/// </summary>
		public ImportableNormalRelationship FirstRelationship { get; set; }

		/// <summary>
		/// Gets or sets the relationship between the intermediate entity and the end entity.
		/// </summary>
		public ImportableNormalRelationship SecondRelationship { get; set; }
		#endregion
	}
}
