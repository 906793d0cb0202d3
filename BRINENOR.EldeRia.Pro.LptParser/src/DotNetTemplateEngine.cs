using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Data;
using System.CodeDom.Compiler;
using System.Reflection;

using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;
using BRINENOR.Tools.Algorithmia.StringManipulation;
using BRINENOR.EldeRia.Pro.Core;
using System.Linq;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.LptParser
{
	/// <summary>
	/// EldeRia Pro Dotnet Template Engine.
	/// Allows the user to use dotnet logic script (VB.NET or C#) in his .lpt files which
	/// are evaluated during genereator runtime. All the power of the .net languages is
	/// available during the generation.
	/// </summary>
	public class DotNetTemplateEngine : CodeGenerationEngineBase
	{
		#region class some statics
		/// <summary>
		/// User code region regular expression. This is used to parse the contents of the file, before it will be written.
		/// </summary>
		private static readonly Regex _userCodeRegionRegExp;

		/// <summary>
		/// Synchronization object.
		/// </summary>
		private static readonly object _lockObject;

		/// <summary>
		/// This dictionary is used to store usercode regions for the file we are emitting to. For use with the GetUserCodeRegion functions during
		/// template runtime..
		/// </summary>
		private static readonly Dictionary<string, string> _userCodeRegions;

		static DotNetTemplateEngine()
		{
			// This one dictionary is static and shared by every engine instance. Every access to
			// it goes through _lockObject.
			_userCodeRegions = new Dictionary<string, string>();
			// Matches a whole user code region from its start marker to the first end marker after
			// it, because the lazy (.*\r*\n)*? stops at the nearest end. The comment token may be
			// ', //, <!-- or "-- ", and the optional --> closes the HTML form. regionName takes
			// only word characters, so a name with a dot or dash does not match. Any leading
			// blanks on the start line are part of the match, so they are kept when the region is
			// written back.
			_userCodeRegionRegExp = new Regex(@"[ \t]*('+|/{2,}|<!--|-- )[ \t]*__ELDERIAPRO_USER_CODE_REGION_START (?<regionName>\w+)[ \t]*(-->)?\r*\n(.*\r*\n)*?[ \t]*('+|/{2,}|<!--|-- )[ \t]*__ELDERIAPRO_USER_CODE_REGION_END[ \t]*(-->)?",
											  RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
			_lockObject = new object();
		}
		#endregion


		/// <summary>CTor</summary>
		public DotNetTemplateEngine() : this(null)
		{
		}


		/// <summary>
		/// CTor accepting an instance of the currently executing generator from which the template engine reads
		/// contents if necessary. This is not required however.
		/// </summary>
		/// <param name="executingGenerator">The executing generator.</param>
		public DotNetTemplateEngine(IGenerator executingGenerator)
		{
			this.ExecutingGenerator = executingGenerator;
			this.EncodingToUse = System.Text.Encoding.UTF8;
		}


		#region Class Property declarations

		/// <summary>
		/// Gets or sets the use of partial classes in .NET. This is handy for framework specific partial classes.
		/// Will determined by the generator's platform to use.
		/// </summary>
		public bool UsePartialClasses { get; set; }

		#endregion

		
		/// <summary>
		/// Merges the user code regions given with the current set of user code regions we read from file.
		/// </summary>
		/// <param name="userCodeRegions">The user code regions dictionary to merge with the current list.</param>
		public static void MergeUserCodeRegionsFromTDL(Dictionary<string, string> userCodeRegions)
		{
			// A null dictionary is a no-op and leaves the current regions untouched.
			if(userCodeRegions==null)
			{
				return;
			}

			lock(_lockObject)
			{
				foreach(KeyValuePair<string, string> regionEntry in userCodeRegions)
				{
					// Regions from the TDL side overwrite regions of the same name that were read
					// from file. The next SetOriginalFileContents call clears them again.
					_userCodeRegions[regionEntry.Key] = regionEntry.Value;
				}
			}
		}



		/// <summary>
		/// Will compute a set of user code regions in the original file contents.
		/// </summary>
		/// <param name="originalFileContents"></param>
		protected override void SetOriginalFileContents(string originalFileContents)
		{
			base.SetOriginalFileContents(originalFileContents);

			lock(_lockObject)
			{
				_userCodeRegions.Clear();
				// Regions are rebuilt from scratch for each original file, so regions from a file
				// read earlier never leak into this one.
				foreach(Match m in _userCodeRegionRegExp.Matches(base.OriginalFileContents))
				{
					string regionName = m.Groups["regionName"].Value;
					// Each region name should be unique.
					if(!_userCodeRegions.ContainsKey(regionName))
					{
						// When a name appears more than once, the first occurrence wins and later
						// copies are dropped.
						_userCodeRegions.Add(regionName, m.Value);
					}
				}
			}
		}


		#region Class Methods

		/// <summary>
		/// Gets the user code region with the name specified. If the user code region wasn't found in the original file contents with the generated code, a default region is returned,
		/// with an empty line between the end-token and the start-token. The name of the region is taken from the key passed in. The region returned will be disjunct
		/// with the original file contents.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="commentToken">The comment token.</param>
		/// <returns>the user code region with the key specified</returns>
		public static string GetUserCodeRegion(string name, string commentToken)
		{
			// Uses an empty end token and appends a trailing newline.
			return GetUserCodeRegion(name, commentToken, string.Empty, string.Empty, true);
		}


		/// <summary>
		/// Gets the user code region with the name specified. If the user code region wasn't found in the original file contents with the generated code, a default region is returned,
		/// with an empty line between the end-token and the start-token. The name of the region is taken from the key passed in. The region returned will be disjunct
		/// with the original file contents.
		/// </summary>
		/// <param name="name">The name of the user code region.</param>
		/// <param name="commentToken">The comment token.</param>
		/// <param name="initialRegionContents">The contents to put in the default region, if the user code region wasn't found in the original file contents.</param>
		/// <returns>the user code region with the key specified</returns>
		public static string GetUserCodeRegion(string name, string commentToken, string initialRegionContents)
		{
			return GetUserCodeRegion(name, commentToken, string.Empty, initialRegionContents, true);
		}


		/// <summary>
		/// Gets the user code region with the name specified. If the user code region wasn't found in the original file contents with the generated code, a default region is returned,
		/// with an empty line between the end-token and the start-token. The name of the region is taken from the key passed in. The region returned will be disjunct
		/// with the original file contents.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="commentToken">The comment token.</param>
		/// <param name="endCommentToken">The end comment token.</param>
		/// <param name="initialRegionContents">The initial region contents.</param>
		/// <param name="emitTrailingCrLf">if set to <c>true</c> [emit trailing cr LF].</param>
		/// <returns>the user code region with the key specified</returns>
		public static string GetUserCodeRegion(string name, string commentToken, string endCommentToken, string initialRegionContents, bool emitTrailingCrLf)
		{
			lock(_lockObject)
			{
				// A region that was found is returned exactly as matched, with its markers and
				// indentation, and the default region is not built.
				if(_userCodeRegions.ContainsKey(name))
				{
					return _userCodeRegions[name];
				}

				// endCommentToken must not be null. With an empty token the result is a single
				// space, which only adds a trailing blank after the region name. A token like
				// "-->" becomes " -->".
				string endToken = endCommentToken.StartsWith(" ") ? endCommentToken : " " + endCommentToken;

				StringBuilder sb = new StringBuilder();
				if(!string.IsNullOrEmpty(initialRegionContents))
				{
					// Example: with token "//", name "Fields" and contents "x" the result is "\t//
					// __ELDERIAPRO_USER_CODE_REGION_START Fields \r\n\tx\r\n\t//
					// __ELDERIAPRO_USER_CODE_REGION_END " followed by a newline. Each marker line
					// keeps the shape the regex recognises, so the region is found again on the
					// next run.
					sb.AppendFormat("\t{0} __ELDERIAPRO_USER_CODE_REGION_START {1}{2}{3}\t{4}{3}\t{0} __ELDERIAPRO_USER_CODE_REGION_END{2}",
						commentToken, name, endToken, Environment.NewLine, initialRegionContents);
				}
				else
				{
					// With no initial contents the end marker comes straight after the start line,
					// and the regex still matches that with zero body lines.
					sb.AppendFormat("\t{0} __ELDERIAPRO_USER_CODE_REGION_START {1}{2}{3}\t{0} __ELDERIAPRO_USER_CODE_REGION_END{2}", commentToken, name, endToken, Environment.NewLine);
				}
				if(emitTrailingCrLf)
				{
					sb.Append(Environment.NewLine);
				}
				return sb.ToString();
			}
		}
		#endregion
		

		
		#region Class Interface Implementation

		/// <summary>
		/// Performs the task processing in this class. No parameters given.
		/// </summary>
		/// <param name="executingGenerator">The executing generator which is the caller of this method.</param>
		/// <param name="taskDefinition">The task definition which is being executed.</param>
		/// <exception cref="T:BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions.GeneratorAbortException">Always thrown</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition)
		{
			// This overload always aborts, because this engine cannot run without parameters.
			throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition, null);
		}


		/// <summary>
		/// Performs the task processing in this class. The parameters specified in the parameters dictionary will be used as input.
		/// Mandatory parameters: 
		///		destinationFolder, filenameFormat, templateID, emitType. Optional: failWhenExistent, templateIsOptional,
		///		dependentUponFilenameFormat, debugBuild, templateAssemblySourceFileFormat, templateBindingDefinitionName,
		///		elementFilter, emptyGroupReplacementString.
		///		If compileOnly is set to true, only the compile process is done. This is for use with .lpts.
		///		It will assume all other parameters have valid values, thus its recommended that only destinationFolder and compileOnly
		///		are set.
		/// </summary>
		/// <param name="executingGenerator">The executing generator which is the caller of this method.</param>
		/// <param name="taskDefinition">The task definition which is being executed.</param>
		/// <param name="parameters">The parameters to use for the task.</param>
		/// <exception cref="T:BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions.GeneratorAbortException">Task is aborted and further generation is stopped.</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters)
		{
			// ActiveTask is set before anything can throw, so CompileTemplates can log against it.
			this.ActiveTask = taskDefinition;
			ExecutingGenerator = executingGenerator;
			if(parameters==null)
			{
				throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition, null);
			}
			if(parameters.Count<=0)
			{
				throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition, null);
			}
			
			bool compileOnly = false;
			if(parameters.ContainsKey("compileOnly"))
			{
				// Boolean parameters count as true only for the text "true" in any case. Any other
				// value, "1" included, means false.
				compileOnly = parameters["compileOnly"].Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)=="true";
			}
			if(!parameters.ContainsKey("destinationFolder"))
			{
				throw new GeneratorAbortException("Mandatory parameter 'destinationFolder' not found. Aborting generator.", taskDefinition, null);
			}
			// In compile-only mode only destinationFolder is required. filenameFormat, templateID
			// and emitType then stay empty.
			if(!parameters.ContainsKey("filenameFormat") && !compileOnly)
			{
				throw new GeneratorAbortException("Mandatory parameter 'filenameFormat' not found. Aborting generator.", taskDefinition, null);
			}
			if(!parameters.ContainsKey("templateID") && !compileOnly)
			{
				throw new GeneratorAbortException("Mandatory parameter 'templateID' not found. Aborting generator.", taskDefinition, null);
			}
			if(!parameters.ContainsKey("emitType") && !compileOnly)
			{
				throw new GeneratorAbortException("Mandatory parameter 'emitType' not found. Aborting generator.", taskDefinition, null);
			}

			string filenameFormat = string.Empty;
			string templateID = string.Empty;
			string emitType = string.Empty;
			bool failWhenExistant = false;
			bool templateIsOptional = false;
			bool debugBuild = false;
			string dependentUponFilenameFormat = string.Empty;
			string templateAssemblySourceFileFormat = string.Empty;
			string templateBindingDefinitionName = string.Empty;
			string emptyGroupReplacementString = string.Empty;

			if(parameters.ContainsKey("emptyGroupReplacementString"))
			{
				emptyGroupReplacementString = parameters["emptyGroupReplacementString"].Value;
			}
			
			if(!compileOnly)
			{
				filenameFormat = parameters["filenameFormat"].Value;
				templateID = parameters["templateID"].Value;
				emitType = parameters["emitType"].Value;
			}
			if(parameters.ContainsKey("failWhenExistent"))
			{
				failWhenExistant = parameters["failWhenExistent"].Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)=="true";
			}
			if(parameters.ContainsKey("templateIsOptional"))
			{
				templateIsOptional = parameters["templateIsOptional"].Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)=="true";
			}
			if(parameters.ContainsKey("dependentUponFilenameFormat"))
			{
				dependentUponFilenameFormat = parameters["dependentUponFilenameFormat"].Value;
			}
			if(parameters.ContainsKey("debugBuild"))
			{
				debugBuild = parameters["debugBuild"].Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)=="true";
			}
			if(parameters.ContainsKey("templateAssemblySourceFileFormat"))
			{
				templateAssemblySourceFileFormat = parameters["templateAssemblySourceFileFormat"].Value;
			}
			if(parameters.ContainsKey("templateBindingDefinitionName"))
			{
				templateBindingDefinitionName = parameters["templateBindingDefinitionName"].Value;
			}
			// The filter is reset on each Perform so a value from an earlier task does not carry
			// over.
			base.ElementFilterToUse = string.Empty;
			if(parameters.ContainsKey("elementFilter"))
			{
				base.ElementFilterToUse = parameters["elementFilter"].Value;
			}

			
			// Any aspect value other than "true" in any case turns partial classes off.
			this.UsePartialClasses = base.ExecutingGenerator.PlatformToUse.GetAspectValue("supportsPartialClasses").ToLowerInvariant()=="true";

			
			if(compileOnly)
			{
				// In compile-only mode compile errors do not throw. The CompilerResults goes into
				// the task cache under "CompilerResult" for a later step to inspect.
				CompilerResults compilerResult = this.CompileTemplates(templateAssemblySourceFileFormat, taskDefinition, debugBuild, false);
				// Store the result of this compilation in the task cache.
				executingGenerator.TaskCache["CompilerResult"] = compilerResult;
			}
			else
			{
				string templateFileContents;
				// A template that is missing but optional is not an error. PerformResult=false
				// makes later steps of this task skip it.
				bool contenstExists = base.CheckIfTemplateFileContentsExists(templateID, templateBindingDefinitionName, templateIsOptional, out templateFileContents);
				if(!contenstExists)
				{
					// templateID not found in list, not needed to be generated.
					// set this task's result to false, so no further action for this task will be done.
					base.PerformResult = false;
					return;
				}

				///////////////////////////////////////////////////////////
				// emit one or more files

				EmitType typeToEmit = GetEmitTypeToPerform(emitType);

				// Check if we have an accessible compilation result of the templates assembly. If not, we have to compile the templates now.
				Assembly compiledTemplatesAssembly = executingGenerator.GetCompiledTemplatesAssemblyFromCache();
				// Templates are compiled once per run. After that the assembly cached by a
				// successful compile is reused, and a failed compile is never cached.
				if(compiledTemplatesAssembly==null)
				{
					CompilerResults result = this.CompileTemplates(templateAssemblySourceFileFormat, taskDefinition, debugBuild, false);

					// check if erroneous
					if(result.Errors.HasErrors)
					{
						// there are errors, compilation failed.
						StringBuilder errors = new StringBuilder(512 * result.Errors.Count);
						foreach(CompilerError error in result.Errors)
						{
							errors.AppendFormat("Error {0}, at line: {1}, pos: {2}: {3}{4}", error.ErrorNumber, error.Line, error.Column, error.ErrorText, Environment.NewLine);
						}

						throw new GeneratorAbortException("Compilation of templates threw errors: " + Environment.NewLine + errors, taskDefinition, null);
					}

					compiledTemplatesAssembly = result.CompiledAssembly;
				}

				// Output files use the project's encoding, which replaces the UTF8 default set in
				// the constructor.
				base.EncodingToUse = BRINENOR.EldeRia.Pro.Core.CoreUtils.EncodingTypeToTextEncoding(executingGenerator.ProjectDefinition.Properties.EncodingToUse);

				// Parameters is passed on whole, so templates can read custom parameters beyond
				// the ones parsed above.
				base.PerformResult = base.EmitOutput(parameters, parameters["destinationFolder"].Value, templateID, compiledTemplatesAssembly, typeToEmit, filenameFormat, failWhenExistant, 
					dependentUponFilenameFormat, emptyGroupReplacementString);

				this.ExecutingGenerator.SubTaskProgressInitHandler(1);
			}
		}


		/// <summary>
		/// Handy method for use in pre-compilation. Parses the template code given separately (so not through TDL), and handles any
		/// IncludeTemplates by producing a compilation unit which contains all .lpt's it can find, which have been marked to be part
		/// of the include template unit.
		/// </summary>
		/// <param name="taskDefinition">The task definition.</param>
		/// <exception cref="T:BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions.GeneratorAbortException">Compilation failures.</exception>
		public void CompileForTDLIncludeTemplates(ITask taskDefinition)
		{
			// Include templates get their own assembly and cache slots, separate from the main
			// template assembly.
			CompilerResults result = this.CompileTemplates(string.Empty, taskDefinition, false, true);

			// check if erroneous
			if(result.Errors.HasErrors)
			{
				// there are errors, compilation failed.
				StringBuilder errors = new StringBuilder(512 * result.Errors.Count);
				foreach(CompilerError error in result.Errors)
				{
					errors.AppendFormat("Error {0}, at line: {1}, pos: {2}: {3}{4}", error.ErrorNumber, error.Line, error.Column, error.ErrorText, Environment.NewLine);
				}

				throw new GeneratorAbortException("Compilation of templates threw errors: " + Environment.NewLine + errors, taskDefinition, null);
			}
		}
		#endregion


		#region Class Protected Methods

		/// <summary>
		/// Creates an instance of the template class with the templateID given from the compiled templates assembly and uses it to emit the template
		/// into the outputwriter, using the active element and the parameters given.
		/// The call to this method is thus equal to ____RUN operation for a specific template in the templateID class.
		/// </summary>
		/// <typeparam name="TElement">The element type to whom the current template is bound.</typeparam>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly used to create through reflection an instance of the template class.</param>
		/// <param name="templateID">The template identifier.</param>
		/// <param name="parameters">The parameters to use during the emit operation.</param>
		/// <param name="outputWriter">The output writer to emit text to.</param>
		/// <param name="currentElement">The current element the template is bound to.</param>
		protected override void CallTemplateEmitter<TElement>(Assembly compiledTemplatesAssembly, string templateID, Dictionary<string, TaskParameter> parameters, StreamWriter outputWriter, TElement currentElement)
		{
			// The class name is the templateID, since ProduceCSCode and ProduceVBNETCode emit
			// "public class {templateID}" in the global namespace. If no such type exists the
			// result is null and the cast call throws.
			Object activeType = compiledTemplatesAssembly.CreateInstance(templateID);

			((ITemplateClass)activeType).___RUN(base.ExecutingGenerator, parameters, outputWriter, currentElement);								
		}



		/// <summary>
		/// returns "DotNetTemplateEngine" as name.
		/// </summary>
		/// <returns></returns>
		protected override string GetTaskPerformerName()
		{
			return "DotNetTemplateEngine";
		}
		#endregion
		

		#region Class Private Methods

		/// <summary>
		/// Compiles the templates.
		/// </summary>
		/// <param name="templateAssemblySourceFileFormat">The template assembly source file name.</param>
		/// <param name="taskDefinition">The task definition.</param>
		/// <param name="debugBuild">if set to <c>true</c> the templates are built using a debug build. This will allow debugging through Visual Studio.
		/// Template runtime performance will decrease of course.</param>
		/// <param name="forIncludeTemplates">if set to <c>true</c> templates marked as include only are gathered and compiled.</param>
		/// <returns>CompilerResults with the result of the compilation.</returns>
		/// <exception cref="T:BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions.GeneratorAbortException"/>
		private CompilerResults CompileTemplates(string templateAssemblySourceFileFormat, ITask taskDefinition, bool debugBuild, bool forIncludeTemplates)
		{
			Dictionary<string, TemplateBindings> dotNetTemplates = CollectDotNetTemplateIds(forIncludeTemplates);
			// The generator-wide flag can force a debug build even when the task does not ask for
			// one.
			bool compileUsingDebug = debugBuild || base.ExecutingGenerator.AlwaysBuildTemplatesUsingDebugBuild;

			if(forIncludeTemplates)
			{
				// include only templates which aren't used by any TDL template are skipped.
				List<string> usedTemplateIDs = CollectAllUsedTDLAndIncludedTemplateIds();
				// Drops include-only templates for the active language that no .template file
				// uses. Only IDs seen while preprocessing TDL are kept, which keeps the include
				// assembly small and stops unused templates from failing the compile.
				List<string> unusedIncludeOnlyTemplateIDs = dotNetTemplates
					.Select(kvp => new { kvp, languageBinding = kvp.Value.BindingsPerLanguage[kvp.Key] })
					.Where(x => x.languageBinding.ContainsKey(ExecutingGenerator.LanguageToUse.Name) && x.languageBinding[ExecutingGenerator.LanguageToUse.Name].IncludeOnly)
					.Select(x => x.kvp.Key)
					.ToList()
					.Except(usedTemplateIDs)
					.ToList();
				foreach(string toRemove in unusedIncludeOnlyTemplateIDs)
				{
					dotNetTemplates.Remove(toRemove);
				}
			}

			int totalSizeOfSourceFiles = 0;
			foreach(string templateID in dotNetTemplates.Keys)
			{
				// Used only as the initial StringBuilder capacity. The generated code adds
				// wrappers, so it grows past this.
				totalSizeOfSourceFiles += base.ExecutingGenerator.GetTemplateFileContents(templateID).Length;
			}
			StringBuilder templateCode = new StringBuilder(totalSizeOfSourceFiles);
			HashSet<string> namespaces = new HashSet<string>();
			HashSet<string> referencedAssemblies = new HashSet<string>();
			// Each Location is checked for null before it is added. The HashSet removes duplicates
			// with assemblies that templates reference themselves.
			string selfAssemblyLocation = typeof(System.ComponentModel.IBindingList).Assembly.Location;
			if(selfAssemblyLocation != null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}
			selfAssemblyLocation = typeof(System.Linq.IQueryable).Assembly.Location;
			if(selfAssemblyLocation != null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}
			// Core assemblies are referenced from the startup folder, so templates compile against
			// the same binaries the generator loaded.
			referencedAssemblies.Add(Path.Combine(ExecutingGenerator.StartupPath, "BRINENOR.EldeRia.Pro.GeneratorCore.dll"));
			referencedAssemblies.Add(Path.Combine(ExecutingGenerator.StartupPath, "BRINENOR.EldeRia.Pro.ApplicationCore.dll"));
			referencedAssemblies.Add(Path.Combine(ExecutingGenerator.StartupPath, "BRINENOR.EldeRia.Pro.DBDriverCore.dll"));
			referencedAssemblies.Add(Path.Combine(ExecutingGenerator.StartupPath, "BRINENOR.EldeRia.Pro.Core.dll"));
			selfAssemblyLocation = GetType().Assembly.Location;
			if(selfAssemblyLocation != null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}
			selfAssemblyLocation = typeof(BRINENOR.Tools.Algorithmia.GeneralInterfaces.INotifyAsChanged).Assembly.Location;
			if(selfAssemblyLocation != null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}
			selfAssemblyLocation = typeof(BRINENOR.Tools.BCLExtensions.CollectionsRelated.HashSetExtensionMethods).Assembly.Location;
			if(selfAssemblyLocation != null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}
			selfAssemblyLocation = typeof(DataTable).Assembly.Location;
			if( selfAssemblyLocation !=null)
			{
				referencedAssemblies.Add(selfAssemblyLocation);
			}

			namespaces.Add("System");
			namespaces.Add("System.Collections");
			namespaces.Add("System.Collections.Generic");
			namespaces.Add("System.ComponentModel");
			namespaces.Add("System.Data");
			namespaces.Add("System.Data.Common");
			namespaces.Add("System.IO");
			namespaces.Add("System.Linq");
			namespaces.Add("System.Text");
			namespaces.Add("BRINENOR.EldeRia.Pro.GeneratorCore");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.Configuration");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.Mapping");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.MetaData");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls");
			namespaces.Add("BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls");
			namespaces.Add("BRINENOR.EldeRia.Pro.Core");
			namespaces.Add("BRINENOR.EldeRia.Pro.Core.GeneralDataStructures");
			namespaces.Add("BRINENOR.EldeRia.Pro.DBDriverCore");
			namespaces.Add("BRINENOR.EldeRia.Pro.LptParser");
			if(compileUsingDebug)
			{
				// Added only for debug builds so templates can call Debugger APIs without an extra
				// import.
				namespaces.Add("System.Diagnostics");
			}

			string templateLanguage = DetermineTemplateLanguage(dotNetTemplates);
			string langCompileOptions = string.Empty;

			string compilerVersion = "v3.5";
			// Runtime 4 or later picks the v4.0 compiler. Anything older falls back to v3.5.
			if(typeof(string).Assembly.GetName().Version.Major >= 4)
			{
				compilerVersion = "v4.0";
			}
			Dictionary<string, string> compilerInformation = new Dictionary<string, string>() { { "CompilerVersion", compilerVersion } };

			CodeDomProvider codeProvider = null;
			string compileFileExtension = string.Empty;
			switch(templateLanguage)
			{
				case "C#":
					ProduceCSCode(templateCode, referencedAssemblies, namespaces, dotNetTemplates);
					codeProvider = new Microsoft.CSharp.CSharpCodeProvider(compilerInformation);
					compileFileExtension = "cs";
					break;
				case "VB.NET":
					ProduceVBNETCode(templateCode, referencedAssemblies, namespaces, dotNetTemplates);
					codeProvider = new Microsoft.VisualBasic.VBCodeProvider(compilerInformation);
					compileFileExtension = "vb";
					// VB templates compile with Option Strict, Infer and Explicit turned on.
					langCompileOptions = " /optionstrict /optioninfer /optionexplicit";
					break;
				default:
					// unknown.
					throw new GeneratorAbortException("The template language " + templateLanguage + ", can't be used as a .lpt logic language. Use either C# or VB.NET. Can't be resolved to compiler.", taskDefinition, null);
			}

			string templateAssemblySourceFileName = templateAssemblySourceFileFormat;
			if(templateAssemblySourceFileName.Length <= 0)
			{
				// take the default name
				templateAssemblySourceFileName = "lptTempDebugSource.[extension]";
			}
			// "[extension]" becomes cs or vb.
			templateAssemblySourceFileName = base.CreateFilename(templateAssemblySourceFileName, compileFileExtension);

			// The source of the include only templates gets its own filename.
			string extraPartForIncludeOnlyTemplates = ( forIncludeTemplates ? "Include" : string.Empty );
			// Example: "lptTempDebugSource.cs" becomes "lptTempDebugSourceInclude.cs" for include
			// templates, so the two compiles do not overwrite each other's source.
			templateAssemblySourceFileName = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(templateAssemblySourceFileName), extraPartForIncludeOnlyTemplates, Path.GetExtension(templateAssemblySourceFileName));

			// Write source to disk
			string cacheFolder = Path.Combine(Path.GetTempPath(), base.ExecutingGenerator.DriverID);
			// Only .dll and .pdb files are cleared. Source files are overwritten by name, not
			// deleted.
			if(Directory.Exists(cacheFolder))
			{
				// ClearFolder ignores delete failures, so assemblies that are still loaded stay
				// behind. The GUID in the output name keeps a new build from colliding with them.
				ClearFolder(cacheFolder);
			}
			else
			{
				Directory.CreateDirectory(cacheFolder);
			}
			templateAssemblySourceFileName = Path.Combine(cacheFolder, templateAssemblySourceFileName);
			WriteTemplateSourceCode(templateCode.ToString(), templateAssemblySourceFileName);
			if(ActiveTask != null && ActiveTask.ElementLogNode != null)
			{
				AddNewLogNode(ActiveTask.ElementLogNode, LogNodeType.ParameterToActionDetail, "Template assembly source code written to {0}.", templateAssemblySourceFileName);
			}

			CompilerParameters parameters = new CompilerParameters();
			// The assembly is written to disk so that debug symbols can point at the source file.
			parameters.GenerateInMemory = false;		// Force to disk so there's a link to the source file.
			parameters.IncludeDebugInformation = compileUsingDebug;
			string uniqueFilename = "LptTA{0}.dll".AsFormatted(Guid.NewGuid().ToString("N"));
			parameters.OutputAssembly = Path.Combine(cacheFolder, uniqueFilename);
			foreach(string toReference in referencedAssemblies)
			{
				parameters.ReferencedAssemblies.Add(toReference);
			}
			parameters.CompilerOptions = "/t:library" + langCompileOptions;
			CompilerResults results;
			if(compileUsingDebug)
			{
				// A debug build compiles from the written file, so the debugger maps lines to that
				// file. A release build compiles from the in-memory string and the file is only
				// for inspection.
				results = codeProvider.CompileAssemblyFromFile(parameters, templateAssemblySourceFileName);
			}
			else
			{
				results = codeProvider.CompileAssemblyFromSource(parameters, templateCode.ToString());
			}
			// store for later pick up by emitters etc.
			if(forIncludeTemplates)
			{
				// only store in cache if there are no error which is general practise for other methods.
				if(!results.Errors.HasErrors)
				{
					ExecutingGenerator.StoreCompiledIncludeTemplatesAssemblyInCache(results.CompiledAssembly);
				}
				// The results and the source path are stored even on failure, so errors can be
				// reported against the written source.
				ExecutingGenerator.StoreCompilationResultsForCompiledIncludeTemplates(new BRINENOR.Tools.Algorithmia.GeneralDataStructures.Pair<CompilerResults, string>(results, templateAssemblySourceFileName));
			}
			else
			{
				// only store in cache if there are no error which is general practise for other methods.
				if(!results.Errors.HasErrors)
				{
					ExecutingGenerator.StoreCompiledTemplatesAssemblyInCache(results.CompiledAssembly);
				}
				ExecutingGenerator.StoreCompilationResultsForCompiledTemplates(new BRINENOR.Tools.Algorithmia.GeneralDataStructures.Pair<CompilerResults, string>(results, templateAssemblySourceFileName));
			}

			return results;
		}


		/// <summary>
		/// Collects all .lpt TemplateIDs for the active language from the template bindings used during this generation run,
		/// together with the template bindings which define them.</summary>
		/// <param name="forIncludeTemplates">if set to <c>true</c> template definitions flagged with 'IncludeOnly' are in the returned results, otherwise they're not.</param>
		/// <returns>
		/// TemplateIDs of .lpt files we're going to use so have to be performed.
		/// </returns>
		private Dictionary<string, TemplateBindings> CollectDotNetTemplateIds(bool forIncludeTemplates)
		{
			Dictionary<string, TemplateBindings> toReturn = new Dictionary<string, TemplateBindings>();
			foreach(TemplateBindings bindings in base.ExecutingGenerator.TemplateBindingsToUse)
			{
				foreach(string templateID in bindings.GetDistinctTemplateIDs(base.ExecutingGenerator.LanguageToUse.Name, ".lpt", forIncludeTemplates))
				{
					// When bindings share a template ID, the first bindings in
					// TemplateBindingsToUse win and give the _templateBindingDefinitionName baked
					// into the class.
					if(!toReturn.ContainsKey(templateID))
					{
						toReturn.Add(templateID, bindings);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Collects all template IDs from all scopes.
		/// </summary>
		/// <returns>TemplateIDs of used .template files.</returns>
		/// <remarks>For each .template file which is part of the template ids for the current active generator language, the TDL is
		/// preprocessed to collect all TemplateIDs used.</remarks>
		/// <exception cref="T:BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions.GeneratorAbortException"></exception>
		private List<string> CollectAllUsedTDLAndIncludedTemplateIds()
		{
			BRINENOR.EldeRia.Pro.TDLParser.Parser parser = new BRINENOR.EldeRia.Pro.TDLParser.Parser(string.Empty, string.Empty, base.ExecutingGenerator);
			foreach(TemplateBindings bindings in base.ExecutingGenerator.TemplateBindingsToUse)
			{
				foreach(string templateID in bindings.GetDistinctTemplateIDs(base.ExecutingGenerator.LanguageToUse.Name, ".template", false))
				{
					string templateSourceText = base.ExecutingGenerator.GetTemplateFileContents(templateID);
					// One parser preprocesses every .template file, so
					// TemplateIDsSeenDuringPreProcess gathers IDs across all of them.
					parser.PreProcess(templateSourceText);
				}
			}
			return parser.TemplateIDsSeenDuringPreProcess;
		}


		/// <summary>
		/// Determines the template language based on the contents of the dotNetTemplateIDs dictionary. It will select the language defined on the first
		/// templateID entry in the XML file.
		/// </summary>
		/// <param name="dotNetTemplateIDs">The .NET Template IDs.</param>
		/// <returns></returns>
		private string DetermineTemplateLanguage(Dictionary<string, TemplateBindings> dotNetTemplateIDs)
		{
			// don't use emitted language but definition from template. 
			if(dotNetTemplateIDs.Count<=0)
			{
				// With no .lpt templates the output language decides the compiler.
				return base.ExecutingGenerator.LanguageToUse.Name;
			}

			string toReturn = string.Empty;

			// run through the templates and pick the template language of the first template found for the
			// active language. As soon a match is found, we can return.
			foreach(KeyValuePair<string, TemplateBindings> templateInfo in dotNetTemplateIDs)
			{
				// The IDs are put into the filter expression as-is, so a quote in either value
				// breaks the filter syntax.
				DataView templateInfoList = new DataView(templateInfo.Value.GetReadOnlyTemplateIDFilenameList(), "Language='" + base.ExecutingGenerator.LanguageToUse.Name + "' AND TemplateID='" + templateInfo.Key + "'", 
					string.Empty, DataViewRowState.CurrentRows);
				if(templateInfoList.Count>0)
				{
					if(templateInfoList.Table.Columns.Contains("TemplateLanguage"))
					{
						// Bindings without a TemplateLanguage column assume the logic language
						// matches the output language.
						toReturn = (string)templateInfoList[0]["TemplateLanguage"];
					}
					else
					{
						toReturn = base.ExecutingGenerator.LanguageToUse.Name;
					}
					break;
				}
			}

			// When no template has a row for the active language, this returns empty and
			// CompileTemplates aborts.
			return toReturn;
		}


		/// <summary>
		/// Produces the C# code for all templates in the dotNetTemplateids list
		/// </summary>
		/// <param name="templateCode">The template code.</param>
		/// <param name="referencedAssemblies">The referenced assemblies.</param>
		/// <param name="namespaces">The namespaces.</param>
		/// <param name="dotNetTemplates">The dot net templates.</param>
		private void ProduceCSCode(StringBuilder templateCode, HashSet<string> referencedAssemblies, HashSet<string> namespaces,
			Dictionary<string, TemplateBindings> dotNetTemplates)
		{
			// templateCode is still empty here, so the capacity is zero and the builder simply
			// grows.
			StringBuilder templates = new StringBuilder(templateCode.Length);
			foreach(KeyValuePair<string, TemplateBindings> templateInfo in dotNetTemplates)
			{
				string templateID = templateInfo.Key;
				TemplateBindings bindings = templateInfo.Value;
				string code = base.ExecutingGenerator.GetTemplateFileContents(templateID);
				StringBuilder sb = new StringBuilder(code.Length);
				LptParser parser = new LptParser(base.ExecutingGenerator, code, templateID);
				sb.AppendFormat("public class {0}", templateID);
				// The template ID becomes a class name as-is, so it has to be a valid identifier
				// that is unique across all templates.
				sb.Append(" : ITemplateClass {\n");
				sb.Append("\tprivate StreamWriter __outputWriter;\n");
				sb.Append("\tprivate IGenerator _executingGenerator;\n");
				sb.Append("\tprivate Dictionary<string, TaskParameter> _parameters;\n");
				sb.AppendFormat("\tprivate string _templateID = \"{0}\";\n", templateID);
				sb.AppendFormat("\tprivate string _templateBindingDefinitionName=\"{0}\";\n", bindings.Name);
				sb.Append("\tprivate object _activeObject;\n\n");
				sb.AppendFormat("\tpublic {0}() ", templateID);
				sb.Append("{\n\t\t__outputWriter=null;_executingGenerator=null;_parameters=null;_activeObject=null;\n\t}\n\n");
				List<LptNonTerminal> parseData = parser.StartParseProcess();
				StringBuilder scriptBody = new StringBuilder(sb.Length);
				scriptBody.Append("\tprivate void __ScriptCode() {\n");
				bool nextIsLiteralToken = false;
				foreach(LptNonTerminal nt in parseData)
				{
					string ahs;
					switch(nt.Type)
					{
						case LptNonTerminalType.AssemblyReference:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							string temp = ahs.Trim();
							referencedAssemblies.Add(temp);
							// After a directive or code block a literal that starts with CRLF
							// loses that first CRLF. This stops the directive's own line break
							// from showing up in the output.
							nextIsLiteralToken = true;
							break;
						case LptNonTerminalType.CodeBlock:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							// Code blocks go at class level, outside __ScriptCode, so they can
							// declare members the snippets call.
							sb.Append(ahs);
							nextIsLiteralToken = true;
							break;
						case LptNonTerminalType.CodeSnippet:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							string emitStatement;
							if(ahs.StartsWith("="))
							{
								// "<%=expr%>" becomes a Write call. Any other snippet is pasted in
								// as statements.
								emitStatement = "__outputWriter.Write(" + ahs.Substring(1, (ahs.Length - 1)) + ");";
							}
							else
							{
								emitStatement = ahs;
							}
							scriptBody.AppendFormat("{0}\n", emitStatement);
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.IncludedTemplateMarker:
							scriptBody.AppendFormat("// ##########[  {0}  ]##############################\n", ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText);
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.LiteralTextSnippet:
							ahs = ((LptToken)nt.Tokens[0]).LiteralMatchedTokenText;
							// Backslashes must be escaped before the CRLF and quote escapes are
							// added, or the backslashes those escapes add would be doubled as
							// well.
							ahs = ahs.Replace("\\", "\\\\");
							if((ahs.StartsWith("\r\n") && nextIsLiteralToken))
							{
								ahs = ahs.Substring("\r\n".Length, (ahs.Length - "\r\n".Length));
							}
							// Every CR and LF is escaped, so no raw line break ends up inside the C#
							// string literal.
							string textToEmit = ahs.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
							if(textToEmit.Length > 0)
							{
								// Literals of 2000 or more chars are split into Write calls of
								// about 1000 chars, cut at an escaped \n, to stay under compiler
								// limits on string literal length.
								if(textToEmit.Length >= 2000)
								{
									// split up the text snippet. Length issue for MS compilers.
									int startIndex = 0;
									int charIndex = -1;
									while(startIndex < textToEmit.Length)
									{
										int endIndex = startIndex + 1000;
										if(endIndex >= textToEmit.Length)
										{
											// too far. Set to last char.
											endIndex = (textToEmit.Length - 1);
										}
										// Looks back from about 1000 chars for the last escaped
										// newline. Cutting just after it never splits an escape
										// sequence.
										charIndex = textToEmit.LastIndexOf(@"\n", endIndex);
										string snippetPart;
										if(charIndex > startIndex)
										{
											snippetPart = textToEmit.Substring(startIndex, charIndex - startIndex) + @"\n";
											// 2 skips the two chars of the "\n" escape in
											// textToEmit.
											startIndex = charIndex + 2;
										}
										else
										{
											// no valid \n in snippet of 1000 chars, overlong line. Emit the rest as a whole.
											snippetPart = textToEmit.Substring(startIndex, (textToEmit.Length - startIndex));
											startIndex = textToEmit.Length;
											// Setting charIndex to the length makes the leftover
											// check below fail, so the tail is not written twice.
											charIndex = startIndex;			// so the test further below, which must determine if  we have to emit this last chunk, fails.
										}
										scriptBody.AppendFormat("\t\t__outputWriter.Write(\"{0}\");\n", snippetPart);
									}

									// The leftover check runs with charIndex from the last loop
									// pass.
									if(charIndex + 2 < textToEmit.Length)
									{
										// part which is left over after the loop. This has to be emitted as well. This part is never split up.
										string snippetPart = textToEmit.Substring(charIndex + 2, (textToEmit.Length - charIndex)) + @"\n";
										scriptBody.AppendFormat("\t\t__outputWriter.Write(\"{0}\");\n", snippetPart);
									}
								}
								else
								{
									// emit normally.
									scriptBody.AppendFormat("\t\t__outputWriter.Write(\"{0}\");\n", textToEmit);
								}
							}
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.NamespaceName:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							string nsName = ahs.Trim();
							namespaces.Add(nsName);
							nextIsLiteralToken = true;
							break;
					}
				}

				scriptBody.Append("\t}\n\n\n");
				sb.Append(scriptBody.ToString());
				// append a RUN function so we can call a method if we iterate.
				sb.Append("\tpublic void ___RUN(IGenerator executingGenerator, Dictionary<string, TaskParameter> parameters, StreamWriter outputWriter, object activeObject) {\n");
				// The fields are set before each run, so one instance can be reused for several
				// elements.
				sb.Append("\t\t__outputWriter = outputWriter; _parameters = parameters; _executingGenerator=executingGenerator; _activeObject = activeObject;\n");
				sb.Append("\t\t__ScriptCode();\n\t}\n\n");
				sb.Append("}\n");

				// accumulate into templates code
				templates.Append(sb.ToString());
			}

			// produce namespaces section
			foreach(string ns in namespaces)
			{
				templateCode.AppendFormat("using {0};\n", ns);
			}
			// final output
			templateCode.AppendFormat("\n\n{0}", templates);
		}


		/// <summary>
		/// Produces the VB.NET code for all templates in the dotNetTemplateids list
		/// </summary>
		/// <param name="templateCode">The template code.</param>
		/// <param name="referencedAssemblies">The referenced assemblies.</param>
		/// <param name="namespaces">The namespaces.</param>
		/// <param name="dotNetTemplates">The dot net templates.</param>
		private void ProduceVBNETCode(StringBuilder templateCode, HashSet<string> referencedAssemblies, HashSet<string> namespaces,
			Dictionary<string, TemplateBindings> dotNetTemplates)
		{
			StringBuilder templates = new StringBuilder(templateCode.Length);
			// Imported so the vbCrLf used in the emitted literals resolves.
			namespaces.Add("Microsoft.VisualBasic");
			foreach(KeyValuePair<string, TemplateBindings> templateInfo in dotNetTemplates)
			{
				string templateID = templateInfo.Key;
				TemplateBindings bindings = templateInfo.Value;
				string code = base.ExecutingGenerator.GetTemplateFileContents(templateID);
				
				// VB.NET string literals can't span multiple lines, so literal text is emitted per line, concatenated with vbCrLf.
				StringBuilder sb = new StringBuilder(code.Length);
				LptParser parser = new LptParser(base.ExecutingGenerator, code, templateID);
				sb.AppendFormat("Public Class {0}\n", templateID);
				sb.Append("\tImplements ITemplateClass\n");
				sb.Append("\tPrivate __outputWriter As StreamWriter\n");
				sb.Append("\tPrivate _executingGenerator As IGenerator\n");
				sb.Append("\tPrivate _parameters As Dictionary(Of String, TaskParameter)\n");
				sb.AppendFormat("\tPrivate _templateID As String = \"{0}\"\n", templateID);
				sb.AppendFormat("\tPrivate _templateBindingDefinitionName As String =\"{0}\"\n", bindings.Name);
				sb.Append("\tPrivate _activeObject As Object\n\n");
				sb.Append("\tPublic Sub New ()\n");
				sb.Append("\t\t__outputWriter=Nothing\n\t\t_executingGenerator=Nothing\n\t\t_parameters=Nothing\n\t\t_activeObject=Nothing\n\tEnd Sub\n\n");
				List<LptNonTerminal> parseData = parser.StartParseProcess();
				StringBuilder scriptBody = new StringBuilder(sb.Length);
				scriptBody.Append("\tPrivate Sub __ScriptCode()\n");
				bool nextIsLiteralToken = false;
				foreach(LptNonTerminal nt in parseData)
				{
					string ahs;
					string temp;
					StringBuilder emitText;
					string[] lines;
					string line;
					switch(nt.Type)
					{
						case LptNonTerminalType.AssemblyReference:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							temp = ahs.Trim();
							referencedAssemblies.Add(temp);
							nextIsLiteralToken = true;
							break;
						case LptNonTerminalType.CodeBlock:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							sb.Append(ahs);
							nextIsLiteralToken = true;
							break;
						case LptNonTerminalType.CodeSnippet:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							string emitStatement;
							if(ahs.StartsWith("="))
							{
								emitStatement = "__outputWriter.Write(" + ahs.Substring(1, (ahs.Length - 1)) + ")";
							}
							else
							{
								emitStatement = ahs;
							}
							scriptBody.AppendFormat("{0}\n", emitStatement);
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.IncludedTemplateMarker:
							scriptBody.AppendFormat("' ##########[  {0}  ]##############################\n", ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText);
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.LiteralTextSnippet:
							ahs = ((LptToken)nt.Tokens[0]).LiteralMatchedTokenText;
							if((ahs.StartsWith("\r\n") && nextIsLiteralToken))
							{
								ahs = ahs.Substring("\r\n".Length, (ahs.Length - "\r\n".Length));
							}
							// this section is split up per lines and the token CrLf needs to split up the string as well.
							emitText = new StringBuilder();
							// VB literals cannot hold line breaks, so the text is split on LF.
							// Each break becomes vbCrLf, joined with &.
							lines = ahs.Split(new char[] { '\n' });
							int addedCRCount = 0;
							for(int i = 0; i < lines.Length; i++)
							{
								// addedCRCount counts the lines already processed. When it is
								// above zero, a break belongs in front of this line.
								if(addedCRCount > 0)
								{
									// add a CR before this line, as the previous line ended with a line break.
									if(emitText.Length > 0)
									{
										emitText.Append(" & ");
									}
									emitText.Append(" vbCrLf ");
								}

								// A line that is empty after the split is skipped, and
								// addedCRCount is not bumped, so the break for it is dropped.
								// Example: "a\n\nb" emits "a" & vbCrLf & vbCrLf & "b" only because
								// the empty middle line sits between two counted lines.
								if(lines[i].Length > 0)
								{
									line = lines[i];
									// A lone CR is removed and quotes are doubled, which is VB's
									// escape. A line that was only "\r" then turns empty and
									// counts as a line break.
									line = line.Replace("\r", "").Replace("\"", "\"\"");
									if(line.Length <= 0)
									{
										// empty, continue.
										addedCRCount++;
										continue;
									}
									line = "\"" + line + "\"";
									if(emitText.Length > 0)
									{
										emitText.Append(" & ");
									}
									emitText.Append(line);
									addedCRCount++;
								}
							}
							// When nothing is left to write, no Write call is emitted at all.
							if(emitText.Length > 0)
							{
								scriptBody.AppendFormat("\t\t__outputWriter.Write({0})\n", emitText);
							}
							nextIsLiteralToken = false;
							break;
						case LptNonTerminalType.NamespaceName:
							ahs = ((LptToken)nt.Tokens[1]).LiteralMatchedTokenText;
							string nsName = ahs.Trim();
							namespaces.Add(nsName);
							nextIsLiteralToken = true;
							break;
					}
				}

				scriptBody.Append("\tEnd Sub\n\n\n");
				sb.Append(scriptBody.ToString());
				// append a RUN function so we can call a method if we iterate.
				sb.Append("\tPublic Sub ___RUN(executingGenerator As IGenerator, parameters As Dictionary(Of String, TaskParameter), outputWriter As StreamWriter, activeObject As Object) Implements ITemplateClass.___RUN\n");
				sb.Append("\t\t__outputWriter = outputWriter\n\t\t_parameters = parameters\n\t\t_executingGenerator=executingGenerator\n\t\t_activeObject=activeObject\n");
				sb.Append("\t\t__ScriptCode()\n\tEnd Sub\n\n");
				sb.Append("End Class\n");

				// accumulate into templates code
				templates.Append(sb.ToString());
			}
			// produce namespaces section
			foreach(string ns in namespaces)
			{
				templateCode.AppendFormat("Imports {0}\n", ns);
			}

			// final output
			templateCode.AppendFormat("\n\n{0}", templates);
		}


		/// <summary>
		/// Writes to code to the full filename using no BOM
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="fullFilename">The full filename.</param>
		private static void WriteTemplateSourceCode(string code, string fullFilename)
		{
			// ensure folder exist
			string fullDestinationFolder = Path.GetDirectoryName(fullFilename);
			if(!Directory.Exists(fullDestinationFolder))
			{
				Directory.CreateDirectory(fullDestinationFolder);
			}
			
			// Save the contents to disk, using the default encoding of StreamWriter, which emits no BOM.
			using(StreamWriter writer = new StreamWriter(fullFilename, false))
			{
				writer.Write(code);
				writer.Close();
			}
		}


		/// <summary>
		/// Removes the .dll and .pdb files in the working folder specified.
		/// </summary>
		/// <param name="sourcePath">source path of the folder to clear up</param>
		private static void ClearFolder(string sourcePath)
		{
			string[] filesToDeleteBase = Directory.GetFiles(sourcePath, "*.dll");
			string[] filesToDeleteExtra = Directory.GetFiles(sourcePath, "*.pdb");
			// Union also removes duplicates, though the two patterns do not overlap.
			filesToDeleteBase = filesToDeleteBase.Union(filesToDeleteExtra).ToArray();
			foreach (string toDelete in filesToDeleteBase)
			{
				try
				{
					File.Delete(toDelete);
				}
				catch
				{
					// swallow
				}
			}
		}
		#endregion
	}
}
