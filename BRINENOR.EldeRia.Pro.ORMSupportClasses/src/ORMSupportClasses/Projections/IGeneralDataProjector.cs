using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector of the rows of a projection fetch: it receives each row's raw values and adds the row, in its own form, to the container it fills.
	/// </summary>
	public interface IGeneralDataProjector
	{
		/// <summary>
		/// Adds the row specified to the container this projector fills.
		/// </summary>
		/// <param name="valueProjectors">The value projectors of the projection, one per value.</param>
		/// <param name="rawProjectionResult">The values of the row, one per value projector.</param>
		void AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult);
	}
}
