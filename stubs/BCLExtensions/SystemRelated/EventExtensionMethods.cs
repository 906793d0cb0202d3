// Replacement of the maker's separate extension-method library (BCLExtensions), written from its callers in this code base.
using System;

namespace BRINENOR.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for event handlers.
	/// </summary>
	public static class EventExtensionMethods
	{
		/// <summary>
		/// Raises the event handler specified with empty event arguments, if it isn't null.
		/// </summary>
		/// <param name="handler">The handler to raise. Can be null.</param>
		/// <param name="sender">The sender.</param>
		public static void RaiseEvent(this EventHandler handler, object sender)
		{
			if(handler != null)
			{
				handler(sender, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Raises the event handler specified with the event arguments specified, if it isn't null.
		/// </summary>
		/// <typeparam name="T">The type of the event arguments.</typeparam>
		/// <param name="handler">The handler to raise. Can be null.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="arguments">The event arguments.</param>
		public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T arguments)
		{
			if(handler != null)
			{
				handler(sender, arguments);
			}
		}
	}
}
