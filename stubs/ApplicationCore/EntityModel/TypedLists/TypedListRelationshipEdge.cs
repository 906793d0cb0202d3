// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A relationship a typed list joins two of its entity aliases over: an edge of the typed list.
	/// </summary>
	public partial class TypedListRelationshipEdge : DirectedEdge<EntityAlias>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start alias.</param>
		/// <param name="endVertex">The end alias.</param>
		/// <param name="representedRelationship">The relationship joined over.</param>
		public TypedListRelationshipEdge(EntityAlias startVertex, EntityAlias endVertex, NormalRelationshipEdge representedRelationship)
			: base(startVertex, endVertex)
		{
			this.RepresentedRelationship = representedRelationship;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the relationship joined over.
		/// </summary>
		public NormalRelationshipEdge RepresentedRelationship { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the start alias is of the relationship's start entity.
		/// </summary>
		public bool StartVertexIsRelationshipStartVertex
		{
			get { return this.StartVertex.AliassedEntity == this.RepresentedRelationship.StartVertex; }
		}

		/// <summary>
		/// Gets or sets the kind of join to use.
		/// </summary>
		public JoinHint HintForJoins { get; set; }
		#endregion
	}
}
