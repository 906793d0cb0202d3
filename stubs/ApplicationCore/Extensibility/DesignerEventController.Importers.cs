// Stand-in of the designer's application core (not among the sources): the members the importers (025) call, written from their callers.
using System;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// The runner of the plugins subscribed to the designer's events, which the host injects.
	/// </summary>
	public static partial class DesignerEventController
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the function which runs a plugin with the arguments of the event which triggered it.
		/// </summary>
		public static Action<PluginBase, object> RunPluginFunc { get; set; }
		#endregion
	}
}
