// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using Humanizer;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Runs the plugins subscribed to designer events. How a plugin is run is injected by whoever boots the designer core.
	/// Also the designer's extensible name conversions (English plural and singular) that the code generator's helpers call.
	/// </summary>
	public static class DesignerEventController
	{
		/// <summary>
		/// Gets or sets the function which runs a plugin, with the arguments of the event it runs for.
		/// </summary>
		public static Action<PluginBase, object> RunPluginFunc { get; set; }


		/// <summary>
		/// Converts a singular name to its plural ("Category" gives "Categories").
		/// </summary>
		/// <param name="toConvert">The name.</param>
		public static string OnNameSingularToPluralConversion(string toConvert)
		{
			return string.IsNullOrEmpty(toConvert) ? (toConvert ?? string.Empty) : toConvert.Pluralize(false);
		}


		/// <summary>
		/// Converts a plural name to its singular ("Categories" gives "Category").
		/// </summary>
		/// <param name="toConvert">The name.</param>
		public static string OnNamePluralToSingularConversion(string toConvert)
		{
			return string.IsNullOrEmpty(toConvert) ? (toConvert ?? string.Empty) : toConvert.Singularize(false);
		}
	}
}
