using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// An element of a union of sets: the set it represents and whether the union keeps duplicate rows (UNION ALL).
	/// </summary>
	/// <typeparam name="T">The type of the sets.</typeparam>
	public class UnionListElement<T>
	{
		/// <summary>CTor</summary>
		/// <param name="representedElement">The set.</param>
		/// <param name="allowDuplicates">if set to <c>true</c> duplicate rows are kept (UNION ALL).</param>
		public UnionListElement(T representedElement, bool allowDuplicates)
		{
			this.RepresentedElement = representedElement;
			this.AllowDuplicates = allowDuplicates;
		}

		/// <summary>Gets the set.</summary>
		public T RepresentedElement { get; private set; }
		/// <summary>Gets whether duplicate rows are kept.</summary>
		public bool AllowDuplicates { get; private set; }
	}


	/// <summary>
	/// The sets unioned with a set, in order.
	/// </summary>
	/// <typeparam name="T">The type of the sets.</typeparam>
	public class UnionList<T> : List<UnionListElement<T>>
	{
	}
}
