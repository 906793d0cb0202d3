// Stand-in of the designer's application core (not among the sources): the plugin contracts, written from their callers (025, the project importer).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// The description of a plugin.
	/// </summary>
	public class PluginDescription
	{
		/// <summary>
		/// Creates a new, empty description.
		/// </summary>
		public PluginDescription()
		{
			this.Description = string.Empty;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the text describing the plugin.
		/// </summary>
		public string Description { get; set; }
		#endregion
	}
}
