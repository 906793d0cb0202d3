// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Edge between two vertices which goes from the start vertex to the end vertex.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	public class DirectedEdge<TVertex>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DirectedEdge{TVertex}"/> class.
		/// </summary>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		public DirectedEdge(TVertex startVertex, TVertex endVertex)
		{
			this.StartVertex = startVertex;
			this.EndVertex = endVertex;
		}


		/// <summary>
		/// Returns a string which represents this edge.
		/// </summary>
		/// <returns>the two vertices, separated by an arrow</returns>
		public override string ToString()
		{
			return string.Format("{0} -> {1}", this.StartVertex, this.EndVertex);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the start vertex.
		/// </summary>
		public TVertex StartVertex { get; set; }

		/// <summary>
		/// Gets or sets the end vertex.
		/// </summary>
		public TVertex EndVertex { get; set; }
		#endregion
	}
}
