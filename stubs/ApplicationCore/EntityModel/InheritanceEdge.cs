// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// An edge of the inheritance hierarchies: from a subtype (start vertex) to its supertype (end vertex).
	/// </summary>
	public class InheritanceEdge : DirectedEdge<EntityDefinition>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="subType">The subtype.</param>
		/// <param name="superType">The supertype.</param>
		public InheritanceEdge(EntityDefinition subType, EntityDefinition superType) : base(subType, superType)
		{
		}
	}
}
