// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Constants of the designer application: its version, taken from the application core's assembly.
	/// </summary>
	public static partial class ApplicationConstants
	{
		#region Constants
		/// <summary>
		/// The source name of the code generation cycle of the entity model (used in cache keys).
		/// </summary>
		public const string EntityModelCodeGenerationTaskSourceName = "EntityModelCodeGenerationTask";
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the designer's version, all four parts.
		/// </summary>
		public static string EldeRiaProVersion
		{
			get { return typeof(ApplicationConstants).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>
		/// Gets the designer's semantic version: major.minor.build.
		/// </summary>
		public static string EldeRiaProSemVer
		{
			get { return typeof(ApplicationConstants).Assembly.GetName().Version.ToString(3); }
		}
		#endregion
	}
}
