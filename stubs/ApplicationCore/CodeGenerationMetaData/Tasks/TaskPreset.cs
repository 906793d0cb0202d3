// Stand-in of the designer's application core (not among the sources): a preset, read from a plain XML data file: the
// language, platform, template group and template bindings of a cycle and the tasks (performer assembly and class, with
// parameters) of its run queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// A preset of a code generation cycle. The file looks like:
	/// <code>
	/// &lt;preset name="..." language="C#" platform="..." templateGroup="..." templateBindings="Name1,Name2"&gt;
	///   &lt;task name="..." assemblyFilename="X.dll" taskPerformerClass="Namespace.Class"&gt;
	///     &lt;parameter name="..." value="..."/&gt;
	///   &lt;/task&gt;
	/// &lt;/preset&gt;
	/// </code>
	/// </summary>
	public class TaskPreset
	{
		#region Class Member Declarations
		private readonly List<TaskDefinition> _tasks;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the preset.</param>
		public TaskPreset(string name)
		{
			this.Name = name;
			_tasks = new List<TaskDefinition>();
			this.TemplateBindingsNames = new List<string>();
		}


		/// <summary>
		/// Reads a preset file.
		/// </summary>
		/// <param name="filename">The file to read.</param>
		/// <returns>the preset read</returns>
		/// <exception cref="InvalidDataException">the file isn't a preset file</exception>
		public static TaskPreset Load(string filename)
		{
			XElement root = XDocument.Load(filename).Root;
			if((root == null) || (root.Name.LocalName != "preset"))
			{
				throw new InvalidDataException($"'{filename}' isn't a preset file: its root element must be 'preset'.");
			}
			var toReturn = new TaskPreset((string)root.Attribute("name") ?? Path.GetFileNameWithoutExtension(filename))
			{
				LanguageName = (string)root.Attribute("language") ?? string.Empty,
				PlatformName = (string)root.Attribute("platform") ?? string.Empty,
				TemplateGroup = (string)root.Attribute("templateGroup") ?? string.Empty
			};
			toReturn.TemplateBindingsNames.AddRange(((string)root.Attribute("templateBindings") ?? string.Empty)
											.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
			foreach(XElement taskElement in root.Elements("task"))
			{
				var task = new TaskDefinition((string)taskElement.Attribute("name") ?? string.Empty, (string)taskElement.Attribute("assemblyFilename"),
											  (string)taskElement.Attribute("taskPerformerClass"));
				foreach(XElement parameterElement in taskElement.Elements("parameter"))
				{
					task.Parameters.Add(new TaskParameter((string)parameterElement.Attribute("name"), (string)parameterElement.Attribute("value")));
				}
				toReturn._tasks.Add(task);
			}
			return toReturn;
		}


		/// <summary>
		/// Creates fresh copies of the preset's tasks, for a run queue.
		/// </summary>
		public List<TaskDefinition> CreateTasks()
		{
			return _tasks.Select(t =>
			{
				var copy = new TaskDefinition(t.Name, t.AssemblyFilename, t.TaskPerformerClass);
				copy.Parameters.AddRange(t.Parameters);
				return copy;
			}).ToList();
		}


		/// <summary>
		/// Creates the choices of a cycle from the preset.
		/// </summary>
		/// <param name="rootNamespace">The root namespace of the generated code.</param>
		/// <param name="destinationRootFolder">The folder to write to.</param>
		public CodeGenerationCyclePreferences CreateCyclePreferences(string rootNamespace, string destinationRootFolder)
		{
			var toReturn = new CodeGenerationCyclePreferences
			{
				LanguageName = this.LanguageName,
				PlatformName = this.PlatformName,
				TemplateGroup = this.TemplateGroup,
				RootNamespace = rootNamespace,
				DestinationRootFolder = destinationRootFolder
			};
			toReturn.TemplateBindings.AddRange(this.TemplateBindingsNames);
			return toReturn;
		}

		#region Properties
		/// <summary>Gets the name of the preset.</summary>
		public string Name { get; }
		/// <summary>Gets / sets the name of the language to generate in.</summary>
		public string LanguageName { get; set; }
		/// <summary>Gets / sets the name of the platform to generate for.</summary>
		public string PlatformName { get; set; }
		/// <summary>Gets / sets the template group.</summary>
		public string TemplateGroup { get; set; }
		/// <summary>Gets the names of the template bindings to use, in order of precedence.</summary>
		public List<string> TemplateBindingsNames { get; }
		/// <summary>Gets the tasks of the preset.</summary>
		public IEnumerable<TaskDefinition> Tasks
		{
			get { return _tasks; }
		}
		#endregion
	}
}
