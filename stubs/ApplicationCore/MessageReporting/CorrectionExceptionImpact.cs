// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// How much a correction changes the project.
	/// </summary>
	public enum CorrectionExceptionImpact
	{
		/// <summary>It doesn't change the project.</summary>
		None,
		/// <summary>It changes the project considerably.</summary>
		Majorly
	}
}
