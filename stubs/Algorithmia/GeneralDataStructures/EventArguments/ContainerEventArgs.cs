// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments which carry an element a container event is about.
	/// </summary>
	/// <typeparam name="T">The type of the element.</typeparam>
	public class ContainerEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerEventArgs{T}"/> class.
		/// </summary>
		/// <param name="involvedElement">The element the event is about.</param>
		public ContainerEventArgs(T involvedElement)
		{
			this.InvolvedElement = involvedElement;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the element the event is about.
		/// </summary>
		public T InvolvedElement { get; private set; }
		#endregion
	}
}
