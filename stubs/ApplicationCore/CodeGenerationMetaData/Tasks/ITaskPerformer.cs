// Stand-in of the designer's application core (not among the sources): what the run queue calls on a task performer.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A class which performs a task of a run queue. The run queue creates it by class name and calls Perform.
	/// </summary>
	public interface ITaskPerformer
	{
		/// <summary>
		/// Performs the task.
		/// </summary>
		/// <param name="executingGenerator">The generator running the task.</param>
		/// <param name="taskDefinition">The task.</param>
		/// <param name="parameters">The parameters of the task, by name.</param>
		void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters);

		/// <summary>
		/// Gets whether the task was performed successfully.
		/// </summary>
		bool PerformResult { get; }

		/// <summary>
		/// Gets / sets the handler the performer logs lines with.
		/// </summary>
		LogLineInApplicationOutputCallBack LogLineHandlerToUse { get; set; }
	}
}
