// Stand-in of the designer's application core (not among the sources): a task of a preset: the performer to run (assembly
// file and class name) with its parameters.
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A task: which performer runs it and with which parameters.
	/// </summary>
	public class TaskDefinition : ITask
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the task.</param>
		/// <param name="assemblyFilename">The file name of the assembly holding the performer.</param>
		/// <param name="taskPerformerClass">The full name of the performer's class.</param>
		public TaskDefinition(string name, string assemblyFilename, string taskPerformerClass)
		{
			this.Name = name;
			this.AssemblyFilename = assemblyFilename;
			this.TaskPerformerClass = taskPerformerClass;
			this.Parameters = new List<TaskParameter>();
		}

		/// <summary>
		/// Gets the name of the task.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the file name of the assembly holding the performer (relative to the program's folder).
		/// </summary>
		public string AssemblyFilename { get; }

		/// <summary>
		/// Gets the full name of the performer's class.
		/// </summary>
		public string TaskPerformerClass { get; }

		/// <summary>
		/// Gets the parameters of the task.
		/// </summary>
		public List<TaskParameter> Parameters { get; }

		/// <summary>
		/// Gets / sets the performer's type, found by the run queue.
		/// </summary>
		public Type TaskPerformerType { get; set; }

		/// <summary>
		/// Gets / sets the log node of the task.
		/// </summary>
		public LogNode ElementLogNode { get; set; }
	}
}
