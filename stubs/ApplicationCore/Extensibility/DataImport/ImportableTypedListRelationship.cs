// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A relationship between two aliases of an importable typed list.
	/// </summary>
	public class ImportableTypedListRelationship
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the join hint.
		/// </summary>
		public JoinHint HintForJoins { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the start alias stands for the relationship's start entity.
		/// </summary>
		public bool StartAliasIsRelationshipStartEntity { get; set; }

		/// <summary>
		/// Gets or sets the start alias.
		/// </summary>
		public ImportableTypedListEntityAlias StartEntityAlias { get; set; }

		/// <summary>
		/// Gets or sets the end alias.
		/// </summary>
		public ImportableTypedListEntityAlias EndEntityAlias { get; set; }

		/// <summary>
		/// Gets or sets the relationship the edge stands for.
		/// </summary>
		public ImportableRelationship RepresentedRelationship { get; set; }
		#endregion
	}
}
