// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System.Collections.Generic;

namespace BRINENOR.Tools.Algorithmia.Graphs.Algorithms
{
	/// <summary>
	/// Sorts the vertices of a directed graph topologically: a vertex comes after the end vertices of its edges (an edge
	/// A -&gt; B means A depends on B, so B comes first). Vertices on a cycle are placed once, where the cycle is entered.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class TopologicalSorter<TVertex, TEdge>
		where TEdge : DirectedEdge<TVertex>
	{
		#region Class Member Declarations
		private readonly DirectedGraph<TVertex, TEdge> _graph;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="graph">The graph to sort.</param>
		public TopologicalSorter(DirectedGraph<TVertex, TEdge> graph)
		{
			_graph = graph;
			this.SortResults = new List<TVertex>();
		}


		/// <summary>
		/// Sorts the graph's vertices into <see cref="SortResults"/>.
		/// </summary>
		public void Sort()
		{
			this.SortResults = new List<TVertex>();
			var visited = new HashSet<TVertex>();
			foreach(TVertex vertex in _graph.Vertices)
			{
				Visit(vertex, visited);
			}
		}


		/// <summary>
		/// Places the vertices the vertex depends on, then the vertex.
		/// </summary>
		private void Visit(TVertex vertex, HashSet<TVertex> visited)
		{
			if(!visited.Add(vertex))
			{
				return;
			}
			foreach(TEdge edge in _graph.GetEdgesFromStartVertex(vertex))
			{
				Visit(edge.EndVertex, visited);
			}
			this.SortResults.Add(vertex);
		}


		/// <summary>
		/// Gets the sorted vertices (after Sort).
		/// </summary>
		public List<TVertex> SortResults { get; private set; }
	}
}
