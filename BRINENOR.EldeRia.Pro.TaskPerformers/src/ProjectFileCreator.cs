using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using static System.FormattableString;

namespace BRINENOR.EldeRia.Pro.TaskPerformers
{
	/// <summary>
	/// Class to create or alter existing Visual Studio .NET 2010+ project files. 
	/// </summary>
	public class ProjectFileCreator : TaskPerformerBase
	{
		#region Enum definitions

		private enum FileAction
		{
			Alter,
			Overwrite,
			Skip,
			New
		}

		#endregion

		#region Members

		// List with per extension a buildaction
		private readonly Dictionary<string, string> _buildActionPerExtension;
		private int _vsNetReferenceCacheId;
		private VsNetProjectReference _referenceDataForOutputProjFile;

		#endregion

		#region Class Constructor

		/// <summary>
		/// CTor
		/// </summary>
		public ProjectFileCreator()
		{
			_buildActionPerExtension = new Dictionary<string, string>();
		}

		#endregion

		#region Class Method Implementations

		/// <summary>
		/// Runs the Task performer. Generates the file, and does everything necessary for this task performer.
		/// </summary>
		/// <param name="executingGenerator">The generator instance.</param>
		/// <param name="taskDefinition">The task element to process.</param>
		/// <param name="parameters">A list of parameter which collection by name is accessible.</param>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters)
		{
			_vsNetReferenceCacheId = -1;
			base.ActiveTask = taskDefinition;
			base.ExecutingGenerator = executingGenerator;
			_referenceDataForOutputProjFile = new VsNetProjectReference() { ForActiveSourceElementsContainerNameRaw = base.ExecutingGenerator.ActiveSourceElementsContainerNameRaw };
			// sanity checks
			if(parameters == null)
			{
				throw new GeneratorAbortException("No parameters have been specified. Aborting ProjectFileCreator.", taskDefinition);
			}
			if(parameters.Count <= 0)
			{
				throw new GeneratorAbortException("No parameters have been specified. Aborting ProjectFileCreator.", taskDefinition);
			}

			// check for mandatory parameters
			if(!parameters.ContainsKey("destinationFolder"))
			{
				// not found, exit
				throw new GeneratorAbortException("Mandatory parameter 'destinationFolder' not found. Aborting ProjectFileCreator.", taskDefinition);
			}
			if(!parameters.ContainsKey("filenameFormat"))
			{
				// not found, exit
				throw new GeneratorAbortException("Mandatory parameter 'filenameFormat' not found. Aborting ProjectFileCreator.", taskDefinition);
			}
			if(!parameters.ContainsKey("templateID"))
			{
				// not found, exit
				throw new GeneratorAbortException("Mandatory parameter 'templateID' not found. Aborting ProjectFileCreator.", taskDefinition);
			}
			// not allowed to leave empty
			string filenameFormat = parameters["filenameFormat"].Value;
			string templateID = parameters["templateID"].Value;

			// optional parameters
			bool clearFileCache = false;
			if(parameters.ContainsKey("clearFileCacheAfterwards"))
			{
				clearFileCache = parameters["clearFileCacheAfterwards"].Value.ToLowerInvariant() == "true";
			}
			bool alterWhenExistent = false;
			if(parameters.ContainsKey("alterWhenExistent"))
			{
				alterWhenExistent = parameters["alterWhenExistent"].Value.ToLowerInvariant() == "true";
			}
			string binRootFolder = string.Empty;
			if(parameters.ContainsKey("binRootFolder"))
			{
				// value can contain macros
				binRootFolder = base.HandleDestinationFolder(parameters["binRootFolder"].Value);
			}
			string templateBindingDefinitionName = string.Empty;
			if(parameters.ContainsKey("templateBindingDefinitionName"))
			{
				templateBindingDefinitionName = parameters["templateBindingDefinitionName"].Value;
			}
			bool useRootNameSpaceForProjectName = false;
			if(parameters.ContainsKey("useRootNameSpaceForProjectName"))
			{
				useRootNameSpaceForProjectName = (parameters["useRootNameSpaceForProjectName"].Value.ToLowerInvariant() == "true");
			}

			// The default maps ".config" to None. The entry with an empty extension ("|;Compile")
			// is the fallback for every other file.
			string buildActionPerExtension = ".config;None|;Compile";
			if(parameters.ContainsKey("buildActionPerExtension"))
			{
				buildActionPerExtension = parameters["buildActionPerExtension"].Value;
			}
			ConstructBuildActionPerExtensionList(buildActionPerExtension);

			// construct projectName
			string projectName = executingGenerator.RootNamespaceToUse;
			if(!useRootNameSpaceForProjectName)
			{
				if(parameters.ContainsKey("projectName") && (parameters["projectName"].Value.Trim().Length > 0))
				{
					projectName = parameters["projectName"].Value.Trim();
				}
				else
				{
					projectName = executingGenerator.ActiveSourceElementsContainerNameRaw;
				}
			}
			// A null RootNamespaceToUse or container name throws a NullReferenceException here
			// rather than the abort exception below.
			if(projectName.Length <= 0)
			{
				throw new GeneratorAbortException("No proper name for the project file could be determined. Please specify a value for useRootNameSpaceForProjectName or projectName", taskDefinition);
			}
			projectName = CreateProjectName(projectName);

			// construct assemblyRootNameSpace
			string assemblyRootNameSpace = base.ExecutingGenerator.RootNamespaceToUse;
			if (parameters.ContainsKey("assemblyRootNameSpace"))
			{
				assemblyRootNameSpace = parameters["assemblyRootNameSpace"].Value;
			}
			assemblyRootNameSpace = CreateAssemblyRootNameSpace(assemblyRootNameSpace, projectName);

			if (parameters.ContainsKey("cacheFilenameWithID"))
			{
				// A missing value maps to -1, which means "don't cache". XmlConvert throws a
				// FormatException on anything that isn't an integer.
				_vsNetReferenceCacheId = XmlConvert.ToInt32(parameters["cacheFilenameWithID"].Value ?? "-1");
			}
			// collect projects reference ID(s) and load the reference data for that ID from the cache
			var cachedProjectFileInfosToReference = new List<VsNetProjectReference>();
			if(parameters.ContainsKey("referenceProjectsCachedWithIDs"))
			{
				// An ID list such as "1, 3," gives [1, 3]. Empty and whitespace-only entries are
				// skipped, and any other non-integer entry throws.
				int[] referenceIDs = (parameters["referenceProjectsCachedWithIDs"].Value ?? string.Empty).Split(',').Where(id => !string.IsNullOrWhiteSpace(id)).Select(id => XmlConvert.ToInt32(id.Trim())).ToArray();
				foreach(int referenceID in referenceIDs)
				{
					var cachedVsNetReferences = base.ExecutingGenerator.CycleCache.GetCachedVsNetProjectReferencesForId(referenceID);
					// In single group mode, reference ID 1 points back at projects cached by this
					// same task run. Filtering on the required container name keeps only the
					// entries for the container being generated, because parallel runs may have
					// cached entries for other containers under the same ID.
					if (base.ExecutingGenerator.ProjectDefinition.Properties.GroupUsage == GroupUsageType.SingleGroup && referenceID == 1)
					{
						// find the cacheID in the lru. As we're referencing ourselves, only reference the ones for the current adapter project to generate.
						// we can't check it against the current referenceID, as it can be parallel generated. 
						string filterValue = base.ExecutingGenerator.GetValueFromRunQueueCache<string>(GeneratorConstants.RequiredActiveSourceElementsContainerNameRawCacheKey);
						if (!string.IsNullOrWhiteSpace(filterValue))
						{
							cachedVsNetReferences = cachedVsNetReferences.Where(r => r.ForActiveSourceElementsContainerNameRaw == filterValue).ToList();
						}
					}
					cachedProjectFileInfosToReference.AddRange(cachedVsNetReferences);
				}
			}
			string outputText;
			if(!base.CheckIfTemplateFileContentsExists(templateID, templateBindingDefinitionName, false, out outputText))
			{
				base.PerformResult = false;
				return;
			}
			if(base.ExecutingGenerator.GetDestinationFilenamesStoreFromCache() == null)
			{
				base.LogLine("Could not find cached filenames in the task cache. Can't continue.", "ProjectFileCreator", true, true);
				base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.ErrorMessage, "Could not find cached filenames in the task cache. Giving up.");
				base.PerformResult = false;
				return;
			}

