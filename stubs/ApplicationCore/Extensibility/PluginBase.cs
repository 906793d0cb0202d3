// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Base class of the designer's plugins. The host sets the target (ProjectToTarget or TargetValue), the writer the plugin's log and
	/// progress lines go to and the handler which shows the windows it opens, then calls Describe, GetConfigurationControl and Execute.
	/// </summary>
	public abstract class PluginBase
	{
		#region Class Member Declarations
		private int _numberOfTasks, _currentTask, _numberOfSubtasks, _currentSubtask;
		#endregion


		/// <summary>
		/// Returns the description of the plugin. Plugins fill in the one the base returns.
		/// </summary>
		public virtual PluginDescription Describe()
		{
			return new PluginDescription();
		}


		/// <summary>
		/// Runs the plugin on its target.
		/// </summary>
		public abstract void Execute();


		/// <summary>
		/// Returns the control the user configures the run with, hosted by the designer before Execute; null if the plugin has none.
		/// </summary>
		public virtual Control GetConfigurationControl()
		{
			return null;
		}


		/// <summary>
		/// Has the host show the window passed in, docked in the designer.
		/// </summary>
		/// <param name="windowToOpen">The window: a control which implements IPluginWindow.</param>
		protected void OpenDockedWindow(Control windowToOpen)
		{
			if(this.DockedWindowHandler == null)
			{
				throw new InvalidOperationException("The plugin's host has no place to show a docked window in.");
			}
			this.DockedWindowHandler(windowToOpen);
		}


		/// <summary>
		/// Writes a line to the designer's application output.
		/// </summary>
		/// <param name="formatString">The line, a format string.</param>
		/// <param name="args">The values for the format string.</param>
		/// <param name="source">The name of what writes the line.</param>
		protected void LogLineToApplicationOutput(string formatString, object[] args, string source)
		{
			WriteLine(source + ": " + string.Format(formatString, args));
		}


		/// <summary>
		/// Writes a line to the designer's application output.
		/// </summary>
		/// <param name="message">The line.</param>
		/// <param name="source">The name of what writes the line.</param>
		/// <param name="isError">If true, the line is marked as an error.</param>
		protected void LogLineToApplicationOutput(string message, string source, bool isError)
		{
			WriteLine(source + (isError ? " (error): " : ": ") + message);
		}


		/// <summary>
		/// Starts the progress of a run of the number of tasks passed in.
		/// </summary>
		protected void ProgressTaskInit(int numberOfTasks)
		{
			_numberOfTasks = numberOfTasks;
			_currentTask = 0;
		}


		/// <summary>
		/// Reports that the next task starts.
		/// </summary>
		protected void ProgressTaskStart(string description)
		{
			_currentTask++;
			WriteLine(string.Format("[{0}/{1}] {2}", _currentTask, _numberOfTasks, description));
		}


		/// <summary>
		/// Reports that the current task is done.
		/// </summary>
		protected void ProgressTaskComplete()
		{
		}


		/// <summary>
		/// Starts the progress of the current task's number of subtasks passed in.
		/// </summary>
		protected void ProgressSubtaskInit(int numberOfSubtasks)
		{
			_numberOfSubtasks = numberOfSubtasks;
			_currentSubtask = 0;
		}


		/// <summary>
		/// Reports that the next subtask starts.
		/// </summary>
		protected void ProgressSubtaskStart(string description)
		{
			_currentSubtask++;
			WriteLine(string.Format("  [{0}/{1}] {2}", _currentSubtask, _numberOfSubtasks, description));
		}


		/// <summary>
		/// Reports that the current subtask is done.
		/// </summary>
		protected void ProgressSubtaskComplete()
		{
		}


		/// <summary>
		/// Writes the line to the application output, if the host set one.
		/// </summary>
		private void WriteLine(string line)
		{
			if(this.ApplicationOutput != null)
			{
				this.ApplicationOutput.WriteLine(line);
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the project the plugin works on.
		/// </summary>
		public Project ProjectToTarget { get; set; }

		/// <summary>
		/// Gets or sets the value the plugin works on (a plugin whose target type is String).
		/// </summary>
		public object TargetValue { get; set; }

		/// <summary>
		/// Gets or sets the result of the run (a visitor plugin).
		/// </summary>
		public object ExecutionResult { get; set; }

		/// <summary>
		/// Gets or sets the writer the plugin's log and progress lines go to (the designer's application output); null: nowhere.
		/// </summary>
		public TextWriter ApplicationOutput { get; set; }

		/// <summary>
		/// Gets or sets the handler which shows a window the plugin opens, docked in the designer.
		/// </summary>
		public Action<Control> DockedWindowHandler { get; set; }

		/// <summary>
		/// Gets the entities of the project the plugin works on.
		/// </summary>
		protected ICollection Entities
		{
			get { return this.ProjectToTarget.GetAllEntities().ToList(); }
		}

		/// <summary>
		/// Gets the typed views of the project the plugin works on.
		/// </summary>
		protected ICollection TypedViews
		{
			get { return this.ProjectToTarget.TypedViews.ToList(); }
		}
		#endregion
	}
}
