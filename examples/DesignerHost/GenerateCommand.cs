using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.GeneratorCore;

namespace DesignerHost
{
	/// <summary>
	/// The 'generate' command: runs a code generation cycle as the designer does. It loads the drivers and the project, reads the
	/// code generation meta-data (languages, platforms, template bindings) from the preset's folder, and runs the generator with the
	/// preset's tasks over all elements of the project, writing into the output folder; then it prints the task log.
	/// </summary>
	public class GenerateCommand
	{
		#region Class Member Declarations
		private readonly TextWriter _output;
		private readonly TextWriter _error;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="output">The writer to print the task log to.</param>
		/// <param name="error">The writer to print errors to.</param>
		public GenerateCommand(TextWriter output, TextWriter error)
		{
			this._output = output;
			this._error = error;
		}


		/// <summary>
		/// Runs the command with the arguments specified: the project file, the preset file and the output folder.
		/// </summary>
		/// <param name="arguments">The arguments following the command name.</param>
		/// <returns>0 if all tasks succeeded, 1 otherwise</returns>
		public int Run(IList<string> arguments)
		{
			string startupPath = AppDomain.CurrentDomain.BaseDirectory;
			var coreState = CoreStateSingleton.GetInstance();
			coreState.Initialize(startupPath, null, (message, caption) => this._error.WriteLine(message), (message, caption) => this._error.WriteLine(message));
			coreState.ConfigurationSettings = new ApplicationConfiguration { StartupPath = startupPath };
			Project project;
			TaskPreset preset;
			try
			{
				project = Project.Load(arguments[0]);
				preset = TaskPreset.Load(arguments[1]);
				coreState.LoadedCodeGenerationMetaDataStore = CodeGenerationMetaDataStore.Load(Path.GetDirectoryName(Path.GetFullPath(arguments[1])));
			}
			catch(Exception ex)
			{
				this._error.WriteLine("Error: {0}", ex.Message);
				return 1;
			}

			string driverID = project.GetAllDriverIDsOfDatabasesWithMetaDataInProject().FirstOrDefault() ?? "NoDatabase";
			var generator = new Generator
			{
				TargetFrameworkHolder = project,
				DriverID = driverID,
				LogLineHandler = (line, source, isVerbose, appendCrLf) =>
				{
					if(!isVerbose)
					{
						this._output.WriteLine("{0}: {1}", source, line);
					}
				},
				Entities = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition>(project.GetAllEntities()),
				ValueTypes = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.ValueTypeDefinition>(project.ValueTypes),
				TypedLists = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists.TypedListDefinition>(project.TypedLists),
				TypedViews = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews.TypedViewDefinition>(project.TypedViews),
				SPCalls = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls.SPCallDefinition>(project.SPCalls),
				TvfCalls = new HashSet<BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition>(project.TvfCalls),
				RootDerivedElements = new HashSet<RootDocumentDefinition>(),
				Catalogs = project.GetAllPopulatedCatalogsFromMetaData(driverID)
			};
			generator.SetCallBacks(new Dictionary<ProgressCallBack, object>
			{
				{ ProgressCallBack.TaskProgressInitHandler, (Action<int>)(steps => { }) },
				{ ProgressCallBack.TaskProgressTaskStartHandler, (Action<string>)(name => { }) },
				{ ProgressCallBack.TaskProgressTaskCompletedHandler, (Action)(() => { }) },
				{ ProgressCallBack.SubTaskProgressInitHandler, (Action<int>)(steps => { }) },
				{ ProgressCallBack.SubTaskProgressTaskStartHandler, (Action<string>)(name => { }) },
				{ ProgressCallBack.SubTaskProgressTaskCompletedHandler, (Action)(() => { }) }
			});
			var task = new CodeGenerationTaskBase(project, preset, preset.CreateCyclePreferences(project.ProjectName, Path.GetFullPath(arguments[2])));
			bool succeeded;
			try
			{
				succeeded = generator.Start(task, coreState.ConfigurationSettings, false);
			}
			catch(Exception ex)
			{
				this._error.WriteLine("Error: {0}", ex.Message);
				succeeded = false;
			}
			if(generator.TasksResultLog != null)
			{
				this.PrintLog(generator.TasksResultLog, 0);
			}
			return succeeded ? 0 : 1;
		}


		/// <summary>
		/// Prints a log node and its child nodes, indented.
		/// </summary>
		private void PrintLog(LogNode node, int depth)
		{
			this._output.WriteLine("{0}{1}: {2}", new string(' ', depth * 2), node.NodeType, node.Text);
			foreach(var child in node.Nodes.Values)
			{
				this.PrintLog(child, depth + 1);
			}
		}
	}
}
