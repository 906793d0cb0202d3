using System;
using System.Collections.Generic;
using System.IO;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.GeneratorCore;

namespace BRINENOR.EldeRia.Pro.TaskPerformers
{
	/// <summary>
	///	Class which will remove target directories, to make sure the directory is empty prior to template generation.
	///	The class supports one parameter, the mandatory parameter "folderToRemove" 
	///	(used as the destination folder to remove). If the folder doesn't exist, the task does nothing.
	/// <br/><br/>You can use token strings in the directory to remove. These token strings are:
	/// <br/>[@RuntimeLibraryForProjectDestination] => replaced with RuntimeLibraryForProjectDestination defined in the project node Base settings of the project file.
	/// <br/>[@EntityDestination] => replaced with EntityDestination defined in the project node Base settings of the project file.
	/// <br/>[@DataAccessAdapterDestination] => replaced with DataAccessAdapterDestination defined in the project node Base settings of the project file.
	/// <br/>[@TypedListDestination] => replaced with TypedListDestination defined in the project node Base settings of the project file.
	/// <br/>[@TypedViewDestination] => replaced with TypedViewDestination defined in the project node Base settings of the project file.
	/// <br/>[@ActionQueryDestination] => replaced with ActionQueryDestination defined in the project node Base settings of the project file.
	/// </summary>
	public class DirectoryRemover : TaskPerformerBase
	{
		/// <summary>
		/// Performs the task expected of the implementing class.
		/// </summary>
		/// <param name="executingGenerator">The generator which is currently executing this task.</param>
		/// <param name="taskDefinition">The task definition.</param>
		/// <param name="parameters">The parameters for the task in a key/value list</param>
		/// <exception cref="GeneratorAbortException">Thrown when something goes wrong, which prevents the generator from finishing the task</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters)
		{
			base.ActiveTask = taskDefinition;
			// set our reference to the IGenerator we're executing for.
			base.ExecutingGenerator = executingGenerator;

			// Null and empty parameter lists abort the same way.
			if(parameters == null)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting DirectoryRemover.", taskDefinition);
			}
			if(parameters.Count <= 0)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting DirectoryRemover.", taskDefinition);
			}
			if(!parameters.ContainsKey("folderToRemove"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'folderToRemove' not found. Aborting DirectoryRemover.", taskDefinition);
			}

			// read out parameters
			string folderToRemove = base.HandleDestinationFolder(parameters["folderToRemove"].Value);

			// check if folder to remove exists: if not, ignore task, done.
			string pathToFolder = Path.Combine(executingGenerator.DestinationRootFolder, folderToRemove);
			// A missing folder is not an error; the task still reports success.
			if(Directory.Exists(pathToFolder))
			{
				// remove target directory if it exists.
				Directory.Delete(pathToFolder, true);
				// The logged source name is "DirectoryCreator", not "DirectoryRemover".
				LogLine("Directory '" + pathToFolder + "' and its contents deleted.", "DirectoryCreator", true, true);
				AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "Directory '{0}' removed succesfully.", pathToFolder);
			}
			// done
			base.PerformResult = true;
		}
	}
}
