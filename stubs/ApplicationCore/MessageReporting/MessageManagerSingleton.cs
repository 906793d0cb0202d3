// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Passes the messages about the project to the part of the host which shows them, and the requests to navigate to a place in the
	/// designer to the part which navigates.
	/// </summary>
	public class MessageManagerSingleton
	{
		#region Class Member Declarations
		private static readonly MessageManagerSingleton _instance = new MessageManagerSingleton();
		#endregion

		#region Events
		/// <summary>
		/// Raised for each message dispatched.
		/// </summary>
		public event Action<CorrectableMessage> MessageDispatched;

		/// <summary>
		/// Raised when a correction asks to navigate to a place in the designer.
		/// </summary>
		public event Action<SourceLocationData> GoLocationRequested;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		private MessageManagerSingleton()
		{
		}


		/// <summary>
		/// Gets the single instance.
		/// </summary>
		public static MessageManagerSingleton GetInstance()
		{
			return _instance;
		}


		/// <summary>
		/// Dispatches the message specified to the subscribers of MessageDispatched.
		/// </summary>
		/// <param name="toDispatch">The message.</param>
		public void DispatchMessage(CorrectableMessage toDispatch)
		{
			this.MessageDispatched?.Invoke(toDispatch);
		}


		/// <summary>
		/// Asks the subscribers of GoLocationRequested to navigate to the place specified.
		/// </summary>
		/// <param name="location">The place.</param>
		public void RaiseGoLocationRequested(SourceLocationData location)
		{
			this.GoLocationRequested?.Invoke(location);
		}
	}
}
