// Stand-in of the designer's application core (not among the sources): the members of typed lists the code generator and
// the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A typed list: the members the code generator uses.
	/// </summary>
	public partial class TypedListDefinition
	{
		/// <summary>
		/// Gets the relationships to build the typed list's query from: its edges between two different aliases.
		/// </summary>
		public IEnumerable<TypedListRelationshipEdge> GetAllRelationshipsForQueryConstruction()
		{
			return this.Edges.Where(e => e.StartVertex != e.EndVertex).ToList();
		}
	}
}
