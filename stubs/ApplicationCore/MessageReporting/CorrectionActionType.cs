// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// The kinds of corrections a message offers.
	/// </summary>
	public enum CorrectionActionType
	{
		/// <summary>A link the user clicks, which navigates or changes the project.</summary>
		Hyperlink,
		/// <summary>A description of what the user has to do by hand.</summary>
		UserAction,
		/// <summary>An action the user can take after validation.</summary>
		FixAfterValidationTime
	}
}
