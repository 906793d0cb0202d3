// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.

namespace BRINENOR.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Edge between two vertices which has no direction.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	public class NonDirectedEdge<TVertex>
	{
		#region Class Member Declarations
		private readonly TVertex _startVertex;
		private readonly TVertex _endVertex;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="NonDirectedEdge{TVertex}"/> class.
		/// </summary>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		public NonDirectedEdge(TVertex startVertex, TVertex endVertex)
		{
			this._startVertex = startVertex;
			this._endVertex = endVertex;
		}


		/// <summary>
		/// Returns a string which represents this edge.
		/// </summary>
		/// <returns>the two vertices, separated by a dash</returns>
		public override string ToString()
		{
			return string.Format("{0} - {1}", this._startVertex, this._endVertex);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the start vertex.
		/// </summary>
		public TVertex StartVertex
		{
			get { return this._startVertex; }
		}

		/// <summary>
		/// Gets the end vertex.
		/// </summary>
		public TVertex EndVertex
		{
			get { return this._endVertex; }
		}
		#endregion
	}
}
