// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (the project importer).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A path of value-typed fields, from a document's entity to a referenced value type.
	/// </summary>
	public class FieldPath
	{
		/// <summary>
		/// Creates a new, empty path.
		/// </summary>
		public FieldPath()
		{
			this.PathElements = new List<FieldElement>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the fields, in the order walked.
		/// </summary>
		public List<FieldElement> PathElements { get; private set; }
		#endregion
	}
}
