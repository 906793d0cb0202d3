// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// The mapping of an entity onto a target.
	/// </summary>
	public class EntityMapping : GroupableModelElementMapping
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">The ID of the driver of the database the target is in.</param>
		/// <param name="mappedElement">The element mapped.</param>
		/// <param name="mappedTarget">The target it's mapped onto.</param>
		public EntityMapping(string driverID, EntityDefinition mappedElement, IProjectElementMapTargetElement mappedTarget) : base(driverID, mappedElement, mappedTarget)
		{
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the entity mapped.
		/// </summary>
		public EntityDefinition MappedEntity
		{
			get { return (EntityDefinition)this.MappedElement; }
		}
		#endregion
	}
}
