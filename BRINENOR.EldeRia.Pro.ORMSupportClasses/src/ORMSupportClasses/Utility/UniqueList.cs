using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// List which contains every value at most once: adding or setting a value which is already in the list is ignored.
	/// </summary>
	/// <typeparam name="T">type of the values</typeparam>
	[Serializable]
	public class UniqueList<T> : Collection<T>
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public UniqueList()
		{
		}
		#endregion

		#region Class Method Declarations
		/// <summary>
		/// Inserts the item at the index specified, if it's not already in the list.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void InsertItem(int index, T item)
		{
			if(this.Contains(item))
			{
				return;
			}
			base.InsertItem(index, item);
		}


		/// <summary>
		/// Sets the item at the index specified, if it's not already elsewhere in the list.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void SetItem(int index, T item)
		{
			int currentIndex = this.IndexOf(item);
			if((currentIndex >= 0) && (currentIndex != index))
			{
				return;
			}
			base.SetItem(index, item);
		}
		#endregion
	}
}