			string destinationFolder = base.HandleDestinationFolder(parameters["destinationFolder"].Value);
			string fullPath = Path.Combine(executingGenerator.DestinationRootFolder, destinationFolder);
			string destinationFilename = Path.Combine(fullPath, CreateProjectFilename(filenameFormat, projectName));
			// The action is decided before anything is written: a read-only existing file is Skip,
			// and the task fails before registering the file or touching the cache.
			FileAction performDestinationFileAction = DetermineFileAction(destinationFilename, alterWhenExistent);
			switch(performDestinationFileAction)
			{
				case FileAction.Skip:
					base.LogLine("No project file generated because file '" + destinationFilename + " could not be overwritten.", "ProjectFileCreator", true, true);
					base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.ErrorMessage, "Could not overwrite file '{0}' because it is readonly.", destinationFilename);
					base.PerformResult = false;
					return;
			}

			// register file for re-use
			executingGenerator.VSNetProjectFilesCreated.Add(destinationFilename);
			// The output path is recorded only when a cache ID was given. Without one, this
			// project's details are never cached and no other project can reference it.
			if (_vsNetReferenceCacheId >= 0)
			{
				_referenceDataForOutputProjFile.AbsoluteProjFilePath = destinationFilename;
			}
			string actionTypeForLog;
			var projectDoc = ProduceFileContents(projectName, templateID, templateBindingDefinitionName, fullPath, destinationFilename, performDestinationFileAction, binRootFolder, assemblyRootNameSpace, cachedProjectFileInfosToReference, out actionTypeForLog);
			StreamWriter projectWriter = null;
			try
			{
				// The encoding is set inside the try block, so the finally block still clears the
				// filename cache when converting the encoding setting throws.
				base.EncodingToUse = CoreUtils.EncodingTypeToTextEncoding(executingGenerator.ProjectDefinition.Properties.EncodingToUse);
				if(projectDoc == null)
				{
					// nothing changed
					actionTypeForLog = "preserved";
				}
				else
				{
					// save results. 
					if(!File.Exists(destinationFilename))
					{
						var projectDirectory = Path.GetDirectoryName(destinationFilename);
						if (!Directory.Exists(projectDirectory))
						{
							Directory.CreateDirectory(projectDirectory);
						}
					}
					projectWriter = new StreamWriter(destinationFilename, false, this.EncodingToUse);
					projectDoc.Save(projectWriter);
				}
				base.LogLine("Generated VS.NET 2010+ project file '" + destinationFilename + "'.", "ProjectFileCreator", true, true);
				base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.InformationalMessage, "Project file '{0}' has been {1} successfully.", destinationFilename, actionTypeForLog);
			}
			finally
			{
				if(projectWriter!=null)
				{
					projectWriter.Close();
				}
				// The filename cache is cleared in finally, so that the next project file task
				// starts with an empty file list even when writing failed. Clearing it any earlier
				// would leave AlterProjectFileContents and ConstructProjectFileContents without
				// their input.
				if(clearFileCache)
				{
					executingGenerator.ClearDestinationFilenamesCache();
				}
			}
			// _vsNetReferenceCacheId is added to the cache even if there's no proj file yet, as the filename of this one 
			// will be included as a reference. 
			if (_vsNetReferenceCacheId >= 0)
			{
				executingGenerator.CycleCache.CacheVsNetProjectReferenceForId(_vsNetReferenceCacheId, _referenceDataForOutputProjFile);
			}
			base.PerformResult = true;
		}


		/// <summary>
		/// Produces the file contents by generating it or by altering an existing one. Assumes that a template is present in the cache.
		/// </summary>
		/// <returns>DOM with the project file's contents</returns>
		private XmlDocument ProduceFileContents(string projectName, string templateID, string templateBindingDefinitionName, string fullPath, string destinationFilename, FileAction actionToTake, string binRootFolder, string assemblyRootNameSpace, List<VsNetProjectReference> cachedProjectFileInfosToReference, out string actionTypeForLog)
		{
			XmlDocument projectDoc = null;
			string templateFilename =  base.ExecutingGenerator.GetTemplateFilename(templateID, templateBindingDefinitionName);
			StringBuilder outputText;
			// get contents from the appropriate file
			using(StreamReader outputReader = (actionToTake==FileAction.New) ? new StreamReader(templateFilename) : new StreamReader(destinationFilename))
			{
				outputText = new StringBuilder(outputReader.ReadToEnd());
				outputReader.Close();
			}
			actionTypeForLog = string.Empty;
			switch(actionToTake)
			{
				case FileAction.Alter:
					projectDoc = AlterProjectFileContents(outputText, fullPath);
					actionTypeForLog = "altered";
					break;
				case FileAction.Overwrite:
					projectDoc = AlterProjectFileContents(outputText, fullPath);
					actionTypeForLog = "overwritten";
					break;
				case FileAction.New:
					// pre-process the file contents, as we start from a template.
					Parser p = new Parser(string.Empty, templateID, this.ExecutingGenerator);
					var preprocessOutput = outputText.ToString();
					outputText = new StringBuilder(p.PreProcess(preprocessOutput));
					// construct the actual contents to save. 
					projectDoc = ConstructProjectFileContents(outputText, projectName, binRootFolder, fullPath, destinationFilename, assemblyRootNameSpace, cachedProjectFileInfosToReference);
					actionTypeForLog = "newly created";
					break;
			}

			return projectDoc;
		}


		/// <summary>
		/// Gets the name of the task performer, used for logging purposes
		/// </summary>
		/// <returns>TaskPerformer name.</returns>
		protected override string GetTaskPerformerName()
		{
			return "ProjectFileCreator";
		}


		/// <summary>
		/// Alters the content of an existing project file. If altering isn't needed, null is returned.
		/// </summary>
		/// <param name="outputText">The output text.</param>
		/// <param name="fullPath">path to the files to set relatively.</param>
		/// <returns>DOM xml doc with the new content, or null if no content changes were made. </returns>
		private XmlDocument AlterProjectFileContents(StringBuilder outputText, string fullPath)
		{
			XmlDocument projectDoc = new XmlDocument();
			projectDoc.InnerXml = outputText.ToString();
			// remember copy of the project file before alterations
			string originalProjectFileContents = projectDoc.InnerXml;
			// references are by default prefixed with the prefix defined in this namespace.

			XmlElement sProjectRoot = projectDoc.DocumentElement;
			if(sProjectRoot == null)
			{
				// no root element. Can't process
				return projectDoc;
			}

			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(projectDoc.NameTable);
			// prefix shouldn't be empty
			string prefix = projectDoc.Prefix.Length <= 0 ? "pf" : sProjectRoot.Prefix;
			namespaceManager.AddNamespace(prefix, sProjectRoot.NamespaceURI);
			prefix += ":";

			// now collect all relative filenames from the filenames store. Remove the fullFilenames first.
			var destinationFilenames = this.ExecutingGenerator.GetDestinationFilenamesStoreFromCache();
			var dependentUponFilenames = base.ExecutingGenerator.GetDependentUponFilenamesStoreFromCache();
			var relativeDependentUponFilenames = new Dictionary<string, string>();
			var relativeDestinationFilenames = new HashSet<string>();
			// remove the fullPath first while we collect all files.
			foreach(string fullFilename in destinationFilenames)
			{
				// This only strips the prefix when the file lives under fullPath with a backslash
				// separator. For example, "C:\out\Proj\" becomes "C:\out\Proj" plus "\", and
				// "C:\out\Proj\Entities\A.cs" then turns into "Entities\A.cs". A file outside
				// fullPath keeps its full path.
				string relativeDestinationFilename = fullFilename.Replace(fullPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, "");
				string dependentUponFullFilename = dependentUponFilenames.GetValue(fullFilename) ?? string.Empty;
				if(!string.IsNullOrEmpty(dependentUponFullFilename))
				{
					relativeDependentUponFilenames.Add(relativeDestinationFilename, dependentUponFullFilename);
				}
				relativeDestinationFilenames.Add(relativeDestinationFilename);
			}

			// From this node get the child nodes, the generated files. When we're done we have nodes for
			// the generated files which can be removed (cleanup) and nodes for files which remain (overwritten files).
			XmlNode projectGuidNode = projectDoc.SelectSingleNode(string.Format("/{0}Project/{0}PropertyGroup/{0}ProjectGuid", prefix), namespaceManager);
			// Without a ProjectGuid, the document is returned as it is, with no comparison against
			// the original. Perform therefore rewrites the file, with contents equal to what was
			// read.
			if((projectGuidNode == null) || (projectGuidNode.FirstChild == null))
			{
				return projectDoc;
			}
			// The GUID of an existing project is read back here so that later projects referencing
			// this one by cache ID get the right Project element. If there is no ProjectGuid node,
			// the method returns earlier and leaves the GUID unset.
			_referenceDataForOutputProjFile.ProjectGuidAsString = projectGuidNode.FirstChild.Value ?? string.Empty;
			// Only the first ItemGroup that holds a Compile or None child is used. Generated files
			// placed in any other ItemGroup are neither cleaned up nor found by the lookups below.
			var fileIncludeNode = projectDoc.SelectSingleNode(string.Format("/{0}Project/{0}ItemGroup[{0}Compile or {0}None]", prefix), namespaceManager);
			var executedFilesPerXmlNode = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
			if(fileIncludeNode == null)
			{
				// the ItemGroup elements containing Compile and None child elements are
				// missing, so the complete file didn't have a single item group, or no ItemGroup element at all. We add the ItemGroup element
				// so we can add all records.
				fileIncludeNode = projectDoc.CreateElement("ItemGroup", sProjectRoot.NamespaceURI);
				sProjectRoot.AppendChild(fileIncludeNode);
			}
			else
			{
				// first process files already existing, add their nodes to our list of executed files, as they should be included now again, or
				// we'll delete them. We have to do this before we cleanup the files, and before we add new ones, as we rerun removes on the fileIncludeNode
				// XmlNodeList nodes in this stage.
				XmlNodeList fileNodes = fileIncludeNode.SelectNodes("*", namespaceManager);
				if(fileNodes != null)
				{
					foreach(XmlNode fileNode in fileNodes)
					{
						if(fileNode != null && fileNode.Attributes != null)
						{
							XmlNode includeAttrib = fileNode.Attributes["Include"];
							if(includeAttrib != null)
							{
								string includeFilename = includeAttrib.Value;
								executedFilesPerXmlNode[includeFilename] = fileNode;
							}
						}
					}
				}

				// new clean version of the snippet. This is a snippet without the files with the tag <GeneratedBy> as a child node with inner text
				// 'EldeRia Pro' (with e.g. the same build action as these nodes have).
				XmlNodeList nodesToCleanup = fileIncludeNode.SelectNodes(string.Format("./*[{0}GeneratedBy = 'EldeRia Pro' or {0}Generator = 'EldeRia Pro']", prefix), namespaceManager);
				if((nodesToCleanup != null) && (nodesToCleanup.Count > 0))
				{
					// remove the nodesToCleanup.

					// get a copy of the fileIncludes as at the end we have to remove false positives from the node list with nodes to remove
					// and remove all nodes already existing in the list.
					foreach(XmlNode fileNode in nodesToCleanup)
					{
						if (fileNode.Attributes != null)
						{
							XmlNode includeAttrib = fileNode.Attributes["Include"];
							if(includeAttrib != null)
							{
								executedFilesPerXmlNode.Remove(includeAttrib.Value);
							}
							fileIncludeNode.RemoveChild(fileNode);
						}
					}
					base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.InformationalMessage, "Cleaned up project file.");
				}
				else
				{
					// no nodes to cleanup found. This means the file distribution is different from the one in the project file
					// which is a sign that the group layout/usage changed. It also can be this is a user reference project in single group mode, so it has already
					// all files in it. We have to clean the project file to get rid of all old references, in case it contains references. We do this
					// by removing ALL references if one or more of the files to write are present in this project file.
					bool cleanupPerformed=false;
					foreach(string filenameToWrite in relativeDestinationFilenames)
					{
						if(executedFilesPerXmlNode.ContainsKey(filenameToWrite))
						{
							fileIncludeNode.RemoveAll();
							executedFilesPerXmlNode.Clear();
							base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.InformationalMessage, "Cleaned up project file.");
							cleanupPerformed=true;
							break;
						}
					}
					if(!cleanupPerformed)
					{
						base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.InformationalMessage, "Clean up of project file ignored as no files currently in the project were generated.");
					}
				}
			}

			// now update or create the right nodes. Skip readonly or fixed files.
			foreach(string filenameToWrite in relativeDestinationFilenames.OrderBy(f=>f, ApplicationUtils.GetNameOrderingComparer()))
			{
				// compose the right build action for this file:
				string buildAction = DetermineBuildAction(filenameToWrite);
				string dependentUponFilename = relativeDependentUponFilenames.GetValue(filenameToWrite);
				// find the file's node
				XmlNode fileNode = fileIncludeNode.SelectSingleNode(prefix + buildAction + "[@Include=\"" + filenameToWrite + "\"]", namespaceManager);
				if(fileNode == null)
				{
					executedFilesPerXmlNode.TryGetValue(filenameToWrite, out fileNode);
				}
				if(fileNode == null)
				{
					// not found. Add a new node
					XmlElement newFileNode = projectDoc.CreateElement(buildAction, sProjectRoot.NamespaceURI);
					newFileNode.SetAttribute("Include", filenameToWrite);
					fileIncludeNode.AppendChild(newFileNode);
					if(!string.IsNullOrEmpty(dependentUponFilename))
					{
						// add a new dependent upon node. 
						XmlElement dependentUponElement = projectDoc.CreateElement("DependentUpon", sProjectRoot.NamespaceURI);
						XmlText dependentUponText = projectDoc.CreateTextNode(dependentUponFilename);
						dependentUponElement.AppendChild(dependentUponText);
						// add this node to the root
						newFileNode.AppendChild(dependentUponElement);
					}
					// add generated by node
					XmlElement generatedByElement = projectDoc.CreateElement("GeneratedBy", sProjectRoot.NamespaceURI);
					XmlText generatedByText = projectDoc.CreateTextNode("EldeRia Pro");
					generatedByElement.AppendChild(generatedByText);
					// add this node to the root
					newFileNode.AppendChild(generatedByElement);
				}
				else
				{
					// add to the node: GeneratedBy
					if(!fileNode.HasChildNodes || (fileNode.SelectSingleNode(Invariant($"{prefix}GeneratedBy[.='EldeRia Pro']"), namespaceManager) == null &&
						fileNode.SelectSingleNode(Invariant($"{prefix}Generator[.='EldeRia Pro']"), namespaceManager) == null))
					{
						XmlElement generatedByElement = projectDoc.CreateElement("GeneratedBy", sProjectRoot.NamespaceURI);
						XmlText generatedByText = projectDoc.CreateTextNode("EldeRia Pro");
						generatedByElement.AppendChild(generatedByText);
						// add this node to the root
						fileNode.AppendChild(generatedByElement);
					}
					if(!string.IsNullOrEmpty(dependentUponFilename))
					{
						// An existing DependentUpon child is kept even when its value differs from
						// the one in the cache; a new one is added only when none exists.
						if(!fileNode.HasChildNodes || fileNode.SelectSingleNode(Invariant($"{prefix}DependentUpon"), namespaceManager) == null)
						{
							XmlElement dependentUponElement = projectDoc.CreateElement("DependentUpon", sProjectRoot.NamespaceURI);
							XmlText dependentUponText = projectDoc.CreateTextNode(dependentUponFilename);
							dependentUponElement.AppendChild(dependentUponText);
							// add this node to the root
							fileNode.AppendChild(dependentUponElement);
						}
					}
				}
			}

			// The altered DOM is compared with the serialized text taken before any change.
			// Returning null makes Perform skip the write and log the file as "preserved", so an
			// unchanged file keeps its timestamp.
			if(string.CompareOrdinal(projectDoc.InnerXml, originalProjectFileContents) == 0)
			{
				// no changes were made, so neutral contents
				projectDoc = null;
			}
			return projectDoc;
		}


		/// <summary>
		/// Constructs the default project file contents using a template and filling out the blanks using meta-data, code.
		/// </summary>
		/// <param name="outputText">StringBuilder holding the text of the file to fill out.</param>
		/// <param name="projectName">Name of the project.</param>
		/// <param name="binRootFolder">Folder to store assemblies, root folder.</param>
		/// <param name="fullPath">The full path the file will reside (passed as argument for performance reasons).</param>
		/// <param name="destinationFilename">The full path of the output destination filename.</param>
		/// <param name="assemblyRootNamespace">The root namespace of the assembly. Can be specified using a macro.</param>
		/// <param name="cachedProjectFileInfosToReference">The cached project file infos to reference.</param>
		/// <returns>DOM xml doc with the text of the file, constructed.</returns>
		private XmlDocument ConstructProjectFileContents(StringBuilder outputText, string projectName, string binRootFolder, string fullPath, string destinationFilename, string assemblyRootNamespace, List<VsNetProjectReference> cachedProjectFileInfosToReference)
		{
			BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses.Project activeProject = base.ExecutingGenerator.ProjectDefinition;

			// get All settings from the project
			// adapter project files contains also db flavors, we need to fill if the project settings
			string dbSpecificProjectNameSuffix = activeProject.GetRealStringSettingValue("AdapterDbSpecificProjectFileSuffix");
			string dbGenericProjectNameSuffix = activeProject.GetRealStringSettingValue("AdapterDbGenericProjectFileSuffix");
			string dbSpecificNamespaceSuffix = activeProject.GetRealStringSettingValue("AdapterDbSpecificNamespaceSuffix");
			// The default is "4.0". A platform name like ".NET 4.7.2" gives "4.7.2", and ".NET
			// 4.8.0" is shortened to "4.8". Names that don't start with ".NET" or have no space
			// keep the default.
			string platform = "4.0";
			string[] platformParts = base.ExecutingGenerator.PlatformToUse.Name.Split(' ');
			if (platformParts.Length > 1)
			{
				if (platformParts[0].ToLowerInvariant() == ".net")
				{
					platform = platformParts[1];
					if (platform == "4.8.0")
					{
						platform = "4.8";
					}
				}
			}
			// A new GUID is created only for a newly created project, and it is stored so that
			// referencing projects use the same value.
			var projectId = Guid.NewGuid().ToString().ToUpper();
			outputText.Replace("<[ProjectGuid]>", projectId);
			_referenceDataForOutputProjFile.ProjectGuidAsString = projectId;
			outputText.Replace("<[ProjectName]>", projectName);
			outputText.Replace("<[BinRootFolder]>", binRootFolder);
			outputText.Replace("<[RootNamespace]>", assemblyRootNamespace);
			outputText.Replace("<[Platform]>", platform);
			outputText.Replace("<[EldeRiaProRuntimeVersion]>", GetRuntimeVersion());
			// The namespace suffix gets a leading dot only when it is not empty. For example,
			// "SqlServer" becomes ".SqlServer", while an empty suffix leaves the namespace without
			// a trailing dot.
			string namespaceSuffix = dbSpecificNamespaceSuffix;
			if (namespaceSuffix.Length > 0)
			{
				namespaceSuffix = "." + namespaceSuffix;
			}
			outputText.Replace("<[DbSpecificNamespaceSuffix]>", namespaceSuffix);
			outputText.Replace("<[DbSpecificProjectSuffix]>", dbSpecificProjectNameSuffix);
			outputText.Replace("<[DbGenericProjectSuffix]>", dbGenericProjectNameSuffix);
			outputText.Replace("<[RuntimeLibraryHintPath]>", GetRuntimeLibraryPath());

			// add references from cached filenames.
			var referencedFullPaths = new List<string>();
			var referencedFullPathsBuilder = new StringBuilder();
			var referenceBuilder = new StringBuilder();
			// Both placeholders receive an empty string when there is nothing to reference, so the
			// template never ends up with an empty ItemGroup.
			if(cachedProjectFileInfosToReference.Any())
			{
				referencedFullPathsBuilder.AppendFormat("\t<ItemGroup>{0}", Environment.NewLine);
				referenceBuilder.AppendFormat("\t<ItemGroup>{0}", Environment.NewLine);
				foreach(var projectRef in cachedProjectFileInfosToReference)
				{
					referencedFullPaths.Add(projectRef.AbsoluteProjFilePath);
					var projectFilesRelativePath = CoreUtils.MakeRelativePath(Path.GetFullPath(destinationFilename), Path.GetFullPath(projectRef.AbsoluteProjFilePath));
					referencedFullPathsBuilder.Append($"\t\t<ProjectReference Include=\"{projectFilesRelativePath}\">{Environment.NewLine}");
					referenceBuilder.Append($"\t\t<ProjectReference Include=\"{projectFilesRelativePath}\"/>{Environment.NewLine}");
					var projGuid = projectRef.ProjectGuidAsString;
					// The Project element needs braces. A GUID from ConstructProjectFileContents,
					// such as "ABC-...", becomes "{ABC-...}", and one read from an existing file
					// that already has braces is left unchanged.
					if (projGuid.StartsWith("{") == false)
					{
						projGuid = $"{{{projGuid}}}";
					}
					referencedFullPathsBuilder.Append($"\t\t\t<Project>{projGuid}</Project>{Environment.NewLine}");
					referencedFullPathsBuilder.Append($"\t\t\t<Name>{Path.GetFileNameWithoutExtension(projectRef.AbsoluteProjFilePath)}</Name>{Environment.NewLine}");
					referencedFullPathsBuilder.Append($"\t\t</ProjectReference>{Environment.NewLine}");
				}
				referencedFullPathsBuilder.Append($"\t</ItemGroup>{Environment.NewLine}");
				referenceBuilder.Append($"\t</ItemGroup>{Environment.NewLine}");
			}
			outputText.Replace("<[ProjectReferences]>", referencedFullPathsBuilder.ToString());
			outputText.Replace("<[NetStandardProjectReferences]>", referenceBuilder.ToString());

			// iterate over the files we have to include and do so.
			referencedFullPathsBuilder.Clear();
			var files = this.ExecutingGenerator.GetDestinationFilenamesStoreFromCache();
			// remove the fullPath first while we collect all files.
			var dependentUponFilenames = base.ExecutingGenerator.GetDependentUponFilenamesStoreFromCache();
			foreach(string fullFilename in files)
			{
				string relativeFilename = fullFilename.Replace(fullPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, "");
				string buildAction = DetermineBuildAction(relativeFilename);
				string dependentUponNode=string.Empty;
				string dependentUpon = dependentUponFilenames.GetValue(fullFilename);
				if(!string.IsNullOrEmpty(dependentUpon))
				{
					dependentUponNode = string.Format("<DependentUpon>{0}</DependentUpon>", dependentUpon);
				}
				// The file names are inserted into the XML text without escaping, so a name that
				// contains '&' or '<' makes the InnerXml assignment below throw.
				referencedFullPathsBuilder.AppendFormat("\t\t<{0} Include=\"{1}\">{2}<GeneratedBy>EldeRia Pro</GeneratedBy></{0}>{3}", buildAction, relativeFilename, dependentUponNode, Environment.NewLine);
			}
			outputText.Replace("<[FileIncludes]>", referencedFullPathsBuilder.ToString());

			// make a copy of the current state of the vsxproj file string, to be parsed into xml.
			XmlDocument projectDoc = new XmlDocument();
			projectDoc.InnerXml = outputText.ToString();
			// if there append reference references, make sure they're also included in the project document
			if (referencedFullPaths.Any())
			{
				this.AddMissingReferencesToOutputXml(destinationFilename, projectDoc, referencedFullPaths);
			}
			return projectDoc;
		}

		/// <summary>
		/// Gets the version of the runtime library used to populate the project.
		/// </summary>
		private string GetRuntimeVersion()
		{
			var type = GetType();
			return type.Assembly.GetName().Version.ToString(3);
		}

		/// <summary>
		/// Adds the missing references to output xml.
		/// </summary>
		/// <param name="destinationFilename">The destination filename of the project file, used to determine the new hintpath for assemblyrefs</param>
		/// <param name="toAugment">To augment xml document.</param>
		/// <param name="newlyReferencedVsNetProjectFiles">The newly referenced vs net project files.</param>
		private void AddMissingReferencesToOutputXml(string destinationFilename, XmlDocument toAugment, List<string> newlyReferencedVsNetProjectFiles)
		{
			// Every referenced project that exists and has a Reference ItemGroup passes on the
			// assembly references this project doesn't have yet. Nothing is done when the template
			// has no ItemGroup that contains a Reference.
			if (!newlyReferencedVsNetProjectFiles.Any())
			{
				return;
			}

			XmlNode toAugmentReferencesRootNode = GetReferencesItemGroupNode(toAugment);
			if (toAugmentReferencesRootNode == null)
			{
				return;
			}

			foreach (string projectFile in newlyReferencedVsNetProjectFiles)
			{
				if (!File.Exists(projectFile))
				{
					continue;
				}

				string contents;
				using (StreamReader reader = new StreamReader(projectFile))
				{
					contents = reader.ReadToEnd();
					reader.Close();
				}
				if (String.IsNullOrWhiteSpace(contents))
				{
					continue;
				}

				XmlDocument projectDoc = new XmlDocument();
				projectDoc.InnerXml = contents;
				XmlNode referencedProjectNode = GetReferencesItemGroupNode(projectDoc);
				if (referencedProjectNode == null)
				{
					continue;
				}

				AddMissingReferencesNodes(toAugment, toAugmentReferencesRootNode, referencedProjectNode, projectFile, destinationFilename);
			}
		}

		/// <summary>
		/// Adds the missing references nodes.
		/// </summary>
		/// <param name="toAugment">To augment.</param>
		/// <param name="toAugmentReferencesItemGroupNode">To augment references item group node.</param>
		/// <param name="projectDocReferencesItemGroupNode">The project doc references item group node.</param>
		/// <param name="sourceFilename">The full filename of the file containing the projectDocReferencesItemGroupNode parameter.</param>
		/// <param name="destinationFilename">The destination filename of the file this references item group node has to be added to, used to determine relative paths in hintpaths.</param>
		private void AddMissingReferencesNodes(XmlDocument toAugment, XmlNode toAugmentReferencesItemGroupNode, XmlNode projectDocReferencesItemGroupNode, string sourceFilename, string destinationFilename)
		{
			var alreadyReferencedAssemblies = GetReferencedAssemblyNameNodePairs(toAugmentReferencesItemGroupNode);
			var newReferencedAssemblies = GetReferencedAssemblyNameNodePairs(projectDocReferencesItemGroupNode);
			foreach (var kvp in newReferencedAssemblies)
			{
				// Comparison goes by the exact Include string. The same assembly written with a
				// different version or casing is therefore added a second time.
				if (alreadyReferencedAssemblies.ContainsKey(kvp.Key))
				{
					continue;
				}

				XmlNode importedNode = toAugment.ImportNode(kvp.Value, true);
				// find hintpath node
				XmlNode hintPathNode = importedNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(n => n.Name == "HintPath");
				if (hintPathNode != null)
				{
					XmlNode pathNode = hintPathNode.FirstChild;
					if (pathNode != null)
					{
						// get path relative to the file where the node came from
						var currentPath = pathNode.Value;
						// The HintPath is resolved against the source project's folder and then
						// made relative to this project's folder. For example, "..\lib\X.dll" in
						// C:\a\P1 resolves to C:\a\lib\, and seen from C:\a\P2 it becomes
						// "..\lib\X.dll" again.
						var fullHintPath = Path.GetDirectoryName(Path.GetFullPath(Path.Combine((Path.GetDirectoryName(sourceFilename) ?? string.Empty), currentPath))) ?? string.Empty;
						if (!fullHintPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							fullHintPath += Path.DirectorySeparatorChar;
						}
						var destinationDirectory = Path.GetDirectoryName(destinationFilename) ?? string.Empty;
						if (!destinationDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							destinationDirectory += Path.DirectorySeparatorChar;
						}
						var relativePath = CoreUtils.MakeRelativePath(destinationDirectory, fullHintPath);
						pathNode.Value = Path.Combine(relativePath, Path.GetFileName(currentPath) ?? string.Empty);
					}
				}
				toAugmentReferencesItemGroupNode.AppendChild(importedNode);
			}
		}
		
		/// <summary>
		/// Gets the referenced assembly name and xmlnode pairs for the specified node.
		/// </summary>
		/// <param name="referencesParentItemGroupNode">The node which is the parentnode containing reference nodes.</param>
		private Dictionary<string, XmlNode> GetReferencedAssemblyNameNodePairs(XmlNode referencesParentItemGroupNode)
		{
			var toReturn = new Dictionary<string, XmlNode>();
			foreach (XmlNode referenceNode in referencesParentItemGroupNode.ChildNodes)
			{
				if (referenceNode.Attributes == null)
				{
					continue;
				}
				
				XmlAttribute includeAttribute = referenceNode.Attributes["Include"];
				if (includeAttribute == null)
				{
					continue;
				}

				toReturn[includeAttribute.Value] = referenceNode;
			}

			return toReturn;
		}

		/// <summary>
		/// Gets the references item group node, which is the node for the project doc containing a reference child node.
		/// </summary>
		/// <param name="containingDocument">The containing document.</param>
		private XmlNode GetReferencesItemGroupNode(XmlDocument containingDocument)
		{
			XmlElement sRootElem = containingDocument.DocumentElement;
			if (sRootElem == null)
			{
				return null;
			}

			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(containingDocument.NameTable);
			// prefix shouldn't be empty
			string prefix = containingDocument.Prefix.Length <= 0 ? "pf" : sRootElem.Prefix;

			namespaceManager.AddNamespace(prefix, sRootElem.NamespaceURI);
			prefix += ":";
			return containingDocument.SelectSingleNode(string.Format("/{0}Project/{0}ItemGroup[{0}Reference]", prefix), namespaceManager);
		}


		/// <summary>
		/// Determines the build action, for the file specified by its filename.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <returns>build action for the file</returns>
		private string DetermineBuildAction(string filename)
		{
			// The empty key is the fallback. The first extension that matches in dictionary
			// enumeration order wins, so overlapping extensions like ".cs" and ".g.cs" have no set
			// priority.
			string buildAction = _buildActionPerExtension.GetValue(string.Empty);
			foreach(KeyValuePair<string, string> pair in _buildActionPerExtension)
			{
				if(pair.Key.Length > 0 && filename.ToLowerInvariant().EndsWith(pair.Key))
				{
					buildAction = pair.Value;
					break;
				}
			}
			if(string.IsNullOrEmpty(buildAction))
			{
				buildAction = "Compile";
			}
			// Spaces are stripped because the build action becomes an XML element name.
			return buildAction.Replace(" ", "");
		}


		/// <summary>
		/// Create the filename of the project's file using the filename format specified. Enough to specify this once.
		/// </summary>
		/// <param name="filenameFormat">The filename format to use.</param>
		/// <param name="projectName">Name of the project.</param>
		/// <returns>project file name</returns>
		private string CreateProjectFilename(string filenameFormat, string projectName)
		{
			BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses.Project activeProject = base.ExecutingGenerator.ProjectDefinition;
			return base.CreateFilename(filenameFormat, base.ExecutingGenerator.LanguageToUse.FileExtension)
							.Replace("[projectName]", projectName)
							.Replace("[dbgenericSuffix]", activeProject.GetRealStringSettingValue("AdapterDbGenericProjectFileSuffix"))
							.Replace("[dbspecificSuffix]", activeProject.GetRealStringSettingValue("AdapterDbSpecificProjectFileSuffix"));
		}


		/// <summary>
		/// Create the name of the root namespace of the assembly
		/// </summary>
		/// <param name="assemblyRootNameSpace">The assembly root name space format to use.</param>
		/// <param name="projectName">Name of the project.</param>
		/// <returns>root namespace of the assembly</returns>
		private string CreateAssemblyRootNameSpace(string assemblyRootNameSpace, string projectName)
		{
			if(string.IsNullOrWhiteSpace(assemblyRootNameSpace))
			{
				return base.ExecutingGenerator.RootNamespaceToUse;
			}
			return assemblyRootNameSpace.Replace("[rootNamespace]", base.ExecutingGenerator.RootNamespaceToUse)
							.Replace("[rootNameSpace]", base.ExecutingGenerator.RootNamespaceToUse)
							.Replace("[projectName]", projectName);
		}

		
		/// <summary>
		/// Create the project name using macros. 
		/// </summary>
		/// <param name="projectName">Name of the project.</param>
		/// <returns>name to use for the project/assembly</returns>
		private string CreateProjectName(string projectName)
		{
			return projectName.Replace("[rootNamespace]", base.ExecutingGenerator.RootNamespaceToUse)
							.Replace("[rootNameSpace]", base.ExecutingGenerator.RootNamespaceToUse);
		}

		
		/// <summary>
		/// Constructs and stores the build action per extension list. A list with on the left side an extension and on the right 
		/// side the value to use as 'build action' in the project file. 
		/// </summary>
		/// <param name="buildActionPerExtension">The build action per extension string.</param>
		private void ConstructBuildActionPerExtensionList(string buildActionPerExtension)
		{
			var pairs = buildActionPerExtension.Split('|');
			foreach (var pair in pairs)
			{
				string[] pairItems = pair.Split(';');
				// Malformed pairs, including ones with more than one ';', are ignored quietly.
				// Later entries for the same extension override earlier ones.
				if(pairItems.Length == 2)
				{
					_buildActionPerExtension[pairItems[0].ToLowerInvariant()] = pairItems[1];
				}
			}
			// add default
			if(!_buildActionPerExtension.ContainsKey(string.Empty))
			{
				_buildActionPerExtension.Add(string.Empty, "Compile");
			}
		}
		#endregion


		/// <summary>
		/// Gets the runtime library path from the registry
		/// </summary>
		/// <returns>The runtime library path or <see cref="String.Empty"/> if the registry was not found</returns>
		private static string GetRuntimeLibraryPath()
		{
			string toReturn = string.Empty;
			try
			{
				// hardcode .NET 4!
				// the library should be accessible from here. 
				string registryKeyPath = @"Software\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx\EldeRia Pro Runtime Libraries v" + typeof(ProjectFileCreator).Assembly.GetName().Version.ToString(2);
#pragma warning disable PC001 // Constant-valued string is used as the 'name' parameter.
				Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath);
#pragma warning restore PC001 // Constant-valued string is used as the 'name' parameter.
				if(k!=null)
				{
					// If the key has no default value, the call throws a NullReferenceException,
					// which the empty catch absorbs, so the method returns an empty string.
					toReturn = k.GetValue("").ToString();
					k.Close();
				}
			}
			catch
			{
			}
			return toReturn;
		}


		/// <summary>
		/// Determines the file action to perform based on the file existence and attributes.
		/// </summary>
		/// <param name="destinationFilename">The filename.</param>
		/// <param name="alterWhenExistent">Whether to alter the existing file when found.</param>
		private static FileAction DetermineFileAction(string destinationFilename, bool alterWhenExistent)
		{
			FileAction toReturn;
			if(File.Exists(destinationFilename))
			{
				// Read-only files are never touched. Writable files are overwritten unless
				// alterWhenExistent is set, and both paths reuse the existing file's contents.
				if((File.GetAttributes(destinationFilename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// skip, as we can't overwrite it or alter it
					toReturn = FileAction.Skip;
				}
				else
				{
					toReturn = FileAction.Overwrite;
					if(alterWhenExistent)
					{
						toReturn = FileAction.Alter;
					}
				}
			}
			else
			{
				// new 
				toReturn = FileAction.New;
			}
			return toReturn;
		}
	}
}
