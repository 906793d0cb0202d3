// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a typed view onto a target.
	/// </summary>
	public class TypedViewMapping : GroupableModelElementMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database the target is in.</param>
		/// <param name="mappedElement">The element mapped.</param>
		/// <param name="mappedTarget">The target it's mapped onto.</param>
		public TypedViewMapping(string driverID, TypedViewDefinition mappedElement, IProjectElementMapTargetElement mappedTarget) : base(driverID, mappedElement, mappedTarget)
		{
		}
	}
}
