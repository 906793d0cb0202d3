using System.Collections.Generic;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Graph of the relationships in a catalog: the tables are the vertices, the relationships between them the edges.
	/// </summary>
	public class CatalogModelGraph
	{
		#region Class Member Declarations
		private readonly HashSet<DBTable> _vertices;
		private readonly List<DBRelationshipEdge> _edges;
		#endregion


		/// <summary>
		/// Initializes a new, empty, instance of the <see cref="CatalogModelGraph"/> class.
		/// </summary>
		public CatalogModelGraph()
		{
			this._vertices = new HashSet<DBTable>();
			this._edges = new List<DBRelationshipEdge>();
		}


		#region Class Method Declarations
		/// <summary>
		/// Adds the edge specified to this graph, together with its start and end vertex if they're not in the graph yet.
		/// </summary>
		/// <param name="toAdd">The edge to add.</param>
		public void Add(DBRelationshipEdge toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			this._vertices.Add(toAdd.StartVertex);
			this._vertices.Add(toAdd.EndVertex);
			this._edges.Add(toAdd);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the tables in this graph.
		/// </summary>
		public IEnumerable<DBTable> Vertices
		{
			get { return this._vertices; }
		}


		/// <summary>
		/// Gets the relationships in this graph.
		/// </summary>
		public IReadOnlyList<DBRelationshipEdge> Edges
		{
			get { return this._edges; }
		}
		#endregion
	}
}
