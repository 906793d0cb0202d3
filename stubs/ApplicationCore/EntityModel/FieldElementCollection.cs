// Stand-in of the designer's application core (not among the sources): the fields of an element.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// The fields of an element.
	/// </summary>
	public class FieldElementCollection : List<FieldElement>
	{
		/// <summary>
		/// Gets / sets whether the user ordered the fields (then their index gives the order).
		/// </summary>
		public bool HasFieldOrdering { get; set; }
	}
}
