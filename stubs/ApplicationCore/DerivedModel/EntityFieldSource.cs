// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>A document field whose source is an entity field.</summary>
	public class EntityFieldSource : DocumentFieldSource
	{
		/// <summary>Gets / sets the document element the field comes from.</summary>
		public DocumentElement SourceElement { get; set; }
		/// <summary>Gets / sets the entity field.</summary>
		public IFieldElementCore SourceField { get; set; }
	}
}
