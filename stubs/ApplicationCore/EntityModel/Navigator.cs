// Stand-in of the designer's application core (not among the sources): a navigator, written from its callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// One side's navigator of a relationship: the relationship and the side it is on.
	/// </summary>
	public class Navigator
	{
		/// <summary>
		/// Creates a new navigator.
		/// </summary>
		/// <param name="containingEdge">The relationship.</param>
		/// <param name="isStartNavigator">If true, the navigator is the start entity's.</param>
		public Navigator(RelationshipEdge containingEdge, bool isStartNavigator)
		{
			this.ContainingEdge = containingEdge;
			this.IsStartNavigator = isStartNavigator;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the relationship the navigator belongs to.
		/// </summary>
		public RelationshipEdge ContainingEdge { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the navigator is the start entity's.
		/// </summary>
		public bool IsStartNavigator { get; private set; }
		#endregion
	}
}
