// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The kinds of project elements which can be created from relational model elements.
	/// </summary>
	public enum ProjectElementType
	{
		/// <summary>An entity.</summary>
		Entity,
		/// <summary>A typed view.</summary>
		TypedView,
		/// <summary>A stored procedure call.</summary>
		StoredProcedureCall,
		/// <summary>A table valued function call.</summary>
		TableValuedFunctionCall
	}
}
