// Stand-in of the designer's application core (not among the sources): constants, written from their callers (025, the project importer).
namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Constants of the application.
	/// </summary>
	public static class ApplicationConstants
	{
		/// <summary>
		/// The name of the file, in the designer's folder in the user's application data folder, which holds the user's preferences.
		/// </summary>
		public const string PreferencesFilename = "Preferences.xml";
	}
}
