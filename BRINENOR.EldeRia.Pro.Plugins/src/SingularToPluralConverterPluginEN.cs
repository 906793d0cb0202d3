/*
 * Converts a string target from singular to plural English for the host. Describe registers the
 * plug-in as a visitor on string targets, auto-subscribed to the designer event that asks for a
 * domain name from the database structure. Execute reads TargetValue and stores the pluralized
 * text in ExecutionResult. A null or non-string target is logged and leaves ExecutionResult unset.
 */
using System;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;

namespace BRINENOR.EldeRia.Pro.Plugins
{
	public class SingularToPluralConverterPluginEN : PluginBase
	{
		const string _version = "4.0.0.0";
		const string _build = "20120925";

		public override PluginDescription Describe()
		{
			return new PluginDescription {
				Build = _build,
				Description = "Plug-in to convert an English string in singular form to plural form. Used with Designer events. Plugin uses the Inflector class from the Castle Project.",
				Id = new Guid("{9CFA49E5-9827-405d-8A2A-23D3EE699960}"),
				Name = "Singular to Plural converter plug-in",
				RequiresProjectBackup = false,
				ShowProgressViewerDuringExecution = false,
				SuppressProjectExplorerRedraw = false,
				TargetType = PluginTargetType.String,
				TypeOfPlugin = PluginType.Visitor,
				Vendor = "Example Vendor",
				Version = _version,
				LogExecutionFeedback = false,
				AutoSubscribedEvents = {DesignerEvent.DatabaseStructureToDomainNameRequested}
			};
		}

		public override void Execute()
		{
			// The as cast gives null for a non-string value as well as for null, so one check
			// covers both cases.
			var targetStr = TargetValue as string;

			if(targetStr == null)
			{
				LogLineToApplicationOutput("The value to process is null or isn't a string.", "SingularToPluralConverterPluginEN", true);
				return;
			}

			ExecutionResult = Inflector.Pluralize(targetStr);
		}
	}
}
