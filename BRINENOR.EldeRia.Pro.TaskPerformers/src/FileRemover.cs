using System;
using System.Collections.Generic;
using System.IO;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.GeneratorCore;

namespace BRINENOR.EldeRia.Pro.TaskPerformers
{
	/// <summary>
	///	Class which will remove the file with the given filename. The class supports two parameters. The mandatory parameter is "filenameFormat" 
	///	(used as the destination file to remove). An optional parameter is "ignoreErrors".
	///	It has to be set to true or false (string) and tells the task whether to ignore errors which occur when
	///	trying to remove the file. Default is true.
	/// <br/><br/>You can use token strings in the filename format.
	/// </summary>
	public class FileRemover : TaskPerformerBase
	{
		/// <summary>
		/// Performs the task expected of the implementing class. Implemention with no parameter support. Throws always a GeneratorAbortException.
		/// </summary>
		/// <param name="executingGenerator">The generator which is currently executing this task.</param>
		/// <param name="taskDefinition">The task definition.</param>
		/// <exception cref="GeneratorAbortException">Always</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition)
		{
			throw new GeneratorAbortException("No parameters have been specified. Aborting FileRemover.", taskDefinition);
		}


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
				throw new GeneratorAbortException("No parameters have been specified. Aborting FileRemover.", taskDefinition);
			}
			if(parameters.Count <= 0)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting FileRemover.", taskDefinition);
			}
			if(!parameters.ContainsKey("filenameFormat"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'filenameFormat' not found. Aborting FileRemover.", taskDefinition);
			}

			// read out parameters
			bool ignoreErrors=true;
			// Unlike the other flags, ignoreErrors defaults to true, so only an explicit value
			// other than "true" makes a failed delete abort the run.
			if(parameters.ContainsKey("ignoreErrors"))
			{
				ignoreErrors = (parameters["ignoreErrors"].Value.ToLowerInvariant()=="true");
			}
			string filenameFormat = parameters["filenameFormat"].Value;

			// combine it with generator language and directory.
			string filenameToRemove = CreateFilename(HandleDestinationFolder(filenameFormat), base.ExecutingGenerator.LanguageToUse.FileExtension);

			// handle possible [rootNamespace] tags in filename: replace it with actual namespace name.
			filenameToRemove = CreateProjectFilename(filenameToRemove, CreateProjectName(executingGenerator.RootNamespaceToUse));
			
			// The project-file tokens are replaced before the path is joined with the destination
			// root. CreateFilename is applied twice in total: once in the line above and again
			// inside CreateProjectFilename.
			string pathToFile = Path.Combine(base.ExecutingGenerator.DestinationRootFolder, filenameToRemove);

			// remove file.
			try
			{
				// A missing file counts as success and is only logged.
				if(File.Exists(pathToFile))
				{
					File.Delete(pathToFile);
					LogLine("File '" + pathToFile + "' removed.", "FileRemover", true, true);
					AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "File '{0}' successfully removed.", pathToFile);
				}
				else
				{
					LogLine("File '" + pathToFile + "' not found. Ignored.", "FileRemover", true, true);
					AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntInformation, "File to remove '{0}' was already removed. Task ignored.", pathToFile);
				}
			}
			catch(Exception fileException)
			{
				// With ignoreErrors set, a failed delete is logged as an error but PerformResult
				// is still true.
				string errorMessage = string.Format("Couldn't remove the file '{0}': {1}", pathToFile, fileException.Message);
				if(ignoreErrors)
				{
					LogLine(errorMessage, "FileRemover", true, true);
					AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.lntError, errorMessage);
				}
				else
				{
					// propagate exception so generator will nicely exit with this description
					throw new GeneratorAbortException(errorMessage, base.ActiveTask, fileException);
				}
			}

			// done
			base.PerformResult = true;
		}


		/// <summary>
		/// Creates the project name by using the parameterized project name and replacing [rootNamespace] with namespace name of the project.
		/// </summary>
		/// <param name="projectName">Name of the project.</param>
		private string CreateProjectName(string projectName)
		{
			// Both spellings of the token are replaced, "[rootNamespace]" and "[rootNameSpace]";
			// any other casing is left untouched.
			return projectName.Replace("[rootNamespace]", base.ExecutingGenerator.RootNamespaceToUse).Replace("[rootNameSpace]", base.ExecutingGenerator.RootNamespaceToUse);
		}


		/// <summary>
		/// Creates the project filename by using the filenameformat, the project name (filename without extension to use) and replacing tokens
		/// </summary>
		/// <param name="filenameFormat">The filename format.</param>
		/// <param name="projectName">Name of the project.</param>
		private string CreateProjectFilename(string filenameFormat, string projectName)
		{
			// replace the projectname with the parameterized one:
			Project projectDefinition = base.ExecutingGenerator.ProjectDefinition;
			// The suffix tokens come from the AdapterDbGenericProjectFileSuffix and
			// AdapterDbSpecificProjectFileSuffix project settings. For example,
			// "[projectName][dbgenericSuffix]" with project name "Acme" and suffix "DBGeneric"
			// gives "AcmeDBGeneric" before the extension is handled.
			return CreateFilename(filenameFormat, base.ExecutingGenerator.LanguageToUse.FileExtension).Replace("[projectName]",		projectName).
																									 Replace("[dbgenericSuffix]",		projectDefinition.GetRealStringSettingValue("AdapterDbGenericProjectFileSuffix")).
																									 Replace("[dbspecificSuffix]",		projectDefinition.GetRealStringSettingValue("AdapterDbSpecificProjectFileSuffix"));
		}
	}
}
