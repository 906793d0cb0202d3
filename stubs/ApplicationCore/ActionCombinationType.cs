// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The combinations of persistence actions (Create, Read, Update, Delete) an entity can be set to support.
	/// </summary>
	public enum ActionCombinationType
	{
		/// <summary>All actions.</summary>
		CreateReadUpdateDelete,
		/// <summary>Read only.</summary>
		Read,
		/// <summary>Create and read.</summary>
		CreateRead,
		/// <summary>Read and update.</summary>
		ReadUpdate,
		/// <summary>Read and delete.</summary>
		ReadDelete,
		/// <summary>Create, read and update.</summary>
		CreateReadUpdate,
		/// <summary>Create, read and delete.</summary>
		CreateReadDelete,
		/// <summary>Read, update and delete.</summary>
		ReadUpdateDelete
	}
}
