// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a table valued function call onto a table valued function onto a target.
	/// </summary>
	public class TvfCallMapping : GroupableModelElementMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database the target is in.</param>
		/// <param name="mappedElement">The element mapped.</param>
		/// <param name="mappedTarget">The target it's mapped onto.</param>
		public TvfCallMapping(string driverID, TvfCallDefinition mappedElement, IProjectElementMapTargetElement mappedTarget) : base(driverID, mappedElement, mappedTarget)
		{
		}
	}
}
