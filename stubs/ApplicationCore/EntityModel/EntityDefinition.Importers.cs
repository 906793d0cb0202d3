// Stand-in of the designer's application core (not among the sources): the members the importers (025) call, written from their callers.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The fields of an entity which map onto fields of related entities.
	/// </summary>
	public partial class EntityDefinition
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets the fields of the entity which map onto fields of related entities.
		/// </summary>
		public List<FieldMappedOntoRelatedField> FieldsMappedOntoRelatedFields { get; } = new List<FieldMappedOntoRelatedField>();
		#endregion
	}
}
