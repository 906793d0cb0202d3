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
	///	Class which will create directories. The class supports three parameters. The mandatory parameter is "folderToCreate" 
	///	(used as the destination folder / path to create). The optional parameters are "failWhenExistent" and "clearWhenExistent", which set
	///	if the directory creation should fail when the directory already exists or to remove the target directory prior to
	///	creation. When both are set to true, "failWhenExistent" wins.
	/// <br/><br/>You can use token strings in the directory to create.
	/// </summary>
	public class DirectoryCreator : TaskPerformerBase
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

			if(parameters == null)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting DirectoryCreator.", taskDefinition);
			}
			if(parameters.Count <= 0)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting DirectoryCreator.", taskDefinition);
			}
			if(!parameters.ContainsKey("folderToCreate"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'folderToCreate' not found. Aborting DirectoryCreator.", taskDefinition);
			}

			// read out parameters
			bool failOnFail = false, clearWhenExist=false;
			// Only the text "true" in any letter case enables these flags; anything else means
			// false.
			if(parameters.ContainsKey("failWhenExistent"))
			{
				failOnFail = (parameters["failWhenExistent"].Value.ToLowerInvariant()=="true");
			}
			if(parameters.ContainsKey("clearWhenExistent"))
			{
				clearWhenExist = (parameters["clearWhenExistent"].Value.ToLowerInvariant()=="true");
			}
			// Fail wins over clear. Otherwise an existing folder would both have to abort the run
			// and be cleared.
			if(failOnFail && clearWhenExist)
			{
				// failonfail checks if the folder exists. if clearWhenExist is also true and the folder exists already, it would
				// fail while we expect it to work on the clear. 
				clearWhenExist = false;
			}
			string folderToCreate = base.HandleDestinationFolder(parameters["folderToCreate"].Value);

			string pathToFolder = Path.Combine(executingGenerator.DestinationRootFolder, folderToCreate);

			// The existence check is made once and reused below. The folder could change between
			// this check and the create or delete calls.
			bool targetDirectoryExists = Directory.Exists(pathToFolder);

			// check if we are allowed to create since the directory must not yet exist.
			if((targetDirectoryExists) && (failOnFail))
			{
				// throw exception
				throw new GeneratorAbortException("Folder '" + pathToFolder + "' already exists and 'failWhenExistent' is set true. Aborting DirectoryCreator.", taskDefinition);
			}

			// CreateDirectory also creates any missing parent folders of the path.
			if(!targetDirectoryExists)
			{
				// create directory
				Directory.CreateDirectory(pathToFolder);
				LogLine("Directory '" + pathToFolder + "' created.", "DirectoryCreator", true, true);
				AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "Directory '{0}' created successfully.", pathToFolder);
			}
			else
			{
				// target directory already exists.
				if(clearWhenExist)
				{
					// remove target directory if it exists.
					Directory.Delete(pathToFolder, true);
					LogLine("Directory '" + pathToFolder + "' and contents deleted.", "DirectoryCreator", true, true);
					AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "Directory '{0}' and contents deleted successfully.", pathToFolder);
				}
				// recreate it when it was cleared, otherwise preserve it
				Directory.CreateDirectory(pathToFolder);
				LogLine("Directory '" + pathToFolder + "' created/preserved.", "DirectoryCreator", true, true);
				AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "Directory '{0}' created/preserved successfully.", pathToFolder);
			}
			// done
			base.PerformResult = true;
		}
	}
}
