namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the inheritance information of an entity in a hierarchy.
	/// </summary>
	public interface IInheritanceInfo
	{
		/// <summary>
		/// Gets the kind of hierarchy.
		/// </summary>
		InheritanceHierarchyType HierarchyType { get; }
		/// <summary>
		/// Gets the name of the entity.
		/// </summary>
		string EntityName { get; }
		/// <summary>
		/// Gets the names of the entities on the path from the entity to the root of the hierarchy, the entity first.
		/// </summary>
		System.Collections.Generic.List<string> EntityNamesOnHierarchyPath { get; }
		/// <summary>
		/// Gets the relations from the entity to the root of the hierarchy (target per entity hierarchies).
		/// </summary>
		IRelationCollection RelationsToHierarchyRoot { get; }
		/// <summary>
		/// Gets the index of the discriminator field (target per entity hierarchy hierarchies), -1 if none.
		/// </summary>
		int DiscriminatorColumnIndex { get; }
	}
}
