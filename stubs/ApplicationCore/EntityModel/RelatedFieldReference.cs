// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field of a related entity, with the relationship and the navigator it is reached through.
	/// </summary>
	public class RelatedFieldReference
	{
		/// <summary>
		/// Creates a new reference.
		/// </summary>
		/// <param name="field">The field of the related entity.</param>
		/// <param name="relationshipUsed">The relationship to the related entity.</param>
		/// <param name="viaStartNavigator">If true, the relationship is walked through its start entity's navigator.</param>
		public RelatedFieldReference(FieldElement field, RelationshipEdge relationshipUsed, bool viaStartNavigator)
		{
			this.Field = field;
			this.RelationshipUsed = relationshipUsed;
			this.ViaStartNavigator = viaStartNavigator;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the field of the related entity.
		/// </summary>
		public FieldElement Field { get; private set; }

		/// <summary>
		/// Gets the relationship to the related entity.
		/// </summary>
		public RelationshipEdge RelationshipUsed { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the relationship is walked through its start entity's navigator.
		/// </summary>
		public bool ViaStartNavigator { get; private set; }
		#endregion
	}
}
