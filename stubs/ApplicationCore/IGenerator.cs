// Stand-in of the designer's application core (not among the sources): the contract of the code generator host that task
// performers, templates and the TDL interpreter use; implemented by GeneratorCore's Generator.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The code generator as the task performers, the compiled templates and the TDL interpreter see it.
	/// </summary>
	public interface IGenerator
	{
		#region Methods
		/// <summary>Gets the contents of the template with the ID given, from the first template bindings that bind it (empty if none).</summary>
		string GetTemplateFileContents(string templateID);
		/// <summary>Gets the contents of the template with the ID given, from the template bindings named (all bindings if empty).</summary>
		string GetTemplateFileContents(string templateID, string templateBindingsName);
		/// <summary>Gets the file name of the template with the ID given, from the template bindings named (all bindings if empty).</summary>
		string GetTemplateFilename(string templateID, string templateBindingsName);
		/// <summary>Gets the name of the template bindings which bind the template with the ID given.</summary>
		string GetTemplateBindingsName(string templateID, string templateBindingsName);
		/// <summary>Gets the database short name of the driver in scope.</summary>
		string GetDatabaseShortNameForDriverID();
		/// <summary>Gets the short name of the driver in scope.</summary>
		string GetDriverShortNameForDriverID();
		/// <summary>Gets the short name of the driver given.</summary>
		string GetDriverShortNameForDriverID(string driverID);
		/// <summary>Gets the ADO.NET provider type name of a database type of the driver in scope.</summary>
		string GetDBNETProviderTypeForDbType(int dbType);
		/// <summary>Gets whether the driver in scope supports the aspect given.</summary>
		bool DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect aspect);
		/// <summary>Gets the name of the type to use for a .NET type in the target framework, if it differs.</summary>
		string GetExternalTypeNameForTypeIfAny(Type typeToConvert);
		/// <summary>Produces the attribute text of the language in scope for the attribute given.</summary>
		string ProduceRealAttributeString(string attributeString);
		/// <summary>Gets a value from the run queue cache (default if not there).</summary>
		T GetValueFromRunQueueCache<T>(string key);
		/// <summary>Gets the files written in this run.</summary>
		List<string> GetDestinationFilenamesStoreFromCache();
		/// <summary>Gets the 'dependent upon' pairs of the files written in this run.</summary>
		Dictionary<string, string> GetDependentUponFilenamesStoreFromCache();
		/// <summary>Adds a file written to the cache of written files.</summary>
		void AddFileToDestinationFilenamesCache(string toAdd);
		/// <summary>Removes a file from the cache of written files.</summary>
		void RemoveFileFromDestinationFilenamesCache(string toRemove);
		/// <summary>Clears the cache of written files.</summary>
		void ClearDestinationFilenamesCache();
		/// <summary>Adds a 'dependent upon' pair of files.</summary>
		void AddFilePairToDependentUponFilesCache(string fromFile, string toFile);
		/// <summary>Removes a 'dependent upon' pair of files.</summary>
		void RemoveFilePairFromDependentUponFilesCache(string fromFileToRemove);
		/// <summary>Registers files which are obsolete after this cycle.</summary>
		void AddObsoleteFilesToDeleteMove(List<string> obsoleteFiles);
		/// <summary>Stores the assembly of the compiled templates.</summary>
		void StoreCompiledTemplatesAssemblyInCache(Assembly toStore);
		/// <summary>Stores the assembly of the compiled include templates.</summary>
		void StoreCompiledIncludeTemplatesAssemblyInCache(Assembly toStore);
		/// <summary>Stores the results of compiling the templates.</summary>
		void StoreCompilationResultsForCompiledTemplates(Pair<CompilerResults, string> toStore);
		/// <summary>Stores the results of compiling the include templates.</summary>
		void StoreCompilationResultsForCompiledIncludeTemplates(Pair<CompilerResults, string> toStore);
		/// <summary>Gets the assembly of the compiled templates (null if none).</summary>
		Assembly GetCompiledTemplatesAssemblyFromCache();
		/// <summary>Gets the assembly of the compiled include templates (null if none).</summary>
		Assembly GetCompiledIncludeTemplatesAssemblyFromCache();
		#endregion

		#region Properties
		/// <summary>Gets the project generated for.</summary>
		Project ProjectDefinition { get; }
		/// <summary>Gets the language generated in.</summary>
		Language LanguageToUse { get; }
		/// <summary>Gets the platform generated for.</summary>
		Platform PlatformToUse { get; }
		/// <summary>Gets the template bindings in use.</summary>
		List<TemplateBindings> TemplateBindingsToUse { get; }
		/// <summary>Gets the template group in use.</summary>
		string TemplateGroupToUse { get; }
		/// <summary>Gets the cache of the task running.</summary>
		Hashtable TaskCache { get; }
		/// <summary>Gets the cache of the whole cycle.</summary>
		CodeGenerationCycleCache CycleCache { get; }
		/// <summary>Gets the project files created.</summary>
		List<string> VSNetProjectFilesCreated { get; }
		/// <summary>Gets the derived model in scope.</summary>
		DerivedModelDefinition ActiveDerivedModelDefinition { get; }
		/// <summary>Gets the type converters of the system.</summary>
		Dictionary<TypeConverterDefinition, string> SystemTypeConverters { get; }
		/// <summary>Gets the entities in scope.</summary>
		HashSet<EntityDefinition> Entities { get; }
		/// <summary>Gets the typed lists in scope.</summary>
		HashSet<TypedListDefinition> TypedLists { get; }
		/// <summary>Gets the typed views in scope.</summary>
		HashSet<TypedViewDefinition> TypedViews { get; }
		/// <summary>Gets the stored procedure calls in scope.</summary>
		HashSet<SPCallDefinition> SPCalls { get; }
		/// <summary>Gets the action procedure calls in scope.</summary>
		HashSet<SPCallDefinition> ActionProcedures { get; }
		/// <summary>Gets the retrieval procedure calls in scope.</summary>
		HashSet<SPCallDefinition> RetrievalProcedures { get; }
		/// <summary>Gets the table-valued function calls in scope.</summary>
		HashSet<TvfCallDefinition> TvfCalls { get; }
		/// <summary>Gets the value types in scope.</summary>
		HashSet<ValueTypeDefinition> ValueTypes { get; }
		/// <summary>Gets the derived elements in scope.</summary>
		HashSet<RootDocumentDefinition> RootDerivedElements { get; }
		/// <summary>Gets the ID of the driver generated for.</summary>
		string DriverID { get; }
		/// <summary>Gets the root namespace in scope.</summary>
		string RootNamespaceToUse { get; }
		/// <summary>Gets the destination root folder in scope.</summary>
		string DestinationRootFolder { get; }
		/// <summary>Gets the folder of the program.</summary>
		string StartupPath { get; }
		/// <summary>Gets the (CLS compliant) name of the group or project generated for.</summary>
		string ActiveSourceElementsContainerName { get; }
		/// <summary>Gets the name of the group or project generated for.</summary>
		string ActiveSourceElementsContainerNameRaw { get; }
		/// <summary>Gets whether templates are always compiled as debug builds.</summary>
		bool AlwaysBuildTemplatesUsingDebugBuild { get; }
		/// <summary>Gets the handler of sub task progress starts.</summary>
		Action<int> SubTaskProgressInitHandler { get; }
		/// <summary>Gets the handler of sub task starts.</summary>
		Action<string> SubTaskProgressTaskStartHandler { get; }
		/// <summary>Gets the handler of sub task completions.</summary>
		Action SubTaskProgressTaskCompletedHandler { get; }
		#endregion
	}
}
