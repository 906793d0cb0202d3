// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: the style settings
// of the grid's cell editors. Kept, not applied: the DataGridView's editors have no such setting.

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The style settings of the grid's cell editors.
	/// </summary>
	public class EditorsControlStyle
	{
		/// <summary>
		/// Gets or sets how the editors' buttons look.
		/// </summary>
		public ButtonAppearance ButtonAppearance { get; set; }
	}
}
