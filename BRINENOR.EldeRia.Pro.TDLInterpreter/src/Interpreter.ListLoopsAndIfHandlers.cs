using System;
using System.Collections.Generic;
using BRINENOR.Tools.Algorithmia.Graphs;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.GeneratorCore;
namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// The Template Definition Language Interpreter.
	/// </summary>
	/// <remarks>
	/// This code is meant to work on a big program (which is the generated templates) as meant in the remarks of this class.
	/// Example:<br/>
	/// <c>
	/// /* block 2 */<br/>
	/// if...<br/>
	/// <br/>
	/// /* block 3 */<br/>
	/// loop...<br/>
	/// <br/>
	/// if ...<br/>
	/// <br/>
	/// endif<br/>
	/// <br/>
	/// ...<br/>
	/// <br/>
	/// /* block 3 end */<br/>
	/// endloop<br/>
	/// <br/>
	/// /* block 2 end */<br/>
	/// endif
	/// <br/>
	/// ...<br/>
	/// <br/>
	/// /* block 4 */<br/>
	/// loop<br/>
	/// <br/>
	/// .... <br/>
	/// <br/>
	/// /* block 4 end */<br/>
	/// endloop<br/>
	/// <br/>
	/// /* block 5 */<br/>
	/// loop<br/>
	/// <br/>
	/// /* block 6 */<br/>
	/// if..<br/>
	/// endif<br/>
	/// <br/>
	/// /* block 6 end */<br/>
	/// endloop<br/>
	/// <br/>
	/// /* block 5 end */<br/>
	/// endloop<br/>
	/// </c><br/>
	/// In the program above we have 6 blocks. Block number one is the entire program: we're not interested in statements before the first token into the first nonterminal which is found on line 1. The first nonterminal in this program encapsulating all other nonterminals is a LoopType NT. It can contain one or more other nonterminals. These other nonterminals can be LoopTypes, ifs, returns or aliases.
	/// For each block we store the Offset and the Length in characters, which makes the block complete. Next we generate the code needed and call Interpret recursively to walk the blocks till the end. Example: we walk over TDL till we find a keyword and the tokens for that keyword are encapsulated in a NonTerminal instance, with A beginning token and an ending token. If that nonterminal is LoopingType, we call the ExecuteLoop routine. Here we create a loop. The only 'down' path here is to call Interpret recursively.
	/// </remarks>
	public partial class Interpreter
	{
		#region Class Member Declarations
		private void HandleRelationFieldLoopStart()
		{
			if(_currentEntityRelationship == null)
			{
				// ignore this request, it can be called when the loop doesn't match a relation
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// when a side of the relationship is specified, the field pairs of the matching relationship of the indirect relationship are used, 
			// otherwise the field pairs of the normal relationship are used.
			bool performPKEnd = false;
			var tok = nonTerminal.Tokens[3];
			// Also used as the shift applied to the separator token index when a side token
			// precedes it.
			int  printSeparatorToken = 0;			// offset of the separator token, 1 if a side is specified
			EntityRelationshipType relationshipType = EntityRelationshipType.OneToMany;
			switch((Token)tok.TokenID)
			{
				case Token.NT_PKEND:
					relationshipType = EntityRelationshipType.ManyToOne;
					performPKEnd = true;
					printSeparatorToken = 1;
					break;
				case Token.NT_NONPKEND:
					relationshipType = EntityRelationshipType.OneToMany;
					performPKEnd = true;
					printSeparatorToken = 1;
					break;
			}

			// With no side token the separator sits at index 3 and is present only when there are
			// more than 4 tokens. With a side token everything shifts one position: the separator
			// is at index 4 and requires more than 5 tokens.
			bool retrievedSeparatorToken = (nonTerminal.Tokens.Count > (4 + printSeparatorToken));
			IToken separatorToken = null;
			if(retrievedSeparatorToken)
			{
				// following token is param literal token, to use as separator
				separatorToken = nonTerminal.Tokens[3 + printSeparatorToken];
			}

			// A side-specific loop (pk/non-pk end) only applies to many-to-many relationships,
			// which are handled as IndirectRelationshipEdge; for any other relationship type the
			// whole loop body is skipped without advancing _nonTerminalIndex.
			if(performPKEnd && _currentEntityRelationship.RelationshipType != EntityRelationshipType.ManyToMany)
			{
				return;
			}
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			// Reset before choosing, so a normal relationship never leaves the intermediate
			// relationship of a previous iteration behind.
			_currentIntermediateEntityRelationship = null;
			List<Pair<IFieldElementCore, IFieldElementCore>> loopSet;
			if(performPKEnd)
			{
				// determine which relationship of the indirect relationship to use. This depends on the direction of the Indirect relationship, which can
				// be either A->B or B->A.
				if(((IndirectRelationshipEdge)_currentEntityRelationship).StartVertex != _currentEntity)
				{
					// The side requested in the template is relative to the current entity. When
					// the current entity is the end vertex, the indirect relationship is walked
					// B->A, so the requested side is swapped before picking the first or second
					// relationship.
					relationshipType = (relationshipType == EntityRelationshipType.ManyToOne ? EntityRelationshipType.OneToMany : EntityRelationshipType.ManyToOne);
				}
				switch(relationshipType)
				{
					case EntityRelationshipType.OneToMany:
						_currentIntermediateEntityRelationship = ((IndirectRelationshipEdge)_currentEntityRelationship).FirstRelationship;
						break;
					case EntityRelationshipType.ManyToOne:
						_currentIntermediateEntityRelationship = ((IndirectRelationshipEdge)_currentEntityRelationship).SecondRelationship;
						break;
					default:
						return;
				}
				// _currentIntermediateEntityRelationship stays set after the loop, so template
				// code inside the body can refer to the relationship that was picked.
				loopSet = _currentIntermediateEntityRelationship.GetPkFkFieldPairs().ToList();
			}
			else
			{
				// Non-side loops assume the current relationship is a NormalRelationshipEdge; the
				// cast throws on any other edge type.
				loopSet = ((NormalRelationshipEdge)_currentEntityRelationship).GetPkFkFieldPairs().ToList();
			}

			// Each pair is assigned to _currentFieldRelationshipPair in turn, and the body is
			// replayed from repeatNonTerminalIndex.
			PerformElementListLoop(loopSet, nonTerminal, v => _currentFieldRelationshipPair = v, separatorToken, repeatNonTerminalIndex);
		}


		private void HandleTypedListFieldLoopStart()
		{
			if(_currentTypedList == null)
			{
				// ignore this request, it can be called when the loop doesn't match a typedlist
				return;
			}

			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			int count = _currentTypedList.Fields.Count;
			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}
			_foreachIndex = 1;
			for(int i = 0; i < count; i++)
			{
				_currentTypedListField = _currentTypedList.Fields[i];
				_currentEntityField = (IFieldElementCore)_currentTypedListField.MappedFieldInstance;
				// The field name is only inlined when inlining is enabled and the mapped field is
				// reached through a path of more than one step, i.e. through a value-typed field.
				_currentFieldNameIsInlined = _inlineValueTypedFields && (_currentTypedListField.MappedFieldWrapper.Path.Count > 1);
				_currentType = _currentTypedListField.MappedFieldInstance.FieldType.RepresentedType;
				InnerLoopHandler();
				if(separatorToken != null)
				{
					// The separator goes only between items, never after the last; for 3 fields it
					// is emitted twice.
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				// Rewind to the first nonterminal of the loop body so the next iteration replays
				// the same template block.
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
			}
			// After the last iteration, jump to the matching end nonterminal; with zero items the
			// body never runs and is skipped entirely.
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			// Current-element state is cleared so conditions evaluated after the loop don't see
			// the last field.
			_currentFieldNameIsInlined = false;
			_currentTypedListField = null;
			_currentEntityField = null;
			_currentType = null;
		}


		private void HandleTypedListLoopStart()
		{
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}
			PerformElementListLoop(_sortedTypedLists, nonTerminal, v => _currentTypedList = v, separatorToken, repeatNonTerminalIndex);
			_currentTypedListField = null;
		}


		private void HandleTypedViewFieldLoopStart()
		{
			if(_currentTypedView == null)
			{
				// ignore this request, it can be called when the loop doesn't match a typedview
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			int count = _currentTypedView.Fields.Count;
			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}
			List<FieldElement> sortedFields = null;
			// Resultset-mapped typed views skip field ordering. Their field mappings are taken in
			// ordinal position order instead, so aliased names can be resolved sequentially.
			if(_currentTypedView.Fields.HasFieldOrdering && (_currentElementMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.TypedViewWithinResultset))
			{
				// sort fields, but not if we're mapping on a resultset, which means the fields are aliased and changed order already. Sorting is
				// done with the 'reference' collection, which is the actual set of fields to sort on. So we can't sort on those, as those are
				// the fields in this TypedView instance, which are less in count than the set of aliased fields. 
				sortedFields = _currentTypedView.Fields.ApplyFieldOrdering().ToList();
			}
			else
			{
				// sort on the mapped fields with the ordinal position. This is required to be able to call GetAliasedFieldNameForField() using the
				// proper sequential order; otherwise it would have to look up mappings to find the mapping back -> costs time -> so do it here with
				// this insane perform-code.
				sortedFields = _currentElementMapping.FieldMappings.OrderBy(fm => fm.MappedTarget.OrdinalPosition).Select(fm => fm.MappedFieldInstance).Cast<FieldElement>().ToList();
			}
			_foreachIndex = 1;
			// count comes from Fields.Count while the list indexed is sortedFields; both must have
			// the same length or the loop either skips fields or indexes past the end.
			for(int i = 0; i < count; i++)
			{
				_currentTypedViewField = sortedFields[i];
				// The sub-element mapping must be set before SetMappedField and the body run,
				// because field-level template code reads the current mapping.
				SetCurrentSubElementMapping(_currentTypedViewField);
				SetMappedField();
				_currentType = _currentTypedViewField.FieldType.RepresentedType;
				InnerLoopHandler();
				if(separatorToken != null)
				{
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
			}
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			_currentTypedViewField = null;
			_mappedField = null;
			_currentType = null;
			_currentSubElementMapping = null;
		}


		private void HandleTypedViewLoopStart()
		{
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			// we support the flags MapOnResultSet and MapOnEntity.
			bool loopOverTypedViewsMappedOnResultset = (nonTerminal.Tokens[3].TokenID == (int)Token.NT_TYPEDVIEWS_MAPPEDONRESULTSET);
			IToken separatorToken = null;
			// The resultset flag occupies index 3, pushing the optional separator from index 3 to
			// index 4 and raising the minimum token count for it from 5 to 6.
			bool retrievedSeparatorToken = (nonTerminal.Tokens.Count > (loopOverTypedViewsMappedOnResultset ? 5 : 4));
			if(retrievedSeparatorToken)
			{
				// following token is param literal token, to use as separator
				separatorToken = nonTerminal.Tokens[(loopOverTypedViewsMappedOnResultset ? 4 : 3)];
			}

			List<TypedViewDefinition> collectionToLoopOver;
			if(loopOverTypedViewsMappedOnResultset)
			{
				// we have to select only those typedviews which are mapped on a resultset.
				HashSet<TypedViewDefinition> typedViewsMappedOnResultset = 
					new HashSet<TypedViewDefinition>(_currentProject.GetAllTypedViewsWithTheirMappingsForDatabase(_executingGenerator.DriverID)
																.Where(kvp => kvp.Value.MappedTarget!=null && kvp.Value.MappedTarget.ElementType == ProjectElementMapTargetElementType.TypedViewWithinResultset)
																.Select(kvp => kvp.Key));
				// now filter _sortedTypedViews for the ones mapped on a resultset. We filter _sortedTypedViews because that set is subset from all typedviews to be
				// processed: only the typedviews to generate code for are fetched.
				collectionToLoopOver = _sortedTypedViews.Where(t => typedViewsMappedOnResultset.Contains(t)).ToList();
			}
			else
			{
				collectionToLoopOver = _sortedTypedViews;
			}

			_foreachIndex = 1;
			int count = collectionToLoopOver.Count;
			for(int i=0;i<count;i++)
			{
				_currentTypedView = collectionToLoopOver[i];
				// The element mapping is set per typed view so that nested field loops and
				// conditions read the mapping of this view.
				SetCurrentElementMapping(_currentTypedView);
				InnerLoopHandler();
				if(separatorToken!=null)
				{
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
			}
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			_currentTypedView = null;
			_currentTypedViewField = null;
		}


		private void HandleValueTypeLoopStart()
		{
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			int count = _sortedValueTypes.Count;
			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}
			_foreachIndex = 1;
			for(int i = 0; i < count; i++)
			{
				_currentValueType = _sortedValueTypes[i];
				SetCurrentElementMapping(_currentValueType);
				InnerLoopHandler();
				if(separatorToken != null)
				{
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
			}
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			_currentValueType = null;
			// _currentEntityField is cleared too, since nested loops over value type fields may
			// leave it set.
			_currentEntityField = null;
		}


		private void HandleUniqueConstraintEntityFieldLoopStart()
		{
			if(_currentUniqueConstraint == null)
			{
				// ignore this request, it can be called when the loop doesn't match a uniqueconstraint
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}

			_foreachIndex = 1;
			List<IFieldElementCore> sortedFields = _currentUniqueConstraint.ApplyFieldOrdering().ToList();
			int count = sortedFields.Count;
			for(int i = 0; i < count; i++)
			{
				_currentEntityField = sortedFields[i];
				SetCurrentSubElementMapping(_currentEntityField);
				_currentType = _currentEntityField.FieldType.RepresentedType;
				InnerLoopHandler();
				if(separatorToken != null)
				{
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
			}
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			_currentEntityField = null;
			_currentType = null;
			_currentSubElementMapping = null;
		}


		private void HandleUniqueConstraintLoopStart()
		{
			// The entity takes precedence; the value type is used only when no entity is current.
			var modelElement = ((EntityBaseElement)_currentEntity) ?? ((EntityBaseElement)_currentValueType);
			if(modelElement == null)
			{
				// ignore this request, it can be called when the loop doesn't match an entity or valuetype
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			_nonTerminalIndex++;
			int repeatNonTerminalIndex = _nonTerminalIndex;

			// Copied into a new list so that the relationship-based constraints added below don't
			// change the element's own collection.
			var ucs = new List<UniqueConstraint>(modelElement.UniqueConstraints);
			if(_currentEntity!=null)
			{
				var relationshipBasedUCs = _currentProject.GetAllRelationshipBasedUniqueConstraintsForEntity(_currentEntity);
				foreach(UniqueConstraint uc in relationshipBasedUCs)
				{
					// Duplicates are skipped, so a constraint both defined on the entity and
					// derived from a relationship is emitted once. Relationship-based constraints
					// come after the element's own.
					if(!ucs.Contains(uc))
					{
						ucs.Add(uc);
					}
				}
			}
			int count = ucs.Count;
			IToken separatorToken = null;
			if(nonTerminal.Tokens.Count > 4)
			{
				// separator token
				separatorToken = nonTerminal.Tokens[3];
			}
			_foreachIndex = 1;
			// _uniqueConstraintIndex is 1-based and advances in lockstep with _foreachIndex,
			// giving each constraint its position number.
			_uniqueConstraintIndex = 1;
			for(int i = 0; i < count; i++)
			{
				_currentUniqueConstraint = ucs[i];
				InnerLoopHandler();
				if(separatorToken != null)
				{
					if(i < (count - 1))
					{
						HandleSeparator(separatorToken);
					}
				}
				_nonTerminalIndex = repeatNonTerminalIndex;
				_foreachIndex++;
				_uniqueConstraintIndex++;
			}
			_nonTerminalIndex = nonTerminal.CorrespondingEndNTIndex;
			_currentUniqueConstraint = null;
		}


		private void HandleIfHasEntityFieldStart()
		{
			var entityOrValueType = ((GroupableModelElement)_currentEntity ?? (GroupableModelElement)_currentValueType);
			if(entityOrValueType == null)
			{
				// ignore this request, it can be called when the if doesn't match an entity or value type
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];

			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);

			// get field name 
			int tokenOffset = negateResults ? 4 : 3;

			// check if next is scope check param. If so, check for that one too
			bool checkEntityAndValueTypes = ((nonTerminal.Tokens.Count > tokenOffset + 1) &&
											 (nonTerminal.Tokens[tokenOffset + 1].TokenID == (int)Token.NT_VIAGROUPSCOPE));
			var fieldToken = nonTerminal.Tokens[tokenOffset];
			// Quotes are stripped from the literal so the name compares directly with field names;
			// the comparison is case-sensitive.
			string fieldName = fieldToken.LiteralMatchedTokenText.Replace("\"", "");
			var isFieldDefinedInCurrentElement = ((GroupableModelElement)(entityOrValueType)).GetAllFieldsInElement(checkEntityAndValueTypes).Any(f => f.Name == fieldName);
			// XOR with the negation flag flips the outcome for the negated form of the condition.
			var wantToExecuteIfBody = isFieldDefinedInCurrentElement ^ negateResults;

			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasInputAndOutputParametersStart()
		{
			if(_currentSPCall == null)
			{
				// ignore this request, it can be called when the if doesn't match an sp call 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];

			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);

			// we're using single start token definition, so this is safe (if it throws an exception we have a broken program anyway)
			bool checkForDirectionResultset = (negateResults ? (nonTerminal.Tokens[4].TokenID == (int)Token.NT_RESULTSET) : (nonTerminal.Tokens[3].TokenID == (int)Token.NT_RESULTSET));
			
			bool hasInputParameters = GeneratorUtils.CheckIfCurrentSPCallHasInputParameters(_currentSPCall, _executingGenerator);
			bool hasOutputParameters = GeneratorUtils.CheckIfCurrentSPCallHasOutputParameters(checkForDirectionResultset, _currentSPCall, _executingGenerator);

			// True only when the call has both input and output parameters.
			var wantToExecuteIfBody = (hasInputParameters && hasOutputParameters) ^ negateResults;

			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasParameterStart()
		{
			if(_currentSPCall == null)
			{
				// ignore this request, it can be called when the if doesn't match an sp call 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];

			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);

			bool checkForDirectionResultset, checkForDirectionParameter, checkForDirectionArrayParameter, 
				 checkForDirectionCursor;
			if(negateResults)
			{
				checkForDirectionResultset = (nonTerminal.Tokens[4].TokenID == (int)Token.NT_RESULTSET);
				checkForDirectionArrayParameter = (nonTerminal.Tokens[4].TokenID == (int)Token.NT_ARRAYPARAMETER);
				checkForDirectionParameter = (nonTerminal.Tokens[4].TokenID == (int)Token.NT_PARAMETER);
				checkForDirectionCursor = (nonTerminal.Tokens[4].TokenID == (int)Token.NT_CURSOR);
			}
			else
			{
				checkForDirectionResultset = (nonTerminal.Tokens[3].TokenID == (int)Token.NT_RESULTSET);
				checkForDirectionArrayParameter = (nonTerminal.Tokens[3].TokenID == (int)Token.NT_ARRAYPARAMETER);
				checkForDirectionParameter = (nonTerminal.Tokens[3].TokenID == (int)Token.NT_PARAMETER);
				checkForDirectionCursor = (nonTerminal.Tokens[3].TokenID == (int)Token.NT_CURSOR);
			}
			
			bool hasInputParameters = GeneratorUtils.CheckIfCurrentSPCallHasInputParameters(_currentSPCall, _executingGenerator);
			bool hasOutputParameters = GeneratorUtils.CheckIfCurrentSPCallHasOutputParameters(checkForDirectionResultset, _currentSPCall, _executingGenerator);
			// Despite the name, this is true when there are input parameters, output parameters or
			// both.
			bool hasOutputAndInputParameters = hasInputParameters || hasOutputParameters;
			bool hasCursorParameters = GeneratorUtils.CheckIfCurrentSPCallHasCursorParameters(_currentSPCall, _executingGenerator);
			
			// Without a direction token the body runs when any input or output parameter exists.
			// An array-parameter direction requires input parameters, a parameter direction
			// requires output parameters, and a cursor direction requires cursor parameters. The
			// whole result is then inverted when negated.
			var wantToExecuteIfBody = (((hasOutputAndInputParameters && !checkForDirectionParameter &&
											!checkForDirectionArrayParameter && !checkForDirectionCursor) ||
											(((hasInputParameters && checkForDirectionArrayParameter) ||
											  (hasOutputParameters && checkForDirectionParameter)))) ||
											(hasCursorParameters && checkForDirectionCursor)) ^ negateResults;
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfRelatedEntityIsOtherEntityStart()
		{
			if(_currentEntityRelationship == null)
			{
				// ignore this request, it can be called when the if doesn't match an entity relationship 
				HandleIfError();
				return;
			}

			var nonTerminal = _parseTree[_nonTerminalIndex];

			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			// A relationship whose start and end vertex are the same entity is recursive; only
			// non-recursive relationships have another entity on the related side.
			bool isRelationshipRecursive = (_currentEntityRelationship.StartVertex == _currentEntityRelationship.EndVertex);
			var wantToExecuteIfBody = (!isRelationshipRecursive) ^ negateResults;
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfEntityIsAliased()
		{
			if(_currentTypedListField == null)
			{
				// ignore this request, it can be called when the if doesn't match a typed list field 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			// An alias of empty length means the field's source entity isn't aliased.
			bool wantToExecuteIfBody = (_currentTypedListField.SourceEntityAlias.Alias.Length > 0 ^ negateResults);
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasPrimaryKeyStart()
		{
			if(_currentEntity == null)
			{
				// ignore this request, it can be called when the if doesn't match an entity 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			bool wantToExecuteIfBody = (_currentEntity.IdentifyingFields.Any() ^ negateResults);
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasForeignKeyFieldStart()
		{
			if(_currentEntity == null)
			{
				// ignore this request, it can be called when the if doesn't match an entity 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			bool wantToExecuteIfBody = (_currentEntity.Fields.Any(f => f.IsForeignKeyField) ^ negateResults);
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasCustomPropertyStart()
		{
			if(_currentEntity == null)
			{
				// ignore this request, it can be called when the if doesn't match an entity 
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);

			// get type to query for. Is either CP of field, se, en or all. If not present, it's all 
			// custom properties. 
			int tokenOffset = negateResults ? 4 : 3;
			Token typeToCheckFor = Token.NT_CUSTOMPROPERTIES;
			// A token at tokenOffset before the end token means a custom property kind was given. Without one, the check
			// covers syntax element and field custom properties; entity custom properties are only
			// checked when asked for explicitly.
			if(nonTerminal.Tokens.Count > (tokenOffset + 1))
			{
				// param specified
				typeToCheckFor = (Token)nonTerminal.Tokens[tokenOffset].TokenID;
			}

			bool checkForSE, checkForFields, checkForEN;
			checkForSE = checkForFields = checkForEN = false;
			// Any other kind token leaves all three flags false, so the condition is false, or
			// true when negated.
			switch(typeToCheckFor)
			{
				case Token.NT_CUSTOMPROPERTIES:
					checkForSE = HasCustomProperties(Token.NT_SYNTAXELEMENTCUSTOMPROPERTIES);
					checkForFields = CheckIfCurrentEntityHasAFieldWithCustomProperties();
					break;
				case Token.NT_FIELDCUSTOMPROPERTIES:
					checkForFields = CheckIfCurrentEntityHasAFieldWithCustomProperties();
					break;
				case Token.NT_SYNTAXELEMENTCUSTOMPROPERTIES:
					checkForSE = HasCustomProperties(Token.NT_SYNTAXELEMENTCUSTOMPROPERTIES);
					break;
				case Token.NT_ENTITYCUSTOMPROPERTIES:
					checkForEN = HasCustomProperties(Token.NT_ENTITYCUSTOMPROPERTIES);
					break;
			}
			
			var wantToExecuteIfBody = ((checkForSE || checkForEN || checkForFields) ^ negateResults);
			PerformExecuteIfBody(nonTerminal, wantToExecuteIfBody);
		}


		private void HandleIfHasFieldsStart()
		{
			if(_currentEntity==null && _currentTypedList==null && _currentTypedView==null && _currentValueType==null)
			{
				// ignore this request, it can be called when the if doesn't match an entity or typedlist or valuetype
				HandleIfError();
				return;
			}
			var nonTerminal = _parseTree[_nonTerminalIndex];
			// neg check
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);

			// if has fields is processed on a current element. This is either the entity, value type, typed list or typed view.
			bool result = false;
			// Only the first non-null current element is checked, in the order entity, value type,
			// typed list, typed view.
			if(_currentEntity!=null)
			{
				// The negation is already applied here, so result is passed on as-is.
				result = (_currentEntity.GetAllFieldsInElement(false, false).Any() ^ negateResults);
			}
			else if(_currentValueType!=null)
			{
				result = (_currentValueType.GetAllFieldsInElement(false).Any() ^ negateResults);
			}
			else if(_currentTypedList!=null)
			{
				result = (_currentTypedList.Fields.Count > 0 ^ negateResults);
			}
			else if(_currentTypedView!=null)
			{
				result = (_currentTypedView.GetAllFieldsInElement(false).Any() ^ negateResults);
			}
			PerformExecuteIfBody(nonTerminal, result);
		}
		#endregion
	}
}
