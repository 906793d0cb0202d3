using System;
using System.Collections;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.Core.Miscellaneous
{
	/// <summary>
	/// Class which contains general extension methods
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Wraps an enumerable into a FilteringBindingList.
		/// </summary>
		/// <typeparam name="T">Type of the elements in the enumerable</typeparam>
		/// <param name="toEnumerate">The list to enumerate.</param>
		/// <returns>A FilteringBindingList instance which is wrapping the enumerable given</returns>
		public static FilteringBindingList<T> ToFilteringBindingList<T>(this IEnumerable<T> toEnumerate)
		{
			// The cast makes the compiler pick the constructor that takes a non-generic
			// IEnumerable. A null sequence is passed straight through, because this method does
			// not check for it.
			return new FilteringBindingList<T>((IEnumerable)toEnumerate);
		}
	}
}
