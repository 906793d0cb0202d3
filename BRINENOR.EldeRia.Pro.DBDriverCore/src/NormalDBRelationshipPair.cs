using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which represent a pair of 'value' edges in a graph of DBTable instances. 
	/// Each item of the pair represents relationships between foreign keys/primary keys
	/// of two DBTable instances. Used with many-to-many relationships which are 
	/// one-to-many relationships from left to an intermediate table and one-to-many from the
	/// intermediate to the right table.
	/// </summary>
	public class NormalDBRelationshipPair : ReadOnlyPair<NormalDBRelationshipEdge, NormalDBRelationshipEdge>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NormalDBRelationshipPair"/> class.
		/// </summary>
		/// <param name="firstRelationship">The first relationship.</param>
		/// <param name="secondRelationship">The second relationship.</param>
		public NormalDBRelationshipPair(NormalDBRelationshipEdge firstRelationship, NormalDBRelationshipEdge secondRelationship) :
			base(firstRelationship, secondRelationship)
		{
			// Value1 is the left-to-intermediate edge and Value2 the intermediate-to-right edge;
			// IndirectDBRelationshipEdge relies on that order.
			ArgumentVerifier.CantBeNull(firstRelationship, "firstRelationship");
			ArgumentVerifier.CantBeNull(secondRelationship, "secondRelationship");
		}
	}
}
