// Stand-in of the designer's application core (not among the sources): derived models (documents derived from the entity
// model) as far as the code generator reads them. The example projects define none.
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// The settings of a derived model.
	/// </summary>
	public class DerivedModelSettings
	{
		/// <summary>Gets / sets the suffix of the class names of derived elements.</summary>
		public string DerivedElementClassNameSuffix { get; set; } = string.Empty;
	}
}
