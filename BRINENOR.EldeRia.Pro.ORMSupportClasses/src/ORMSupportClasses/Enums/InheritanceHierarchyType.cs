namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The kind of inheritance hierarchy an entity is in.
	/// </summary>
	public enum InheritanceHierarchyType
	{
		/// <summary>The entity isn't in a hierarchy.</summary>
		None=0,
		/// <summary>All entities of the hierarchy share one target; a discriminator column tells them apart.</summary>
		TargetPerEntityHierarchy=1,
		/// <summary>Every entity of the hierarchy has its own target, joined to its supertype's target over the primary key.</summary>
		TargetPerEntity=2
	}
}
