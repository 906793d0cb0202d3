// The Inflector the singular-to-plural plugin calls (once taken from an outside library, not among the sources): it hands on to
// Humanizer (NuGet), which pluralizes English nouns, regular and irregular.
using Humanizer;

namespace BRINENOR.EldeRia.Pro.Plugins
{
	/// <summary>
	/// Turns English nouns into their plural form.
	/// </summary>
	public static class Inflector
	{
		/// <summary>
		/// Returns the plural form of the noun passed in.
		/// </summary>
		/// <param name="word">The noun, in singular form.</param>
		public static string Pluralize(string word)
		{
			return word.Pluralize();
		}
	}
}
