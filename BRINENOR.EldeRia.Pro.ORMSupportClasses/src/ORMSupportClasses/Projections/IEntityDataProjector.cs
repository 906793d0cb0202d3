using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector of the rows of an entity projection: it receives each row's raw values with the property projectors of the projection.
	/// </summary>
	public interface IEntityDataProjector
	{
		/// <summary>
		/// Adds the row specified to the container this projector fills.
		/// </summary>
		/// <param name="propertyProjectors">The property projectors of the projection.</param>
		/// <param name="rawProjectionResult">The values of the row.</param>
		void AddProjectionResultToContainer(List<IEntityPropertyProjector> propertyProjectors, object[] rawProjectionResult);
	}
}
