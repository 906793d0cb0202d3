// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>An element of a document: an entity or value type reached over a path of navigators.</summary>
	public class DocumentElement
	{
		/// <summary>Gets / sets whether the element has no value type.</summary>
		public bool NoValueType { get; set; }
		/// <summary>Gets / sets the entity referenced.</summary>
		public ReferencedEntityInfo ReferencedEntity { get; set; }
		/// <summary>Gets / sets the value type referenced.</summary>
		public ReferencedValueTypeInfo ReferencedValueType { get; set; }

		/// <summary>
		/// Gets the path to the element as text, without the start path given.
		/// </summary>
		public string GetCombinedPathAsStringExcludingStartPath(SourceNavigatorPath startPath)
		{
			SourceNavigatorPath path = (this.ReferencedEntity != null) ? this.ReferencedEntity.Path : ((this.ReferencedValueType != null) ? this.ReferencedValueType.Path : null);
			return (path == null) ? string.Empty : path.ToString(startPath);
		}
	}
}
