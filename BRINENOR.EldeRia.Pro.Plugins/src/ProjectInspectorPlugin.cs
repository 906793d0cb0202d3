/*
 * Provides a dockable plug-in that works on a project. Execute builds the inspector form around
 * this plug-in instance and passes it to OpenDockedWindow. Describe starts from the base
 * description and fills in the metadata the host reads.
 */
using System;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;

namespace BRINENOR.EldeRia.Pro.Plugins
{
	public class ProjectInspectorPlugin:PluginBase
	{
		public override void Execute()
		{
			var form = new ProjectInspectorPluginForm(this);
			OpenDockedWindow(form);
		}

		public override PluginDescription Describe()
		{
			PluginDescription toReturn=base.Describe();
			// Build and Version come from application constants, so they follow the application's
			// version instead of fixed literals.
			toReturn.Build = ApplicationConstants.EldeRiaProSemVer;
			toReturn.Description="Plug-in to show the project inspector inside the designer GUI. The project inspector is a detailed viewer of the live Project object model.";
			// Keep this Id fixed, because the form's PluginID property reads it back through
			// Describe.
			toReturn.Id=new Guid("{9A145B05-DC9B-4d29-8A8C-9F89E395F025}");
			toReturn.Name="Project Inspector Plug-in";
			toReturn.ShowProgressViewerDuringExecution=false;
			toReturn.TargetType=PluginTargetType.Project;
			toReturn.TypeOfPlugin=PluginType.Dockable;
			toReturn.Vendor="Example Vendor";
			toReturn.Version=ApplicationConstants.EldeRiaProVersion;
			toReturn.RequiresProjectBackup=false;
			return toReturn;
		}
	}
}
