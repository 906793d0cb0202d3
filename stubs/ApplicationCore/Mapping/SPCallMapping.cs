// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of a stored procedure call (onto a stored procedure) onto a target.
	/// </summary>
	public class SPCallMapping : GroupableModelElementMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database the target is in.</param>
		/// <param name="mappedElement">The element mapped.</param>
		/// <param name="mappedTarget">The target it's mapped onto.</param>
		public SPCallMapping(string driverID, SPCallDefinition mappedElement, IProjectElementMapTargetElement mappedTarget) : base(driverID, mappedElement, mappedTarget)
		{
		}
	}
}
