// Stand-in of the designer's application core (not among the sources): the members of relationships the code generator and
// the TDL interpreter call.
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A relationship: the members the code generator uses.
	/// </summary>
	public abstract partial class RelationshipEdge
	{
		/// <summary>
		/// Gets the navigator of the start entity (pointing to the end entity).
		/// </summary>
		public Navigator GetStartNavigatorAsObject()
		{
			return new Navigator(this, this.StartVertex, this.StartEntityNavigator, this.IsNavigatorOptional(true));
		}


		/// <summary>
		/// Gets the navigator of the end entity (pointing to the start entity).
		/// </summary>
		public Navigator GetEndNavigatorAsObject()
		{
			return new Navigator(this, this.EndVertex, this.EndEntityNavigator, this.IsNavigatorOptional(false));
		}


		/// <summary>
		/// Gets whether the related entity a navigator reaches is optional: only a navigator of the FK side of a normal
		/// relationship whose FK fields are all mandatory always reaches an entity.
		/// </summary>
		private bool IsNavigatorOptional(bool ofStartEntity)
		{
			var normal = this as NormalRelationshipEdge;
			if(normal == null)
			{
				return true;
			}
			bool navigatorIsOnFkSide = (ofStartEntity != normal.StartEntityIsPkSide);
			return !navigatorIsOnFkSide || normal.GetFkFieldsFromFkSide().Any(f => f.IsOptional);
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets a name for the relationship: start entity, its navigator, end entity and its navigator joined by '_'.
		/// </summary>
		public string UniqueAssociationName
		{
			get { return this.StartVertex.Name + "_" + (this.StartEntityNavigator ?? string.Empty) + "_" + this.EndVertex.Name + "_" + (this.EndEntityNavigator ?? string.Empty); }
		}
		#endregion
	}
}
