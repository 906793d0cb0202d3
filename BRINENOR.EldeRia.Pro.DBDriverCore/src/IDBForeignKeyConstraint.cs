namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System.Collections;

	/// <summary>
	/// Interface for ForeignKeyConstraint objects
	/// </summary>
	public interface IDBForeignKeyConstraint : IDBConstraint
	{
		/// <summary>Collection of Primary key IDBField objects. If this
		/// collection contains more than 1 object, it's an N-M relationship</summary>
		ArrayList PrimaryKeyFields { get; set; }

		/// <summary>Collection of Foreign key IDBField objects. If this
		/// collection contains more than 1 object, it's an N-M relationship</summary>
		ArrayList ForeignKeyFields { get; set; }

		/// <summary>rule which has to be applied when the update rule is invoked.</summary>
		ForeignKeyRuleAction UpdateRuleAction { get; set; }

		/// <summary>rule which has to be applied when the delete rule is invoked.</summary>
		ForeignKeyRuleAction DeleteRuleAction { get; set; }
	}
}
