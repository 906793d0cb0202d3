// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The kinds of inheritance hierarchies an entity can be in.
	/// </summary>
	public enum InheritanceHierarchyType
	{
		/// <summary>The entity isn't in an inheritance hierarchy.</summary>
		None,
		/// <summary>Each entity of the hierarchy is mapped onto its own target.</summary>
		TargetPerEntity,
		/// <summary>All entities of the hierarchy are mapped onto one target, told apart by a discriminator field.</summary>
		TargetPerEntityHierarchy,
		/// <summary>Selector in templates (code generation): the entity alone, in no hierarchy.</summary>
		TargetEntityOnly,
		/// <summary>Selector in templates (code generation): a hierarchy of type TargetPerEntityHierarchy.</summary>
		HierarchyForInheritance,
		/// <summary>Selector in templates (code generation): a hierarchy of type TargetPerEntity.</summary>
		HierarchyForTPT
	}
}
