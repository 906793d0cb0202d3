// Stand-in of the designer's application core (not among the sources): the plugin contracts, written from their callers (025, the project importer).
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Runs the plugins subscribed to the designer's events, through the runner function the host injects.
	/// </summary>
	public static class DesignerEventController
	{
		#region Class Property Declarations
		/// <summary>
		/// Sets the function which runs a plugin with the arguments of the event which triggered it.
		/// </summary>
		public static Action<PluginBase, object> RunPluginFunc { get; set; }
		#endregion
	}
}
