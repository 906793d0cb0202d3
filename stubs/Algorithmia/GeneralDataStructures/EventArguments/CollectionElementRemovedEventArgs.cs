// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments of the ElementRemoved event of a CommandifiedList.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	public class CollectionElementRemovedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionElementRemovedEventArgs{T}"/> class.
		/// </summary>
		/// <param name="involvedElement">The element which was removed.</param>
		public CollectionElementRemovedEventArgs(T involvedElement)
		{
			this.InvolvedElement = involvedElement;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the element which was removed.
		/// </summary>
		public T InvolvedElement { get; private set; }
		#endregion
	}
}
