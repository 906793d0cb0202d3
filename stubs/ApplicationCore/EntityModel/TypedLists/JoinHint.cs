// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// The kind of join a typed list uses for a relationship.
	/// </summary>
	public enum JoinHint
	{
		/// <summary>The default join.</summary>
		None,
		/// <summary>Inner join.</summary>
		Inner,
		/// <summary>Left join.</summary>
		Left,
		/// <summary>Right join.</summary>
		Right,
		/// <summary>The related set is fetched with a query of its own (code generation).</summary>
		SplitQuery
	}
}
