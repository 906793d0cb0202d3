using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// IEntityProjector/IGeneralProjector implementation which adds results to an IList
	/// </summary>
	/// <typeparam name="T">The type of the elements in the destination list</typeparam>
	public class DataProjectorToObjectList<T> : IEntityDataProjector, IGeneralDataProjector
	{
		#region Members
		private readonly IList<T> _destination;
		private readonly ProjectionRowProjectorFunc _projectionInstantiator;
		private readonly Func<object[], Dictionary<string, int>, T> _projectorFunc;
		private readonly Dictionary<string, int> _nameToIndexMap;
		private readonly int[] _indices;
		private readonly List<EntityPreProjectionData> _preProjectionDataBuckets;
		#endregion


		#region Class Member Methods

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="destination">The list to fill with the projection results when gathering projection results in IList derived list objects</param>
		/// <param name="projectionInstantiator">The projection instantiator func which is executed for every projection result set.</param>
		/// <param name="indices">the array with the indices in the projected data array as produced by the entity producer to make sure the entity instance ends up on the right place in the func parameter list.</param>
		/// <param name="preProjectionDataBuckets">The pre projection data buckets, int collection containing indexes which have to be examined to see if entity fields are available to project on them after the projection has been done, so the entities can be projected instead of the values for the fields.</param>
		public DataProjectorToObjectList(System.Collections.IList destination, ProjectionRowProjectorFunc projectionInstantiator, int[] indices, List<EntityPreProjectionData> preProjectionDataBuckets)
		{
			if(destination==null)
			{
				throw new ArgumentNullException("destination");
			}
			// The cast fails for a non-generic IList that doesn't also implement IList<T>, so the
			// caller must pass a list whose element type is exactly T.
			_destination = (IList<T>)destination;
			_projectionInstantiator = projectionInstantiator;
			_indices = indices;
			_preProjectionDataBuckets = preProjectionDataBuckets;
		}


		/// <summary>
		/// ctor for the projections of the query API: each row's values (DBNull as null) are passed to the projector function with the index of each
		/// value per name.
		/// </summary>
		/// <param name="destination">The list to add the instances to.</param>
		/// <param name="projectorFunc">The function which makes an instance of the values of a row, finding each value by name in the map.</param>
		/// <param name="nameToIndexMap">The index of each value in a row, per name.</param>
		public DataProjectorToObjectList(List<T> destination, Func<object[], Dictionary<string, int>, T> projectorFunc, Dictionary<string, int> nameToIndexMap)
		{
			ArgumentVerifier.CantBeNull(destination, "destination");
			ArgumentVerifier.CantBeNull(projectorFunc, "projectorFunc");
			ArgumentVerifier.CantBeNull(nameToIndexMap, "nameToIndexMap");
			_destination = destination;
			_projectorFunc = projectorFunc;
			_nameToIndexMap = nameToIndexMap;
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
			if(_projectorFunc != null)
			{
				var values = new object[valueProjectors.Count];
				for(int i = 0; i < values.Length; i++)
				{
					object value = valueProjectors[i].ProjectValue(rawProjectionResult);
					values[i] = (value == DBNull.Value) ? null : value;
				}
				_destination.Add(_projectorFunc(values, _nameToIndexMap));
				return;
			}
			AddRowToResults(valueProjectors, rawProjectionResult);
		}


		/// <summary>
		/// Both projector interfaces funnel here. Every element of projectors must implement
		/// IProjector, and projectors needs at least as many entries as rawProjectionResult, or the
		/// cast or index below fails.
		/// </summary>
		private void AddRowToResults(IList projectors, object[] rawProjectionResult)
		{
			// Pre-projection runs before the null conversion, so the entity instances it stores at
			// ProjectorFuncIndex slots are also passed through that conversion with the
			// projector's ValueType.
			PerformPreProjection(rawProjectionResult);
			for (int i = 0; i < rawProjectionResult.Length; i++)
			{
				rawProjectionResult[i] = GeneralUtils.ConvertValueToRealNullIfRequired(rawProjectionResult[i], ((IProjector)projectors[i]).ValueType);
			}

			// The instantiator gets the whole row plus _indices so each entity instance lands in
			// the right parameter position of the projection func.
			object row = _projectionInstantiator(rawProjectionResult, _indices);
			// The cast throws InvalidCastException when the func returns something that isn't a T;
			// a null result is only accepted when T is a reference or nullable type.
			_destination.Add((T)row);
		}


		/// <summary>
		/// Runs the projections on the pre-projection entity data buckets, if any.
		/// </summary>
		private void PerformPreProjection(object[] rawProjectionResult)
		{
			// Never null here: the constructor stores preProjectionDataBuckets unchecked, so
			// callers must pass an empty list rather than null.
			if (_preProjectionDataBuckets.Count <= 0)
			{
				return;
			}

			// All instances are built first and written back afterwards, so no bucket reads a row
			// slot that an earlier bucket has already replaced with an entity.
			Dictionary<EntityPreProjectionData, IEntityCore> foundInstances = new Dictionary<EntityPreProjectionData, IEntityCore>();
			foreach (EntityPreProjectionData sc in _preProjectionDataBuckets)
			{
				var instance = LinqUtils.PreProjectProjectDataToEntityInstance(rawProjectionResult, sc);
				foundInstances[sc] = instance;
			}
			foreach (KeyValuePair<EntityPreProjectionData, IEntityCore> pair in foundInstances)
			{
				// This overwrites the field value at that position with the entity instance the
				// projection func expects there.
				rawProjectionResult[pair.Key.ProjectorFuncIndex] = pair.Value;
			}
		}
		#endregion
	}
}
