using System;
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// General utility methods.
	/// </summary>
	public static partial class CoreUtils
	{
		/// <summary>
		/// Determines the sync source value implied by the elements specified: if all elements have the same value, that value
		/// is returned, otherwise null.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="elements">The elements to check.</param>
		/// <param name="valueProducer">The function which produces the value of an element.</param>
		/// <param name="nullIsValue">If true, a null produced for an element counts as a value of its own, so a mix of null
		/// and non-null values gives null. If false, elements which produce null are ignored.</param>
		/// <returns>the value all (considered) elements share, or null if they differ or there are none</returns>
		public static SyncSourceType? DetermineImpliedSyncSourceValue<T>(IEnumerable<T> elements, Func<T, SyncSourceType?> valueProducer, bool nullIsValue)
		{
			if((elements == null) || (valueProducer == null))
			{
				return null;
			}
			SyncSourceType? toReturn = null;
			bool first = true;
			foreach(T element in elements)
			{
				SyncSourceType? value = valueProducer(element);
				if(!value.HasValue && !nullIsValue)
				{
					continue;
				}
				if(first)
				{
					toReturn = value;
					first = false;
					continue;
				}
				if(toReturn != value)
				{
					return null;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Makes the name specified unique within the set of names specified, by appending the lowest number (1, 2, ...)
		/// which gives a name not in the set. A name which isn't in the set is returned as is.
		/// </summary>
		/// <param name="existingNames">The names already in use.</param>
		/// <param name="nameToMakeUnique">The name to make unique.</param>
		/// <param name="caseInsensitive">If true, names are compared case insensitively.</param>
		/// <returns>a name which isn't in the set of existing names</returns>
		public static string MakeUniqueName(IEnumerable<string> existingNames, string nameToMakeUnique, bool caseInsensitive)
		{
			string baseName = nameToMakeUnique ?? string.Empty;
			var namesInUse = new HashSet<string>((existingNames ?? Enumerable.Empty<string>()).Where(n => n != null),
												 caseInsensitive ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
			if(!namesInUse.Contains(baseName))
			{
				return baseName;
			}
			int counter = 1;
			string toReturn = baseName + counter;
			while(namesInUse.Contains(toReturn))
			{
				counter++;
				toReturn = baseName + counter;
			}
			return toReturn;
		}
	}
}
