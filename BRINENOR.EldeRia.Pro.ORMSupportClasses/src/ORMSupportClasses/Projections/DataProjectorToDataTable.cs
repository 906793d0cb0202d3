using System;
using System.Collections.Generic;
using System.Data;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector which adds each row to a DataTable. A table without columns gets a column per value projector (its name and type) at the first row.
	/// </summary>
	public class DataProjectorToDataTable : IGeneralDataProjector
	{
		#region Class Member Declarations
		private readonly DataTable _destination;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="destination">The table to fill.</param>
		public DataProjectorToDataTable(DataTable destination)
		{
			ArgumentVerifier.CantBeNull(destination, "destination");
			_destination = destination;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Adds the row specified, the values projected by the value projectors (null as DBNull), to the table.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per column.</param>
		/// <param name="rawProjectionResult">The raw values of the row.</param>
		public void AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			if(_destination.Columns.Count == 0)
			{
				foreach(IDataValueProjector projector in valueProjectors)
				{
					Type columnType = (projector.ValueType == null) ? typeof(object) : (Nullable.GetUnderlyingType(projector.ValueType) ?? projector.ValueType);
					_destination.Columns.Add(projector.ProjectedResultName, columnType);
				}
			}
			var values = new object[valueProjectors.Count];
			for(int i = 0; i < values.Length; i++)
			{
				values[i] = valueProjectors[i].ProjectValue(rawProjectionResult) ?? DBNull.Value;
			}
			_destination.Rows.Add(values);
		}
		#endregion
	}
}
