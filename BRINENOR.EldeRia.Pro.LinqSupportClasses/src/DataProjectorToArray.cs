using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// IEntityProjector/IGeneralProjector implementation which adds results to an IList, where every element in the IList is an array with the projected values.
	/// </summary>
	/// <typeparam name="T">Type of the array elements in the destination list.</typeparam>
	public class DataProjectorToArray<T> : IEntityDataProjector, IGeneralDataProjector
	{
		#region Members
		private readonly List<T> _destination;
		#endregion


		#region Class Member Methods

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="destination">The list to fill with the projection results when gathering projection results in IList derived list objects. This object has T = object[]. If ArrayProjection is used, the T is of a specific, typed array.</param>
		public DataProjectorToArray(IList destination) : this((List<T>)destination)
		{
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="destination">The list to fill with the projection results when gathering projection results in List derived list objects. This object has T = object[]. If ArrayProjection is used, the T is of a specific, typed array.</param>
		public DataProjectorToArray(List<T> destination)
		{
			if(destination==null)
			{
				throw new ArgumentNullException("destination");
			}
			// The array check is needed because AddRowToResults relies on
			// typeof(T).GetElementType(), which returns null for non-array types.
			if(!typeof(T).IsArray)
			{
				throw new ORMGeneralOperationException(string.Format("The generic type argument of DataProjectorToArray has to be an array type. '{0}' isn't an array type", typeof(T).FullName));
			}
			_destination = destination;
		}


		/// <summary>
		/// Adds a projection result row to the object the implementing instance is responsible for.
		/// </summary>
		/// <param name="propertyProjectors">List of property projectors used to create the projection result.</param>
		/// <param name="rawProjectionResult">The raw projection result.</param>
		void IEntityDataProjector.AddProjectionResultToContainer(List<IEntityPropertyProjector> propertyProjectors, object[] rawProjectionResult)
		{
			AddRowToResults(propertyProjectors, rawProjectionResult);
		}


		/// <summary>
		/// Adds a projection result row to the object the implementing instance is responsible for.
		/// </summary>
		/// <param name="valueProjectors">List of value projectors used to create the projection result.</param>
		/// <param name="rawProjectionResult">The raw projection result.</param>
		void IGeneralDataProjector.AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			AddRowToResults(valueProjectors, rawProjectionResult);
		}


		private void AddRowToResults(IList projectors, object[] rawProjectionResult)
		{
			// One array per row, sized by the projector count rather than the raw row length. For
			// example, with T = int[] and 3 projectors, an int[3] is built even if the raw row
			// holds more values.
			Array rowArray = Array.CreateInstance(typeof(T).GetElementType(), projectors.Count);
			for (int i = 0; i < projectors.Count; i++)
			{
				// SetValue throws if the converted value can't be stored in the element type, so
				// values must already match the array element type.
				rowArray.SetValue(GeneralUtils.ConvertValueToRealNullIfRequired(rawProjectionResult[i], ((IProjector)projectors[i]).ValueType), i);
			}
			// The double cast is needed because Array can't be cast to T directly; it succeeds
			// because rowArray's runtime type is T.
			_destination.Add((T)(object)rowArray);
		}
		#endregion
	}
}
