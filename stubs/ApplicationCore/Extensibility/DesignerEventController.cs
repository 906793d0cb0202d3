// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Runs the plugins subscribed to designer events. How a plugin is run is injected by whoever boots the designer core.
	/// </summary>
	public static class DesignerEventController
	{
		/// <summary>
		/// Gets or sets the function which runs a plugin, with the arguments of the event it runs for.
		/// </summary>
		public static Action<PluginBase, object> RunPluginFunc { get; set; }
	}
}
