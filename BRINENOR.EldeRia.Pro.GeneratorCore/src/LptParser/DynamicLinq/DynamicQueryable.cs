using System.Linq;
using System.Linq.Dynamic.Core;

namespace BRINENOR.EldeRia.Pro.LptParser.DynamicLinq
{
	/// <summary>
	/// Filtering of element sets by a filter expression given as text (a task's 'elementFilter' parameter, e.g.
	/// <c>Name.StartsWith("C")</c>), evaluated on the elements' properties. Hands on to System.Linq.Dynamic.Core. It lives in
	/// the GeneratorCore assembly because the engines' base class uses it and the LptParser assembly builds on GeneratorCore.
	/// </summary>
	public static class DynamicQueryable
	{
		/// <summary>
		/// Filters the elements with the predicate given as text.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="source">The elements to filter.</param>
		/// <param name="predicate">The predicate, in the dynamic LINQ expression language; @0, @1, ... refer to the values.</param>
		/// <param name="values">The values the predicate refers to.</param>
		/// <returns>the elements for which the predicate holds</returns>
		public static IQueryable<T> Where<T>(this IQueryable<T> source, string predicate, params object[] values)
		{
			return DynamicQueryableExtensions.Where(source, predicate, values);
		}
	}
}
