// Replacement of the maker's extension-method library (BCLExtensions), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for sequences.
	/// </summary>
	public static class EnumerableExtensionMethods
	{
		/// <summary>
		/// Copies the sequence specified into a new list, so the source can be changed while the list is enumerated. A null source gives an
		/// empty list.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="source">The sequence to copy.</param>
		/// <returns>a new list with the elements of the source</returns>
		public static List<T> ToListSafe<T>(this IEnumerable<T> source)
		{
			return source == null ? new List<T>() : source.ToList();
		}
	}
}
