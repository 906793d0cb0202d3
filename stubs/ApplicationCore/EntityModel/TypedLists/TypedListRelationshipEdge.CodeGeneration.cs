// Stand-in of the designer's application core (not among the sources): the members of typed lists the code generator and
// the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A relationship of a typed list between two entity aliases: the members the code generator uses.
	/// </summary>
	public partial class TypedListRelationshipEdge
	{
		/// <summary>
		/// Gets the fields of the relationship on the start alias's side.
		/// </summary>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromStartEntityAlias()
		{
			return GetRelationshipFields(this.StartVertexIsRelationshipStartVertex);
		}


		/// <summary>
		/// Gets the fields of the relationship on the end alias's side.
		/// </summary>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromEndEntityAlias()
		{
			return GetRelationshipFields(!this.StartVertexIsRelationshipStartVertex);
		}


		/// <summary>
		/// Gets the fields of the represented relationship on its start or end entity's side.
		/// </summary>
		private IEnumerable<IFieldElementCore> GetRelationshipFields(bool ofRelationshipStartEntity)
		{
			bool pkSide = (ofRelationshipStartEntity == this.RepresentedRelationship.StartEntityIsPkSide);
			return (pkSide ? this.RepresentedRelationship.GetPkFieldsFromPkSide() : this.RepresentedRelationship.GetFkFieldsFromFkSide()).Cast<IFieldElementCore>().ToList();
		}
	}
}
