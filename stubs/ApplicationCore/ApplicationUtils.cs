// Stand-in of the designer's application core (not among the sources): utilities, written from their callers (025, the project importer).
using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// General utilities of the designer.
	/// </summary>
	public static class ApplicationUtils
	{
		/// <summary>
		/// Returns the comparer by which the designer orders element names in lists: case insensitive, then ordinal.
		/// </summary>
		/// <returns>the comparer</returns>
		public static IComparer<string> GetNameOrderingComparer()
		{
			return Comparer<string>.Create((a, b) =>
			{
				int result = StringComparer.OrdinalIgnoreCase.Compare(a, b);
				return result != 0 ? result : StringComparer.Ordinal.Compare(a, b);
			});
		}
	}
}
