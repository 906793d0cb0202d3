// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// The kind of a plugin, which tells the designer how to run it.
	/// </summary>
	public enum PluginType
	{
		/// <summary>Changes its target; may show a configuration control first.</summary>
		Transformation,
		/// <summary>Opens a window docked in the designer.</summary>
		Dockable,
		/// <summary>Visits a target value and hands back a result (PluginBase.ExecutionResult).</summary>
		Visitor
	}
}
