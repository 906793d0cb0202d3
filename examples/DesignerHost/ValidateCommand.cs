using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace DesignerHost
{
	/// <summary>
	/// The 'validate' command: does what the designer does when it validates a project for a target framework. It loads the drivers and
	/// the project, runs the framework's validator (found in the validator assemblies next to this program), prints each message the
	/// validator dispatches with its corrections, and the result. With --fix it then performs, per error, the first correction which
	/// changes the project, and saves the project; warnings leave the project valid, so their corrections are left to the user.
	/// </summary>
	public class ValidateCommand
	{
		#region Class Member Declarations
		private const string ValidatorAssemblyPrefix = "BRINENOR.Frameworks.Validation.";
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the messages and the result to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public ValidateCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Runs the command with the arguments specified: the project file, the framework name and optionally --fix.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 if the project is valid, 3 if the validator found errors, 1 on an error, which is printed</returns>
		public int Run(IList<string> arguments)
		{
			var fix = arguments.Contains("--fix");
			var positional = arguments.Where(a => !a.StartsWith("--", StringComparison.Ordinal)).ToList();
			if(positional.Count != 2)
			{
				this._error.WriteLine("Error: validate needs a project file and a framework name.");
				return 1;
			}
			try
			{
				var validator = CreateValidator(positional[1]);
				var project = LoadProject(positional[0]);
				var messages = new List<CorrectableMessage>();
				Action<CorrectableMessage> collector = m => { messages.Add(m); this.Print(m); };
				MessageManagerSingleton.GetInstance().MessageDispatched += collector;
				bool result;
				try
				{
					result = validator.Validate(project);
				}
				finally
				{
					MessageManagerSingleton.GetInstance().MessageDispatched -= collector;
				}
				this._output.WriteLine("Result: the project is {0} for {1} ({2} error(s), {3} warning(s)).", result ? "valid" : "not valid", positional[1],
									   messages.Count(m => m.IsError), messages.Count(m => !m.IsError));
				if(fix)
				{
					this.ApplyCorrections(messages, project, positional[0]);
				}
				return result ? 0 : 3;
			}
			catch(Exception ex)
			{
				this._error.WriteLine("Error: {0}", ex.Message);
				for(var inner = ex.InnerException; inner != null; inner = inner.InnerException)
				{
					this._error.WriteLine("  {0}", inner.Message);
				}
				return 1;
			}
		}


		/// <summary>
		/// Loads the drivers next to this program into the core state and then the project from the file specified.
		/// </summary>
		/// <param name="fileName">The project file.</param>
		public static Project LoadProject(string fileName)
		{
			CoreStateSingleton.GetInstance().Initialize(AppDomain.CurrentDomain.BaseDirectory, null, null, null);
			return Project.Load(fileName);
		}


		/// <summary>
		/// Creates the validator of the framework specified, from the assembly BRINENOR.Frameworks.Validation.FRAMEWORK.dll next to this
		/// program.
		/// </summary>
		/// <param name="frameworkName">The framework name as the validator assemblies name it, e.g. "EntityFrameworkv6".</param>
		/// <exception cref="ArgumentException">if there's no validator for that framework; the message lists the frameworks found.</exception>
		public static FrameworkValidatorBase CreateValidator(string frameworkName)
		{
			var folder = AppDomain.CurrentDomain.BaseDirectory;
			var file = Path.Combine(folder, ValidatorAssemblyPrefix + frameworkName + ".dll");
			var type = File.Exists(file) ? Assembly.LoadFrom(file).GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(FrameworkValidatorBase).IsAssignableFrom(t) &&
																					 t.Namespace == ValidatorAssemblyPrefix + frameworkName) : null;
			if(type == null)
			{
				var found = Directory.GetFiles(folder, ValidatorAssemblyPrefix + "*.dll").Select(f => Path.GetFileNameWithoutExtension(f).Substring(ValidatorAssemblyPrefix.Length));
				throw new ArgumentException(string.Format("There's no validator for the framework '{0}'. Frameworks found: {1}.", frameworkName,
														  string.Join(", ", found.OrderBy(f => f, StringComparer.Ordinal))));
			}
			return (FrameworkValidatorBase)Activator.CreateInstance(type);
		}


		/// <summary>
		/// Performs, per error, the first correction which changes the project, and saves the project if any did.
		/// </summary>
		private void ApplyCorrections(List<CorrectableMessage> messages, Project project, string fileName)
		{
			int applied = 0;
			foreach(var message in messages.Where(m => m.IsError))
			{
				var correction = message.Corrections.FirstOrDefault(c => c.ChangesProject);
				if(correction == null)
				{
					continue;
				}
				if(correction.Perform())
				{
					applied++;
					this._output.WriteLine("Applied: {0}", correction.Description);
				}
			}
			if(applied > 0)
			{
				project.Save(fileName);
				this._output.WriteLine("{0} correction(s) applied; the project is saved to '{1}'.", applied, fileName);
			}
			else
			{
				this._output.WriteLine("No correction which changes the project was offered; the project is unchanged.");
			}
		}


		/// <summary>
		/// Prints a message with its corrections.
		/// </summary>
		private void Print(CorrectableMessage message)
		{
			this._output.WriteLine("{0}{1}: {2}", message.IsError ? "Error" : "Warning", string.IsNullOrEmpty(message.MessageCode) ? string.Empty : " " + message.MessageCode,
								   message.MessageText);
			foreach(var correction in message.Corrections)
			{
				this._output.WriteLine("    Correction {0}{1}: {2}", correction.CorrectionID, correction.ChangesProject ? " (changes the project)" : string.Empty,
									   correction.Description);
			}
		}
	}
}
