// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The side of its relationship a navigator is on.
	/// </summary>
	public partial class Navigator
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets a value indicating whether the navigator is the start entity's (the one named by the relationship's StartEntityNavigator).
		/// </summary>
		public bool IsStartNavigator
		{
			get { return (this.OwningEntity == this.ContainingEdge.StartVertex) && (this.Name == this.ContainingEdge.StartEntityNavigator); }
		}
		#endregion
	}
}
