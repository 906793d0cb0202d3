// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A 1:1, 1:n or m:1 relationship to import.
	/// </summary>
	public class ImportableNormalRelationship : ImportableRelationship
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableNormalRelationship()
		{
			this.FieldRelationships = new List<Pair<ImportableField, ImportableField>>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the start entity is optional in the relationship.
		/// </summary>
		public bool StartEntityIsOptional { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the end entity is optional in the relationship.
		/// </summary>
		public bool EndEntityIsOptional { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the start entity is the primary key side.
		/// </summary>
		public bool StartEntityIsPkSide { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the relationship exists only in the model (no foreign key constraint).
		/// </summary>
		public bool ModelOnly { get; set; }

		/// <summary>
		/// Gets or sets the action on delete of the primary key side.
		/// </summary>
		public ForeignKeyRuleAction DeleteRuleAction { get; set; }

		/// <summary>
		/// Gets or sets the action on update of the primary key side.
		/// </summary>
		public ForeignKeyRuleAction UpdateRuleAction { get; set; }

		/// <summary>
		/// Gets the field pairs of the relationship: the primary key field first, the foreign key field second.
		/// </summary>
		public List<Pair<ImportableField, ImportableField>> FieldRelationships { get; private set; }
		#endregion
	}
}
