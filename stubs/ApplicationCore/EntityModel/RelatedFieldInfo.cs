// Stand-in of the designer's application core (not among the sources): a field of an entity which is mapped onto a field of
// a related entity (a read-only field reached over a relationship).
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A field reached over a relationship.
	/// </summary>
	public class RelatedFieldInfo
	{
		/// <summary>Gets / sets the field.</summary>
		public IFieldElementCore Field { get; set; }
		/// <summary>Gets / sets the relationship used.</summary>
		public RelationshipEdge RelationshipUsed { get; set; }
		/// <summary>Gets / sets whether the relationship is used from its start entity.</summary>
		public bool ViaStartNavigator { get; set; }
	}
}
