// Stand-in of the designer's application core (not among the sources): the members the importers call, written from their callers.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The constants the importers use.
	/// </summary>
	public static partial class ApplicationConstants
	{
		/// <summary>
		/// The name of the file, in the designer's folder in the user's application data folder, which holds the user's preferences.
		/// </summary>
		public const string PreferencesFilename = "Preferences.xml";
	}
}
