// Stand-in of the designer's application core (not among the sources): a code generation cycle to run: the project, the
// cycle's choices and the preset whose tasks form the run queue.
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A code generation cycle to run, as the generator's Start method takes it.
	/// </summary>
	public class CodeGenerationTaskBase
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="currentProject">The project to generate code for.</param>
		/// <param name="preset">The preset with the tasks to run.</param>
		/// <param name="cyclePreferences">The choices of the cycle.</param>
		public CodeGenerationTaskBase(Project currentProject, TaskPreset preset, CodeGenerationCyclePreferences cyclePreferences)
		{
			this.CurrentProject = currentProject;
			this.Preset = preset;
			this.CyclePreferences = cyclePreferences;
			this.SourceName = ApplicationConstants.EntityModelCodeGenerationTaskSourceName;
		}


		/// <summary>
		/// Creates the run queue: the tasks of the preset, in order.
		/// </summary>
		public virtual ITaskGroup CreateRunQueue()
		{
			return new TaskGroup(this.Preset.CreateTasks());
		}

		#region Properties
		/// <summary>Gets the project to generate code for.</summary>
		public Project CurrentProject { get; }
		/// <summary>Gets the preset with the tasks to run.</summary>
		public TaskPreset Preset { get; }
		/// <summary>Gets the choices of the cycle.</summary>
		public CodeGenerationCyclePreferences CyclePreferences { get; }
		/// <summary>Gets / sets the name of the source of the cycle (used in cache keys).</summary>
		public string SourceName { get; set; }
		/// <summary>Gets / sets whether the run queue may run once per group of elements.</summary>
		public bool SupportsQueueProcessingPerGroup { get; set; }
		#endregion
	}
}
