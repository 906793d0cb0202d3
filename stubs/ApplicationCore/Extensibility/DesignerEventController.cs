// Stand-in of the designer's application core (not among the sources): the point where plug-ins could change designer
// behaviour; here the default name conversions (English plural and singular) the code generator's helpers call.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Runs the designer's extensible conversions.
	/// </summary>
	public static class DesignerEventController
	{
		/// <summary>
		/// Converts a singular name to its plural ("Category" gives "Categories", "Box" gives "Boxes", "Order" gives "Orders").
		/// </summary>
		/// <param name="toConvert">The name.</param>
		public static string OnNameSingularToPluralConversion(string toConvert)
		{
			if(string.IsNullOrEmpty(toConvert))
			{
				return toConvert ?? string.Empty;
			}
			string lower = toConvert.ToLowerInvariant();
			if(lower.EndsWith("y") && (lower.Length > 1) && ("aeiou".IndexOf(lower[lower.Length - 2]) < 0))
			{
				return toConvert.Substring(0, toConvert.Length - 1) + "ies";
			}
			if(lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
			{
				return toConvert + "es";
			}
			return toConvert + "s";
		}


		/// <summary>
		/// Converts a plural name to its singular ("Categories" gives "Category", "Boxes" gives "Box", "Orders" gives "Order").
		/// </summary>
		/// <param name="toConvert">The name.</param>
		public static string OnNamePluralToSingularConversion(string toConvert)
		{
			if(string.IsNullOrEmpty(toConvert))
			{
				return toConvert ?? string.Empty;
			}
			string lower = toConvert.ToLowerInvariant();
			if(lower.EndsWith("ies") && (lower.Length > 3))
			{
				return toConvert.Substring(0, toConvert.Length - 3) + "y";
			}
			if(lower.EndsWith("xes") || lower.EndsWith("zes") || lower.EndsWith("ches") || lower.EndsWith("shes") || lower.EndsWith("sses"))
			{
				return toConvert.Substring(0, toConvert.Length - 2);
			}
			if(lower.EndsWith("s") && !lower.EndsWith("ss"))
			{
				return toConvert.Substring(0, toConvert.Length - 1);
			}
			return toConvert;
		}
	}
}
