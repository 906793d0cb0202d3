using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector which makes an instance of T of each row, with the projector function of a typed query, and adds it to a list.
	/// </summary>
	/// <typeparam name="T">The type of the instances.</typeparam>
	public class DataProjectorToObjectList<T> : IGeneralDataProjector
	{
		#region Class Member Declarations
		private readonly List<T> _results;
		private readonly Func<object[], Dictionary<string, int>, T> _projectorFunc;
		private readonly Dictionary<string, int> _nameToIndexMap;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="results">The list to add the instances to.</param>
		/// <param name="projectorFunc">The function which makes an instance of the values of a row, finding each value by name in the map.</param>
		/// <param name="nameToIndexMap">The index of each value in a row, per name.</param>
		public DataProjectorToObjectList(List<T> results, Func<object[], Dictionary<string, int>, T> projectorFunc, Dictionary<string, int> nameToIndexMap)
		{
			ArgumentVerifier.CantBeNull(results, "results");
			ArgumentVerifier.CantBeNull(projectorFunc, "projectorFunc");
			ArgumentVerifier.CantBeNull(nameToIndexMap, "nameToIndexMap");
			_results = results;
			_projectorFunc = projectorFunc;
			_nameToIndexMap = nameToIndexMap;
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Makes an instance of the row specified, the values projected by the value projectors (DBNull as null), and adds it to the list.
		/// </summary>
		/// <param name="valueProjectors">The value projectors, one per value.</param>
		/// <param name="rawProjectionResult">The raw values of the row.</param>
		public void AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			var values = new object[valueProjectors.Count];
			for(int i = 0; i < values.Length; i++)
			{
				object value = valueProjectors[i].ProjectValue(rawProjectionResult);
				values[i] = (value == DBNull.Value) ? null : value;
			}
			_results.Add(_projectorFunc(values, _nameToIndexMap));
		}
		#endregion
	}
}
