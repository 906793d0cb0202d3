// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Drawing;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Something with an icon the designer shows for it, e.g. on the tab of a docked window.
	/// </summary>
	public interface IIconProvider
	{
		/// <summary>
		/// Gets the icon.
		/// </summary>
		Image Icon { get; }
	}
}
