namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.CodeDom.Compiler;
	using System.Linq;
	using System.Reflection;
	using System.IO;
	using System.Data.Common;
	using System.Text;
	using System.Threading.Tasks;
	using BRINENOR.EldeRia.Pro.ApplicationCore;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
	using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
	using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
	using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;
	using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
	using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Parallelization;
	using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
	using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
	using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
	using BRINENOR.EldeRia.Pro.Core;
	using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
	using BRINENOR.EldeRia.Pro.DBDriverCore;
	using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
	using BRINENOR.Tools.Algorithmia.UtilityClasses;
	using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
	using BRINENOR.Tools.BCLExtensions.GenericsRelated;
	using BRINENOR.Tools.BCLExtensions.SystemRelated;

	/// <summary>
	/// Code Generator core host class. Generally used to host the Generator core, a common base for UI to be used.
	/// </summary>
	public class Generator : IGenerator
	{
		#region Class Member Declarations
		internal const string FilenameCacheKey = "destinationFilenames";
		internal const string DependentUponCacheKey = "dependentUponFilenames";
		private readonly Stack<string> _rootNamespacesToUse;
		private readonly Stack<string> _destinationRootFolders;
		private readonly Dictionary<string, Assembly> _compiledIncludeTemplateAssembliesPerDriverId;
		private readonly Dictionary<string, Assembly> _compiledAssembliesPerDriverId;
		private readonly Dictionary<string, Pair<CompilerResults, string>> _compilationResultsIncludeTemplatesPerDriverId;
		private readonly Dictionary<string, Pair<CompilerResults, string>> _compilationResultsTemplatesPerDriverId;
		private Dictionary<RelationshipEdge, string> _uniqueNamePerRelationshipInScope;
		private readonly Stack<ElementsSnapshot> _elementSnapshots;
		private string _cycleTaskSourceName;
		private HashSet<string> _obsoleteFiles;
		private HashSet<string> _generatedFiles;
		#endregion

		/// <summary>
		/// Ctor. 
		/// </summary>
		public Generator()
		{
			_elementSnapshots = new Stack<ElementsSnapshot>();
			this.TaskCache = new Hashtable();
			this.RunQueueCache = new Dictionary<string, object>();
			this.TasksResultLog = null;
			_rootNamespacesToUse = new Stack<string>();
			_destinationRootFolders = new Stack<string>();
			this.SystemTypeConverters = new Dictionary<TypeConverterDefinition, string>();
			this.StartupPath = CoreStateSingleton.GetInstance().ConfigurationSettings.StartupPath;
			_compiledAssembliesPerDriverId = new Dictionary<string, Assembly>();
			_compiledIncludeTemplateAssembliesPerDriverId = new Dictionary<string, Assembly>();
			_compilationResultsTemplatesPerDriverId = new Dictionary<string, Pair<CompilerResults, string>>();
			_compilationResultsIncludeTemplatesPerDriverId = new Dictionary<string, Pair<CompilerResults, string>>();
			_obsoleteFiles = new HashSet<string>();
			_generatedFiles = new HashSet<string>();
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the target framework holder ref. 
		/// </summary>
		public ITargetFrameworkHolder TargetFrameworkHolder { get; set; }

		/// <summary>
		/// Gets the system type converters collection
		/// </summary>
		public Dictionary<TypeConverterDefinition, string> SystemTypeConverters { get; private set; }

		/// <summary>
		/// Gets the TasksResultLog
		/// </summary>
		public LogNode TasksResultLog { get; private set; }

		/// <summary>
		/// Gets the configuration settings in use
		/// </summary>
		public ApplicationConfiguration ConfigurationSettings { get; private set; }

		/// <summary>
		/// Gets the language currently in use
		/// </summary>
		public Language LanguageToUse { get; private set; }

		/// <summary>
		/// Gets the platform in use.
		/// </summary>
		public Platform PlatformToUse { get; private set; }

		/// <summary>
		/// Gets the template bindings currently in use
		/// </summary>
		public List<TemplateBindings> TemplateBindingsToUse { get; private set; }

		/// <summary>
		/// Gets the template group currently in use
		/// </summary>
		public string TemplateGroupToUse { get; private set; }

		/// <summary>
		/// Gets the task cache.
		/// </summary>
		public Hashtable TaskCache { get; private set; }

		/// <summary>
		/// Gets the list of VSNet files created
		/// </summary>
		public List<string> VSNetProjectFilesCreated { get; private set; }

		/// <summary>
		/// Gets the cache for runqueues and their cached artifacts
		/// </summary>
		public Dictionary<string, object> RunQueueCache { get; private set; }

		/// <summary>
		/// Gets the Project definition to use
		/// </summary>
		public Project ProjectDefinition { get; private set; }

		/// <summary>
		/// Returns the Derived Model definition present in root derived elements. Returns null if there are no root derived elements.
		/// </summary>
		public DerivedModelDefinition ActiveDerivedModelDefinition
		{
			get
			{
				// Only the first root derived element is used; its containing model is taken as
				// the model for all of them.
				var rootDim = (this.RootDerivedElements == null) ? null : this.RootDerivedElements.FirstOrDefault();
				return (rootDim == null) ? null : rootDim.ContainingModel;
			}
		}

		/// <summary>
		/// Holds a reference to the TaskGroup with tasks to execute. This taskgroup is obtained from the codegentask used to start the generation.
		/// </summary>
		public ITaskGroup TasksToExecute { get; private set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the OVERALL task-progress bar. Called once
		/// before execution of the task(s) with number of steps to perform.
		/// </summary>
		public Action<int> TaskProgressInitHandler { get; set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the task-progress bar. Called whenever a new task starts
		/// to execute the task.
		/// </summary>
		public Action<string> TaskProgressTaskStartHandler { get; set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the task-progress bar. Called whenever a   
		/// task finished execution.
		/// </summary>
		public Action TaskProgressTaskCompletedHandler { get; set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the SUB task-progress bar. Called once
		/// before execution of the task with number of steps to perform. Usually used by task performers
		/// </summary>
		public Action<int> SubTaskProgressInitHandler { get; set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the SUB task-progress bar. Called whenever a sub task 
		/// is started to execute. Usually used by task executers 
		/// </summary>
		public Action<string> SubTaskProgressTaskStartHandler { get; set; }

		/// <summary>
		/// Handler for the progress update in the tasks, for the SUB task-progress bar. Called whenever a sub task 
		/// finished execution. Usually used by task executers 
		/// </summary>
		public Action SubTaskProgressTaskCompletedHandler { get; set; }

		/// <summary>
		/// Logging handler if available, so tasks can send logging to whereever they like (e.g. a textbox)
		/// </summary>
		public LogLineInApplicationOutputCallBack LogLineHandler { get; set; }

		/// <summary>
		/// Gets or sets the entities in scope
		/// </summary>
		public HashSet<EntityDefinition> Entities { get; set; }

		/// <summary>
		/// Gets or sets the TypedLists in scope
		/// </summary>
		public HashSet<TypedListDefinition> TypedLists { get; set; }

		/// <summary>
		/// Gets or sets the TypedViews in scope
		/// </summary>
		public HashSet<TypedViewDefinition> TypedViews { get; set; }

		/// <summary>
		/// Gets or sets the SPCalls in scope
		/// </summary>
		public HashSet<SPCallDefinition> SPCalls { get; set; }

		/// <summary>
		/// Gets or sets the Tvf calls in scope.
		/// </summary>
		public HashSet<TvfCallDefinition> TvfCalls { get; set; }

		/// <summary>
		/// Gets or sets the ValueTypes in scope
		/// </summary>
		public HashSet<ValueTypeDefinition> ValueTypes { get; set; }

		/// <summary>
		/// Gets or sets the RootDerivedElements in scope
		/// </summary>
		public HashSet<RootDocumentDefinition> RootDerivedElements { get; set; }

		/// <summary>
		/// Gets or sets the catalogs in scope
		/// </summary>
		public HashSet<DBCatalog> Catalogs { get; set; }

		/// <summary>
		/// Gets or sets the driver id to use for reading the driver catalog
		/// </summary>
		public string DriverID { get; set; }

		/// <summary>
		/// Gets the action procedures from SPCalls in scope
		/// </summary>
		public HashSet<SPCallDefinition> ActionProcedures { get { return GetAllActionRetrievalProcedures(true); } }

		/// <summary>
		/// Gets the retrieval procedures (returning results sets) from SPCalls in scope.
		/// </summary>
		public HashSet<SPCallDefinition> RetrievalProcedures { get { return GetAllActionRetrievalProcedures(false); } }

		/// <summary>
		/// Gets the current root namespace to use
		/// </summary>
		public string RootNamespaceToUse { get { return _rootNamespacesToUse.Peek(); } }

		/// <summary>
		/// Gets the destination root folder.
		/// </summary>
		public string DestinationRootFolder { get { return _destinationRootFolders.Peek(); } }

		/// <summary>
		/// Gets the startup path where the core assemblies are located.
		/// </summary>
		public string StartupPath { get; private set; }

		/// <summary>
		/// Gets a dictionary of compiled include template assemblies per driver. The strings are DriverIDs
		/// in lower case.
		/// </summary>
		public Dictionary<string, Assembly> CompiledIncludeTemplateAssembliesPerDriverId { get { return _compiledIncludeTemplateAssembliesPerDriverId; } }

		/// <summary>
		/// Gets a dictionary of compiled template assemblies per driver. The strings are DriverIDs in lower case
		/// </summary>
		public Dictionary<string, Assembly> CompiledTemplateAssembliesPerDriverId { get { return _compiledAssembliesPerDriverId; } }

		/// <summary>
		/// Gets a dictionary of compilation result pairs per driver for compiled include templates. Pair contains the compiler results and a string value for template group if set.
		/// </summary>
		public Dictionary<string, Pair<CompilerResults, string>> CompilationResultsIncludeTemplatesPerDriverId { get { return _compilationResultsIncludeTemplatesPerDriverId; } }

		/// <summary>
		/// Gets a dictionary of compilation result pairs per driver for compiled templates. Pair contains the compiler results and a string value for template group if  set.
		/// </summary>
		public Dictionary<string, Pair<CompilerResults, string>> CompilationResultsTemplatesPerDriverId { get { return _compilationResultsTemplatesPerDriverId; } }

		/// <summary>
		/// Gets or sets whether to force Debug builds for the templates
		/// </summary>
		public bool AlwaysBuildTemplatesUsingDebugBuild { get; set; }

		/// <summary>
		/// Used with Custom Runqueues, the name of the active runqueue. 
		/// </summary>
		public string ActiveSourceElementsContainerName { get; set; }

		/// <summary>
		/// Used with Custom Runqueues, the raw name of the active runqueue. 
		/// </summary>
		public string ActiveSourceElementsContainerNameRaw { get; set; }

		/// <summary>
		/// Gets or sets whether queue processing per element group (if any) is applicable or not. The complex type IOutputSettingsTargetBase.GroupUsage contains
		/// the actual values
		/// </summary>
		public bool PerGroupQueueProcessingIfApplicable { get; set; }

		/// <summary>
		/// Gets or sets the code generation cycle cache.
		/// </summary>
		public CodeGenerationCycleCache CycleCache { get; set; }
		#endregion

		/// <summary>
		/// Starts a new codegeneration cycle. In other words: executes the tasks passed on with the property settings also passed on.
		/// </summary>
		/// <param name="codeGenTask">The code gen task to use, contains the property settings to use, elements to include and the tasks to perform</param>
		/// <param name="configurationSettings">The configuration settings to use</param>
		/// <param name="performObsoleteFileCleanup">If true, the obsolete files are removed from the targets.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool Start(CodeGenerationTaskBase codeGenTask, ApplicationConfiguration configurationSettings, bool performObsoleteFileCleanup)
		{
			ArgumentVerifier.CantBeNull(codeGenTask, "codeGenTask");
			ArgumentVerifier.CantBeNull(configurationSettings, "configurationSettings");
			var metaDataStore = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore;
			this.TemplateBindingsToUse = GetTemplateBindingsToUse(codeGenTask, metaDataStore);
			// The loading task starts here so it can overlap with the rest of the setup. It reads
			// TemplateBindingsToUse, which is why that property is assigned on the line above.
			var loadTemplateContentsTask = this.LoadTemplateFileContents();
			this.PerGroupQueueProcessingIfApplicable = codeGenTask.SupportsQueueProcessingPerGroup;
			_cycleTaskSourceName = codeGenTask.SourceName ?? "SourceName";
			this.ConfigurationSettings = configurationSettings;
			this.TasksToExecute = codeGenTask.CreateRunQueue();
			this.ProjectDefinition = codeGenTask.CurrentProject;
			this.LanguageToUse = metaDataStore.Languages.FindFirstByKey(codeGenTask.CyclePreferences.LanguageName);
			this.PlatformToUse = metaDataStore.Platforms.FindFirstByKey(codeGenTask.CyclePreferences.PlatformName);
			this.TemplateGroupToUse = codeGenTask.CyclePreferences.TemplateGroup;
			this.VSNetProjectFilesCreated = new List<string>();
			if(this.CycleCache == null)
			{
				this.CycleCache = new CodeGenerationCycleCache();
			}
			this.DetermineSystemTypeConverters();

			this.TasksToExecute.Description = "Generator tasks";
			// The overall bar is first set to a single step covering only the loading of task
			// performer assemblies. RunTasks later sets it again with the real step count.
			this.TaskProgressInitHandler(1 /*steps for progressbar: 1 task to perform*/);
			this.TaskProgressTaskStartHandler("Loading task performer assemblies");
			this.SubTaskProgressInitHandler(this.TasksToExecute.GetNumberOfTasks()/* number of available tasks, not steps.*/);
			this.TasksToExecute.LoadTaskPerformerAssemblies(this);
			this.TaskProgressTaskCompletedHandler();

			this.ActiveSourceElementsContainerNameRaw = this.ProjectDefinition.ProjectName;
			this.ActiveSourceElementsContainerName = CoreUtils.MakeCLSCompliantName(this.ActiveSourceElementsContainerNameRaw);
			bool toReturn = true;
			// make sure the template binding task is finished before starting the actual work.
			ApplicationUtils.WaitTasksAndReportExceptions(loadTemplateContentsTask);
			// Per-group processing only happens when the task supports it, the project actually
			// uses groups, and output is one file per element. In every other case a single run
			// covers all elements, with an empty group name.
			if(!this.PerGroupQueueProcessingIfApplicable || this.ProjectDefinition.Properties.GroupUsage == GroupUsageType.NoGroups ||
				codeGenTask.CyclePreferences.OutputType != CodeGenerationCycleOutputType.SeparateFilesPerElement)
			{
				// No need to process output per group.
				toReturn = this.RunTasks(codeGenTask.CyclePreferences.RootNamespace, codeGenTask.CurrentProject.MakeFolderAbsolute(codeGenTask.CyclePreferences.DestinationRootFolder), string.Empty);
			}
			else
			{
				// run tasks per group. First create a complete set of all groups in use. Then obtain per group a set of elements and process that group.
				var totalLog = new LogNode("Task execution log for all groups.", LogNodeType.Informational);
				// The complete sets are copied before the loop because the loop replaces the
				// public sets with per-group subsets; filtering must always start from the full
				// selection, not the previous group's subset.
				var allEntities = new HashSet<EntityDefinition>(this.Entities);
				var allTypedLists = new HashSet<TypedListDefinition>(this.TypedLists);
				var allTypedViews = new HashSet<TypedViewDefinition>(this.TypedViews);
				var allValueTypes = new HashSet<ValueTypeDefinition>(this.ValueTypes);
				var allSPCalls = new HashSet<SPCallDefinition>(this.SPCalls);
				var allTvfCalls = new HashSet<TvfCallDefinition>(this.TvfCalls);
				// Union already removes duplicates, so every distinct group name, including a null
				// or empty name for ungrouped elements, is processed exactly once. Elements
				// without a group run with the unmodified root namespace and destination folder.
				foreach(var groupName in allEntities.Select(e=>e.GroupName).Union(allTypedLists.Select(tl=>tl.GroupName))
																			.Union(allTypedViews.Select(tv=>tv.GroupName))
																			.Union(allValueTypes.Select(vt=>vt.GroupName))
																			.Union(allSPCalls.Select(sp=>sp.GroupName))
																			.Union(allTvfCalls.Select(t=>t.GroupName)).Distinct())
				{
					// Each group run starts with an empty run queue cache; RunTasks stores it into
					// the cycle cache under the group's raw name in its finally block, so clearing
					// it here keeps one group's values from leaking into the next group's entry.
					this.RunQueueCache.Clear();
					var nameToUse = groupName;
					// An empty or null group name is shown as "DefaultGroup", but nameToUse keeps
					// the original value so the element filters below still match elements whose
					// GroupName is empty or null.
					this.ActiveSourceElementsContainerNameRaw = string.IsNullOrEmpty(nameToUse) ? "DefaultGroup" : nameToUse;
					this.ActiveSourceElementsContainerName = CoreUtils.MakeCLSCompliantName(this.ActiveSourceElementsContainerNameRaw);
					string rootNamespaceToUse = codeGenTask.CyclePreferences.RootNamespace;

					string destinationRootFolder = codeGenTask.CurrentProject.MakeFolderAbsolute(codeGenTask.CyclePreferences.DestinationRootFolder);
					if(!string.IsNullOrEmpty(groupName))
					{
						// For group "Sales" with root namespace "Acme.Data", the namespace becomes
						// "Acme.Data.Sales" and the files go into a "Sales" subfolder of the
						// destination root.
						rootNamespaceToUse += "." + groupName;
						destinationRootFolder = Path.Combine(destinationRootFolder, groupName);
					}
					// filter sets.
					this.Entities = new HashSet<EntityDefinition>(allEntities.Where(e=>e.GroupName == nameToUse));
					this.TypedLists = new HashSet<TypedListDefinition>(allTypedLists.Where(tl=>tl.GroupName == nameToUse));
					this.TypedViews = new HashSet<TypedViewDefinition>(allTypedViews.Where(tv=>tv.GroupName == nameToUse));
					this.ValueTypes = new HashSet<ValueTypeDefinition>(allValueTypes.Where(vt=>vt.GroupName == nameToUse));
					this.SPCalls = new HashSet<SPCallDefinition>(allSPCalls.Where(sp=>sp.GroupName == nameToUse));
					this.TvfCalls = new HashSet<TvfCallDefinition>(allTvfCalls.Where(t=>t.GroupName == nameToUse));
					// run tasks
					toReturn &= this.RunTasks(rootNamespaceToUse, destinationRootFolder, nameToUse);
					// Each group's log is added under a fresh Guid key so that the keys never
					// collide, even when two group logs share a description.
					totalLog.Nodes.Add(Guid.NewGuid().ToString(), this.TasksResultLog);
				}

				// After the loop this overwrites the last group's log, so callers see one log that
				// holds every group.
				this.TasksResultLog = totalLog;
			}

			// we're done, start cleanup of obsolete files if enabled. 
			if(performObsoleteFileCleanup)
			{
				// delete obsolete files.
				this.DeleteObsoleteFiles();
			}
			// clear the lists for this cycle.
			_obsoleteFiles.Clear();
			_generatedFiles.Clear();

			return toReturn;
		}


		/// <summary>
		/// Gets the template bindings to use based on the task and the meta data store. It also includes ad hoc template specified in the task.
		/// </summary>
		/// <param name="codeGenTask">The code gen task.</param>
		/// <param name="metaDataStore">The meta data store.</param>
		private static List<TemplateBindings> GetTemplateBindingsToUse(CodeGenerationTaskBase codeGenTask, CodeGenerationMetaDataStore metaDataStore)
		{
			var toReturn = metaDataStore.GetTemplateBindings(codeGenTask.CyclePreferences.TemplateBindings);
			if(codeGenTask.CyclePreferences.AdHocTemplateSetFilenames.Count>0)
			{
				// add ad hoc template sets as well.
				foreach(var adHocSet in metaDataStore.LoadedTemplateBindingsManager.GetAdhocTemplateSets(codeGenTask.CyclePreferences.AdHocTemplateSetFilenames))
				{
					toReturn.Add(adHocSet.CreateTemplateBindingsFromSet());
				}
			}
			return toReturn;
		}
		

		#region Class Functions and overrides

		/// <summary>
		/// Produces the real syntax (setting attribute or option) based on the abstract string with placeholders.
		/// </summary>
		/// <param name="attributeString">Emulette string for attribute and value</param>
		/// <returns>complete attribute string</returns>
		public string ProduceRealAttributeString(string attributeString)
		{
			// For an input like "Serializable($true)", every placeholder is replaced with the
			// language keyword, and the result is placed into the language's AttributePattern. The
			// extra 100 characters of capacity leave room for keywords that are longer than their
			// placeholders.
			StringBuilder retValue = new StringBuilder(attributeString, attributeString.Length + 100);

			retValue.Replace("$true", this.LanguageToUse.GetKeyword("trueKeyword")).
				Replace("$false", this.LanguageToUse.GetKeyword("falseKeyword")).
				Replace("$null", this.LanguageToUse.GetKeyword("nullKeyword")).
				Replace("$typeof", this.LanguageToUse.GetKeyword("typeofKeyword")).
				Replace("$=", this.LanguageToUse.AttributeAssignmentOperator).
				Replace("$byte", this.LanguageToUse.GetKeyword("byteKeyword")).
				Replace("$int16", this.LanguageToUse.GetKeyword("int16Keyword")).
				Replace("$int32", this.LanguageToUse.GetKeyword("int32Keyword")).
				Replace("$int64", this.LanguageToUse.GetKeyword("int64Keyword")).
				Replace("$single", this.LanguageToUse.GetKeyword("singleKeyword")).
				Replace("$double", this.LanguageToUse.GetKeyword("doubleKeyword")).
				Replace("$decimal", this.LanguageToUse.GetKeyword("decimalKeyword"));

			return string.Format(this.LanguageToUse.AttributePattern, retValue);
		}


		/// <summary>
		/// Pushes a new root namespace to use on the stack. If a new namespace is added, it can be removed with a call to PopRootNamespaceToUse. This
		/// is used during resolving sourcefiles/templates. 
		/// </summary>
		/// <param name="newRootNamespaceToUse">Name of the new root namespace to use.</param>
		public void PushNewRootNamespaceToUse(string newRootNamespaceToUse)
		{
			_rootNamespacesToUse.Push(newRootNamespaceToUse);
		}


		/// <summary>
		/// Pushes a new destination root folder on the stack. If a new destination root folder is pushed, it can be removed with a call to PopDestinationRootFolder.
		/// </summary>
		/// <param name="newDestinationRootFolder">The new destination root folder.</param>
		public void PushNewDestinationRootFolder(string newDestinationRootFolder)
		{
			// The folder is created if it doesn't exist yet, so tasks can write into it right
			// away.
			_destinationRootFolders.Push(newDestinationRootFolder);
			if(!Directory.Exists(newDestinationRootFolder))
			{
				Directory.CreateDirectory(newDestinationRootFolder);
			}
		}


		/// <summary>
		/// Removes the last added root namespace to use on the stack. 
		/// </summary>
		public void PopRootNamespaceToUse()
		{
			// don't pop the original entry. 
			if(_rootNamespacesToUse.Count > 1)
			{
				_rootNamespacesToUse.Pop();
			}
		}


		/// <summary>
		/// Removes the last added destination root folder from the stack. 
		/// </summary>
		public void PopDestinationRootFolder()
		{
			// don't pop the original entry. 
			if(_destinationRootFolders.Count > 1)
			{
				_destinationRootFolders.Pop();
			}
		}


		/// <summary>
		/// Applies the specified elementselectionrule: evaluated it agains all elements supplied in hashsets
		/// elements which don't evaluate to true will be purged from the set of elements in scope. This way the
		/// projectman can instruct the generator to only take concerns into account of certain elements. Calling this
		/// method with a null value or a row which is disabled will result in no action taken.
		/// </summary>
		/// <param name="rule">Rule to apply</param>
		public void ApplyElementSelectionRule(ElementSelectionRule rule)
		{
			// A null or disabled rule leaves every set untouched. Element types not listed in the
			// switch are ignored as well.
			if(rule == null || !rule.IsEnabled)
			{
				return;
			}
			switch(rule.TargetElementType)
			{
				case FrameworkSettingTargetElementType.Entities:
					this.FilterHashSet<EntityDefinition>(this.Entities, rule);
					break;
				case FrameworkSettingTargetElementType.SPCalls:
					this.FilterHashSet<SPCallDefinition>(this.SPCalls, rule);
					break;
				case FrameworkSettingTargetElementType.TvfCalls:
					this.FilterHashSet<TvfCallDefinition>(this.TvfCalls, rule);
					break;
				case FrameworkSettingTargetElementType.TypedLists:
					this.FilterHashSet<TypedListDefinition>(this.TypedLists, rule);
					break;
				case FrameworkSettingTargetElementType.TypedViews:
					this.FilterHashSet<TypedViewDefinition>(this.TypedViews, rule);
					break;
				case FrameworkSettingTargetElementType.ValueTypes:
					this.FilterHashSet<ValueTypeDefinition>(this.ValueTypes, rule);
					break;
				case FrameworkSettingTargetElementType.RootDerivedElements:
					this.FilterHashSet<RootDocumentDefinition>(this.RootDerivedElements, rule);
					break;
			}
		}


		/// <summary>
		/// Saves the current element sets to the stack
		/// </summary>
		public void PushElementSets()
		{
			// save current element sets
			var snapShot = new ElementsSnapshot()
							{
								Entities = this.Entities,
								SPCalls = this.SPCalls,
								TvfCalls = this.TvfCalls,
								TypedLists = this.TypedLists,
								TypedViews = this.TypedViews,
								ValueTypes = this.ValueTypes,
								RootDerivedElements = this.RootDerivedElements,
								Catalogs = this.Catalogs
							};
			// create new ones
			this.Entities = new HashSet<EntityDefinition>(this.Entities);
			this.SPCalls = new HashSet<SPCallDefinition>(this.SPCalls);
			this.TvfCalls = new HashSet<TvfCallDefinition>(this.TvfCalls);
			this.TypedViews = new HashSet<TypedViewDefinition>(this.TypedViews);
			this.TypedLists = new HashSet<TypedListDefinition>(this.TypedLists);
			this.ValueTypes = new HashSet<ValueTypeDefinition>(this.ValueTypes);
			this.RootDerivedElements = new HashSet<RootDocumentDefinition>(this.RootDerivedElements);
			this.Catalogs = new HashSet<DBCatalog>(this.Catalogs);
			// push the old one.
			_elementSnapshots.Push(snapShot);
		}


		/// <summary>
		/// Pops the element sets. Restores the previous element sets.
		/// </summary>
		public void PopElementSets()
		{
			// Popping with no saved snapshot is ignored, so an unmatched Pop leaves the current
			// sets as they are.
			if(_elementSnapshots.Count <= 0)
			{
				return;
			}
			// restore the sets.
			var toRestore = _elementSnapshots.Pop();
			this.Entities = toRestore.Entities;
			this.SPCalls = toRestore.SPCalls;
			this.TvfCalls = toRestore.TvfCalls;
			this.TypedViews = toRestore.TypedViews;
			this.TypedLists = toRestore.TypedLists;
			this.ValueTypes = toRestore.ValueTypes;
			this.RootDerivedElements = toRestore.RootDerivedElements;
			this.Catalogs = toRestore.Catalogs;
		}
		

		/// <summary>
		/// Gets filename of the template path with ID templateID
		/// </summary>
		/// <param name="templateID">Template to return the filename for</param>
		/// <returns>The filename of the template</returns>
		public string GetTemplateFilename(string templateID)
		{
			return this.GetTemplateFilename(templateID, null);
		}


		/// <summary>
		/// Gets filename of the template path with ID templateID using the specicied template bindings with Name templateBindingsName.
		/// </summary>
		/// <param name="templateID">Template to return the filename for</param>
		/// <param name="templateBindingsName">Name of the template bindings to use.</param>
		/// <returns>The filename of the template</returns>
		public string GetTemplateFilename(string templateID, string templateBindingsName)
		{
			string templateFilename = string.Empty;
			if(string.IsNullOrEmpty(templateBindingsName))
			{
				// With no bindings name given, the first filtered binding that returns a non-empty
				// filename wins, so the order of TemplateBindingsToUse sets the priority. If none
				// match, the result is empty.
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					templateFilename = selector.GetTemplateFileName(templateID, this.PlatformToUse.Name, this.LanguageToUse.Name);
					if(templateFilename.Length > 0)
					{
						break;
					}
				}
			}
			else
			{
				TemplateBindings bindingsToUse = null;
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					if(selector.Name == templateBindingsName)
					{
						bindingsToUse = selector;
						break;
					}
				}
				// A bindings name that is missing or filtered out for the current driver gives an
				// empty string rather than a fallback to another binding.
				if(bindingsToUse == null)
				{
					return string.Empty;
				}
				templateFilename = bindingsToUse.GetTemplateFileName(templateID, this.PlatformToUse.Name, this.LanguageToUse.Name);
			}
			return templateFilename;
		}


		/// <summary>
		/// Gets the file contents of the template file with index templateID
		/// </summary>
		/// <param name="templateID">Template to get the file contents of</param>
		/// <returns>The file contents of the template</returns>
		public string GetTemplateFileContents(string templateID)
		{
			return this.GetTemplateFileContents(templateID, null);
		}


		/// <summary>
		/// Gets the file contents of the template with ID templateID using the specicied template bindings with Name templateBindingsName.
		/// </summary>
		/// <param name="templateID">Template to return the file contents for</param>
		/// <param name="templateBindingsName">Name of the template bindings to use.</param>
		/// <returns>The file contents of the template</returns>
		public string GetTemplateFileContents(string templateID, string templateBindingsName)
		{
			string templateContents = string.Empty;
			if(string.IsNullOrEmpty(templateBindingsName))
			{
				// Same first-match rule as GetTemplateFilename: an empty content string means the
				// binding doesn't supply this template.
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					templateContents = selector.GetTemplateFileContents(templateID, this.PlatformToUse.Name, this.LanguageToUse.Name);
					if(templateContents.Length > 0)
					{
						break;
					}
				}
			}
			else
			{
				TemplateBindings bindingsToUse = null;
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					if(selector.Name == templateBindingsName)
					{
						bindingsToUse = selector;
						break;
					}
				}
				if(bindingsToUse == null)
				{
					return string.Empty;
				}
				templateContents = bindingsToUse.GetTemplateFileContents(templateID, this.PlatformToUse.Name, this.LanguageToUse.Name);
			}
			return templateContents;
		}


		/// <summary>
		/// Returns the template bindings name which should be used for a template with the ID templateID given. If
		/// templateBindingsName is null or empty it will return the name of the bindings for the first templatebinding in the list. It might return
		/// empty if no templatebinding is available for the given templateid.
		/// </summary>
		public string GetTemplateBindingsName(string templateID, string templateBindingsName)
		{
			string templateContents = string.Empty;
			string templateBindings = string.Empty;
			if(string.IsNullOrEmpty(templateBindingsName))
			{
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					// Contents are read only to find the first binding that supplies the template;
					// the name of that binding is what gets returned.
					templateContents = selector.GetTemplateFileContents(templateID, this.PlatformToUse.Name, this.LanguageToUse.Name);
					if(templateContents.Length > 0)
					{
						templateBindings = selector.Name;
						break;
					}
				}
			}
			else
			{
				TemplateBindings bindingsToUse = null;
				foreach(var selector in this.GetFilteredTemplateBindingsToUse())
				{
					if(selector.Name == templateBindingsName)
					{
						bindingsToUse = selector;
						break;
					}
				}
				if(bindingsToUse == null)
				{
					return string.Empty;
				}
				templateBindings = bindingsToUse.Name;
			}
			return templateBindings;
		}


		/// <summary>
		/// <see cref="IGenerator.GetUniqueRelationshipNameForRelationship"/> 
		/// </summary>
		public string GetUniqueRelationshipNameForRelationship(RelationshipEdge relationship)
		{
			// If the relationship wasn't in scope when the names were produced, the relationship's
			// own UniqueAssociationName is returned instead.
			return _uniqueNamePerRelationshipInScope.GetValue(relationship) ?? relationship.UniqueAssociationName;
		}


		/// <summary>
		/// <see cref="IGenerator.GetDBNETProviderTypeForDbType"/> 
		/// </summary>
		public string GetDBNETProviderTypeForDbType(int dbType)
		{
			var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID);
			if(driver != null)
			{
				return driver.ConvertDBTypeToDBNETProviderType(dbType);
			}
			return string.Empty;
		}
		

		/// <summary>
		/// <see cref="IGenerator.DriverSupportsRdbmsFunctionalityAspect"/> 
		/// </summary>
		public bool DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect aspect)
		{
			var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID);
			return((driver != null) && driver.RdbmsFunctionalityAspects.Contains(aspect));
		}


		/// <summary>
		/// <see cref="IGenerator.GetDatabaseNameForDriverID"/> 
		/// </summary>
		public string GetDatabaseNameForDriverID()
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.DatabaseName);
		}


		/// <summary>
		/// <see cref="IGenerator.GetDatabaseShortNameForDriverID"/> 
		/// </summary>
		public string GetDatabaseShortNameForDriverID()
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.DatabaseShortName);
		}


		/// <summary>
		/// <see cref="IGenerator.GetDriverShortNameForDriverID"/> 
		/// </summary>
		public string GetDriverShortNameForDriverID()
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.ShortName);
		}


		/// <summary>
		/// <see cref="IGenerator.GetDatabaseNameForDriverID"/> 
		/// </summary>
		public string GetDatabaseNameForDriverID(string driverID)
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.DatabaseName, driverID);
		}


		/// <summary>
		/// <see cref="IGenerator.GetDatabaseShortNameForDriverID"/> 
		/// </summary>
		public string GetDatabaseShortNameForDriverID(string driverID)
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.DatabaseShortName, driverID);
		}


		/// <summary>
		/// <see cref="IGenerator.GetDriverShortNameForDriverID"/> 
		/// </summary>
		public string GetDriverShortNameForDriverID(string driverID)
		{
			return this.ObtainStringPropertyFromDriverConfig(c => c.ShortName, driverID);
		}


		/// <summary>
		/// <see cref="IGenerator.GetCatalogsInScope"/> 
		/// </summary>
		public HashSet<DBCatalog> GetCatalogsInScope()
		{
			// An empty or null Catalogs set means no restriction, so every populated catalog for
			// the driver is returned. Otherwise a copy is returned, so callers can't change the
			// scope set.
			if((this.Catalogs == null) || (this.Catalogs.Count <= 0))
			{
				return this.ProjectDefinition.GetAllPopulatedCatalogsFromMetaData(this.DriverID);
			}
			else
			{
				return new HashSet<DBCatalog>(this.Catalogs);
			}
		}


		/// <summary>
		/// <see cref="IGenerator.GetEncodingToUse"/> 
		/// </summary>
		public Encoding GetEncodingToUse()
		{
			return this.ProjectDefinition.Properties.EncodingToUse.EncodingTypeToTextEncoding();
		}


		/// <summary>
		/// <see cref="IGenerator.CreateDestinationFilenamesStoreInCache"/> 
		/// </summary>
		public void CreateDestinationFilenamesStoreInCache()
		{
			if(!this.TaskCache.ContainsKey(FilenameCacheKey))
			{
				this.TaskCache.Add(FilenameCacheKey, new List<string>());
			}
		}


		/// <summary>
		/// <see cref="IGenerator.CreateDependentUponStoreInCache"/> 
		/// </summary>
		public void CreateDependentUponStoreInCache()
		{
			if(!this.TaskCache.ContainsKey(DependentUponCacheKey))
			{
				this.TaskCache.Add(DependentUponCacheKey, new Dictionary<string, string>());
			}
		}


		/// <summary>
		/// <see cref="IGenerator.AddFileToDestinationFilenamesCache"/> 
		/// </summary>
		public void AddFileToDestinationFilenamesCache(string toAdd)
		{
			if(string.IsNullOrEmpty(toAdd))
			{
				return;
			}

			// register in two places. To get proper added/removed gui updates in visual studio we need to keep a list for this cycle.
			_generatedFiles.Add(toAdd);
			CreateDestinationFilenamesStoreInCache();
			var list = this.TaskCache[FilenameCacheKey] as List<string>;
			list.Add(toAdd);
		}


		/// <summary>
		/// <see cref="IGenerator.ClearDestinationFilenamesCache"/> 
		/// </summary>
		public void ClearDestinationFilenamesCache()
		{
			var list = this.TaskCache[FilenameCacheKey] as List<string>;
			if(list != null)
			{
				list.Clear();
			}
		}


		/// <summary>
		/// <see cref="IGenerator.AddFilePairToDependentUponFilesCache"/> 
		/// </summary>
		public void AddFilePairToDependentUponFilesCache(string fromFile, string toFile)
		{
			if(string.IsNullOrEmpty(fromFile) || string.IsNullOrEmpty(toFile))
			{
				return;
			}

			this.CreateDependentUponStoreInCache();
			var list = this.TaskCache[DependentUponCacheKey] as Dictionary<string, string>;
			// An indexer assignment is used, so a second pair with the same fromFile replaces the
			// earlier target instead of throwing.
			list[fromFile] = toFile;
		}


		/// <summary>
		/// <see cref="IGenerator.ClearDependentUponFilesCache"/> 
		/// </summary>
		public void ClearDependentUponFilesCache()
		{
			var dict = this.TaskCache[DependentUponCacheKey] as Dictionary<string, string>;
			if(dict != null)
			{
				dict.Clear();
			}
		}


		/// <summary>
		/// <see cref="IGenerator.RemoveFileFromDestinationFilenamesCache"/> 
		/// </summary>
		public void RemoveFileFromDestinationFilenamesCache(string toRemove)
		{
			if(string.IsNullOrEmpty(toRemove))
			{
				return;
			}

			var list = this.TaskCache[FilenameCacheKey] as List<string>;
			if(list != null)
			{
				list.Remove(toRemove);
			}
		}


		/// <summary>
		/// <see cref="IGenerator.RemoveFilePairFromDependentUponFilesCache"/> 
		/// </summary>
		public void RemoveFilePairFromDependentUponFilesCache(string fromFileToRemove)
		{
			if(string.IsNullOrEmpty(fromFileToRemove))
			{
				return;
			}

			var list = this.TaskCache[DependentUponCacheKey] as Dictionary<string, string>;
			if(list != null)
			{
				list.Remove(fromFileToRemove);
			}
		}


		/// <summary>
		/// <see cref="IGenerator.GetDestinationFilenamesStoreFromCache"/> 
		/// </summary>
		public List<string> GetDestinationFilenamesStoreFromCache()
		{
			// When the store hasn't been created yet, a new unattached list is returned; adding to
			// it doesn't change the cache.
			return (this.TaskCache[FilenameCacheKey] as List<string>) ?? new List<string>();
		}


		/// <summary>
		/// <see cref="IGenerator.GetDependentUponFilenamesStoreFromCache"/> 
		/// </summary>
		public Dictionary<string, string> GetDependentUponFilenamesStoreFromCache()
		{
			return (this.TaskCache[DependentUponCacheKey] as Dictionary<string, string>) ??
					new Dictionary<string, string>();
		}

		/// <summary>
		/// <see cref="IGenerator.StoreCompiledIncludeTemplatesAssemblyInCache"/> 
		/// </summary>
		public void StoreCompiledIncludeTemplatesAssemblyInCache(Assembly toStore)
		{
			// Compiled assemblies and compilation results are keyed by the current DriverID.
			// Switching DriverID switches which cached entries are seen.
			_compiledIncludeTemplateAssembliesPerDriverId[this.DriverID] = toStore;
		}


		/// <summary>
		/// Stores the value with key "key" in the current run queue cache in the cycle cache. The current run queue is identified by it's sourcename.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void StoreValueInRunQueueCache(string key, object value)
		{
			if(key == null)
			{
				return;
			}
			this.RunQueueCache[key] = value;
		}


		/// <summary>
		/// Gets the specified value identified by key from the current run queue cache. If not found, default(T) is returned.
		/// </summary>
		/// <typeparam name="T">type to read from cache</typeparam>
		/// <param name="key">The key to get the value for.</param>
		/// <returns>the value identified by key if found or default(T)</returns>
		public T GetValueFromRunQueueCache<T>(string key)
		{
			if(key == null)
			{
				return default(T);
			}
			try
			{
				// A value of the wrong type gives default(T) instead of throwing. A missing key
				// gives default(T) as well, even for value types.
				var toReturn = this.RunQueueCache.GetValue(key);
				if(toReturn == null)
				{
					return default(T);
				}
				return (T)toReturn;
			}
			catch(InvalidCastException)
			{
				return default(T);
			}
		}


		/// <summary>
		/// Gets the specified value identified by key from the run queue cache specified. If not found, default(T) is returned.
		/// </summary>
		/// <typeparam name="T">type to read from cache</typeparam>
		/// <param name="runqueueCacheKey">The runqueue cache key.</param>
		/// <param name="key">The key to get the value for.</param>
		/// <returns>the value identified by key if found or default(T)</returns>
		public T GetValueFromCycleCache<T>(string runqueueCacheKey, string key)
		{
			if(runqueueCacheKey == null)
			{
				return default(T);
			}
			if(key == null)
			{
				return default(T);
			}
			try
			{
				var toReturn = this.CycleCache.GetValueFromCache(runqueueCacheKey, key);
				// A null hit is turned into default(T) before the cast, so a missing entry never
				// throws, even for value types.
				if(toReturn == null)
				{
					return default(T);
				}
				return (T)toReturn;
			}
			catch(InvalidCastException)
			{
				return default(T);
			}
		}


		/// <summary>
		/// Adds the obsolete files to the list of files to delete or move
		/// </summary>
		/// <param name="obsoleteFiles">The files which are obsolete.</param>
		public void AddObsoleteFilesToDeleteMove(List<string> obsoleteFiles)
		{
			_obsoleteFiles.AddRange(obsoleteFiles);
		}


		/// <summary>
		/// Deletes or moves the obsolete files, depending on the project's DeleteObsoleteFiles setting. 
		/// </summary>
		public void DeleteObsoleteFiles()
		{
			// filter the list of generated files with the list of destination filenames. Those are the files remaining.
			var filesLeft = _obsoleteFiles.Except(_generatedFiles, StringComparer.OrdinalIgnoreCase).ToList();
			// When DeleteObsoleteFiles is false, the files are moved into an "_OBSOLETE" subfolder
			// of their own folder rather than deleted.
			var deleteFiles = (this.ProjectDefinition.Properties.DeleteObsoleteFiles);
			// sort in folders. 
			var folders = filesLeft.GroupBy(f=>Path.GetDirectoryName(f)).Select(g=>g).ToList();
			// The early return happens before a log node is added, so a cycle with nothing
			// obsolete leaves no "Obsolete file processing" entry in the log.
			if(folders.Count<=0)
			{
				return;
			}
			var node = this.TasksResultLog.AddChildNode(LogNodeType.Informational, "Obsolete file processing");
			foreach(var folder in folders)
			{
				if(deleteFiles)
				{
					// delete them.
					foreach(var path in folder)
					{
						try
						{
							File.Delete(path);
							var logLine = string.Format("Deleted obsolete file '{0}'", path);
							node.AddChildNode(LogNodeType.Message, logLine);
							this.LogLine(logLine, true, true);
						}
						catch(Exception ex)
						{
							var logLine = string.Format("Couldn't delete obsolete file '{0}': {1}", path, ex.Message);
							node.AddChildNode(LogNodeType.Error, logLine);
							this.LogLine(logLine, true, true);
						}
					}
				}
				else
				{
					// move them in a subfolder. Create subfolder '_OBSOLETE' in folder
					var subFolder = Path.Combine(folder.Key, "_OBSOLETE");
					if(!Directory.Exists(subFolder))
					{
						try
						{
							Directory.CreateDirectory(subFolder);
						}
						catch(Exception ex)
						{
							var logLine = string.Format("Couldn't create folder for obsolete files '{0}' : {1}. Obsolete files are left as-is.", subFolder, ex.Message);
							node.AddChildNode(LogNodeType.Message, logLine);
							this.LogLine(logLine, true, true);
							// If the subfolder can't be created, every file in that folder is
							// skipped and left where it is; the other folders are still processed.
							continue;
						}
					}
					foreach(var path in folder)
					{
						var destinationPath = Path.Combine(subFolder, Path.GetFileName(path));
						try
						{
							// An existing file in "_OBSOLETE" is never overwritten. The obsolete
							// file stays in place and the skip is logged as a message.
							if(File.Exists(destinationPath))
							{
								var logLine = string.Format("Couldn't move obsolete file '{0}' to '{1}': destination file already existed.", path, destinationPath);
								node.AddChildNode(LogNodeType.Message, logLine);
								this.LogLine(logLine, true, true);
								continue;
							}
							File.Move(path, destinationPath);
							var logLine2 = string.Format("Moved obsolete file '{0}' to '{1}'", path, destinationPath);
							node.AddChildNode(LogNodeType.Message, logLine2);
							this.LogLine(logLine2, true, true);
						}
						catch(Exception ex)
						{
							var logLine = string.Format("Couldn't move obsolete file '{0}' to '{1}': {2}", path, destinationPath, ex.Message);
							node.AddChildNode(LogNodeType.Error, logLine);
							this.LogLine(logLine, true, true);
						}		
					}
				}
			}
		}


		/// <summary>
		/// <see cref="IGenerator.StoreCompiledTemplatesAssemblyInCache"/> 
		/// </summary>
		public void StoreCompiledTemplatesAssemblyInCache(Assembly toStore)
		{
			_compiledAssembliesPerDriverId[this.DriverID] = toStore;
		}


		/// <summary>
		/// <see cref="IGenerator.StoreCompilationResultsForCompiledIncludeTemplates"/> 
		/// </summary>
		public void StoreCompilationResultsForCompiledIncludeTemplates(Pair<CompilerResults, string> toStore)
		{
			_compilationResultsIncludeTemplatesPerDriverId[this.DriverID] = toStore;
		}


		/// <summary>
		/// <see cref="IGenerator.StoreCompilationResultsForCompiledTemplates"/> 
		/// </summary>
		public void StoreCompilationResultsForCompiledTemplates(Pair<CompilerResults, string> toStore)
		{
			_compilationResultsTemplatesPerDriverId[this.DriverID] = toStore;
		}


		/// <summary>
		/// <see cref="IGenerator.GetCompiledIncludeTemplatesAssemblyFromCache"/> 
		/// </summary>
		public Assembly GetCompiledIncludeTemplatesAssemblyFromCache()
		{
			return _compiledIncludeTemplateAssembliesPerDriverId.GetValue(this.DriverID);
		}


		/// <summary>
		/// <see cref="IGenerator.GetCompiledTemplatesAssemblyFromCache"/> 
		/// </summary>
		public Assembly GetCompiledTemplatesAssemblyFromCache()
		{
			return _compiledAssembliesPerDriverId.GetValue(this.DriverID);
		}


		/// <summary>
		/// <see cref="IGenerator.SetCallBacks"/> 
		/// </summary>
		/// <param name="callBacks">The progress callbacks to use.</param>
		public void SetCallBacks(Dictionary<ProgressCallBack, object> callBacks)
		{
			// A callback that is missing from the dictionary becomes null. Start calls the task
			// progress handlers without a null check, so all of them have a value before Start
			// runs.
			this.TaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.TaskProgressInitHandler);
			this.TaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.TaskProgressTaskStartHandler);
			this.TaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.TaskProgressTaskCompletedHandler);
			this.SubTaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.SubTaskProgressInitHandler);
			this.SubTaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.SubTaskProgressTaskStartHandler);
			this.SubTaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.SubTaskProgressTaskCompletedHandler);
		}


		/// <summary>
		/// <see cref="IGenerator.GetExternalTypeNameForTypeIfAny"/> 
		/// </summary>
		public string GetExternalTypeNameForTypeIfAny(System.Type typeToConvert)
		{
			if(this.ProjectDefinition == null)
			{
				return null;
			}
			return this.ProjectDefinition.TargetFrameworkInstance.GetExternalTypeNameForTypeIfAny(typeToConvert, this.DriverID);
		}


		/// <summary>
		/// Loads the template file contents of all template bindings in scope in a separate task. Returns the task started.
		/// </summary>
		private Task LoadTemplateFileContents()
		{
			return ParallelWorkBrokerSingleton.QueueWorkOnBurstQueue((Action)(() =>
							{
								foreach(var bindings in this.TemplateBindingsToUse)
								{
									bindings.LoadTemplateFilesContents();
								}
							}));

		}
		

		/// <summary>
		/// Runs the tasks.
		/// </summary>
		/// <param name="rootNameSpaceToUse">The root name space to use.</param>
		/// <param name="destinationRootFolder">The destination root folder.</param>
		/// <param name="groupName">Name of the group currently processed.</param>
		/// <returns>the result of the performed tasks</returns>
		private bool RunTasks(string rootNameSpaceToUse, string destinationRootFolder, string groupName)
		{
			try
			{
				// now entered. Store the root namespace in the run queue cache for it to used for output namespaces which can derive it.
				this.StoreValueInRunQueueCache(_cycleTaskSourceName + GeneratorConstants.RootNameSpaceCacheKeySuffix, rootNameSpaceToUse);

				// produce unique names for all relationships in scope.
				this.ProduceUniqueNamesForAllRelationshipsInScope();
				
				// Init total number of steps in progressbar by calling GetNumberOfStepsToPerform() on executenewcycletask. The steps per element is only filled in when an element template
				// is executing.
				this.TaskProgressInitHandler(this.TasksToExecute.GetNumberOfStepsToPerform(this));
				// These pushes are never popped here. The Pop methods refuse to remove the last
				// entry, so each group's values stay on the stack beneath anything that tasks push
				// and pop.
				this.PushNewRootNamespaceToUse(rootNameSpaceToUse);
				this.PushNewDestinationRootFolder(destinationRootFolder);
				this.TaskProgressTaskStartHandler("Executing tasks");
				// TaskCache is cleared on every run, which also drops the destination filename and
				// dependent-upon stores. Each group run therefore starts with empty stores, while
				// _generatedFiles keeps collecting across all groups until Start ends.
				this.TaskCache.Clear();
				// Set the LogLine handler so concerns can call LogLine to log to user output.
				this.TasksToExecute.LogLineHandler = this.LogLineHandler;
				this.TasksResultLog = new LogNode("Task execution log of tasks for group '{0}'.".AsFormatted(groupName), LogNodeType.Informational);
				this.TasksResultLog.Nodes.Add("__TaskExecutionStarted", new LogNode("Task execution started on: " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm.ss"), LogNodeType.Message));

				// perform the tasks
				var result = this.TasksToExecute.Perform(this, this.TasksResultLog);

				this.TasksResultLog.Nodes.Add("__TaskExecutionEnded", new LogNode("Task execution ended on: " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm.ss"), LogNodeType.Message));
				return result;
			}
			finally
			{
				// Store the cumulative cycle cache 
				this.CycleCache.AddRunQueueCache(this.ActiveSourceElementsContainerNameRaw, this.RunQueueCache);
			}
		}


		/// <summary>
		/// Produces the unique relationship names for all the relationships present in the EntityContainers in scope. 
		/// </summary>
		private void ProduceUniqueNamesForAllRelationshipsInScope()
		{
			// This dictionary is rebuilt on every run, so in group mode the names are unique only
			// among the relationships in the current group's scope.
			_uniqueNamePerRelationshipInScope = new Dictionary<RelationshipEdge, string>();
			var allRelationshipEdges = GeneratorUtils.GetAllRelationshipsInScope(this);
			var nameset = new HashSet<string>();
			string uniqueNameBase;
			string uniqueName;

			// now walk all edges
			foreach(var edge in allRelationshipEdges)
			{
				// The base name joins the start entity, start navigator, end entity and end
				// navigator with underscores; a missing navigator becomes empty, giving a name
				// such as "Customer_Orders_Order_". MakeUniqueName then makes it unique against
				// the names already used.
				uniqueNameBase = edge.StartVertex.Name + "_" + (edge.StartEntityNavigator ?? string.Empty) + "_" + edge.EndVertex.Name + "_" + (edge.EndEntityNavigator ?? string.Empty);
				uniqueName = CoreUtils.MakeUniqueName(nameset, uniqueNameBase, true);
				nameset.Add(uniqueName);
				_uniqueNamePerRelationshipInScope.Add(edge, uniqueName);
			}
		}


		/// <summary>
		/// Returns all SP calls which are action procs depending on the boolean value passed in, filtering out all SPCalls against the SPCalls in scope.
		/// </summary>
		/// <param name="actionProcs">if set to true the function returns action procedures otherwise retrieval procedures</param>
		/// <returns>a filtered hashset with SPCallDefinitions. If no actionprocs are found, an empty set is returned.</returns>
		private HashSet<SPCallDefinition> GetAllActionRetrievalProcedures(bool actionProcs)
		{
			// With no SPCalls, no project or no driver, an empty set is returned rather than
			// querying the project.
			if((this.SPCalls.Count <= 0) || this.ProjectDefinition == null || string.IsNullOrEmpty(this.DriverID))
			{
				return new HashSet<SPCallDefinition>();
			}

			var toReturn = new HashSet<SPCallDefinition>();
			
			// get all mapped spcalls per target
			foreach(var kvp in this.ProjectDefinition.GetAllMappedSPCallsPerTarget(this.DriverID))
			{
				// only stored procedures are considered
				var sproc = kvp.Key as DBStoredProcedure;
				if(sproc == null)
				{
					continue;
				}

				// A procedure with zero result sets counts as an action procedure, and one with
				// any result sets counts as a retrieval procedure. Only procedures that are also
				// among the SPCalls in scope are returned.
				if((sproc.NumberOfResultsets == 0) && !actionProcs)
				{
					// it's an action proc but retrieval procs are requested
					continue;
				}

				if((sproc.NumberOfResultsets > 0) && actionProcs)
				{
					// it's a retrieval proc but action procs are requested
					continue;
				}

				// action procedure or retrieval procedure. Run through the SPCallDefintions and check which are actually in scope.
				foreach(var c in kvp.Value)
				{
					if(this.SPCalls.Contains(c))
					{
						toReturn.Add(c);
					}
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Logs the line through the delegate present if assigned. The line is logged 'as-is'.
		/// </summary>
		/// <param name="lineToLog">The line to log.</param>
		/// <param name="isVerboseMessage">if set to true the line is a verbose line and shouldn't be streamed to user output unless verbose output is requested.</param>
		/// <param name="appendCrLf">If true a crlf is appended to the logged text.</param>
		private void LogLine(string lineToLog, bool isVerboseMessage, bool appendCrLf)
		{
			if(this.LogLineHandler != null)
			{
				// Log lines are tagged with the source "IGenerator". Nothing is logged when no
				// handler is set.
				this.LogLineHandler(lineToLog, "IGenerator", isVerboseMessage, appendCrLf);
			}
		}


		/// <summary>
		/// Gets the requested string property from the driver configuration in scope (if any).
		/// </summary>
		/// <param name="propertyGetterFunc">The property getter func.</param>
		/// <returns>string with the requested value</returns>
		private string ObtainStringPropertyFromDriverConfig(Func<DatabaseDriverConfiguration, string> propertyGetterFunc)
		{
			return this.ObtainStringPropertyFromDriverConfig(propertyGetterFunc, this.DriverID);
		}


		/// <summary>
		/// Gets the requested string property from the driver configuration in scope (if any).
		/// </summary>
		/// <param name="propertyGetterFunc">The property getter func.</param>
		/// <param name="driverID">The driver ID</param>
		/// <returns>string with the requested value</returns>
		private string ObtainStringPropertyFromDriverConfig(Func<DatabaseDriverConfiguration, string> propertyGetterFunc, string driverID)
		{
			ArgumentVerifier.CantBeNull(propertyGetterFunc, "propertyGetterFunc");
			// With no driver id, an empty string is returned without looking up the driver
			// configuration.
			if(string.IsNullOrEmpty(driverID))
			{
				return string.Empty;
			}

			var driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
			if(driverConfiguration != null)
			{
				return propertyGetterFunc(driverConfiguration);
			}
			else
			{
				return string.Empty;
			}
		}


		/// <summary>
		/// Gets the filtered template bindings to use. Bindings which don't apply to the driver used are left out.
		/// </summary>
		private List<TemplateBindings> GetFilteredTemplateBindingsToUse()
		{
			// A binding that lists no supported drivers applies to every driver. Otherwise the
			// current DriverID has to be in its list.
			return this.TemplateBindingsToUse.Where(tb => (tb.SupportedDrivers.Count == 0) || tb.SupportedDrivers.Contains(this.DriverID)).ToList();
		}


		/// <summary>
		/// Determines the system type converters.
		/// </summary>
		private void DetermineSystemTypeConverters()
		{
			if(this.ProjectDefinition == null)
			{
				return;
			}
			this.SystemTypeConverters = this.ProjectDefinition.GetSystemTypeConverters();
		}


		/// <summary>
		/// Filters the hashset with elements as specified in rule.
		/// </summary>
		/// <typeparam name="T">The type of the elements to filter.</typeparam>
		/// <param name="toFilter">The hash set with elements to filter.</param>
		/// <param name="rule">The rule which select which elements to filter or not.</param>
		private void FilterHashSet<T>(HashSet<T> toFilter, ElementSelectionRule rule) where T : IOutputSettingValuesTarget
		{
			// make a copy to remove entities we don't need from the list.
			var elementsToPurge = new HashSet<T>(toFilter.Where(e => !rule.Evaluate(this.TargetFrameworkHolder, e)));
			elementsToPurge.ForEach(e => toFilter.Remove(e));
		}
		#endregion
		#region Class helper classes
		/// <summary>
		/// Snapshot of the current element scope. 
		/// </summary>
		private class ElementsSnapshot
		{
			public HashSet<EntityDefinition> Entities { get; set; }
			public HashSet<TypedListDefinition> TypedLists { get; set; }
			public HashSet<TypedViewDefinition> TypedViews { get; set; }
			public HashSet<SPCallDefinition> SPCalls { get; set; }
			public HashSet<TvfCallDefinition> TvfCalls { get; set; }
			public HashSet<ValueTypeDefinition> ValueTypes { get; set; }
			public HashSet<RootDocumentDefinition> RootDerivedElements { get; set; }
			public HashSet<DBCatalog> Catalogs { get; set; }
		}
		#endregion
	}
}
