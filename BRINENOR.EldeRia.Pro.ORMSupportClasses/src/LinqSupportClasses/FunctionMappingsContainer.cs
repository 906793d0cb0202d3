using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// The function mapping stores a query is translated with, searched in order: the custom mappings first, then those of the query engine.
	/// </summary>
	public class FunctionMappingsContainer
	{
		#region Class Member Declarations
		private readonly List<FunctionMappingStore> _stores;
		#endregion

		/// <summary>CTor</summary>
		/// <param name="stores">The stores, in the order they're searched.</param>
		public FunctionMappingsContainer(List<FunctionMappingStore> stores)
		{
			_stores = stores ?? new List<FunctionMappingStore>();
		}

		/// <summary>Finds the mapping of the method specified in the first store which has one.</summary>
		/// <param name="definingType">The type defining the method.</param>
		/// <param name="methodName">Name of the method (or property).</param>
		/// <param name="numberOfInputParameters">The number of parameters, the instance counting as one.</param>
		/// <returns>the mapping or null if no store has one</returns>
		public FunctionMapping FindFunctionMapping(Type definingType, string methodName, int numberOfInputParameters)
		{
			foreach(var store in _stores)
			{
				var toReturn = store.GetFunctionMapping(definingType, methodName, numberOfInputParameters);
				if(toReturn != null)
				{
					return toReturn;
				}
			}
			return null;
		}
	}
}
