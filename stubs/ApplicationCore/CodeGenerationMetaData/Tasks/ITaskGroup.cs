// Stand-in of the designer's application core (not among the sources): the run queue of a code generation cycle.
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// The queue of tasks a code generation cycle runs.
	/// </summary>
	public interface ITaskGroup
	{
		/// <summary>
		/// Loads the assemblies of the task performers and finds their classes.
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		void LoadTaskPerformerAssemblies(IGenerator executingGenerator);

		/// <summary>
		/// Gets the number of tasks in the queue.
		/// </summary>
		int GetNumberOfTasks();

		/// <summary>
		/// Gets the number of steps running the queue takes (for progress reporting).
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		int GetNumberOfStepsToPerform(IGenerator executingGenerator);

		/// <summary>
		/// Runs the tasks in order.
		/// </summary>
		/// <param name="executingGenerator">The generator which runs the queue.</param>
		/// <param name="parentLog">The log node the tasks' log nodes are added to.</param>
		/// <returns>true if all tasks succeeded</returns>
		bool Perform(IGenerator executingGenerator, LogNode parentLog);

		/// <summary>
		/// Gets / sets the description of the queue.
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// Gets / sets the handler the task performers log lines with.
		/// </summary>
		LogLineInApplicationOutputCallBack LogLineHandler { get; set; }
	}
}
