// Stand-in of the designer's application core (not among the sources): the members the importers (025) call, written from their callers.
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The derived models of a project.
	/// </summary>
	public partial class Project
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets the derived models of the project.
		/// </summary>
		public List<DerivedModelDefinition> DerivedModels { get; } = new List<DerivedModelDefinition>();
		#endregion
	}
}
