using System;


namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Class which is the EventArgs class for Cancelable DataSource Actions.
	/// </summary>
	public class CancelableDataSourceActionEventArgs : DataSourceActionEventArgs
	{
		#region Class Member Declarations
		/// <summary>
		/// Defaults to false, so the action goes ahead unless a handler sets Cancel; the raiser is
		/// expected to read this after the event returns.
		/// </summary>
		private bool _cancel = false;		
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public CancelableDataSourceActionEventArgs(IEntityCore involvedEntity)
			: base(involvedEntity)
		{
		}
		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the cancel.
		/// </summary>
		/// <value>The cancel.</value>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
		#endregion
	}
}
