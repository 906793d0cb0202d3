// Stand-in of the designer's application core (not among the sources): derived models, written from their callers (025, the project importer).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel
{
	/// <summary>
	/// A path of navigators, from a document's entity to a referenced entity.
	/// </summary>
	public class NavigatorPath
	{
		/// <summary>
		/// Creates a new, empty path.
		/// </summary>
		public NavigatorPath()
		{
			this.PathElements = new List<Navigator>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the navigators, in the order walked.
		/// </summary>
		public List<Navigator> PathElements { get; private set; }
		#endregion
	}
}
