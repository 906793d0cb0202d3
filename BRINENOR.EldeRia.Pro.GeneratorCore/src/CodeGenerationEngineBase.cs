using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.LptParser.DynamicLinq;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.GeneratorCore
{
	/// <summary>
	///		Base class for all codegeneration engine implementations.
	/// </summary>
	public abstract class CodeGenerationEngineBase : TaskPerformerBase
	{
		#region Class Member Declarations

		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets or sets the original file contents.
		/// </summary>
		/// <value>The original file contents.</value>
		protected string OriginalFileContents { get; set; }

		/// <summary>
		/// Gets or sets the element filter to use. This filter is an LPT expression which filters the set of elements
		/// to traverse, it's the result of the filterUsingLPTExpression paramater. If empty, no filter is applied. 
		/// </summary>
		/// <value>The element filter to use.</value>
		protected string ElementFilterToUse { get; set; }
		#endregion


		#region Class Constructor

		#endregion


		#region Class Methods

		/// <summary>
		/// Calls the template emitter to emit the text of the generated code.
		/// </summary>
		/// <typeparam name="ElementType"></typeparam>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly.</param>
		/// <param name="templateID">The template ID.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="outputWriter">The output writer to create the code into.</param>
		/// <param name="currentElement">The current element to traverse, which is also the parameter for the template.</param>
		/// <exception cref="CodeGenerationAbortException">if a templateAbortException was issued by an upperlayer</exception>
		protected abstract void CallTemplateEmitter<ElementType>(Assembly compiledTemplatesAssembly, string templateID, Dictionary<string, TaskParameter> parameters, StreamWriter outputWriter, ElementType currentElement);


		/// <summary>
		/// Gets the emit type to perform based on the string passed.
		/// </summary>
		/// <param name="emitTypeSpecified">The emit type specified.</param>
		/// <returns></returns>
		protected virtual EmitType GetEmitTypeToPerform(string emitTypeSpecified)
		{
			// Matching is case-insensitive; for most emit types both the current name and the
			// older alias are accepted, and they map to the same emit type.
			switch(emitTypeSpecified.ToLowerInvariant())
			{
				case "allentities":
				case "entities":		// obsolete
					return EmitType.AllEntities;
				case "alltypedlists":
				case "typedlists":		// obsolete
					return EmitType.AllTypedLists;
				case "alltypedviews":
				case "typedviews":		// obsolete
					return EmitType.AllTypedViews;
				case "actionspcalls":
				case "allactionspcalls":	// obsolete
					return EmitType.ActionSPCalls;
				case "retrievalspcalls":
				case "allretrievalspcalls":	// obsolete
					return EmitType.RetrievalSPCalls;
				case "allvaluetypes":
				case "valuetypes":		// obsolete
					return EmitType.AllValueTypes;
				case "alltvfcalls":
				case "tvfcalls":		// obsolete
					return EmitType.AllTvfCalls;
				case "generic":
					return EmitType.Generic;
				case "allmodelviews":
				case "modelviews":		// obsolete
					return EmitType.AllModelViews;
				case "rootderivedelements":
				case "allrootderivedelements":
					return EmitType.AllRootDerivedElements;
				case "allspcalls":
					return EmitType.AllSPCalls;
				case "allderivedmodels":
					return EmitType.AllDerivedModels;
				case "allrootderivedelementsallmodels":
					return EmitType.AllRootDerivedElementsAllModels;
				case "alldrivers":
					return EmitType.AllDrivers;
				case "allcatalogs":
					return EmitType.AllCatalogs;
				case "allschemas":
					return EmitType.AllSchemas;
				case "alltables":
					return EmitType.AllTables;
				case "allviews":
					return EmitType.AllViews;
				case "allstoredprocedures":
					return EmitType.AllStoredProcedures;
				case "alltablevaluedfunctions":
					return EmitType.AllTableValuedFunctions;
				// An unknown emit type marks the task as failed before throwing, so the result is
				// false even if the exception is caught higher up.
				default:
					// Abort code gen.
					this.PerformResult = false;
					throw new GeneratorAbortException("Unknown emitType detected: " + emitTypeSpecified, this.ActiveTask, null);
			}
		}



		/// <summary>
		/// Emits the output.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="destinationFolderFormat">The destination folder format.</param>
		/// <param name="templateID">The managed template ID.</param>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly.</param>
		/// <param name="failWhenExistent"></param>
		/// <param name="emitTypeToPerform"></param>
		/// <param name="filenameFormat">The filename format for the output file to create.</param>
		/// <param name="dependentUponFilenameFormat">The name format which contains the filename of the file it can't be emitted before,
		/// a.k.a. dependency file to another generated file. If a grouping is active, the grouping name is inserted.</param>
		/// <param name="emptyGroupReplacementString">The empty group replacement string.</param>
		/// <exception cref="CodeGenerationAbortException">if a templateAbortException was issued by an upperlayer</exception>
		/// <exception cref="Exception">if a templateAbortException is thrown by the template</exception>
		/// <exception cref="GeneratorAbortException"></exception>
		/// <returns>True if one or more items are written to disk, false if no items were written to disk</returns>
		protected bool EmitOutput(Dictionary<string, TaskParameter> parameters, string destinationFolderFormat,
								  string templateID, Assembly compiledTemplatesAssembly, EmitType emitTypeToPerform,
								  string filenameFormat, bool failWhenExistent, string dependentUponFilenameFormat, 
								  string emptyGroupReplacementString = "")
		{
			var emittedOutput = false;
			switch(emitTypeToPerform)
			{
				case EmitType.AllEntities:
					emittedOutput = this.EmitOutputForElements<EntityDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.Entities, emitTypeToPerform, e=>((e.Name)), 
											e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()), 
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
											dependentUponFilenameFormat);
					break;
				
				case EmitType.AllTypedLists:
					emittedOutput = this.EmitOutputForElements<TypedListDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.TypedLists, emitTypeToPerform, e=>((e.Name)), 
											e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()), 
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
											dependentUponFilenameFormat);
					break;

				case EmitType.AllTypedViews:
					emittedOutput = this.EmitOutputForElements<TypedViewDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.TypedViews, emitTypeToPerform, e=>((e.Name)), 
											e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()), 
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
											dependentUponFilenameFormat);
					break;

				case EmitType.ActionSPCalls:
					var procedures = ExecutingGenerator.ActionProcedures;
					emittedOutput = this.EmitOutputForElements<SPCallDefinition>(destinationFolderFormat, filenameFormat, failWhenExistent,
											templateID, compiledTemplatesAssembly, parameters, procedures, emitTypeToPerform,
											e=>((e.Name)), e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()),
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName,
											dependentUponFilenameFormat);
					break;

				case EmitType.RetrievalSPCalls:
					procedures = ExecutingGenerator.RetrievalProcedures;
					emittedOutput = this.EmitOutputForElements<SPCallDefinition>(destinationFolderFormat, filenameFormat, failWhenExistent,
											templateID, compiledTemplatesAssembly, parameters, procedures, emitTypeToPerform,
											e=>((e.Name)), e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()),
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName,
											dependentUponFilenameFormat);
					break;

				// If the filter rejects the generator, nothing is written but true is still
				// returned, so a filtered-out generic step isn't reported as having emitted
				// nothing.
				case EmitType.Generic:
					if(this.ApplyFilterOnExecutingGenerator())
					{
						// Generic output has no element or group, so only the overloads without
						// name and group are used to build the folder and file name.
						var destinationFilename = Path.Combine(Path.Combine(ExecutingGenerator.DestinationRootFolder, this.HandleDestinationFolder(destinationFolderFormat)),
												this.CreateFilename(filenameFormat, this.ExecutingGenerator.LanguageToUse.FileExtension));
						var dependentUponFilename = string.IsNullOrEmpty(dependentUponFilenameFormat) ? string.Empty : this.CreateFilename(dependentUponFilenameFormat, this.ExecutingGenerator.LanguageToUse.FileExtension);
						// Generic output isn't part of an element set, so isPartOfSet is false and
						// no sub-task progress is advanced for it.
						emittedOutput = this.EmitOutputToFile<Project>(null, destinationFilename, failWhenExistent, compiledTemplatesAssembly, 
												templateID, parameters, false, "generic directive", dependentUponFilename);
					}
					else
					{
						emittedOutput = true;
					}
					break;

				case EmitType.AllValueTypes:
					emittedOutput = this.EmitOutputForElements<ValueTypeDefinition>(destinationFolderFormat, filenameFormat, 
										failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
										ExecutingGenerator.ValueTypes, emitTypeToPerform, e=>((e.Name)), 
										e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()), 
										e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
										dependentUponFilenameFormat);
					break;

				case EmitType.AllModelViews:
					emittedOutput = this.EmitOutputForElements<ModelView>(destinationFolderFormat, filenameFormat, 
										failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
										ExecutingGenerator.ProjectDefinition.ModelViews, emitTypeToPerform, 
										e=>e.Name, e=>e.Name, e=>"modelview", e=>string.Empty, 
										dependentUponFilenameFormat);
					// Model views have no group, so the group name is always empty and the
					// empty-group replacement isn't used.
					break;

				case EmitType.AllTvfCalls:
					emittedOutput = this.EmitOutputForElements<TvfCallDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.TvfCalls, emitTypeToPerform, e=>((e.Name)), 
											e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()), 
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
											dependentUponFilenameFormat);
					break;

				case EmitType.AllRootDerivedElements:
					// Root derived elements can stem from different derived models. A user can have 2 derived models, for use for different purposes, i.e.
					// for WPF and WinForms. However, adding these 2 models to the project means the RDE with the same name for the 2 models, but for the same
					// target model is added twice. With the same file name. We produce unique clashing filenames if we append a number or string which is different
					// per derived model. Therefore we don't do that. However, to ensure ordering is unchanged, we'll perform the steps individually and only
					// create file names for the current active derived model during run-time.
					var nameSuffix = (ExecutingGenerator.ActiveDerivedModelDefinition != null) ? ExecutingGenerator.ActiveDerivedModelDefinition.Settings.DerivedElementClassNameSuffix : string.Empty;
					// Only the name gets the active derived model's suffix; with no active derived
					// model the suffix is empty and the name is used as it is.
					emittedOutput = this.EmitOutputForElements<RootDocumentDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.RootDerivedElements, emitTypeToPerform, e=>((e.Name + nameSuffix)), 
											e=>((e.FullName)), e=>"rootderivedelement", e=>e.ContainingModelName,
											dependentUponFilenameFormat);
					break;

				case EmitType.AllSPCalls:
					var spCalls = ExecutingGenerator.SPCalls;
					emittedOutput = this.EmitOutputForElements<SPCallDefinition>(destinationFolderFormat, filenameFormat, failWhenExistent,
											templateID, compiledTemplatesAssembly, parameters, spCalls, emitTypeToPerform,
											e=>((e.Name)), e=>((e.FullName)), e=>(e.ElementTypeName.ToLowerInvariant()),
											e=>string.IsNullOrWhiteSpace(e.GroupName) ? emptyGroupReplacementString : e.GroupName, 
											dependentUponFilenameFormat);
					break;

				case EmitType.AllDerivedModels:
					emittedOutput = this.EmitOutputForElements<DerivedModelDefinition>(destinationFolderFormat, filenameFormat,
										failWhenExistent, templateID, compiledTemplatesAssembly, parameters,
										ExecutingGenerator.ProjectDefinition.DerivedModels, emitTypeToPerform,
										e=>e.Name, e=>e.Name, e=>"derivedmodel", e=>e.Name, 
										dependentUponFilenameFormat);
					break;

				case EmitType.AllRootDerivedElementsAllModels:
					// Order by model, and by root element
					emittedOutput = this.EmitOutputForElements<RootDocumentDefinition>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											ExecutingGenerator.ProjectDefinition.DerivedModels.SelectMany(
												dm=>dm, (dm, d)=>new Pair<DerivedModelDefinition, RootDocumentDefinition>(dm, d)).OrderBy(
													c=>c.Value1.Name).ThenBy(c=>c.Value2.Name).Select(c=>c.Value2).ToList(), 
											emitTypeToPerform, e=>((e.Name)), e=>((e.FullName)), e=>("rootderivedelement"), 
											e=>e.ContainingModelName, 
											dependentUponFilenameFormat);
					break;

				case EmitType.AllDrivers:
					var allDriversInProject = this.GetAllDriversInProjectToTraverse();
					emittedOutput = this.EmitOutputForElements<DBDriverBase>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allDriversInProject, emitTypeToPerform, 
											d=>GeneratorUtils.CurateStringForFolderName(this.ExecutingGenerator.GetDriverShortNameForDriverID(d.DBDriverID)), 
											d=>(d.FullName), d=>"driver", d=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBDriverBasePreformatFunc());
					break;

				case EmitType.AllCatalogs:
					var allCatalogsInProject = this.GetAllCatalogsInProjectToTraverse();
					emittedOutput = this.EmitOutputForElements<DBCatalog>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allCatalogsInProject, emitTypeToPerform, 
											c=>GeneratorUtils.CurateStringForFolderName(c.CatalogName), 
											c=>(c.FullName), c=>"catalog", c=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBCatalogPreformatFunc());
					break;

				case EmitType.AllSchemas:
					var allSchemasInProject = this.GetAllSchemasInProjectToTraverse();
					emittedOutput = this.EmitOutputForElements<DBSchema>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allSchemasInProject, emitTypeToPerform, 
											s=>GeneratorUtils.CurateStringForFolderName(s.SchemaOwner), 
											s=>(s.FullName), s=>"schema", s=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBSchemaPreformatFunc());
					break;

				case EmitType.AllTables:
					// Tables, views, stored procedures and TVFs are gathered from every schema of
					// every populated catalog of each driver that has metadata in the project.
					var allSchemaTablesInProject = this.GetAllSchemasInProjectToTraverse().SelectMany(s => s.Tables).ToList();
					emittedOutput = this.EmitOutputForElements<DBTable>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allSchemaTablesInProject, emitTypeToPerform, 
											e=>GeneratorUtils.CurateStringForFolderName(e.Name), 
											e=>(e.FullName), e=>"table", e=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBSchemaElementPreformatFunc());
					break;

				case EmitType.AllViews:
					var allSchemaViewsInProject = this.GetAllSchemasInProjectToTraverse().SelectMany(s => s.Views).ToList();
					emittedOutput = this.EmitOutputForElements<DBView>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allSchemaViewsInProject, emitTypeToPerform, 
											e=>GeneratorUtils.CurateStringForFolderName(e.Name), 
											e=>(e.FullName), e=>"view", e=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBSchemaElementPreformatFunc());
					break;

				case EmitType.AllStoredProcedures:
					var allSchemaSpsInProject = this.GetAllSchemasInProjectToTraverse().SelectMany(s => s.StoredProcedures).ToList();
					emittedOutput = this.EmitOutputForElements<DBStoredProcedure>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allSchemaSpsInProject, emitTypeToPerform, 
											e=>GeneratorUtils.CurateStringForFolderName(e.Name), 
											e=>(e.FullName), e=>"stored procedure", e=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBSchemaElementPreformatFunc());
					break;

				case EmitType.AllTableValuedFunctions:
					var allSchemaTvfsInProject = 
						this.GetAllSchemasInProjectToTraverse().SelectMany(s => s.TableValuedFunctions).ToList();
					emittedOutput = this.EmitOutputForElements<DBTableValuedFunction>(destinationFolderFormat, filenameFormat, 
											failWhenExistent, templateID, compiledTemplatesAssembly, parameters, 
											allSchemaTvfsInProject, emitTypeToPerform, 
											e=>GeneratorUtils.CurateStringForFolderName(e.Name), 
											e=>(e.FullName), e=>"table valued function", e=>string.Empty, 
											dependentUponFilenameFormat, this.ProduceDBSchemaElementPreformatFunc());
					break;
			}

			return emittedOutput;
		}


		/// <summary>
		/// Sets the original file contents.
		///</summary>
		/// <param name="originalFileContents">The original file contents.</param>
		protected virtual void SetOriginalFileContents(string originalFileContents)
		{
			this.OriginalFileContents = originalFileContents;
		}


		/// <summary>
		/// Performs Pre-emit tasks needed before evaluating an emit-template. This method performs work required before
		/// calling the emit template for element <paramref name="currentElement"/>.
		/// </summary>
		/// <param name="currentElement">The current element which is about to be used by the emit template.</param>
		/// <param name="emitTypeUsed">The emit type used to start the batch of emit elements. Required when traversing the PreSaveActions in the ref.table elements. </param>
		protected virtual void PerformPreEmitTasks(object currentElement, EmitType emitTypeUsed)
		{
			// default does nothing.
		}
		
		
		/// <summary>
		/// Emits the output for elements.
		/// </summary>
		/// <typeparam name="ElementType">A (part of) a model element type.</typeparam>
		/// <param name="destinationFolderFormat">The destination folder format. 
		/// Can contain elements which have to be replaced at runtime.</param>
		/// <param name="filenameFormat">The filename format for the output file to create, can contain format markers
		/// (see CreateFilename method)</param>
		/// <param name="failWhenExistent">if set to true, and a file already exists, the file is skipped.</param>
		/// <param name="templateID">The managed template ID to use to generate the text.</param>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly.</param>
		/// <param name="parameters">The parameters to pass to the template.</param>
		/// <param name="elementsToTraverse">The elements to traverse.</param>
		/// <param name="emitTypeUsed">The emit type performed.</param>
		/// <param name="nameProducerFunc">The name producer func to call.</param>
		/// <param name="fullNameProducerFunc">The full name producer func to call.</param>
		/// <param name="elementTypeNameProducerFunc">The element type name producer func to call.</param>
		/// <param name="groupNameProducerFunc">The group name producer func to call.</param>
		/// <param name="dependentUponFilenameFormat">The name format which contains the filename of the file it can't be emitted before,
		/// a.k.a. dependency file to another generated file. If a grouping is active, the grouping name is inserted.</param>
		/// <param name="preFormatFunc">The pre format func, which is called to handle pre -format operations for elements like
		/// driver / catalog / schema / table / view / sp / tvf, which requires other context elements to derive paths and such. 
		/// The func is called with (element,destinationFolderFormat) as argument and is expected to return a string to use for
		/// destinationFolderFormat.</param>
		/// <returns>True if one or more items are written to disk, false if no items were written to disk.</returns>
		protected bool EmitOutputForElements<ElementType>(string destinationFolderFormat, string filenameFormat, bool failWhenExistent,
												string templateID, Assembly compiledTemplatesAssembly, Dictionary<string, TaskParameter> parameters, 
												ICollection<ElementType> elementsToTraverse, EmitType emitTypeUsed,
												Func<ElementType, string> nameProducerFunc, Func<ElementType, string> fullNameProducerFunc, 
												Func<ElementType, string> elementTypeNameProducerFunc, 
												Func<ElementType, string> groupNameProducerFunc, 
												string dependentUponFilenameFormat,
												Func<ElementType, string, string> preFormatFunc = null)
												where ElementType : class
		{
			// A null collection counts as nothing to do and is reported as success rather than as
			// an error.
			if(elementsToTraverse == null)
			{
				return true;
			}

			// Progress is set up for the unfiltered count, but completion is only reported for the
			// filtered elements that get emitted, so with a filter active the counter may not
			// reach its total.
			ExecutingGenerator.SubTaskProgressInitHandler(elementsToTraverse.Count);

			// Starting at true means an empty or fully filtered-out set still reports success.
			var emittedOutput = true;
			// apply filter. 
			var elements = this.GetElementsToProcess(elementsToTraverse);
			// The destination paths are computed once here for every filtered element, and the
			// loop below reads them from this map, so the folder and file name used for writing
			// always match the ones the obsolete-file scan treated as current.
			var destinationFilenames = this.ManageObsoleteFiles(elements, nameProducerFunc, filenameFormat, groupNameProducerFunc, destinationFolderFormat, preFormatFunc);

			// output is ordered by full name.
			foreach(var element in elements.OrderBy(e => fullNameProducerFunc(e), ApplicationUtils.GetNameOrderingComparer()))
			{
				var type = elementTypeNameProducerFunc(element);
				ExecutingGenerator.SubTaskProgressTaskStartHandler("Generating code for {0}: {1}".AsFormatted(type, fullNameProducerFunc(element)));
				var destinationFilename = destinationFilenames[element].Value2;
				var groupName = groupNameProducerFunc(element);
				var elementName = nameProducerFunc(element);
				var dependentUponFilename = string.IsNullOrEmpty(dependentUponFilenameFormat)
					? string.Empty
					: this.CreateFilename(dependentUponFilenameFormat, elementName, this.ExecutingGenerator.LanguageToUse.FileExtension, groupName);

				// perform pre-emit tasks.
				this.PerformPreEmitTasks(element, emitTypeUsed);
				// OR-ing into a value that starts at true means this method always returns true
				// once the null check has passed, even when every file was skipped or aborted.
				emittedOutput |= this.EmitOutputToFile(element, destinationFilename, failWhenExistent, compiledTemplatesAssembly,
									templateID, parameters, true, "{0} '{1}'".AsFormatted(type, fullNameProducerFunc(element)),
									dependentUponFilename);
			}
			return emittedOutput;
		}


		/// <summary>
		/// Manages the obsolete files. Checks for all elements to process which currently generated files are present
		/// on disk but obsolete, and registers these files with the executing generator to be deleted or moved.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="elementsToProcess">The elements to process.</param>
		/// <param name="nameProducerFunc">The name producer func.</param>
		/// <param name="filenameFormat">The filename format.</param>
		/// <param name="groupNameProducerFunc">The group name producer func.</param>
		/// <param name="destinationFolderFormat">The destination folder format.</param>
		/// <param name="preFormatFunc">The pre format func, which is called to handle pre -format operations for elements like
		/// driver / catalog / schema / table / view / sp / tvf, which requires other context elements to derive paths and such. 
		/// The func is called with (element,destinationFolderFormat) as argument and is expected to return a string to use for
		/// destinationFolderFormat.</param>
		/// <returns>Dictionary, containing all elementsToProcess as key and the destinationpath for the element in value1, and the destinationfilename in value2</returns>
		private Dictionary<TElement, Pair<string, string>> ManageObsoleteFiles<TElement>(List<TElement> elementsToProcess, 
						Func<TElement, string> nameProducerFunc, string filenameFormat, Func<TElement, string> groupNameProducerFunc, string destinationFolderFormat, Func<TElement, string, string> preFormatFunc = null)
						where TElement : class
		{
			// first determine the destination paths for the given elements
			var destinationFilenamesCache = new Dictionary<TElement, Pair<string, string>>();
			foreach(var element in elementsToProcess)
			{
				var groupName = groupNameProducerFunc(element);
				var elementName = nameProducerFunc(element);
				// When a pre-format func is given it runs on the raw folder format first, so
				// placeholders that depend on context are resolved before the group and element
				// name are filled in.
				var destinationPath = Path.Combine(ExecutingGenerator.DestinationRootFolder,
													this.HandleDestinationFolder((preFormatFunc == null ? destinationFolderFormat : preFormatFunc(element, destinationFolderFormat)), groupName, elementName));
				var destinationFilename = Path.Combine(destinationPath,
											this.CreateFilename(filenameFormat, elementName, this.ExecutingGenerator.LanguageToUse.FileExtension, groupName));
				// Elements are keys in this map, so each one must produce the same reference when
				// looked up again in EmitOutputForElements; a duplicate element keeps only its
				// last computed path.
				destinationFilenamesCache[element] = new Pair<string, string>(destinationPath, destinationFilename);
			}
			// then group the paths by folder so each folder is checked only once.
			var foldersToCheckGroupedByParent = destinationFilenamesCache.Values.GroupBy(p=>p.Value1).Select(g=>g).ToList();
			var defaultSearchFilter = "*." + this.ExecutingGenerator.LanguageToUse.FileExtension;
			// Files are checked per folder, so a folder shared by many elements is listed only
			// once. Empty batches produce no groups and register nothing.
			foreach(var parentGroup in foldersToCheckGroupedByParent)
			{
				try
				{
					// Any file with the language's extension in a destination folder that no
					// element of this batch will write to is handed over as obsolete. Files there
					// that other emit directives produce are therefore also listed, unless they
					// are filtered out later.
					var filesToMove = Directory.GetFiles(parentGroup.Key, defaultSearchFilter).Except(parentGroup.Select(p => p.Value2)).ToList();
					this.ExecutingGenerator.AddObsoleteFilesToDeleteMove(filesToMove);
				}
				catch
				{
					// exception can occur while searching for files
				}
			}

			return destinationFilenamesCache;
		}


		/// <summary>
		/// Gets the elements to process, if a filter is specified.
		/// </summary>
		/// <typeparam name="ElementType">The type of the element.</typeparam>
		/// <param name="elementsToTraverse">The elements to traverse.</param>
		/// <returns></returns>
		protected virtual List<ElementType> GetElementsToProcess<ElementType>(IEnumerable<ElementType> elementsToTraverse)
		{
			// apply filter.
			List<ElementType> elements;
			// A null or empty filter means all elements are processed, and the result is always a
			// new list copied from the input.
			if(string.IsNullOrEmpty(this.ElementFilterToUse))
			{
				elements = elementsToTraverse.ToList();
			}
			else
			{
				var queryableElements = elementsToTraverse.AsQueryable();
				try
				{
					// The filter is an LPT expression run as dynamic LINQ against each element.
					elements = queryableElements.Where(this.ElementFilterToUse, null, null).ToList();
				}
				catch(Exception)
				{
					// An expression that doesn't parse or evaluate for this element type falls
					// back to processing every element instead of none, so a filter written for
					// one element kind never blocks another kind.
					elements = elementsToTraverse.ToList();
				}
			}

			return elements;
		}


		/// <summary>
		/// Applies the filter on the executing generator.
		/// </summary>
		/// <returns>True if generator element has to be processed, false otherwise.</returns>
		protected bool ApplyFilterOnExecutingGenerator()
		{
			// The generator itself is wrapped in a one-item list so the same element filter can
			// decide whether a generic directive runs at all.
			var elements = new List<IGenerator> { ExecutingGenerator };
			elements = this.GetElementsToProcess(elements);
			return elements.Count > 0;
		}


		/// <summary>
		/// Emits the output to file.
		/// </summary>
		/// <typeparam name="ElementType">The type of the element.</typeparam>
		/// <param name="currentElement">The current element.</param>
		/// <param name="destinationFilename">The destination filename.</param>
		/// <param name="failWhenExistent">if set to <c>true</c> [fail when existent].</param>
		/// <param name="compiledTemplatesAssembly">The compiled templates assembly.</param>
		/// <param name="templateID">The template ID.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="isPartOfSet">if set to <c>true</c> [is part of set].</param>
		/// <param name="outputDescription">The output description.</param>
		/// <param name="dependentUponFilename">The dependent upon filename.</param>
		/// <returns></returns>
		protected bool EmitOutputToFile<ElementType>(ElementType currentElement, string destinationFilename, bool failWhenExistent,
														Assembly compiledTemplatesAssembly, string templateID,
														Dictionary<string, TaskParameter> parameters, bool isPartOfSet, 
														string outputDescription, string dependentUponFilename)
		{
			// always add the filename to the list of destination files so cleanup can happen later.
			this.ExecutingGenerator.AddFileToDestinationFilenamesCache(destinationFilename);
			this.ExecutingGenerator.AddFilePairToDependentUponFilesCache(destinationFilename, dependentUponFilename);
			if(!this.TestFileCanBeOverwritten(destinationFilename, failWhenExistent))
			{
				// skip this file, can't overwrite it
				this.LogLine("No code generated code for {0} because file '{1}' could not be overwritten.".AsFormatted(outputDescription, destinationFilename), this.GetTaskPerformerName(), true, true);
				// Returning true for a skipped file keeps one skipped file from making the batch
				// look as if nothing had been produced.
				return true;
			}

			// The directory is only created when the file can't be created, so existing folders
			// aren't touched on the normal path.
			if(!CheckIfFileCanBeCreated(destinationFilename))
			{
				var basePath = Path.GetDirectoryName(destinationFilename);

				// Create folders as needed 
				if(!Directory.Exists(basePath))
				{
					Directory.CreateDirectory(basePath);
				}

				// Check again if folders exists.
				if(!Directory.Exists(basePath))
				{
					// Couldn't be created. We don't abort the generator here, because the error may be relaxed by the user. 
					var logText = "No code generated for {0} because file '{1}' couldn't be created because one or more folders are missing and couldn't be created.".AsFormatted(outputDescription, destinationFilename);
					this.LogLine(logText, this.GetTaskPerformerName(), true, true);
					base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.FatalError, logText);
					return true;
				}
			}

			var templateAbortException = false;
			StreamWriter outputContents = null;
			var toReturn = false;

			try
			{
				// Passing false for append truncates any existing file; its earlier contents were
				// already kept by TestFileCanBeOverwritten in OriginalFileContents.
				outputContents = new StreamWriter(destinationFilename, false, this.EncodingToUse);
				this.CallTemplateEmitter(compiledTemplatesAssembly, templateID, parameters, outputContents, currentElement);
				base.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.Information, "Code generated for {0} into file '{1}' successfully.", outputDescription, destinationFilename);
				this.LogLine("Generated code for {0} in file '{1}'.".AsFormatted(outputDescription, destinationFilename), this.GetTaskPerformerName(), true, true);
				toReturn = true;
			}
			catch(TemplateAbortException)
			{
				templateAbortException = true;
			}
			finally
			{
				if(outputContents != null)
				{
					outputContents.Close();
				}
				if(isPartOfSet)
				{
					ExecutingGenerator.SubTaskProgressTaskCompletedHandler();
				}
			}

			// An aborted template leaves a partly written file behind, so it is unregistered from
			// both caches and deleted; otherwise the cleanup step would count it as valid output.
			if(templateAbortException)
			{
				// remove the file from the destination file cache.
				this.ExecutingGenerator.RemoveFileFromDestinationFilenamesCache(destinationFilename);
				this.ExecutingGenerator.RemoveFilePairFromDependentUponFilesCache(destinationFilename);

				// Template told system to abort the file generation. delete the file
				try
				{
					// A failed delete is ignored, because the file has already been removed from
					// the caches and the abort itself isn't an error.
					File.Delete(destinationFilename);
				}
				catch
				{
				}
			}
			// This is false only when the template aborted; skipped or folder-less files return
			// true earlier.
			return toReturn;
		}


		/// <summary>
		/// Tests if the file with the given absolute path can be overwritten.
		/// </summary>
		/// <param name="destinationFilename">The destination filename.</param>
		/// <param name="failWhenExistent">if set to <c>true</c> [fail when existent].</param>
		/// <returns></returns>
		/// <exception cref="GeneratorAbortException">if FailCodeGenerationOnWriteError is true and a file is readonly.</exception>
		private bool TestFileCanBeOverwritten(string destinationFilename, bool failWhenExistent)
		{
			// When the file is missing or writable, OriginalFileContents is always set, to its
			// text or to an empty string, so the template never sees the contents of the previous
			// file processed.
			if(File.Exists(destinationFilename))
			{
				// file already exists.
				if(failWhenExistent)
				{
					// skip this file, can't overwrite it.
					this.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.Information, "File '{0}' is not overwritten because it already exists and failWhenExistent is true.", destinationFilename);
					return false;
				}
				// file can be overwritten, but only if it's not readonly.
				if((File.GetAttributes(destinationFilename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// file is readonly.
					if(ExecutingGenerator.ProjectDefinition.Properties.FailCodeGenerationOnWriteError)
					{
						throw new GeneratorAbortException("Could not overwrite file '{0}' because it is readonly. Because FailCodeGenerationOnWriteError is true, the generation cycle is aborted.".AsFormatted(destinationFilename), this.ActiveTask, null);
					}
					this.AddNewLogNode(this.ActiveTask.ElementLogNode, LogNodeType.FatalError, "Could not overwrite file '{0}' because it is readonly.", destinationFilename);
					return false;
				}

				// file already exists. Read its contents and store them as the original file contents.
				var sr = new StreamReader(destinationFilename, this.EncodingToUse);
				var fileContents = sr.ReadToEnd();
				sr.Close();
				this.SetOriginalFileContents(fileContents);
			}
			else
			{
				// it doesn't exist, we can write the file with no problem.
				this.SetOriginalFileContents(String.Empty);
			}

			return true;
		}


		/// <summary>
		/// Gets all schemas in project to traverse.
		/// </summary>
		/// <returns></returns>
		private List<DBSchema> GetAllSchemasInProjectToTraverse()
		{
			return this.GetAllCatalogsInProjectToTraverse().SelectMany(c => c.Schemas).ToList();
		}


		/// <summary>
		/// Gets all catalogs in project to traverse.
		/// </summary>
		/// <returns></returns>
		private List<DBCatalog> GetAllCatalogsInProjectToTraverse()
		{
			var driverIDs = ExecutingGenerator.ProjectDefinition.GetAllDriverIDsOfDatabasesWithMetaDataInProject().ToList();
			var toReturn = new List<DBCatalog>();
			foreach(var driverID in driverIDs)
			{
				toReturn.AddRange(ExecutingGenerator.ProjectDefinition.GetAllPopulatedCatalogsFromMetaData(driverID));
			}

			return toReturn;
		}
		

		/// <summary>
		/// Gets all driver instances in the project. 
		/// </summary>
		/// <returns></returns>
		private List<DBDriverBase> GetAllDriversInProjectToTraverse()
		{
			var driverIDs = ExecutingGenerator.ProjectDefinition.GetAllDriverIDsOfDatabasesWithMetaDataInProject();
			var toReturn = new List<DBDriverBase>();
			foreach(var driverID in driverIDs)
			{
				// One driver instance is taken from the shared cache for every driver ID that has
				// metadata in the project.
				toReturn.Add(CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false));
			}

			return toReturn;
		}


		/// <summary>
		/// Produces the db catalog preformat func.
		/// </summary>
		/// <returns></returns>
		private Func<DBCatalog, string, string> ProduceDBCatalogPreformatFunc()
		{
			// Each pre-format func replaces placeholders in the folder format with curated names
			// from the element's parent chain before the folder format is handled. For example
			// "[driverShortName]\[catalogName]" becomes the driver's short name and the catalog
			// name, each curated for use as a folder name.
			return (c, f) => f.Replace("[driverShortName]", GeneratorUtils.CurateStringForFolderName(this.ExecutingGenerator.GetDriverShortNameForDriverID(c.UsedDriverID)));
		}

		
		/// <summary>
		/// Produces the db schema preformat func.
		/// </summary>
		/// <returns></returns>
		private Func<DBSchema, string, string> ProduceDBSchemaPreformatFunc()
		{
			return (s, f) => f.Replace("[driverShortName]", GeneratorUtils.CurateStringForFolderName(this.ExecutingGenerator.GetDriverShortNameForDriverID(s.ParentCatalog.UsedDriverID)))
								.Replace("[catalogName]", GeneratorUtils.CurateStringForFolderName(s.ParentCatalog.CatalogName));
		}


		/// <summary>
		/// Produces the db schema element preformat func.
		/// </summary>
		/// <returns></returns>
		private Func<DBSchemaElement, string, string> ProduceDBSchemaElementPreformatFunc()
		{
			return (s, f) => f.Replace("[driverShortName]", GeneratorUtils.CurateStringForFolderName(this.ExecutingGenerator.GetDriverShortNameForDriverID(s.ContainingSchema.ParentCatalog.UsedDriverID)))
								.Replace("[catalogName]", GeneratorUtils.CurateStringForFolderName(s.ContainingSchema.ParentCatalog.CatalogName))
								.Replace("[schemaName]", GeneratorUtils.CurateStringForFolderName(s.ContainingSchema.SchemaOwner));
		}		
		
		
		/// <summary>
		/// Produces the db driver base preformat func.
		/// </summary>
		/// <returns></returns>
		private Func<DBDriverBase, string, string> ProduceDBDriverBasePreformatFunc()
		{
			return (d, f) => f.Replace("[driverShortName]", GeneratorUtils.CurateStringForFolderName(this.ExecutingGenerator.GetDriverShortNameForDriverID(d.DBDriverID)));
		}
		#endregion


		#region Enumerations

		protected enum EmitType
		{
			AllEntities,				// Emit all entities (obsolete: entities)
			AllTypedLists,				// Emit all Typed Lists (obsolete: typedlists) 
			AllTypedViews,				// Emit all Typed Views (obsolete: typedviews)
			ActionSPCalls,				// Emit all Stored Procedure Calls for action procedures (obsolete: ActionSPCalls)
			RetrievalSPCalls,			// Emit all Stored Procedure Calls for retrieval procedures (obsolete: RetrievalSPCalls)
			Generic,					// Generic emit (used to create unspecified group)
			AllValueTypes,				// emit all value types (obsolete valuetypes)
			AllModelViews,				// emit all model views (obsolete: modelviews)
			AllTvfCalls,					// Emit all all tvfs (obesolete: tvfs)
			AllRootDerivedElements,		// Emit all elements from the used derived model (or main if none are in use)
			AllSPCalls,					// Emit all Stored Procedure Calls
			AllDerivedModels,			// Emit all derived model definitions
			AllRootDerivedElementsAllModels, // Emit all root derived elemnets in every derived model in the project.
			AllDrivers,					// Emit all instantiated drivers
			AllCatalogs,				// Emit all catalogs from meta-data in the project
			AllSchemas,					// Emit all schemas from meta-data in the project
			AllTables,					// Emit all tables from meta-data in the project
			AllViews,					// Emit all views from meta-data in the project
			AllStoredProcedures,		// Emit all SPs from meta-data in the project
			AllTableValuedFunctions,	// Emit all TVFs from meta-data in the project
		}
		#endregion
	}
}
