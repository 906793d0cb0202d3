// Stand-in of the designer's application core (not among the sources): the error a task performer throws to abort the
// code generation run; the run queue logs it as the task's error.
using System;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Thrown by a task performer to abort the code generation run.
	/// </summary>
	public class GeneratorAbortException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="taskDefinition">The task which aborted.</param>
		public GeneratorAbortException(string message, ITask taskDefinition) : this(message, taskDefinition, null)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="taskDefinition">The task which aborted.</param>
		/// <param name="innerException">The error which caused the abort, if any.</param>
		public GeneratorAbortException(string message, ITask taskDefinition, Exception innerException) : base(message, innerException)
		{
			this.TaskDefinition = taskDefinition;
		}


		/// <summary>
		/// Gets the task which aborted.
		/// </summary>
		public ITask TaskDefinition { get; }
	}
}
