// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: the enums the
// callers set. The DataGridView this replacement is built on has no such display options, so they are kept and not applied.

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// How the buttons of the grid's cell editors look.
	/// </summary>
	public enum ButtonAppearance
	{
		/// <summary>Regular buttons.</summary>
		Regular
	}


	/// <summary>
	/// How the selection is shown when the grid doesn't have the focus.
	/// </summary>
	public enum HideSelection
	{
		/// <summary>The selection stays highlighted in the inactive color.</summary>
		HighlightInactive
	}


	/// <summary>
	/// A boolean which can also take the value of its container.
	/// </summary>
	public enum InheritableBoolean
	{
		/// <summary>Takes the value of the container.</summary>
		Default,
		/// <summary>True.</summary>
		True,
		/// <summary>False.</summary>
		False
	}


	/// <summary>
	/// The visual style of the grid.
	/// </summary>
	public enum VisualStyle
	{
		/// <summary>The Office 2003 style.</summary>
		Office2003
	}
}
