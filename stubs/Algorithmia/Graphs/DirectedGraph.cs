// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Graph of vertices connected by directed edges. Removing a vertex removes the edges it's part of.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class DirectedGraph<TVertex, TEdge>
		where TEdge : DirectedEdge<TVertex>
	{
		#region Class Member Declarations
		private readonly List<TVertex> _vertices;
		private readonly List<TEdge> _edges;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DirectedGraph{TVertex, TEdge}"/> class.
		/// </summary>
		public DirectedGraph()
		{
			this._vertices = new List<TVertex>();
			this._edges = new List<TEdge>();
		}


		/// <summary>
		/// Adds the vertex specified, if it's not yet in the graph.
		/// </summary>
		/// <param name="toAdd">The vertex to add.</param>
		public void Add(TVertex toAdd)
		{
			if(!this._vertices.Contains(toAdd))
			{
				this._vertices.Add(toAdd);
			}
		}


		/// <summary>
		/// Adds the edge specified, and its vertices if they're not yet in the graph.
		/// </summary>
		/// <param name="toAdd">The edge to add.</param>
		public void Add(TEdge toAdd)
		{
			this.Add(toAdd.StartVertex);
			this.Add(toAdd.EndVertex);
			if(!this._edges.Contains(toAdd))
			{
				this._edges.Add(toAdd);
			}
		}


		/// <summary>
		/// Removes the vertex specified and all edges which start or end at it.
		/// </summary>
		/// <param name="toRemove">The vertex to remove.</param>
		public void Remove(TVertex toRemove)
		{
			foreach(var edge in this.GetEdgesOfVertex(toRemove).ToList())
			{
				this.Remove(edge);
			}
			this._vertices.Remove(toRemove);
		}


		/// <summary>
		/// Removes the edge specified.
		/// </summary>
		/// <param name="toRemove">The edge to remove.</param>
		public virtual void Remove(TEdge toRemove)
		{
			this._edges.Remove(toRemove);
		}


		/// <summary>
		/// Gets the edges which start at the vertex specified.
		/// </summary>
		public IEnumerable<TEdge> GetEdgesFromStartVertex(TVertex startVertex)
		{
			var comparer = EqualityComparer<TVertex>.Default;
			return this._edges.Where(e => comparer.Equals(e.StartVertex, startVertex));
		}


		/// <summary>
		/// Gets the edges which start or end at the vertex specified.
		/// </summary>
		public IEnumerable<TEdge> GetEdgesOfVertex(TVertex vertex)
		{
			var comparer = EqualityComparer<TVertex>.Default;
			return this._edges.Where(e => comparer.Equals(e.StartVertex, vertex) || comparer.Equals(e.EndVertex, vertex));
		}


		/// <summary>
		/// Gets a copy of the list of vertices, so the graph can be changed while the copy is enumerated.
		/// </summary>
		public List<TVertex> GetVerticesSyncedAsList()
		{
			return this._vertices.ToList();
		}


		/// <summary>
		/// Gets a copy of the list of edges, so the graph can be changed while the copy is enumerated.
		/// </summary>
		public List<TEdge> GetEdgesSyncedAsList()
		{
			return this._edges.ToList();
		}


		/// <summary>
		/// Gets all vertices reachable from the vertex specified by following the edges in their direction; the vertex itself isn't included
		/// unless it's on a cycle.
		/// </summary>
		public HashSet<TVertex> GetReachableVertices(TVertex startVertex)
		{
			var toReturn = new HashSet<TVertex>();
			var toVisit = new Stack<TVertex>();
			toVisit.Push(startVertex);
			while(toVisit.Count > 0)
			{
				foreach(var edge in this.GetEdgesFromStartVertex(toVisit.Pop()))
				{
					if(toReturn.Add(edge.EndVertex))
					{
						toVisit.Push(edge.EndVertex);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the transitive closure of this graph: a graph with the same vertices and an edge from each vertex to every vertex
		/// reachable from it.
		/// </summary>
		/// <returns>the transitive closure</returns>
		public DirectedGraph<TVertex, DirectedEdge<TVertex>> TransitiveClosure()
		{
			var toReturn = new DirectedGraph<TVertex, DirectedEdge<TVertex>>();
			foreach(var vertex in this._vertices)
			{
				toReturn.Add(vertex);
			}
			foreach(var vertex in this._vertices)
			{
				foreach(var reachable in this.GetReachableVertices(vertex))
				{
					toReturn.Add(new DirectedEdge<TVertex>(vertex, reachable));
				}
			}
			return toReturn;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the vertices.
		/// </summary>
		public IEnumerable<TVertex> Vertices
		{
			get { return this._vertices; }
		}

		/// <summary>
		/// Gets the edges.
		/// </summary>
		public IEnumerable<TEdge> Edges
		{
			get { return this._edges; }
		}
		#endregion
	}
}
