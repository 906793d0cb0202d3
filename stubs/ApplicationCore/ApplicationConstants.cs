// Stand-in of the designer's application core (not among the sources): constants the generator uses.
namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Constants of the application.
	/// </summary>
	public static class ApplicationConstants
	{
		/// <summary>
		/// The version of the designer, written into generated code by the TDL interpreter.
		/// </summary>
		public const string EldeRiaProVersion = "5.0";

		/// <summary>
		/// The source name of the code generation cycle of the entity model (used in cache keys).
		/// </summary>
		public const string EntityModelCodeGenerationTaskSourceName = "EntityModelCodeGenerationTask";
	}
}
