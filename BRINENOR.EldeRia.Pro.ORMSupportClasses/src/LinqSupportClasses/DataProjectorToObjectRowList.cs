using System;
using System.Collections.Generic;
using System.Data;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Data projector (IEntityDataProjector interface) which projects the raw data directly into Object arrays
	/// and doesn't touch the data with transformations.
	/// </summary>
	public class DataProjectorToObjectRowList : IEntityDataProjector, IGeneralDataProjector
	{
		#region Class Member Declarations
		/// <summary>
		/// Rows are appended to the caller's list, so results stay visible to the caller after
		/// fetching without being copied.
		/// </summary>
		private readonly List<Object[]> _results;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="results">List to add the results to.</param>
		public DataProjectorToObjectRowList(List<Object[]> results)
		{
			// Failing here keeps every later add from hitting a null list in the middle of a
			// fetch.
			if(results == null)
			{
				throw new ArgumentNullException("results");
			}
			_results = results;
		}


		/// <summary>
		/// The general projection path and the entity path share one row-adding routine, so both
		/// give identical rows and the value projectors are ignored.
		/// </summary>
		void IGeneralDataProjector.AddProjectionResultToContainer(List<IDataValueProjector> valueProjectors, object[] rawProjectionResult)
		{
			AddRow(rawProjectionResult);
		}
        

        /// <summary>
        /// Initializes the data projector with the specified value instance. This has to be called once BEFORE a data source is
        /// scanned for data and AddProjectionResultToContainer is called to initialize that specific value instance, perform a 
        /// materialization of all data. 
        /// </summary>
        /// <param name="valueProjectors">The value projectors.</param>
        /// <param name="dataSource">The data source.</param>
        public virtual void Initialize(List<IDataValueProjector> valueProjectors, IDataReader dataSource)
		{
		}


		/// <summary>
		/// Adds the raw projection result as a new row to the results list.
		/// </summary>
		/// <param name="propertyProjectors">The property projectors.</param>
		/// <param name="rawProjectionResult">The raw projection result.</param>
		public void AddProjectionResultToContainer(List<IEntityPropertyProjector> propertyProjectors, object[] rawProjectionResult)
		{
			// The property projectors are not used, so the row keeps the raw values in column
			// order with no conversion.
			AddRow(rawProjectionResult);
		}


		/// <summary>
		/// The array is stored by reference, not copied, so it is only correct while each row gets
		/// its own array.
		/// </summary>
		private void AddRow(Object[] rawProjectionResult)
		{
			_results.Add(rawProjectionResult);
		}


		/// <summary>
		/// If set to true the projector can cache passed in Object[] instances per row and only needs a new single Object[] array instance
		/// per row. This obviously depends on the projector implementation. For example, if it caches the data, it can't have this false
		/// and has to return object arrays per row which aren't instantiated by the material to project.
		/// </summary>
		public virtual bool RequiresNewObjectArrayPerRow
		{
			// This must stay true because the raw arrays are kept in the list; reusing one array
			// would leave every stored row pointing at the last row's values.
			get { return true; }
		}
    }
}
