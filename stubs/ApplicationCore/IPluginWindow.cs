// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// A window a plugin opens inside the designer (docked).
	/// </summary>
	public interface IPluginWindow
	{
		/// <summary>
		/// Gets or sets the ID of the form, unique within the plugin instance.
		/// </summary>
		Guid FormID { get; set; }
		/// <summary>
		/// Gets or sets the ID of the plugin which opened the window.
		/// </summary>
		Guid PluginID { get; set; }
		/// <summary>
		/// Gets a value indicating whether the window stays open when the project is closed.
		/// </summary>
		bool KeepOpenAfterProjectClose { get; }
	}
}
