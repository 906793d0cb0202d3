// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>The source of a document field.</summary>
	public class DocumentFieldSource
	{
		/// <summary>Gets / sets the kind of source.</summary>
		public DocumentFieldSourceType SourceType { get; set; }
		/// <summary>Gets / sets the name of the source element.</summary>
		public string ElementName { get; set; }
	}
}
