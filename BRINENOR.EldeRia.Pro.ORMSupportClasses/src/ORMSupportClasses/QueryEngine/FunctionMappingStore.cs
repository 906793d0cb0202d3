using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Store of function mappings, keyed on defining type, method name and number of parameters. A mapping added for a key which is already
	/// present replaces the earlier one.
	/// </summary>
	[Serializable]
	public class FunctionMappingStore
	{
		#region Class Member Declarations
		private readonly Dictionary<string, FunctionMapping> _mappings = new Dictionary<string, FunctionMapping>();
		private readonly object _semaphore = new object();
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Adds the mapping specified. A mapping for the same method and number of parameters is replaced.
		/// </summary>
		/// <param name="toAdd">The mapping to add.</param>
		public void Add(FunctionMapping toAdd)
		{
			if(toAdd == null)
			{
				throw new ArgumentNullException("toAdd");
			}
			lock(_semaphore)
			{
				_mappings[toAdd.Key] = toAdd;
			}
		}


		/// <summary>
		/// Gets the mapping for the method specified.
		/// </summary>
		/// <param name="definingType">The defining type.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="numberOfInputParameters">The number of input parameters.</param>
		/// <returns>the mapping, or null if not found</returns>
		public FunctionMapping GetFunctionMapping(Type definingType, string methodName, int numberOfInputParameters)
		{
			if(definingType == null)
			{
				return null;
			}
			return GetFunctionMapping(definingType.FullName, methodName, numberOfInputParameters);
		}


		/// <summary>
		/// Gets the mapping for the method specified.
		/// </summary>
		/// <param name="definingTypeFullName">Full name of the defining type.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="numberOfInputParameters">The number of input parameters.</param>
		/// <returns>the mapping, or null if not found</returns>
		public FunctionMapping GetFunctionMapping(string definingTypeFullName, string methodName, int numberOfInputParameters)
		{
			FunctionMapping toReturn;
			lock(_semaphore)
			{
				_mappings.TryGetValue(FunctionMapping.CreateKey(definingTypeFullName, methodName, numberOfInputParameters), out toReturn);
			}
			return toReturn;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the number of mappings in this store.
		/// </summary>
		public int Count
		{
			get
			{
				lock(_semaphore)
				{
					return _mappings.Count;
				}
			}
		}
		#endregion
	}
}
