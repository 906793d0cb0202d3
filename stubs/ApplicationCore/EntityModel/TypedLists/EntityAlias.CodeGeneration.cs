// Stand-in of the designer's application core (not among the sources): the members of typed lists the code generator and
// the TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// An alias of an entity in a typed list: the members the code generator uses.
	/// </summary>
	public partial class EntityAlias
	{
		/// <summary>
		/// Gets the name to use in generated code: the alias, or the entity's name if there's no alias.
		/// </summary>
		public string NameForOutput
		{
			get { return string.IsNullOrEmpty(this.Alias) ? this.AliassedEntity.Name : this.Alias; }
		}
	}
}
