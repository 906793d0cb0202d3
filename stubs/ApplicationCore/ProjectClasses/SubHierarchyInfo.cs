// Stand-in of the designer's application core (not among the sources): the part of an inheritance hierarchy with one
// inheritance type an entity is in.
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// A sub-hierarchy of an inheritance hierarchy.
	/// </summary>
	public class SubHierarchyInfo
	{
		/// <summary>Gets / sets the root entity of the sub-hierarchy.</summary>
		public EntityDefinition HierarchyRoot { get; set; }
	}
}
