// Stand-in of the designer's application core (not among the sources): a parameter of a code generation task.
namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A parameter of a task: name and value, as the preset gives them.
	/// </summary>
	public class TaskParameter
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		public TaskParameter(string name, string value)
		{
			this.Name = name;
			this.Value = value ?? string.Empty;
		}

		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the value of the parameter.
		/// </summary>
		public string Value { get; }
	}
}
