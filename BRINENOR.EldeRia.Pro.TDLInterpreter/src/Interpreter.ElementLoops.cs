using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.UtilityClasses;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.LptParser;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.TypeHelper;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// Class which runs a TDL script, by using the methods on <see cref="TDLCompiler"/>.
	/// </summary>
	public partial class Interpreter
	{
		#region Loop handling
		/// <summary>
		/// Determines the lowest ordinal value in the current mapping
		/// </summary>
		private int DetermineLowestOrdinalOfParameters()
		{
			// Without a current mapping there is nothing to scan, so 0 is returned rather than
			// throwing.
			if(_currentElementMapping == null)
			{
				return 0;
			}
			// For a stored procedure call mapping the lowest ordinal comes from the mapped
			// parameters themselves; Min throws InvalidOperationException if the mapping has no
			// field mappings.
			if(_currentElementMapping is SPCallMapping)
			{
				return _currentElementMapping.FieldMappings.Min(fm => fm.MappedTarget.OrdinalPosition);
			}
			// For a mapping onto a resultset, the ordinal is taken from the parameter keys of the
			// procedure that owns the resultset; Min on the keys throws if that procedure has no
			// parameters.
			var rsAsResultset = _currentElementMapping.MappedTarget as DBStoredProcedureResultset;
			if(rsAsResultset != null)
			{
				// this is typically an ordinal we can use. For simplicity we use the assumption that the
				// ordinals used in a resultset are always ascendingly ordered, so we can take the lowest ordinal
				// of the resultset as the lowest ordinal for the parameters.
				return rsAsResultset.OwningStoredProcedure.Parameters.Keys.Min();
			}
			// Any other mapped target falls back to 1, the lowest ordinal for the parameters when
			// none of the cases above applies.
			return 1;
		}
		#endregion
		#region NT Handling methods
		/// <summary>
		/// Method which handles a NameStatement of a non-terminal found in the parse tree.
		/// </summary>
		/// <exception cref="TDLInterpreterException">If an unexpected token or unexpected NonTerminal is found in the tree.</exception>
		private void HandleNameStatement()
		{
			IToken nameToken = this._parseTree[this._nonTerminalIndex].Tokens[1];
			this._outputStream.Write(this.HandleNameStatementToken(nameToken));
		}


		/// <summary>
		/// Method which handles the literal text, assumes that the non-terminal represents a literal text non-terminal
		/// </summary>
		private void HandleLiteralText()
		{
			NonTerminal literalNT = this._parseTree[this._nonTerminalIndex];
			for(int i = 0; i < literalNT.Tokens.Count; i++)
			{
				IToken token = literalNT.Tokens[i];
				this._outputStream.Write(token.LiteralMatchedTokenText);
			}
		}


		/// <summary>
		/// Method which handles a name statement token or string and returns the string to write to the outputstream
		/// </summary>
		/// <param name="nameToken">token to handle</param>
		/// <returns>string to write to the writer.</returns>
		/// <exception cref="TDLInterpreterException">Thrown when NonTerminal or Token is unexpected for this method.</exception>
		private string HandleNameStatementToken(IToken nameToken)
		{
			string toReturn = string.Empty;
			switch((Token)nameToken.TokenID)
			{
				case Token.NameCurrentEntity:
					if(this._currentEntity != null)
					{
						toReturn = this._currentEntity.Name;
					}
					break;
				case Token.NameCurrentEntityParameter:
					if(this._currentSPParameter != null)
					{
						toReturn = this._currentSPParameter.Name;
					}
					break;
				case Token.NameCurrentEntityStoredProcedureCall:
					if(this._currentSPCall != null)
					{
						toReturn = this._currentSPCall.Name;
					}
					break;
				case Token.NameCurrentEntityTypedList:
					if(this._currentTypedList != null)
					{
						toReturn = this._currentTypedList.Name;
					}
					break;
				case Token.NameCurrentEntityTypedView:
					if(this._currentTypedView != null)
					{
						toReturn = this._currentTypedView.Name;
					}
					break;
				case Token.NameCurrentEntityValueType:
					if(this._currentValueType != null)
					{
						toReturn = this._currentValueType.Name;
					}
					break;
				case Token.NameCurrentField:
					if(this._currentEntityField != null)
					{
						toReturn = this._actualContainingElementForCurrentEntityField == null ? this._currentEntityField.ContainingElement.Name : this._actualContainingElementForCurrentEntityField.Name;
					}
					break;
				case Token.NameCurrentFieldName:
					if(this._currentEntityField != null)
					{
						if(this._currentFieldNameIsInlined)
						{
							if(this._currentSubElementMapping != null)
							{
								toReturn = this._currentSubElementMapping.MappedFieldWrapper.PathAsStringForTargetFieldName;
							}
							else if(this._currentTypedListField != null)
							{
								toReturn = this._currentTypedListField.MappedFieldWrapper.PathAsStringForTargetFieldName;
							}
						}
						else
						{
							toReturn = this._currentEntityField.Name;
						}
					}
					break;
				case Token.NameCurrentIntermediateRelatedEntity:
					if(this._currentEntityRelationship != null)
					{
						var indirectRelationship = this._currentEntityRelationship as IndirectRelationshipEdge;
						if(indirectRelationship != null)
						{
							toReturn = indirectRelationship.DetermineIntermediateEntity().Name;
						}
					}
					break;
				case Token.NameCurrentRelatedEntityField:
					if(this._currentFieldOnRelatedField != null)
					{
						toReturn = this._currentFieldOnRelatedField.Name;
					}
					break;
				case Token.NameCurrentNavigatorName:
					if(this._currentEntityRelationship != null)
					{
						toReturn = this._currentEntityRelationshipViaStartEntity ? this._currentEntityRelationship.StartEntityNavigator : this._currentEntityRelationship.EndEntityNavigator;
					}
					break;
				case Token.NameCurrentRelatedEntityContainingField:
					if(this._currentRelatedEntityField != null)
					{
						toReturn = this._currentRelatedEntityField.Name;
					}
					break;
				case Token.NameCurrentRelatedEntityValueType:
					if(this._currentRelatedEntity != null)
					{
						toReturn = this._currentRelatedEntity.Name;
					}
					break;
				case Token.NameCurrentRelatedEntityValueTypeField:
					if(this._currentRelatedEntityField != null)
					{
						toReturn = this._currentRelatedEntityField.Name;
					}
					break;
				case Token.NameCurrentRelationField:
					// return the opposite of the name of field 2 if the relationship edge does NOT point away from the current entity, otherwise
					// return the name of field 2
					if((this._currentFieldRelationshipPair != null))
					{
						bool isFKTowardsContainer;

						if(_currentEntityRelationship.RelationshipType == EntityRelationshipType.OneToOne)
						{
							isFKTowardsContainer = true; // Either relationship element will fit, it's 1:1. So it doesn't matter.
						}
						else
						{
							isFKTowardsContainer = this.CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship();
						}

						toReturn = isFKTowardsContainer ? this._currentFieldRelationshipPair.Value2.Name : this._currentFieldRelationshipPair.Value1.Name;
					}
					break;
				case Token.NameCurrentRelationship:
					if(this._currentEntityRelationship != null)
					{
						// even when both navigators are present, only one of the navigators is used. Flip the navigator to return the one NOT in use.
						toReturn = this._currentEntityRelationshipViaStartEntity ? this._currentEntityRelationship.EndEntityNavigator : this._currentEntityRelationship.StartEntityNavigator;
					}
					break;
				case Token.NameCurrentRelatedEntityRelationField:
					if(this._currentFieldRelationshipPair != null)
					{
						toReturn = this.CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship() ? this._currentFieldRelationshipPair.Value1.Name : this._currentFieldRelationshipPair.Value2.Name;
					}
					break;
				case Token.NameCurrentSourceEntity:
					if(this._currentTypedListRelationship == null)
					{
						// use the two entities related to the relation
						if(this._currentEntityRelationship != null)
						{
							toReturn = this._currentEntityRelationshipViaStartEntity ? this._currentEntityRelationship.EndVertex.Name : this._currentEntityRelationship.StartVertex.Name;
						}
					}
					else
					{
						toReturn = this._currentRelatedEntity.Name;
					}
					break;
				case Token.NameCurrentTargetEntity:
					if(this._currentTypedListRelationship == null)
					{
						// use the two entities related to the relation
						if(this._currentEntityRelationship != null)
						{
							toReturn = this._currentEntityRelationshipViaStartEntity ? this._currentEntityRelationship.StartVertex.Name : this._currentEntityRelationship.EndVertex.Name;
						}
					}
					else
					{
						toReturn = this._currentEntity.Name;
					}
					break;
				case Token.NameCurrentHierarchyRootEntity:
					if(this._currentEntity != null)
					{
						List<EntityDefinition> path = this._currentProject.GetAllEntitiesOnPathToHierarchyRoot(this._currentEntity);
						toReturn = path.Count <= 0 ? this._currentEntity.Name : path[path.Count - 1].Name;
					}
					break;
				case Token.NameCurrentSupertypeEntity:
					if(this._currentEntity != null)
					{
						EntityDefinition supertype = this._currentProject.GetSupertypeForEntity(this._currentEntity);
						if(supertype != null)
						{
							toReturn = supertype.Name;
						}
					}
					break;
				case Token.NameType:
					if((this._currentEntity != null) && (this._currentElementMapping != null))
					{
						toReturn = this._currentElementMapping.MappedTarget.ElementType.ToString();
					}
					break;
				case Token.NameCurrentTypedListFieldAliassedEntityName:
					if(this._currentTypedListField != null)
					{
						toReturn = this._currentTypedListField.SourceEntityAlias.AliassedEntity.Name;
					}
					break;
				case Token.NameCurrentTypedListFieldName:
					if(this._currentTypedListField != null)
					{
						toReturn = this._currentTypedListField.FieldAlias;
					}
					break;
				case Token.NameCurrentTypedViewField:
					if(this._currentTypedViewField != null)
					{
						toReturn = this._currentTypedViewField.Name;
					}
					break;
			}

			return toReturn;
		}


		/// <summary>
		/// Method which handles the start of a foreach loop on all action SP calls. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreachEnd non-terminal.
		/// </summary>
		private void HandleActionStoredProcedureCallLoopStart()
		{
			HandleSPCallLoopStart(this._sortedActionSPCalls);
		}


		/// <summary>
		/// Method which handles the start of a foreach loop on all retrieval SP calls. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreachEnd non-terminal.
		/// </summary>
		private void HandleRetrievalStoredProcedureCallLoopStart()
		{
			HandleSPCallLoopStart(this._sortedRetrievalSPCalls);
		}


		/// <summary>
		/// Performs the handling of looping elements which are represented by SPCallDefinition objects
		/// </summary>
		/// <param name="toEnumerate">List of SPCallDefinition objects which have to be used to set the current SP (re)call object in the interpreter.</param>
		private void HandleSPCallLoopStart(IList<SPCallDefinition> toEnumerate)
		{
			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int spTokenIndex = this._nonTerminalIndex;
			int numberOfElements = toEnumerate.Count;
			// A foreach construct has four tokens without a separator; a fifth token means the
			// separator sits at index 3.
			bool separatorPresent = loopNT.Tokens.Count > 4;
			IToken separatorToken = null;
			if(separatorPresent)
			{
				separatorToken = loopNT.Tokens[3];
			}
			// The foreach index is 1-based and counts the iterations of this loop only, so a
			// nested loop resets it for its own body.
			this._foreachIndex = 1;
			for(int i = 0; i < numberOfElements; i++)
			{
				this._currentSPCall = toEnumerate[i];
				this.SetCurrentElementMapping(this._currentSPCall);

				this.InnerLoopHandler();

				//write the separator if needed
				if(separatorPresent && (i < (numberOfElements - 1)))
				{
					this.HandleSeparator(separatorToken);
				}
				//reset the nonterminalIndex, so we can read it again.
				this._nonTerminalIndex = spTokenIndex;
				
				// increment the foreach index
				this._foreachIndex++;
			}
			// NonterminalIndex is now pointing to tokens following the stored procedure call tokens.
			this._nonTerminalIndex = loopNT.CorrespondingEndNTIndex;
			// The current call and parameter are cleared so name statements after the loop yield
			// an empty string instead of the last element's name.
			this._currentSPCall = null;
			this._currentSPParameter = null;
		}

		/// <summary>
		/// Method which handles the start of a foreach loop on all additional interfaces for the current element. 
		/// Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach interface construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreach construct, (<see cref="TDLGrammarDefinition.EndForeachAdditionalInterfaceFound"/>)
		/// </summary>
		private void HandleAdditionalInterfacesLoopStart()
		{
			// The setter lambda stores each string in the interpreter field that name statements
			// inside the body read; ToList gives PerformElementListLoop an indexed copy.
			this.HandleAdditionalStringListLoopStart(GetAdditionalInterfacesForGroupableModelElementInScope().ToList(), (string s) => this._currentAdditionalInterface = s);
		}


		/// <summary>
		/// Method which handles the start of a foreach loop on all additional namespaces for the current element. 
		/// Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreach construct, (<see cref="TDLGrammarDefinition.EndForeachAdditionalNamespaceFound"/>)
		/// </summary>
		private void HandleAdditionalNamespacesLoopStart()
		{
			this.HandleAdditionalStringListLoopStart(GetAdditionalNamespacesForGroupableModelElementInScope().ToList(), (string s) => this._currentAdditionalNamespace = s);
		}

		/// <summary>
		/// Generic method to handle looping elements which are represented by objects of type string. 
		/// </summary>
		/// <param name="toEnumerate">List of string objects to loop over.</param>
		/// <param name="privateMemberSetterFunc">Private member setter func which is used to pass the strings to the handling logic.</param>
		private void HandleAdditionalStringListLoopStart(IList<string> toEnumerate, Action<string> privateMemberSetterFunc)
		{
			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int loopStartIndex = this._nonTerminalIndex;
			
			IToken separatorToken = null;
			// Same token layout as the other loops: more than four tokens means a separator at
			// index 3.
			if(loopNT.Tokens.Count > 4)
			{
				separatorToken = loopNT.Tokens[3];
			}
			// An empty string is passed as the value to use after the loop, while the subtype loop
			// passes null.
			this.PerformElementListLoop(toEnumerate, loopNT, privateMemberSetterFunc, separatorToken, loopStartIndex, string.Empty);
		}

		/// <summary>
		/// Method which handles the start of a foreach loop on all attributes for the current element. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreach construct, (<see cref="TDLGrammarDefinition.EndForeachAttributeFound"/>)
		/// </summary>
		private void HandleAttributeLoopStart()
		{
			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int loopStartIndex = this._nonTerminalIndex;

			// check and get element type
			IToken elementVarToken = loopNT.Tokens[3];
			IToken separatorToken = null;
			if(loopNT.Tokens.Count > 5)
			{
				separatorToken = loopNT.Tokens[4];
			}

			// If no target is found for the described element, the list stays empty and the body
			// is skipped without an error.
			IOutputSettingValuesTarget startTarget = this.GetOutputSettingValuesTargetRelatedToDescribedElement((Token)elementVarToken.TokenID);
			List<string> attributes = new List<string>();
			if(startTarget != null)
			{
				attributes = startTarget.GetAttributes(this._currentProject).ToList();
			}
						
			Action<string> privateMemberSetterFunc = (s) =>
			{
				this._currentAttribute = s;
			};
			
			this.PerformElementListLoop(attributes, loopNT, privateMemberSetterFunc, separatorToken, loopStartIndex, string.Empty);
		}



		/// <summary>
		/// Method which handles the start of a foreach loop on all sub types for the current element. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreach construct, (<see cref="TDLGrammarDefinition.EndForeachSubTypeFound"/>)
		/// </summary>
		private void HandleSubTypeLoopStart()
		{
			// Subtypes can only be looked up for a current entity; without one the method returns
			// without moving _nonTerminalIndex past the loop construct.
			if(this._currentEntity == null)
			{
				return;
			}
			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int loopStartIndex = this._nonTerminalIndex;
			
			IToken separatorToken = null;
			if(loopNT.Tokens.Count > 4)
			{
				separatorToken = loopNT.Tokens[3];
			}

			// Only direct subtypes that are also in the set of entities being generated are
			// iterated, so subtypes outside that set produce no output.
			List<EntityDefinition> toIterateOver = this._currentProject.GetAllDirectSubtypesForEntity(this._currentEntity).Where(e => this._entities.Contains(e)).ToList();
			// Each subtype is exposed through _currentRelatedEntity, so related entity name
			// statements inside the body refer to the subtype.
			this.PerformElementListLoop<EntityDefinition>(toIterateOver, loopNT, v => this._currentRelatedEntity = v, separatorToken, loopStartIndex, null);
		}


		/// <summary>
		/// Method which handles the start of a foreach loop on all entities. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreach construct, (<see cref="TDLGrammarDefinition.EndForeachEntityFound"/>)
		/// </summary>
		private void HandleEntityLoopStart()
		{
			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int entityTokenIndex = this._nonTerminalIndex;
			int numberOfEntities = this._sortedEntities.Count;
			IToken separatorToken = null;
			if(loopNT.Tokens.Count > 4)
			{
				separatorToken = loopNT.Tokens[3];
			}

			this._foreachIndex = 1;
			for(int i = 0; i < numberOfEntities; i++)
			{
				this._currentEntity = this._sortedEntities[i];
				// The element mapping must be set before the body runs, because statements such as
				// the type name and lowest-ordinal lookup read _currentElementMapping.
				this.SetCurrentElementMapping(this._currentEntity);

				this.InnerLoopHandler();

				//write the separator if needed
				if(separatorToken != null && (i < (numberOfEntities-1)))
				{
					this.HandleSeparator(separatorToken);
				}
				//reset the nonTerminalIndex, so we can read it again.
				this._nonTerminalIndex = entityTokenIndex;
				
				// increment the foreach index
				this._foreachIndex++;
			}
			// NonterminalIndex is now pointing to tokens following the entify tokens.
			this._nonTerminalIndex = loopNT.CorrespondingEndNTIndex;
			// All per-entity state is cleared so that statements after the loop do not see values
			// from the last entity.
			this._currentEntity = null;
			this._currentEntityField = null;
			this._currentFieldRelationshipPair = null;
			this._currentRelatedEntity = null;
			this._currentRelatedEntityField = null;
			this._currentUniqueConstraint = null;
		}


		/// <summary>
		/// Method which handles the start of a foreach loop on all related entity fields. Assumes that the _nonTerminalIndex is pointing to the start of the set of tokens defining the foreach construct (i.e. it is pointing to a foreach Start NT).
		/// Upon return, the _nonTerminalIndex is pointing to the first token after the matching foreachEnd non-terminal.
		/// </summary>
		private void HandleRelatedEntityFieldLoopStart()
		{
			// Without a current entity there are no related fields; the method returns without
			// advancing _nonTerminalIndex.
			if(this._currentEntity == null)
			{
				return;
			}

			NonTerminal loopNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int entityTokenIndex = this._nonTerminalIndex;

			bool separatorPresent = false;
			bool filterTargetEntity = false;

			// The token count tells which optional parts are present: 4 means neither, 5 means
			// either a target-entity filter or a separator (told apart by the token ID at index
			// 3), and 6 means both, in that order. Any other count stops the handling with no
			// output.
			switch(loopNT.Tokens.Count)
			{
				case 4:
					break;
				case 5:
					if(loopNT.Tokens[3].TokenID == (int)Token.TargetEntity)
					{
						filterTargetEntity = true;
					}
					else
					{
						separatorPresent = true;
					}
					break;
				case 6:
					separatorPresent = true;
					filterTargetEntity = true;
					break;
				default:
					return;
			}
			IToken separatorToken = null;
			
			if(separatorPresent)
			{
				// When the filter token takes index 3, the separator moves to index 4.
				separatorToken = filterTargetEntity ? loopNT.Tokens[4] : loopNT.Tokens[3];
			}

			// get the field indexed, which is the one in the entity class representation class we're currently iterating over.
			int fieldstoIterateOver = 0;
			var fieldsOnRelatedFields = new List<FieldMappedOntoRelatedField>();
			if(filterTargetEntity)
			{
				// With the filter, only fields read from the current related entity through the
				// current relationship are used; if no relationship is current, the list stays
				// empty.
				foreach(FieldMappedOntoRelatedField relatedField in this._currentEntity.FieldsMappedOntoRelatedFields)
				{
					if((relatedField.MappedField.Field.ContainingElement == this._currentRelatedEntity)
						&& (this._currentEntityRelationship != null)
						&& (relatedField.MappedField.RelationshipUsed == this._currentEntityRelationship))
					{
						fieldsOnRelatedFields.Add(relatedField);
						fieldstoIterateOver++;
					}
				}
			}
			else
			{
				fieldstoIterateOver = this._currentEntity.FieldsMappedOntoRelatedFields.Count;
				fieldsOnRelatedFields.AddRange(this._currentEntity.FieldsMappedOntoRelatedFields);
			}

			this._foreachIndex = 1;
			for(int i = 0; i < fieldstoIterateOver; i++)
			{
				this._currentFieldOnRelatedField = fieldsOnRelatedFields[i];
				// Without the filter, relationship, navigator direction and related entity are
				// taken from each field. With the filter they are left as set by the enclosing
				// loop, which this loop must not overwrite.
				if(!filterTargetEntity)
				{
					this._currentEntityRelationship = this._currentFieldOnRelatedField.MappedField.RelationshipUsed;
					_currentEntityRelationshipViaStartEntity = this._currentFieldOnRelatedField.MappedField.ViaStartNavigator;
					this._currentRelatedEntity = (EntityDefinition)this._currentFieldOnRelatedField.MappedField.Field.ContainingElement;
				}
				this._currentRelatedEntityField = this._currentFieldOnRelatedField.MappedField.Field;
				// _currentType is set per field so type statements in the body use the type of the
				// field mapped onto the related field.
				this._currentType = this._currentFieldOnRelatedField.FieldType.RepresentedType;

				this.InnerLoopHandler();

				//write the separator if needed
				if(separatorPresent && (i < (fieldstoIterateOver -1)))
				{
					this.HandleSeparator(separatorToken);
				}
				//reset the nonTerminalIndex, so we can read it again.
				this._nonTerminalIndex = entityTokenIndex;
				
				// increment the foreach index
				this._foreachIndex++;
			}
			// NonterminalIndex is now pointing to tokens following the related field tokens.
			this._nonTerminalIndex = loopNT.CorrespondingEndNTIndex;
			this._currentFieldOnRelatedField = null;
			// Relationship and related entity are cleared only if this loop set them; in filtered
			// mode they belong to the enclosing loop and must survive.
			if(!filterTargetEntity)
			{
				this._currentEntityRelationship = null;
				this._currentRelatedEntity = null;
			}
			this._currentRelatedEntityField = null;
			this._currentType = null;
		}
		#endregion
	}
}
