using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.LptParser;
using BRINENOR.EldeRia.Pro.TDLInterpreter;
using BRINENOR.EldeRia.Pro.TDLParser;

namespace BRINENOR.EldeRia.Pro.TaskPerformers
{
	/// <summary>
	/// Class used to emit an IGenerator framework element using a TDL template. The element is forwarded
	/// as an object by the TaskPerformerBase, and will be of type EntityDefinition, TypedListDefinition,
	/// TypedViewDefinition, ValueTypeDefinition or SPCallDefinition. The
	/// actual framework element as an IGenerator object is forwarded, as are the parameters for this
	/// performer. All parameters required to emit output are to be found in the argument list, as well
	/// as a reference to the IGenerator instance.
	/// <br/><br/>Mandatory parameters are:<br/>"destinationFolder"
	/// (used as the destination folder / path of the output to generate); "filenameFormat" is used
	/// as template to create the filename to use for the output.
	/// "templateID" is mandatory as well. This parameter tells the generator what to use as the template to
	/// emit. This template isn't the name, but the ID of the template. Example: "EldeRiaProDataAccessAdapter".
	/// The next parameter is "emitType", which tells the template performer when to emit what element.
	/// Possible values are allEntities, allTypedLists, allTypedViews, allValueTypes, actionSPCalls &amp;
	/// retrievalSPCalls (the emit types of CodeGenerationEngineBase). When failWhenExistent is found, and set to true, the performer will fail
	/// when the output already exists.<br/><br/>Optional parameters are:<br/>
	/// dependentUponFilenameFormat: a filename format to use for the file the output is dependent upon.
	/// <br/>templateIsOptional: a bool value (specify "true" or "false" as strings) which, when true will not make the
	/// task emit any output if the specified template isn't found. Default is false.
	/// <br/>emptyGroupReplacementString: a string which will be used as replacement for an empty group in the
	///	filenameFormat.
	/// <br/>
	/// templateBindingDefinitionName: the name of the templatebinding definition to pass to the template interpreter.
	/// <br/>
	/// elementFilter: the filter to use to select the elements to emit output for.
	/// <br/><br/>
	/// Example task definition:
	/// <br/>
	/// <b>	&lt;task name="OrderDetailsNavigator" performerAssemblyName="TaskPerformers" performerClassName="BRINENOR.EldeRia.Pro.TaskPerformers.CodeEmitter"&gt;<br/>
	///		&lt;parameters&gt;<br/>
	///		&lt;param name="destinationFolder" value="[@TypedViewDestination][@FilePathSeparator]" /&gt;<br/>
	///		&lt;param name="filenameFormat" value="OrderDetailsWithNavigator[@PartialClassSuffix]" /&gt;<br/>
	///		&lt;param name="emptyGroupReplacementString" value="GeneratedCode" /&gt;<br/>
	///		&lt;param name="templateID" value="EldeRiaProDataAccessAdapter.TypedView.ITypedViewLocalFetch"/&gt;<br/>
	///		&lt;param name="templateBindingDefinitionName" value="navigatorOnTypedViews"/&gt;<br/>
	///		&lt;param name="emitType" value="allTypedViews"/&gt;<br/>
	///		&lt;param name="failWhenExistent" value="false"/&gt;<br/>
	///		&lt;param name="templateIsOptional" value="false"/&gt;<br/>
	///		&lt;param name="elementFilter" value="MyProject.OrderDetails"/&gt;<br/>
	///		&lt;/parameters&gt;<br/>
	///		&lt;/task&gt;<br/>
	/// </b>
	/// </summary>
	public class CodeEmitter : CodeGenerationEngineBase
	{
		/// <summary>
		/// The interpreter instance to use for interpreting the template
		/// </summary>
		private Interpreter _interpreterToUse;


		/// <summary>
		/// CTor
		/// </summary>
		public CodeEmitter() :
			base()
		{
			// Unicode is only the default; Perform replaces it with the project's configured
			// encoding before any output is emitted.
			this.EncodingToUse = System.Text.Encoding.Unicode;
		}


