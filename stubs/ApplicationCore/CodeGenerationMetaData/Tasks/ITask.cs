// Stand-in of the designer's application core (not among the sources): a task of a code generation run queue.
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A task of a run queue, as its performer sees it.
	/// </summary>
	public interface ITask
	{
		/// <summary>
		/// Gets the log node the performer adds its results to (set by the run queue before the task runs).
		/// </summary>
		LogNode ElementLogNode { get; }

		/// <summary>
		/// Gets the name of the task.
		/// </summary>
		string Name { get; }
	}
}
