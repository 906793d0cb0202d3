using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// UniqueValueList is a simple UniqueList implementation. It doesn't override any methods. It only adds a constructor with the ICollection of type T as argumnet. 
	/// </summary>
	[Serializable()]
	public class UniqueValueList<T> : UniqueList<T>
	{
		#region Constructors

		/// <summary>
		/// CTor
		/// </summary>
		public UniqueValueList()
			: base()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		public UniqueValueList(ICollection<T> c)
		{
			AddRange(c);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the range of elements to the the underlying list if they aren't already added. If an element is already in the underlying list, the add is ignored.
		/// </summary>
		public void AddRange(ICollection<T> c)
		{
			// A null collection throws NullReferenceException here, and an empty one leaves the
			// list unchanged.
			foreach (T element in c)
			{
				// Each item goes through Add, so whatever duplicate handling Add applies also
				// covers repeats within c.
				Add(element);
			}
		}

		#endregion
	}
}
