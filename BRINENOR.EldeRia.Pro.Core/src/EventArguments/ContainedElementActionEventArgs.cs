using System;

namespace BRINENOR.EldeRia.Pro.Core.EventArguments
{
	/// <summary>
	/// Event arguments for an action (change, add, remove) on a contained element, which wrap the event arguments of the
	/// action itself.
	/// </summary>
	public class ContainedElementActionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContainedElementActionEventArgs"/> class.
		/// </summary>
		/// <param name="typeOfContainedElement">The type of the contained element the action was performed on.</param>
		/// <param name="relatedEventArgs">The event arguments of the action.</param>
		public ContainedElementActionEventArgs(ContainedElementType typeOfContainedElement, EventArgs relatedEventArgs)
		{
			this.TypeOfContainedElement = typeOfContainedElement;
			this.RelatedEventArgs = relatedEventArgs;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the contained element the action was performed on.
		/// </summary>
		public ContainedElementType TypeOfContainedElement { get; private set; }

		/// <summary>
		/// Gets the event arguments of the action.
		/// </summary>
		public EventArgs RelatedEventArgs { get; private set; }
		#endregion
	}
}
