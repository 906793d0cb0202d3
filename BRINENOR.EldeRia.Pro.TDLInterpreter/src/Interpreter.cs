using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.TDLParser;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// Single element of the TDL Interpreter sub-system which interpretes the given set of NonTerminals produced by the TDL Parser
	/// </summary>
	public partial class Interpreter
	{
		#region Class Member Declarations
		private EntityDefinition _currentEntity;
		private EntityDefinition _currentRelatedEntity;
		private ValueTypeDefinition _currentValueType;
		private FieldMappedOntoRelatedField _currentFieldOnRelatedField;
		private IFieldElementCore _currentEntityField;
		private IFieldElementCore _currentRelatedEntityField;
		private GroupableModelElement _actualContainingElementForCurrentEntityField;
		private FieldElement _currentTypedViewField;
		private Pair<IFieldElementCore, IFieldElementCore> _currentFieldRelationshipPair;
		private RelationshipEdge _currentEntityRelationship;
		private NormalRelationshipEdge _currentIntermediateEntityRelationship;
		private bool _currentEntityRelationshipViaStartEntity;
		private bool _typedListRelationshipWasFlipped;                // Field indicating whether the current typed list relationship has been flipped
		private bool _inlineValueTypedFields;
		private bool _currentFieldNameIsInlined;
		private TypedListRelationshipEdge _currentTypedListRelationship;
		private SPCallDefinition _currentSPCall;
		private SPCallParameterDefinition _currentSPParameter;
		private TypedViewDefinition _currentTypedView;
		private TypedListDefinition _currentTypedList;
		private TypedListFieldDefinition _currentTypedListField;
		private UniqueConstraint _currentUniqueConstraint;

		private int _nonTerminalIndex;                                                    // Index inside _parseTree pointing to the current parser object being processed.
		private int _foreachIndex;                                                        // Index inside type VariableToken collections which are being looped through.
		private int _uniqueConstraintIndex;                                               // Index inside the current entity's UniqueConstraint collection which are being looped through.
		private int _amountLoopIterationsOnCurrentLine;                                   // The amount of loop iterations which have written output to the same line.
		/// <summary>
		/// For example, with a limit of 10, the eleventh loop iteration written on the same line
		/// gets a comma and line break inserted before it.
		/// </summary>
		private const int MaxIterationsOnOneLine = 10;                                    // The maximum amount of loop iterations which can output to the same line. If this is exceeded, a comma New Line is automatically added.

		private readonly Project _currentProject;                                         // The current project
		private string _elderiaProVersion;                                                // The EldeRia version of the currently edited proj-file.
		private StreamWriter _outputStream;                                               // The output stream we write output to (must be the stream of the output file opened in OutputToken.
		private List<NonTerminal> _parseTree;                                             // The parse tree of the TDL file handled by this TDL interpreter instance.
		private HashSet<EntityDefinition> _entities;                                      // All entities active with the given project/project file.
		private HashSet<ValueTypeDefinition> _valueTypes;                                 // All ValueTypes in the project.
		private HashSet<TypedListDefinition> _typedLists;                                 // Full set of typedlist.
		private HashSet<TypedViewDefinition> _typedViews;                                 // Full set of typedviews.
		private HashSet<SPCallDefinition> _actionProcedures;                              // Full set of action procedures in the project.
		private HashSet<SPCallDefinition> _retrievalProcedures;                           // Full set of retrievalprocedures in the project.
		private readonly Dictionary<string, string> _userCodeRegions;                     // The names of the user code regions of the file being processed by the generator with the user code associated with it.
		private string _originalFileContents;                                             // The previous contents of the file being processed (if the file already existed), otherwise string.empty.
		private string _lastUserRegionName;                                               // The region name of the last user code region encountered.
		/// <summary>
		/// Matches a hand-written region from its START marker line to the nearest END marker,
		/// using either quote (VB-style) or two-or-more-slash (C#-style) comment leaders. The lazy
		/// *? keeps two adjacent regions from merging into one match. The whole match, markers
		/// included, is stored as the region text.
		/// </summary>
		private static Regex _userCodeRegionRegExp = new Regex(@"[ \t]*('+|/{2,}) __ELDERIAPRO_USER_CODE_REGION_START (?<regionName>\w+)[ \t]*\r*\n(.*\r*\n)*?[ \t]*('+|/{2,}) __ELDERIAPRO_USER_CODE_REGION_END",
																	   RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.CultureInvariant);

		private string _currentAdditionalInterface;                                       // The currently active additional interface, set by the current template set.
		private string _currentAdditionalNamespace;                                       // The currently active additional namespace, set by the current template set.
		private string _currentDriverID;                                                  // The currently active driver ID, set by the current template set.
		private string _currentAttribute;                                                 // The currently active attribute, set by the current template set.
		private IProjectElementFieldMapTargetElement _mappedField;                        // The mapped field from a mapcall
		private Type _currentType;                                                        // For the special kind of where clause concerning value types
		private KeyValuePair<string, string> _currentCustomProperty;

		private List<EntityDefinition> _sortedEntities;
		private List<TypedListDefinition> _sortedTypedLists;
		private List<TypedViewDefinition> _sortedTypedViews;
		private List<SPCallDefinition> _sortedActionSPCalls;
		private List<SPCallDefinition> _sortedRetrievalSPCalls;
		private List<ValueTypeDefinition> _sortedValueTypes;

		private readonly IGenerator _executingGenerator;
        
        private FieldMapping _currentSubElementMapping;                                   // The current field mapping to have properties set on it (via the SetProperty command).
        private GroupableModelElementMapping _currentElementMapping;                      // The current element to have its field mappings set

		#endregion


		/// <summary> CTor
		/// </summary>
		/// <param name="parseTree">The parse tree which has to be interpreted.</param>
		/// <param name="executingGenerator">Interface to the generator which is executing this interpreter instance. If no generator is available, a dummy stub should be passed in.</param>
		public Interpreter(List<NonTerminal> parseTree, IGenerator executingGenerator)
		{
			_executingGenerator = executingGenerator;
			_parseTree = parseTree;
            // The project comes from the generator and is never replaced, so every
            // ResetInterpreter call reads the InlineValueTypedFields setting from this same
            // project.
            _currentProject = executingGenerator.ProjectDefinition;
            _elderiaProVersion = string.Empty;
			_amountLoopIterationsOnCurrentLine = 0;
			_userCodeRegions = new Dictionary<string, string>();
			_sortedActionSPCalls = new List<SPCallDefinition>();
			_sortedEntities = new List<EntityDefinition>();
			_sortedRetrievalSPCalls = new List<SPCallDefinition>();
			_sortedTypedLists = new List<TypedListDefinition>();
			_sortedTypedViews = new List<TypedViewDefinition>();
			_sortedValueTypes = new List<ValueTypeDefinition>();

			// These are set before ResetInterpreter runs, which leaves them untouched; a reset for
			// reuse keeps the template identity.
			TemplateBindingDefinitionName = string.Empty;
			TemplateID = string.Empty;
			// Reset all elements to null
			ResetInterpreter();
		}


		/// <summary>
		/// Resets the interpreter for reuse.
		/// </summary>
		public void ResetInterpreter()
		{
			// Set all internal referencing vars to null
			_currentEntity = null;
			_currentValueType = null;
			_currentRelatedEntity = null;
			_currentEntityField = null;
			_currentFieldRelationshipPair = null;
			_currentRelatedEntityField = null;
			_currentEntityRelationship = null;
			_currentTypedListRelationship = null;
			_currentSPCall = null;
			_currentSPParameter = null;
			_currentTypedList = null;
			_currentTypedListField = null;
			_currentTypedView = null;
			_currentTypedViewField = null;
			_currentUniqueConstraint = null;
			_currentType = null;
			_currentFieldOnRelatedField = null;
			_currentCustomProperty = new KeyValuePair<string, string>(string.Empty, string.Empty);
			// Set Global collection indexes
			_foreachIndex = 0;
			_uniqueConstraintIndex = 0;

			// Set mapped field property to null
			_mappedField = null;

			// This counter is used for the CRLF output post-processing
			_amountLoopIterationsOnCurrentLine = 0;

			// Empty the orginal file contents property
			_originalFileContents = string.Empty;

			// Empty all elements in the usercoderegion collection
			_userCodeRegions.Clear();

			// Empty user region name
			_lastUserRegionName = string.Empty;

			// Reset the additional interface to empty string
			_currentAdditionalInterface = string.Empty;
			// Reset the additional namespace to empty string
			_currentAdditionalNamespace = string.Empty;
			// Reset to the executing driver
			_currentDriverID = _executingGenerator.DriverID;
			// Empty attribute
			_currentAttribute = string.Empty;

			// Reset the current inline-name flag to false
			_currentFieldNameIsInlined = false;

			// Set inline value typed fields boolean
			_inlineValueTypedFields = _currentProject.GetRealBoolSettingValue("InlineValueTypedFields");

			// Reset the actual index reference
			_nonTerminalIndex = 0;
		}

		#region Output/Parse token handling

		/// <summary>
		/// Starts the interpretation of the parse tree using the TDL files in the project specified in the CTor.
		/// </summary>
		/// <param name="outputStream">The StreamWriter object linked to the file which was opened by the OutputToken object.</param>
        /// <param name="originalFileContents">File contents of the file written by the stream specified before the start of generation. If the file didn't exists prior to the generation process, String.Empty has to be passed in.</param>
		public void Interpret(StreamWriter outputStream, string originalFileContents)
		{
			_outputStream = outputStream;
			_originalFileContents = originalFileContents;
			// First do a scan on the usercode regions in the file, so we can later reference them when needed.
			FindUserCodeRegions();

			// Do the actual execution
			while(_nonTerminalIndex < _parseTree.Count)
			{
				HandleNonTerminal();

				_nonTerminalIndex++;
			}
		}


		/// <summary>
		/// Finds the user code regions in the file in _outputFile and store them in the field _userCodeRegions
		/// </summary>
		private void FindUserCodeRegions()
		{
			// Runs once per Interpret call, before any output is written, so that template code
			// emitting a user region can look up the earlier text by name. An empty original file
			// yields no regions.
			foreach(Match userCodeRegionExpMatch in _userCodeRegionRegExp.Matches(this._originalFileContents))
			{
				// add it.
				string regionName = userCodeRegionExpMatch.Groups["regionName"].Value;
				// If a region name occurs more than once in the old file, the first occurrence
				// wins and later ones are dropped silently.
				if(!_userCodeRegions.ContainsKey(regionName))
				{
					// only add it if it isn't added already
					_userCodeRegions.Add(regionName, userCodeRegionExpMatch.Value);
				}
			}
		}


		/// <summary>
		/// Inner if handler, which handles nonterminals inside if-statements. It's merely a local-scope wrapper around HandleNonTerminal() for if-statements.
		/// </summary>
		private void InnerIfHandler()
		{
			// If the first and last nonterminals are handled, we need to return
			int numberOfOpenangling = 1;
			// Go to nonterminal _following_ relevant IF.
			while(numberOfOpenangling > 0)
			{
				// Nonterminals with begin and end blocks should be treated differently as the end statement should be consumable per type
				switch(this._parseTree[this._nonTerminalIndex].Type)
				{
					case NonTerminalType.If:
					case NonTerminalType.Foreach:
					case NonTerminalType.ForeachTableConstraint:
					case NonTerminalType.ForeachValueTypedField:
					case NonTerminalType.ForeachRelation:
					case NonTerminalType.ForeachEntityField:
					case NonTerminalType.ForeachEntityFieldWithoutRelatedEntityFieldMapping:
					case NonTerminalType.ForeachRelatedEntityField:
					case NonTerminalType.ForeachEntityForeignKeyField:
					case NonTerminalType.ForeachActionProcedure:
					case NonTerminalType.ForeachRetrievalProcedure:
					case NonTerminalType.ForeachStaticQuery:
					case NonTerminalType.ForeachTypedList:
					case NonTerminalType.ForeachEntity:
					case NonTerminalType.ForeachValueType:
					case NonTerminalType.ForeachTypedListExposedView:
					case NonTerminalType.ForeachTypedView:
					case NonTerminalType.ForeachIncludedTypedViewDependent:
					case NonTerminalType.ForeachField:						
					case NonTerminalType.ForeachFilterBucket:
					case NonTerminalType.ForeachFieldInBucket:
					case NonTerminalType.ForeachTypedViewUsedByTypedList:
					case NonTerminalType.ForeachTypedListUsedByTypedView:
					case NonTerminalType.ForeachParameterValuePair:
					case NonTerminalType.ForeachQueryParameter:
					case NonTerminalType.ForeachParameter:
					case NonTerminalType.ForeachQueryParameterValue:
					case NonTerminalType.ForeachInputQueryParameter:
					case NonTerminalType.ForeachOutputQueryParameter:
					case NonTerminalType.ForeachFieldAlias:
					case NonTerminalType.ForAllBuildEntityOutput:
					case NonTerminalType.ForeachUniqueConstraint:
					case NonTerminalType.ForeachUniqueConstraintField:
					case NonTerminalType.ForeachCustomProperty:
					case NonTerminalType.ForeachPrimaryKeyField:
					case NonTerminalType.ForeachTypedViewField:
					case NonTerminalType.ForeachTypedListField:
					case NonTerminalType.ForeachInputParameter:
					case NonTerminalType.ForeachOutputParameter:
					case NonTerminalType.ForeachRelatedEntity:
					case NonTerminalType.ForeachValueTypeField:
					case NonTerminalType.ForeachSubtype:
						// Every nested block opener raises the depth so that its own EndBlock is
						// not taken as the end of the enclosing if. A block type missing from this
						// list would let its end block close the if early. HandleNonTerminal is
						// expected to advance the index past the nested block itself, so no
						// increment follows here.
						numberOfOpenangling++;
						HandleNonTerminal();
						break;

					case NonTerminalType.EndBlock:
						numberOfOpenangling--;
						// Only inner end blocks are stepped over here. The end block that closes
						// this handler's own if is left at the current index, so the caller's loop
						// increment consumes it exactly once; consuming it here as well would skip
						// the nonterminal after the if.
						if(numberOfOpenangling > 0)
						{
							// don't consume, as it still may belong to another container. The end is only consumed when numberOfOpenangling is 0 (same as the
							// execute block below)
							_nonTerminalIndex++;
						}
						break;

					case NonTerminalType.Else:
						// An Else reached while executing the if-branch means that branch is done;
						// jumping to the Else's end block lets the EndBlock case below close the
						// block without running the alternative.
						_nonTerminalIndex = this._parseTree[this._nonTerminalIndex].CorrespondingEndNTIndex;
						break;

					default:
						HandleNonTerminal();
						_nonTerminalIndex++;
						break;
				}
			}
		}


		/// <summary>
		/// Inner loop handler, which handles nonterminals inside a loop. It's merely a local-scope wrapper around HandleNonTerminal() for loops.
		/// </summary>
		private void InnerLoopHandler()
		{
			// While the final nonterminal isn't handled we shouldn't return
			while(this._parseTree[this._nonTerminalIndex].Type != NonTerminalType.NextForeach)
			{
				HandleNonTerminal();

				_nonTerminalIndex++;
			}
		}

		/// <summary>
		/// Executes the Else block of the given IF Nonterminal if found.
		/// </summary>
		/// <param name="currentIfNonTerminal">The if non terminal to execute the else block for</param>
		private void HandleExecuteElseBlock(NonTerminal currentIfNonTerminal)
		{
			if(currentIfNonTerminal == null)
			{
				return;
			}
			IfNonTerminal currentIfNonterminal = currentIfNonTerminal as IfNonTerminal;

			// if there's an else statement, go to it.
			if(currentIfNonterminal == null || currentIfNonterminal.RelatedElseNonTerminal == null)
			{
				// No else. Skip till the matching end block	
				// We already know which end block matches the if we're in, as this is indicated in the if non terminal. We thus skip right away there, and process the end block 
				// as usual.
				this._nonTerminalIndex = currentIfNonTerminal.CorrespondingEndNTIndex;
				return;
			}

			// Else code. Make the index point to it and go on with HandleIfStatements	
			this._nonTerminalIndex = currentIfNonterminal.CorrespondingAlternativeNTIndex;
			// skip the else nonterminal and execute the rest, until the end of this if.
			this._nonTerminalIndex++;
			InnerIfHandler();
		}


		/// <summary>
		/// Handles the sepeartor for Iteration BG calls
		/// </summary>
		/// <param name="separatorToken">The separator token for the Interation BG call.</param>
		private void HandleSeparator(IToken separatorToken)
		{
			// Switch on the separator function:
			switch((Token)separatorToken.TokenID)
			{
				case Token.Comma:
					_outputStream.Write(Comma);
					break;
				// CommaCrLf and Crlf start a new output line, so the per-line iteration counter
				// goes back to 0. A plain Comma keeps the count running toward
				// MaxIterationsOnOneLine.
				case Token.CommaCrLf:
					_outputStream.Write(CommaCrLf);
					// Reset the line counter
					_amountLoopIterationsOnCurrentLine = 0;
					break;
				case Token.Crlf:
					_outputStream.Write(CrLf);
					// Reset the line counter
					_amountLoopIterationsOnCurrentLine = 0;
					break;
			}
		}

		#endregion

		#region Class Constants
		private const string CommaCrLf = ",\r\n";
		private const string Comma = ", ";
		private const string CrLf = "\r\n";
		#endregion

	}
}
