// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: the layout the
// grid's columns are made from.

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A layout of the grid: its columns, given as an XML string.
	/// </summary>
	public class GridEXLayout
	{
		/// <summary>
		/// Gets or sets the layout as XML: <c>GridEXLayoutData/RootTable/Columns</c> holds one element per column, with Key, Caption,
		/// DataMember, EditType, Width, Visible and ActAsSelector elements.
		/// </summary>
		public string LayoutString { get; set; }
	}
}
