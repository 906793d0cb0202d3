using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// Binding list over the elements of an enumerable, to be bound to controls which filter it.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	public class FilteringBindingList<T> : BindingList<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FilteringBindingList{T}"/> class, which holds the elements of
		/// the enumerable specified, in the same order. Elements which aren't of type T are left out.
		/// </summary>
		/// <param name="toEnumerate">The elements to hold.</param>
		public FilteringBindingList(IEnumerable toEnumerate)
		{
			if(toEnumerate == null)
			{
				throw new ArgumentNullException("toEnumerate");
			}
			foreach(T element in toEnumerate.OfType<T>())
			{
				this.Items.Add(element);
			}
		}
	}
}
