// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: a row of the grid.
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A row of the grid: the bound item and its check state in the selector column.
	/// </summary>
	public class GridEXRow
	{
		#region Class Member Declarations
		private readonly DataGridViewRow _row;
		private readonly int _selectorColumnIndex;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="row">The grid view row this row is.</param>
		/// <param name="selectorColumnIndex">The index of the selector column, or -1 if the grid has none.</param>
		internal GridEXRow(DataGridViewRow row, int selectorColumnIndex)
		{
			_row = row;
			_selectorColumnIndex = selectorColumnIndex;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the row is checked in the selector column (what the user ticks).
		/// </summary>
		public bool IsChecked
		{
			get { return (_selectorColumnIndex >= 0) && true.Equals(_row.Cells[_selectorColumnIndex].Value); }
			set
			{
				if(_selectorColumnIndex >= 0)
				{
					_row.Cells[_selectorColumnIndex].Value = value;
				}
			}
		}

		/// <summary>
		/// Gets the item of the bound list this row shows.
		/// </summary>
		public object DataRow
		{
			get { return _row.DataBoundItem; }
		}
		#endregion
	}
}
