// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// The description of a plugin, which the designer uses to list, describe and run it.
	/// </summary>
	public class PluginDescription
	{
		/// <summary>
		/// CTor
		/// </summary>
		public PluginDescription()
		{
			this.AutoSubscribedEvents = new List<DesignerEvent>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the ID of the plugin.
		/// </summary>
		public Guid Id { get; set; }
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Gets or sets the vendor.
		/// </summary>
		public string Vendor { get; set; }
		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		public string Version { get; set; }
		/// <summary>
		/// Gets or sets the build.
		/// </summary>
		public string Build { get; set; }
		/// <summary>
		/// Gets or sets what the plugin works on.
		/// </summary>
		public PluginTargetType TargetType { get; set; }
		/// <summary>
		/// Gets or sets the kind of plugin.
		/// </summary>
		public PluginType TypeOfPlugin { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the designer shows its progress viewer while the plugin runs.
		/// </summary>
		public bool ShowProgressViewerDuringExecution { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the designer backs up the project before the plugin runs.
		/// </summary>
		public bool RequiresProjectBackup { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the designer leaves its project explorer as it is while the plugin runs.
		/// </summary>
		public bool SuppressProjectExplorerRedraw { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the designer logs that the plugin ran.
		/// </summary>
		public bool LogExecutionFeedback { get; set; }
		/// <summary>
		/// Gets the designer events the plugin is run on without the user starting it.
		/// </summary>
		public List<DesignerEvent> AutoSubscribedEvents { get; private set; }
		#endregion
	}
}
