// Stand-in of the designer's application core (not among the sources): the run queue. It loads the task performers by
// assembly file and class name and runs the tasks in order with their parameters; an error of a task is logged and stops
// the queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// The run queue of a code generation cycle.
	/// </summary>
	public class TaskGroup : ITaskGroup
	{
		#region Class Member Declarations
		private readonly List<TaskDefinition> _tasks;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="tasks">The tasks to run, in order.</param>
		public TaskGroup(IEnumerable<TaskDefinition> tasks)
		{
			_tasks = new List<TaskDefinition>(tasks);
			this.Description = string.Empty;
		}


		/// <summary>
		/// Loads the assemblies of the task performers (from the program's folder) and finds their classes.
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		/// <exception cref="GeneratorAbortException">an assembly or class isn't found, or the class is no task performer</exception>
		public void LoadTaskPerformerAssemblies(IGenerator executingGenerator)
		{
			foreach(TaskDefinition task in _tasks)
			{
				string assemblyPath = Path.Combine(executingGenerator.StartupPath ?? string.Empty, task.AssemblyFilename ?? string.Empty);
				Assembly performerAssembly;
				try
				{
					performerAssembly = Assembly.LoadFrom(assemblyPath);
				}
				catch(Exception ex)
				{
					throw new GeneratorAbortException($"Task '{task.Name}': the task performer assembly '{assemblyPath}' can't be loaded: {ex.Message}", task, ex);
				}
				Type performerType = performerAssembly.GetType(task.TaskPerformerClass ?? string.Empty, false);
				if((performerType == null) || !typeof(ITaskPerformer).IsAssignableFrom(performerType) || performerType.IsAbstract)
				{
					throw new GeneratorAbortException($"Task '{task.Name}': '{task.TaskPerformerClass}' isn't a task performer class in '{task.AssemblyFilename}'.", task);
				}
				task.TaskPerformerType = performerType;
			}
		}


		/// <summary>
		/// Gets the number of tasks in the queue.
		/// </summary>
		public int GetNumberOfTasks()
		{
			return _tasks.Count;
		}


		/// <summary>
		/// Gets the number of steps running the queue takes: one per task.
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		public int GetNumberOfStepsToPerform(IGenerator executingGenerator)
		{
			return _tasks.Count;
		}


		/// <summary>
		/// Runs the tasks in order: creates each task's performer, gives it the log handler and runs it with the task's
		/// parameters. Each task gets a log node under the parent log. An error of a task is logged there and stops the queue.
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		/// <param name="parentLog">The log node the tasks' log nodes are added to.</param>
		/// <returns>true if all tasks succeeded</returns>
		public bool Perform(IGenerator executingGenerator, LogNode parentLog)
		{
			bool toReturn = true;
			foreach(TaskDefinition task in _tasks)
			{
				task.ElementLogNode = parentLog.AddChildNode(LogNodeType.Information, "Task '{0}' ({1})", task.Name, task.TaskPerformerClass);
				executingGenerator.SubTaskProgressTaskStartHandler?.Invoke(task.Name);
				try
				{
					if(task.TaskPerformerType == null)
					{
						throw new GeneratorAbortException($"Task '{task.Name}': its task performer isn't loaded.", task);
					}
					var performer = (ITaskPerformer)Activator.CreateInstance(task.TaskPerformerType);
					performer.LogLineHandlerToUse = this.LogLineHandler;
					var parameters = new Dictionary<string, TaskParameter>();
					foreach(TaskParameter parameter in task.Parameters)
					{
						parameters[parameter.Name] = parameter;
					}
					performer.Perform(executingGenerator, task, parameters);
					if(!performer.PerformResult)
					{
						task.ElementLogNode.AddChildNode(LogNodeType.Error, "Task '{0}' didn't succeed.", task.Name);
						toReturn = false;
					}
				}
				catch(Exception ex)
				{
					Exception error = (ex is TargetInvocationException) && (ex.InnerException != null) ? ex.InnerException : ex;
					task.ElementLogNode.AddChildNode(LogNodeType.FatalError, "Task '{0}' failed: {1}", task.Name, error.Message);
					this.LogLineHandler?.Invoke($"Task '{task.Name}' failed: {error.Message}", "TaskGroup", false, true);
					return false;
				}
				finally
				{
					executingGenerator.SubTaskProgressTaskCompletedHandler?.Invoke();
				}
			}
			return toReturn;
		}

		#region Properties
		/// <summary>
		/// Gets the tasks of the queue.
		/// </summary>
		public IEnumerable<TaskDefinition> Tasks
		{
			get { return _tasks; }
		}

		/// <summary>
		/// Gets / sets the description of the queue.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets / sets the handler the task performers log lines with.
		/// </summary>
		public LogLineInApplicationOutputCallBack LogLineHandler { get; set; }
		#endregion
	}
}
