// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// The part of an element's editor to open when navigating to it.
	/// </summary>
	public enum SourceLocationEditorHintType
	{
		/// <summary>The editor's default part.</summary>
		None,
		/// <summary>The field mappings tab of the entity editor.</summary>
		EntityElementMappingsTab,
		/// <summary>The main view of the editor.</summary>
		ControlView,
		/// <summary>The advanced settings of the typed view editor.</summary>
		TypedViewsAdvancedSettings
	}
}
