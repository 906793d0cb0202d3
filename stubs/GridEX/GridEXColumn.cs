// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: a column of the
// grid, as its layout defines it.

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A column of the grid.
	/// </summary>
	public class GridEXColumn
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the key of the column.
		/// </summary>
		public string Key { get; set; }
		/// <summary>
		/// Gets or sets the header text of the column.
		/// </summary>
		public string Caption { get; set; }
		/// <summary>
		/// Gets or sets the name of the property of the bound items this column shows; empty for an unbound column.
		/// </summary>
		public string DataMember { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the column is a check-box column which selects (checks) rows.
		/// </summary>
		public bool ActAsSelector { get; set; }
		#endregion
	}
}
