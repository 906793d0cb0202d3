// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.Tools.Algorithmia.Graphs;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A relationship between two entities: an edge of the entity model. The navigators are the names of the properties through which each
	/// side reaches the other; empty if that side has none.
	/// </summary>
	public abstract partial class RelationshipEdge : DirectedEdge<EntityDefinition>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start entity.</param>
		/// <param name="endVertex">The end entity.</param>
		protected RelationshipEdge(EntityDefinition startVertex, EntityDefinition endVertex) : base(startVertex, endVertex)
		{
			this.StartEntityNavigator = string.Empty;
			this.EndEntityNavigator = string.Empty;
		}


		/// <summary>
		/// Returns the full description.
		/// </summary>
		public override string ToString()
		{
			return this.FullDescription;
		}


		/// <summary>
		/// Gets the notation of the relationship type, e.g. "1:n".
		/// </summary>
		protected string GetTypeNotation()
		{
			switch(this.RelationshipType)
			{
				case EntityRelationshipType.OneToOne:
					return "1:1";
				case EntityRelationshipType.OneToMany:
					return "1:n";
				case EntityRelationshipType.ManyToOne:
					return "m:1";
				default:
					return "m:n";
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the relationship, seen from the start entity.
		/// </summary>
		public abstract EntityRelationshipType RelationshipType { get; }

		/// <summary>
		/// Gets or sets the navigator in the start entity which reaches the end entity; empty for none.
		/// </summary>
		public string StartEntityNavigator { get; set; }

		/// <summary>
		/// Gets or sets the navigator in the end entity which reaches the start entity; empty for none.
		/// </summary>
		public string EndEntityNavigator { get; set; }

		/// <summary>
		/// Gets the description of the relationship as messages show it, e.g. "Customer.Orders - Order.Customer (1:n)".
		/// </summary>
		public string FullDescription
		{
			get
			{
				return string.Format("{0}.{1} - {2}.{3} ({4})", this.StartVertex.FullName, this.StartEntityNavigator, this.EndVertex.FullName,
									 this.EndEntityNavigator, this.GetTypeNotation());
			}
		}
		#endregion
	}
}
