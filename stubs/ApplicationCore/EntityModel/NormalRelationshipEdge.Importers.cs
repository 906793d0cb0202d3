// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The optionality of a relationship's sides and the rule actions of its foreign key.
	/// </summary>
	public partial class NormalRelationshipEdge
	{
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
		/// Gets or sets the action on the foreign key side when the primary key side is deleted.
		/// </summary>
		public ForeignKeyRuleAction DeleteRuleAction { get; set; }

		/// <summary>
		/// Gets or sets the action on the foreign key side when the primary key side is updated.
		/// </summary>
		public ForeignKeyRuleAction UpdateRuleAction { get; set; }
		#endregion
	}
}
