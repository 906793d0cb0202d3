// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// What a plugin works on.
	/// </summary>
	public enum PluginTargetType
	{
		/// <summary>The loaded project.</summary>
		Project,
		/// <summary>A string value handed to it (PluginBase.TargetValue).</summary>
		String
	}
}
