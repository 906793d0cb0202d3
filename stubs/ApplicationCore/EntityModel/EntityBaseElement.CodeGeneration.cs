// Stand-in of the designer's application core (not among the sources): the members of entities and value types the TDL
// interpreter calls.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// An entity or value type: the members the code generator uses.
	/// </summary>
	public abstract partial class EntityBaseElement
	{
		/// <summary>
		/// Gets the fields which can be mapped onto a target: all fields, inherited ones included, value-typed fields expanded.
		/// </summary>
		public IEnumerable<IFieldElementCore> GetAllMappableFields()
		{
			var entity = this as EntityDefinition;
			return (entity == null) ? this.GetAllFieldsInElement(true) : entity.GetAllFieldsInElement(true, true);
		}
	}
}
