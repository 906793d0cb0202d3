// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Points at a relationship.
	/// </summary>
	public class RelationshipSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="relationship">The relationship pointed at.</param>
		public RelationshipSourceLocationData(RelationshipEdge relationship) : base(SourceLocationDataType.Relationship)
		{
			this.Relationship = relationship;
		}


		/// <summary>
		/// Describes the place.
		/// </summary>
		public override string ToString()
		{
			return string.Format("relationship '{0}'", this.Relationship.FullDescription);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the relationship pointed at.
		/// </summary>
		public RelationshipEdge Relationship { get; private set; }
		#endregion
	}
}
