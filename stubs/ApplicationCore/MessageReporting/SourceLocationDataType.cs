// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// The kinds of places in the designer a message can point at.
	/// </summary>
	public enum SourceLocationDataType
	{
		/// <summary>A setting in the project settings.</summary>
		GeneralSetting,
		/// <summary>The project settings.</summary>
		ProjectSettings,
		/// <summary>A project element.</summary>
		Element,
		/// <summary>A relationship.</summary>
		Relationship
	}
}
