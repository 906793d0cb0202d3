// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class of the relationships to import.
	/// </summary>
	public abstract class ImportableRelationship
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity at the start of the relationship.
		/// </summary>
		public ImportableEntity StartEntity { get; set; }

		/// <summary>
		/// Gets or sets the entity at the end of the relationship.
		/// </summary>
		public ImportableEntity EndEntity { get; set; }

		/// <summary>
		/// Gets or sets the navigator in the start entity, which leads to the end entity.
		/// </summary>
		public string StartNavigator { get; set; }

		/// <summary>
		/// Gets or sets the navigator in the end entity, which leads to the start entity.
		/// </summary>
		public string EndNavigator { get; set; }

		/// <summary>
		/// Gets or sets the type of the relationship (as seen from the start entity).
		/// </summary>
		public EntityRelationshipType RelationshipType { get; set; }
		#endregion
	}
}
