// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The inheritance hierarchies: the entities in a hierarchy as vertices, an edge from each subtype to its supertype.
	/// </summary>
	public class InheritanceHierarchiesGraph : DirectedGraph<EntityDefinition, InheritanceEdge>
	{
	}
}
