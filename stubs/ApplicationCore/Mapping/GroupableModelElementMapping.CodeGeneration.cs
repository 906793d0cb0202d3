// Stand-in of the designer's application core (not among the sources): the members of mappings the code generator and the
// TDL interpreter call.
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a model element onto a target: the members the code generator uses.
	/// </summary>
	public abstract partial class GroupableModelElementMapping
	{
		/// <summary>
		/// Gets the mapping of a field of the element (null if the field isn't mapped).
		/// </summary>
		public FieldMapping GetFieldMappingOfField(IFieldElementCore field)
		{
			var asFieldElement = field as FieldElement;
			return (asFieldElement == null) ? null : this.GetFieldMappingOfField(asFieldElement);
		}
	}
}
