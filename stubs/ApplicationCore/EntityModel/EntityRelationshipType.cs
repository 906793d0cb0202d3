// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The kinds of relationships between entities, seen from the start entity.
	/// </summary>
	public enum EntityRelationshipType
	{
		/// <summary>1:1</summary>
		OneToOne,
		/// <summary>1:n, the start entity is the PK side.</summary>
		OneToMany,
		/// <summary>m:1, the start entity is the FK side.</summary>
		ManyToOne,
		/// <summary>m:n, through an intermediate entity.</summary>
		ManyToMany,
		// Other names used by callers for the values above.
		/// <summary>Alias of ManyToMany.</summary>
		Indirect = ManyToMany
	}
}
