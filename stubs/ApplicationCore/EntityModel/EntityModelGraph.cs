// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The entity model: the entities as vertices, the relationships between them as edges.
	/// </summary>
	public class EntityModelGraph : DirectedGraph<EntityDefinition, RelationshipEdge>
	{
	}
}
