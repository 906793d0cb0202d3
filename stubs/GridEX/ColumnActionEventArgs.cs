// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: the data of the
// grid's column events.
using System;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Handler of an event about a column of the grid.
	/// </summary>
	public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);


	/// <summary>
	/// Data of an event about a column of the grid.
	/// </summary>
	public class ColumnActionEventArgs : EventArgs
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="column">The column the event is about.</param>
		public ColumnActionEventArgs(GridEXColumn column)
		{
			this.Column = column;
		}


		/// <summary>
		/// Gets the column the event is about.
		/// </summary>
		public GridEXColumn Column { get; private set; }
	}
}
