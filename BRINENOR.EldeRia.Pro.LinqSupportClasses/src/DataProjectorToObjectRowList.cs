using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// General purpose Data Projector which doesn't project to Types but just collects object[] rows in a List. It doesn't perform any projections (that's the job of the functions handed to EldeRiaProDataReader). 
	/// </summary>
	public class DataProjectorToObjectRowList : IEntityDataProjector, IGeneralDataProjector
	{
		#region members
		private readonly List<object[]> _results;
		#endregion


		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="results">List of arrays to collect the results in</param>
		public DataProjectorToObjectRowList(List<object[]> results)
		{
			if (results == null)
			{
				throw new ArgumentNullException("results");
			}
			_results = results;
		}
		#endregion


		#region IGeneralProjector Methods

		/// <summary>
		/// Adds a projection result row to the object the implementing instance is responsible for.
		/// </summary>
		/// <param name="valueProjectors">List of value projectors used to create the projection result.</param>
		/// <param name="rawProjectionResult">The raw projection result.</param>
		void IGeneralDataProjector.AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			// The projectors are ignored: rows are kept exactly as read, with no null conversion
			// and no pre-projection.
			AddRow(rawProjectionResult);
		}


		/// <summary>
		/// Adds a projection result row to the object the implementing instance is responsible for.
		/// </summary>
		/// <param name="propertyProjectors">List of property projectors used to create the projection result.</param>
		/// <param name="rawProjectionResult">The raw projection result.</param>
		public void AddProjectionResultToContainer(List<IEntityPropertyProjector> propertyProjectors, object[] rawProjectionResult)
		{
			AddRow(rawProjectionResult);
		}


		/// <summary>
		/// The row array itself is stored, not a copy, so the caller must not reuse the same array
		/// for the next row.
		/// </summary>
		private void AddRow(object[] rawProjectionResult)
		{
			_results.Add(rawProjectionResult);
		}
		#endregion
	}
}
