using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace DesignerHost
{
	/// <summary>
	/// The 'plugin' command: does the designer's part for one of the plugins on a project file. It prints the plugin's description
	/// and runs it by its kind: a transformation plugin's configuration control is shown in a window (OK runs the plugin, after which the
	/// project is saved), a dockable plugin's window is shown in a form over the loaded project, and a visitor plugin gets the value given
	/// as its target and its result is printed. The plugins' log lines go to the output.
	/// </summary>
	public class PluginCommand
	{
		#region Class Member Declarations
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the description, the plugins' log lines and the result to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public PluginCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Returns the plugin types of the plugins assembly, by type name.
		/// </summary>
		public static Dictionary<string, Type> FindPluginTypes()
		{
			return typeof(BRINENOR.EldeRia.Pro.Plugins.Inflector).Assembly.GetTypes()
					.Where(t => typeof(PluginBase).IsAssignableFrom(t) && !t.IsAbstract)
					.ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);
		}


		/// <summary>
		/// Runs the command with the arguments specified: the plugin's type name, the project file and, for a plugin whose target is a
		/// string, the value.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 on success (also when the user cancels), 1 on an error, which is printed</returns>
		public int Run(IList<string> arguments)
		{
			Type pluginType;
			if(!FindPluginTypes().TryGetValue(arguments[0], out pluginType))
			{
				this._error.WriteLine("Error: no plugin '{0}'. Plugins: {1}", arguments[0], string.Join(", ", FindPluginTypes().Keys.OrderBy(k => k, StringComparer.Ordinal)));
				return 1;
			}
			var projectFile = arguments[1];
			try
			{
				var plugin = (PluginBase)Activator.CreateInstance(pluginType);
				var description = plugin.Describe();
				PrintDescription(description);
				plugin.ApplicationOutput = this._output;
				// the project's databases are read through their drivers, found next to this program.
				CoreStateSingleton.GetInstance().Initialize(AppDomain.CurrentDomain.BaseDirectory, null, (m, c) => this._error.WriteLine(m), (m, c) => this._error.WriteLine(m));
				plugin.ProjectToTarget = Project.Load(projectFile);
				switch(description.TypeOfPlugin)
				{
					case PluginType.Transformation:
						return RunTransformation(plugin, description, projectFile);
					case PluginType.Dockable:
						plugin.DockedWindowHandler = ShowInForm;
						plugin.Execute();
						return 0;
					default:
						if(arguments.Count < 3)
						{
							this._error.WriteLine("Error: the plugin '{0}' needs a value to work on.", pluginType.Name);
							return 1;
						}
						plugin.TargetValue = arguments[2];
						plugin.Execute();
						this._output.WriteLine("Result: {0}", plugin.ExecutionResult ?? "(none)");
						return 0;
				}
			}
			catch(Exception ex)
			{
				this._error.WriteLine("Error: {0}", ex);
				return 1;
			}
		}


		/// <summary>
		/// Prints the plugin's description.
		/// </summary>
		private void PrintDescription(PluginDescription description)
		{
			this._output.WriteLine("{0} {1} (build {2}), by {3}", description.Name, description.Version, description.Build, description.Vendor);
			this._output.WriteLine("  Id: {0}", description.Id);
			this._output.WriteLine("  Kind: {0}, target: {1}", description.TypeOfPlugin, description.TargetType);
			if(description.AutoSubscribedEvents.Count > 0)
			{
				this._output.WriteLine("  Runs on: {0}", string.Join(", ", description.AutoSubscribedEvents));
			}
			this._output.WriteLine("  {0}", description.Description);
		}


		/// <summary>
		/// Runs a transformation plugin: shows its configuration control in a window, whose OK button is enabled while the control says
		/// its data is valid; OK runs the plugin and saves the project.
		/// </summary>
		private int RunTransformation(PluginBase plugin, PluginDescription description, string projectFile)
		{
			var configurationControl = plugin.GetConfigurationControl();
			if(configurationControl != null)
			{
				using(var form = new Form())
				{
					var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
					var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
					var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(4) };
					buttonPanel.Controls.Add(okButton);
					buttonPanel.Controls.Add(cancelButton);
					var validityReporter = configurationControl as IPluginConfigurationControl;
					if(validityReporter != null)
					{
						okButton.Enabled = false;
						validityReporter.DataIsValid += (s, e) => okButton.Enabled = true;
						validityReporter.DataIsInvalid += (s, e) => okButton.Enabled = false;
					}
					configurationControl.Dock = DockStyle.Fill;
					form.Text = description.Name;
					form.ClientSize = new Size(configurationControl.Width, configurationControl.Height + buttonPanel.Height);
					form.Controls.Add(configurationControl);
					form.Controls.Add(buttonPanel);
					form.AcceptButton = okButton;
					form.CancelButton = cancelButton;
					if(form.ShowDialog() != DialogResult.OK)
					{
						this._output.WriteLine("Cancelled: the project is left as it is.");
						return 0;
					}
					// run while the configuration control still exists: the plugin reads its selection from it.
					plugin.Execute();
				}
			}
			else
			{
				plugin.Execute();
			}
			plugin.ProjectToTarget.Save(projectFile);
			this._output.WriteLine("Project saved to '{0}'.", projectFile);
			return 0;
		}


		/// <summary>
		/// Shows a window a plugin opens in a form of its own, until the user closes it.
		/// </summary>
		private static void ShowInForm(Control window)
		{
			using(var form = new Form())
			{
				form.Text = window.Text;
				form.ClientSize = window.Size;
				window.Dock = DockStyle.Fill;
				form.Controls.Add(window);
				Application.Run(form);
			}
		}
	}
}