		/// <summary>
		/// Performs the task expected of the implementing class. Implemention with no parameter support. Throws always a GeneratorAbortException.
		/// </summary>
		/// <param name="executingGenerator">The generator which is currently executing this task.</param>
		/// <param name="taskDefinition">The task definition.</param>
		/// <exception cref="GeneratorAbortException">Always</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition)
		{
			// This performer cannot run without parameters, so the parameterless overload always
			// aborts instead of guessing defaults.
			throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition);
		}


		/// <summary>
		/// Performs the task expected of the implementing class. Implementation with parameter support
		/// </summary>
		/// <param name="executingGenerator">The generator which is currently executing this task.</param>
		/// <param name="taskDefinition">The task definition.</param>
		/// <param name="parameters">The parameters for the task in a key/value list</param>
		/// <exception cref="GeneratorAbortException">Thrown when something goes wrong, which prevents the generator from finishing the task</exception>
		public override void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters)
		{
			// ActiveTask and ExecutingGenerator must be set before any other step, because the
			// base-class helpers used below read them.
			base.ActiveTask = taskDefinition;
			// set our reference to the IGenerator we're executing for.
			base.ExecutingGenerator = executingGenerator;

			// A null list and an empty list abort with the same message.
			if(parameters == null)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition);
			}
			if(parameters.Count <= 0)
			{
				// no parameters: abort
				throw new GeneratorAbortException("No parameters have been specified. Aborting generator.", taskDefinition);
			}

			// The four mandatory parameters are checked before any are read, so a missing one
			// aborts before the template lookup or the parser is touched.
			if(!parameters.ContainsKey("destinationFolder"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'destinationFolder' not found. Aborting generator.", taskDefinition);
			}
			if(!parameters.ContainsKey("filenameFormat"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'filenameFormat' not found. Aborting generator.", taskDefinition);
			}
			if(!parameters.ContainsKey("templateID"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'templateID' not found. Aborting generator.", taskDefinition);
			}
			if(!parameters.ContainsKey("emitType"))
			{
				// mandatory parameter not found: abort
				throw new GeneratorAbortException("Mandatory parameter 'emitType' not found. Aborting generator.", taskDefinition);
			}

			// read out parameters
			string filenameFormat = parameters["filenameFormat"].Value;
			string templateID = parameters["templateID"].Value;
			string emitTypeString = parameters["emitType"].Value;
			// Optional parameters default to empty strings and false when absent.
			string dependentUponFilenameFormat = string.Empty;
			bool failWhenExist = false, templateIsOptional = false;
			string emptyGroupReplacementString = string.Empty;
			if(parameters.ContainsKey("emptyGroupReplacementString"))
			{
				emptyGroupReplacementString = parameters["emptyGroupReplacementString"].Value;
			}
			if(parameters.ContainsKey("failWhenExistent"))
			{
				// Only the text "true" in any letter case turns this on; any other value,
				// including "yes" or "1", leaves it false.
				failWhenExist = (parameters["failWhenExistent"].Value.ToLowerInvariant()=="true");
			}
			if(parameters.ContainsKey("dependentUponFilenameFormat"))
			{
				dependentUponFilenameFormat = parameters["dependentUponFilenameFormat"].Value;
			}
			if(parameters.ContainsKey("templateIsOptional"))
			{
				templateIsOptional = (parameters["templateIsOptional"].Value.ToLowerInvariant()=="true");
			}
			string templateBindingDefinitionName = string.Empty;
			if(parameters.ContainsKey("templateBindingDefinitionName"))
			{
				templateBindingDefinitionName = parameters["templateBindingDefinitionName"].Value;
			}
			// The filter is reset on every run so that a filter set by an earlier task on this
			// instance does not carry over.
			base.ElementFilterToUse = string.Empty;
			if(parameters.ContainsKey("elementFilter"))
			{
				base.ElementFilterToUse = parameters["elementFilter"].Value;
			}

			// The emit type string is resolved before the template is loaded, so an unknown
			// emitType fails before any template work is done.
			EmitType emitTypeToUse = base.GetEmitTypeToPerform(emitTypeString);

			string templateFileContents;
			// If the template is not found and templateIsOptional is true, the task ends with
			// PerformResult false and writes no output instead of aborting.
			if(!base.CheckIfTemplateFileContentsExists(templateID, templateBindingDefinitionName, templateIsOptional, out templateFileContents))
			{
				base.PerformResult=false;
				return;
			}

			// Included LPT templates are compiled before parsing, because the interpreter may call
			// into that compiled assembly while emitting.
			CompileLptTemplatesIfNecessary(taskDefinition);

			// The parser comes from the generator's task cache, so tasks in one run share a single
			// parser instance.
			Parser tdlParser = GetAndInitTDLParserToUse(templateID, templateFileContents);
			// start the parse process
			List<NonTerminal> parseResult = tdlParser.StartParseProcess();

			// A new interpreter is built for every task run, so no interpreter state is shared
			// between templates.
			CreateAndInitTDLInterpreter(templateID, templateBindingDefinitionName, parseResult);

			// set encoding to use
			base.EncodingToUse = BRINENOR.EldeRia.Pro.Core.CoreUtils.EncodingTypeToTextEncoding(executingGenerator.ProjectDefinition.Properties.EncodingToUse);

			// EmitOutput walks the elements of the emit type and calls PerformPreEmitTasks and
			// CallTemplateEmitter for each. Null is passed for the compiled templates assembly
			// because this emitter interprets TDL and does not use it.
			base.PerformResult = base.EmitOutput(parameters, parameters["destinationFolder"].Value, templateID, null, emitTypeToUse, filenameFormat, failWhenExist, 
				dependentUponFilenameFormat, emptyGroupReplacementString);

			// make progress bar empty.
			executingGenerator.SubTaskProgressInitHandler.Invoke(1);
		}


		/// <summary>
		/// Performs any required tasks which need to be performed prior to the emit of output for the current element.
		/// </summary>
		/// <param name="currentElement">The current element to emit output for.</param>
		/// <param name="emitTypeUsed">Type of the emit used.</param>
		protected override void PerformPreEmitTasks(object currentElement, EmitType emitTypeUsed)
		{
			// The interpreter is reset before each element so state left by the previous element's
			// output cannot leak into the next.
			_interpreterToUse.ResetInterpreter();
			// Action and retrieval procedures share one slot. An emit type not listed here leaves
			// no current element set, and a cast fails if the element's type does not match the
			// emit type.
			switch(emitTypeUsed)
			{
				case EmitType.ActionSPCalls:
				case EmitType.RetrievalSPCalls:
					_interpreterToUse.CurrentSPCall = (SPCallDefinition)currentElement;
					break;
				case EmitType.AllEntities:
					_interpreterToUse.CurrentEntity = (EntityDefinition)currentElement;
					break;
				case EmitType.AllTypedLists:
					_interpreterToUse.CurrentTypedList = (TypedListDefinition)currentElement;
					break;
				case EmitType.AllTypedViews:
					_interpreterToUse.CurrentTypedView = (TypedViewDefinition)currentElement;
					break;
				case EmitType.AllValueTypes:
					_interpreterToUse.CurrentValueType = (ValueTypeDefinition)currentElement;
					break;
			}
		}


		/// <summary>
		/// Gets the task performer name for logging purposes
		/// </summary>
		protected override string GetTaskPerformerName()
		{
			// This name appears in log output.
			return "TDL CodeEmitter";
		}


		/// <summary>
		/// Creates a new TDLInterpreter instance to use and initializes it.
		/// </summary>
		/// <param name="templateID">The template ID for which the interpreter is used.</param>
		/// <param name="templateBindingDefinitionName">Name of the template binding definition to pass to the interpreter.</param>
		/// <param name="parseResult">The parse result.</param>
		private void CreateAndInitTDLInterpreter(string templateID, string templateBindingDefinitionName, List<NonTerminal> parseResult)
		{
			// The interpreter receives every element collection, not only the current element, so
			// a template can refer to other elements of the model.
			_interpreterToUse = new Interpreter(parseResult, base.ExecutingGenerator);
			_interpreterToUse.ElderiaProVersion = ApplicationConstants.EldeRiaProVersion;
			_interpreterToUse.Entities = base.ExecutingGenerator.Entities;
			_interpreterToUse.TypedLists = base.ExecutingGenerator.TypedLists;
			_interpreterToUse.TypedViews = base.ExecutingGenerator.TypedViews;
			_interpreterToUse.ValueTypes = base.ExecutingGenerator.ValueTypes;
			_interpreterToUse.ActionProcedures =  base.ExecutingGenerator.ActionProcedures;
			_interpreterToUse.RetrievalProcedures =  base.ExecutingGenerator.RetrievalProcedures;
			_interpreterToUse.TemplateBindingDefinitionName = templateBindingDefinitionName;
			_interpreterToUse.TemplateID = templateID;
		}


		/// <summary>
		/// Gets the TDL parser to use.
		/// </summary>
		/// <param name="templateID">The template ID.</param>
		/// <param name="templateFileContents">The TDL template file contents to initialize the TDL parser with</param>
		/// <returns>the TDL parser, cached in the task cache of the executing generator</returns>
		private Parser GetAndInitTDLParserToUse(string templateID, string templateFileContents)
		{
			// A cached entry can exist with a null value; that case is treated like a missing
			// entry and replaced with a new parser.
			Parser toReturn;
			if(base.ExecutingGenerator.TaskCache.ContainsKey("tdlParser"))
			{
				toReturn = (Parser)base.ExecutingGenerator.TaskCache["tdlParser"];
				if(toReturn == null)
				{
					// create new tdl parser
					toReturn = new Parser(templateFileContents, templateID, base.ExecutingGenerator);
					base.ExecutingGenerator.TaskCache["tdlParser"] = toReturn;
				}
				else
				{
					// reuse the cached parser with the new template contents
					toReturn.StringToParse = templateFileContents;
				}
			}
			else
			{
				// create new tdl parser
				toReturn = new Parser(templateFileContents, templateID, base.ExecutingGenerator);
				base.ExecutingGenerator.TaskCache["tdlParser"] = toReturn;
			}
			return toReturn;
		}


		/// <summary>
		/// Compiles the LPT templates if necessary.
		/// </summary>
		/// <param name="taskDefinition">The task definition. Used for exception generation.</param>
		private void CompileLptTemplatesIfNecessary(ITask taskDefinition)
		{
			// Compilation happens only once per generator run; after the first compile, the cached
			// assembly is reused.
			if( base.ExecutingGenerator.GetCompiledIncludeTemplatesAssemblyFromCache()==null)
			{
			    new DotNetTemplateEngine(base.ExecutingGenerator).CompileForTDLIncludeTemplates( taskDefinition);
			}
		}
		
		
		/// <summary>
		/// Calls the interpreter to produce the output stream for the given arguments
		/// </summary>
		/// <typeparam name="TElement">Type of the element to use.</typeparam>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly.</param>
		/// <param name="templateID">The template ID.</param>
		/// <param name="parameters">The task parameters</param>
		/// <param name="outputWriter">The output writer to forward to the interpreter.</param>
		/// <param name="currentElement">The current element.</param>
		protected override void CallTemplateEmitter<TElement>(Assembly compiledTemplatesAssembly, string templateID, Dictionary<string, TaskParameter> parameters, StreamWriter outputWriter, TElement currentElement)
		{
			// The generic element and the compiled assembly are not used here; the current element
			// was already set on the interpreter in PerformPreEmitTasks. OriginalFileContents is
			// the content of any existing output file, so the template can keep user code regions.
			_interpreterToUse.Interpret(outputWriter, base.OriginalFileContents);
		}
	}
}
