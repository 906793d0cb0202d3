using System;
using System.Collections;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Projector which adds the first value of each row, as T (DBNull as the default of T), to a list.
	/// </summary>
	/// <typeparam name="T">The type of the values.</typeparam>
	public class DataProjectorToValueList<T> : IGeneralDataProjector
	{
		#region Class Member Declarations
		private readonly IList _destination;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="destination">The list to add the values to.</param>
		public DataProjectorToValueList(IList destination)
		{
			ArgumentVerifier.CantBeNull(destination, "destination");
			_destination = destination;
		}

		/// <summary>Adds the first projected value of the row specified to the list.</summary>
		/// <param name="valueProjectors">The value projectors, one per value.</param>
		/// <param name="rawProjectionResult">The raw values of the row.</param>
		public void AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			object value = valueProjectors.Count > 0 ? valueProjectors[0].ProjectValue(rawProjectionResult) : rawProjectionResult[0];
			if((value == null) || (value == DBNull.Value))
			{
				_destination.Add(default(T));
				return;
			}
			var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			_destination.Add(targetType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
