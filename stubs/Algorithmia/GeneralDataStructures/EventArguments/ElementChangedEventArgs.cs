// Replacement of the maker's separate utility library (Algorithmia), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments for an event which signals that an element has changed.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type value.</typeparam>
	/// <typeparam name="TElement">The type of the element.</typeparam>
	public class ElementChangedEventArgs<TChangeType, TElement> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementChangedEventArgs{TChangeType, TElement}"/> class.
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="involvedElement">The element which has changed.</param>
		public ElementChangedEventArgs(TChangeType typeOfChange, TElement involvedElement)
		{
			this.TypeOfChange = typeOfChange;
			this.InvolvedElement = involvedElement;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of change.
		/// </summary>
		public TChangeType TypeOfChange { get; private set; }
		/// <summary>
		/// Gets the element which has changed.
		/// </summary>
		public TElement InvolvedElement { get; private set; }
		#endregion
	}
}
