// Stand-in of the designer's application core (not among the sources): the plugin contracts, written from their callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Base class of the plugins the designer runs.
	/// </summary>
	public abstract class PluginBase
	{
		/// <summary>
		/// Describes the plugin.
		/// </summary>
		/// <returns>the description of the plugin</returns>
		public virtual PluginDescription Describe()
		{
			return new PluginDescription();
		}


		/// <summary>
		/// Runs the plugin.
		/// </summary>
		public abstract void Execute();
	}
}
