namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using BRINENOR.EldeRia.Pro.ApplicationCore;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
	using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
	using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
	using BRINENOR.EldeRia.Pro.DBDriverCore;
	using BRINENOR.EldeRia.Pro.GeneratorCore;
	using BRINENOR.EldeRia.Pro.TDLParser;
	using BRINENOR.Tools.Algorithmia.Graphs;
	using BRINENOR.Tools.Algorithmia.GeneralExtensions;
	using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
	using CustomProperties = BRINENOR.EldeRia.Pro.Core.GeneralDataStructures.CustomProperties;

	/// <summary>
	/// Class which contains the actual logic for the streamed text concerning entities to
	/// produce generation output.
	/// </summary>
	public partial class Interpreter
	{
		/// <summary>
		/// Handles an if control structure whose condition compares a string value of the element in scope with one or more given values.
		/// </summary>
		private void HandleIfStringValueEqualsStart()
		{
			NonTerminal nt = _parseTree[_nonTerminalIndex];
			// The grammar puts an optional not-operator at token 2, which shifts the target and
			// value tokens one slot to the right.
			var negate = (nt.Tokens[2].TokenID == (int) Token.NotOperator);
			int indexOfTarget = negate ? 4 : 3;

			var target = nt.Tokens[indexOfTarget];
			var token = nt.Tokens[indexOfTarget + 1];
			// Starts empty so an element not in scope compares as the empty string instead of
			// throwing; a match list with an empty item then matches an out-of-scope element.
			string sourceValue = String.Empty;
			// Quotes are stripped and the literal is split on commas, so "A, B" matches either A
			// or B; surrounding spaces are trimmed in the comparison below.
			string[] valuesToMatchAgainst = token.LiteralMatchedTokenText.Replace("\"", "").Split(',');

			switch((Token)target.TokenID)
			{
				case Token.MappedFieldKeyword:
					if(_currentSPParameter != null)
					{
						sourceValue = _currentSubElementMapping.MappedTarget.FieldName;
					}
					break;
				case Token.MappedSPCallKeyword:
					if(_currentSPCall != null)
					{
						sourceValue = _currentElementMapping.MappedTarget.Name;
					}
					break;
				case Token.ProjectProviderNameKeyword:
					sourceValue = _currentProject.CreateConnectionStringKeyNameForDatabase(_currentDriverID);
					break;
				case Token.CustomInterfaceNameKeyword:
					sourceValue = _currentAdditionalInterface ?? String.Empty;
					break;
				case Token.EntityNameKeyword:
					if(_currentEntity != null)
					{
						sourceValue = _currentEntity.Name;
					}
					break;
				case Token.SPCallParameterNameKeyword:
					if(_currentSPParameter != null)
					{
						sourceValue = _currentSPParameter.Name;
					}
					break;
				case Token.SPCallNameKeyword:
					if(_currentSPCall != null)
					{
						sourceValue = _currentSPCall.Name;
					}
					break;
				case Token.TypedListNameKeyword:
					if(_currentTypedList != null)
					{
						sourceValue = _currentTypedList.Name;
					}
					break;
				case Token.TypedViewNameKeyword:
					if(_currentTypedView != null)
					{
						sourceValue = _currentTypedView.Name;
					}
					break;
				case Token.ValueTypeNameKeyword:
					if(_currentValueType != null)
					{
						sourceValue = _currentValueType.Name;
					}
					break;
				case Token.CustomPropertyNameKeyword:
					sourceValue = _currentCustomProperty.Key;
					break;
				case Token.CustomPropertyValueKeyword:
					sourceValue = _currentCustomProperty.Value;
					break;
				case Token.FieldEntityNameKeyword:
					if(_currentEntityField != null)
					{
						sourceValue = _currentEntityField.ContainingElement.Name;
					}
					break;
				case Token.FieldNameKeyword:
					if(_currentEntityField != null)
					{
						sourceValue = _currentEntityField.Name;
					}
					break;
				case Token.FieldSequenceOrSchemaForKeyword:
					if(_currentEntityField != null)
					{
						if((_currentSubElementMapping != null) && (_currentSubElementMapping.SequenceToUse != null))
						{
							sourceValue = _currentSubElementMapping.SequenceToUse.Name;
						}
					}
					break;
				case Token.OtherEntityIntemediateEntityNameKeyword:
					if((_currentEntityRelationship != null) && (_currentEntityRelationship.RelationshipType == EntityRelationshipType.ManyToMany))
					{
						sourceValue = ((IndirectRelationshipEdge) _currentEntityRelationship).DetermineIntermediateEntity().Name;
					}
					break;
				case Token.RelationshipNavigatorNameKeyword:
					if(_currentEntityRelationship != null)
					{
						// The navigator returned depends on the side the relationship is visited
						// from: via the start entity the start navigator is used, otherwise the
						// end navigator.
						sourceValue = _currentEntityRelationshipViaStartEntity
							? _currentEntityRelationship.StartEntityNavigator : _currentEntityRelationship.EndEntityNavigator;
					}
					break;
				case Token.RelatedEntityNameKeyword:
					if(_currentRelatedEntity != null)
					{
						sourceValue = _currentRelatedEntity.Name;
					}
					break;
				case Token.RelatedFieldNameKeyword:
					if(_currentRelatedEntityField != null)
					{
						sourceValue = _currentRelatedEntityField.Name;
					}
					break;
				case Token.RelationshipPKSideFKSideFieldNameKeyword:
					if(_currentFieldRelationshipPair != null)
					{
						// Field pairs are read as Value1 on the pk side and Value2 on the fk side,
						// so when the current entity is on the pk side the pk-side field name
						// comes from Value2 here and Value1 is used for the fk side.
						sourceValue = CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship()
							? _currentFieldRelationshipPair.Value2.Name : _currentFieldRelationshipPair.Value1.Name;
					}
					break;
				case Token.RelationshipPKSideNavigatorNameKeyword:
					if(_currentEntityRelationship != null)
					{
						// The pk-side navigator is the one opposite the visiting side, which is
						// the reverse of RelationshipNavigatorNameKeyword.
						sourceValue = _currentEntityRelationshipViaStartEntity
							? _currentEntityRelationship.EndEntityNavigator : _currentEntityRelationship.StartEntityNavigator;
					}
					break;
				case Token.RelationshipPKSideEntityKeyword:
					if(_currentEntityRelationship != null)
					{
						// Assumes the vertex opposite the visiting side is the pk side; the
						// fk-side entity case below uses the visiting side's vertex.
						sourceValue = _currentEntityRelationshipViaStartEntity
							? _currentEntityRelationship.EndVertex.Name : _currentEntityRelationship.StartVertex.Name;
					}
					break;
				case Token.RelationshipFKSideFieldNameKeyword:
					if(_currentFieldRelationshipPair != null)
					{
						sourceValue = CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship()
							? _currentFieldRelationshipPair.Value1.Name : _currentFieldRelationshipPair.Value2.Name;
					}
					break;
				case Token.RelationshipFKSideEntityKeyword:
					if(_currentEntityRelationship != null)
					{
						sourceValue = _currentEntityRelationshipViaStartEntity
							? _currentEntityRelationship.StartVertex.Name : _currentEntityRelationship.EndVertex.Name;
					}
					break;
				case Token.RootNamespaceKeyword:
					sourceValue = _executingGenerator.RootNamespaceToUse;
					break;
				case Token.SPCallResultSetCatalogNameKeyword:
				{
					if(_currentElementMapping != null)
					{
						sourceValue = _currentElementMapping.MappedTarget.ContainingSchema.ParentCatalog.CatalogName;
					}
					break;
				}
				case Token.SubElementNameKeyword:
					if(_currentSubElementMapping != null)
					{
						sourceValue = _currentSubElementMapping.MappedTarget.FieldName;
					}
					break;
				case Token.SubElementParentNameKeyword:
					if(_currentSubElementMapping != null)
					{
						sourceValue = _currentSubElementMapping.MappedTarget.Parent.Name;
					}
					break;
				case Token.SubElementParentSchemaOwnerKeyword:
				{
					if(_currentElementMapping != null)
					{
						// The element mapping takes precedence; the sub element's parent schema is
						// used only when no element mapping is set.
						sourceValue = _currentElementMapping.MappedTarget.ContainingSchema.SchemaOwner;
					}
					else if(_currentSubElementMapping != null)
					{
						sourceValue = _currentSubElementMapping.MappedTarget.Parent.ContainingSchema.SchemaOwner;
					}
					break;
				}
				case Token.TemplateGroupNameKeyword:
					sourceValue = _executingGenerator.TemplateGroupToUse;
					break;
				case Token.TemplateBindingsNameKeyword:
					sourceValue = _executingGenerator.GetTemplateBindingsName(this.TemplateID, this.TemplateBindingDefinitionName);
					break;
				case Token.TypedListFieldAdapterNameKeyword:
					if(_currentTypedListField != null)
					{
						sourceValue = _currentTypedListField.MappedFieldInstance.ContainingElement.Name;
					}
					break;
				case Token.TypedListFieldNameKeyword:
					if(_currentTypedListField != null)
					{
						sourceValue = _currentTypedListField.FieldAlias;
					}
					break;
				case Token.TypedViewFieldNameKeyword:
					if(_currentTypedViewField != null)
					{
						sourceValue = _currentTypedViewField.Name;
					}
					break;
				case Token.TypeOfFieldKeyword:
					// Field type lookup order is entity field, then typed view field, then typed
					// list field; the first one in scope wins.
					if(_currentEntityField != null)
					{
						sourceValue = _currentEntityField.FieldType.RepresentedType.FullName;
					}
					else
					{
						if(_currentTypedViewField != null)
						{
							sourceValue = _currentTypedViewField.FieldType.RepresentedType.FullName;

						}
						else
						{
							if(_currentTypedListField != null)
							{
								sourceValue = _currentTypedListField.MappedFieldInstance.FieldType.RepresentedType.FullName;
							}
						}
					}
					break;
				// A target keyword not valid in this construct is emitted as literal text and the
				// if body is skipped.
				default:
					HandleIfError();
					return;
			}
			bool passedComparison = false;
			for(int i = 0; i < valuesToMatchAgainst.Length; i++)
			{
				// Case-insensitive, invariant-culture match against any of the listed values; e.g.
				// "Customer" matches a list of "order, customer". Every value is visited, there is
				// no early exit.
				passedComparison |= valuesToMatchAgainst[i].Trim().ToLower(CultureInfo.InvariantCulture) ==
										sourceValue.Trim().ToLower(CultureInfo.InvariantCulture);
			}

			// if the passed compare is false, and we have to negate, then internally we have to execute body. If the passed compare is true and we don't
			// have to negate, we have to execute the body as well.
			passedComparison ^= negate;
			PerformExecuteIfBody(nt, passedComparison);
		}


		/// <summary>
		/// Handles an if control structure whose condition contains the targetting setting value to retrieve which is correct, if the
		/// targeting the setting is specified in a supercategory node within the category structure.
		/// </summary>
		private void HandleIfSettingValueEqualsStart()
		{
			NonTerminal nt = _parseTree[_nonTerminalIndex];
			var negate = (nt.Tokens[2].TokenID == (int) Token.NotOperator);
			int indexOfTarget = negate ? 4 : 3;

			var target = nt.Tokens[indexOfTarget];
			var describedTarget = nt.Tokens[indexOfTarget + 1];
			var token = nt.Tokens[indexOfTarget + 2];

			// Can return null when the keyword has no matching element in scope; the comparison
			// then stays false before negation.
			IOutputSettingValuesTarget settingValueTarget = this.GetOutputSettingValuesTargetRelatedToDescribedElement((Token)target.TokenID);
			// target = the node to read the setting value from.
			// descibedTarget = the name of the setting to check
			// token = the value to match against the setting.
			string nameOfSettingToCheck = describedTarget.LiteralMatchedTokenText.Replace("\"", "");
			string valueToCompareWith = token.LiteralMatchedTokenText.Replace("\"", "");

			bool passedComparison = false;
			if((settingValueTarget != null))
			{
				// A setting value of null is compared as the empty string, so comparing against ""
				// passes for an unset setting.
				passedComparison = ((settingValueTarget.OutputSettingValues.GetRealSettingValue(nameOfSettingToCheck, _currentProject) ??
									String.Empty).ToString()).Equals(valueToCompareWith, StringComparison.InvariantCultureIgnoreCase);
			}
			// if the passed compare is false, and we have to negate, then internally we have to execute body. If the passed compare is true and we don't
			// have to negate, we have to execute the body as well.
			passedComparison ^= negate;
			PerformExecuteIfBody(nt, passedComparison);
		}


		/// <summary>
		/// Handles a if control structure whose condition is a check to see whether the the current relation is hidden when it's mapped onto a field or is inherited.
		/// </summary>
		private void HandleIfMappedFieldRelationIsHiddenStart()
		{
			if(_currentEntityRelationship == null)
			{
				HandleIfError();
				return;
			}
			NonTerminal nt = _parseTree[_nonTerminalIndex];
			// target in current context is always (in the parser tree) RelationshipPKSIdeNavigatorNameKeyword. This means the condition is whether the navigator from
			// the pk side to fk side is places hidden or not.
			var negate = (nt.Tokens[2].TokenID == (int)Token.NotOperator);

			// True when the navigator on the visiting side is null or empty, that is, the
			// relationship is not exposed on this side.
			bool executeIfBody = _currentEntityRelationshipViaStartEntity ? string.IsNullOrEmpty(_currentEntityRelationship.StartEntityNavigator) : string.IsNullOrEmpty(_currentEntityRelationship.EndEntityNavigator);
			executeIfBody ^= negate;
			PerformExecuteIfBody(nt, executeIfBody);
		}


		/// <summary>
		/// Handles an if control structure whose condition is a check to see whether the opposite side of the current relationship is specified or not.
		/// </summary>
		private void HandleIfOppositeRelationPresentStart()
		{
			if(_currentEntityRelationship == null)
			{
				HandleIfError();
				return;
			}
			NonTerminal nt = _parseTree[_nonTerminalIndex];
			// target in current context is always (in the parser tree) RelationshipPKSIdeNavigatorNameKeyword. This means the condition is whether the navigator from
			// the pk side to fk side is present or not.
			var negate = (nt.Tokens[2].TokenID == (int)Token.NotOperator);

			// Checks the navigator on the opposite side, so this is true when the other end of the
			// relationship has a navigator.
			bool executeIfBody = _currentEntityRelationshipViaStartEntity ? !string.IsNullOrEmpty(_currentEntityRelationship.EndEntityNavigator) : !string.IsNullOrEmpty(_currentEntityRelationship.StartEntityNavigator);
			executeIfBody ^= negate;
			PerformExecuteIfBody(nt, executeIfBody);
		}


		/// <summary>
		/// Handles an if control structure whose condition is a check to see whether the current relationship which is in the given focus (_currentEntityRelationship) is inherited
		/// (thus implicitly inherited from the tph or tpt base relationship) or not.
		/// </summary>
		private void HandleIfRelationIsInheritedStart()
		{
			if((_currentEntityRelationship == null) || (_currentEntity == null))
			{
				HandleIfError();
				return;
			}
			NonTerminal nt = _parseTree[_nonTerminalIndex];
			var negate = (nt.Tokens[2].TokenID == (int)Token.NotOperator);

			// the relationship is inherited if the current focus element (the entity we're generating for) is not the start entity, in that case it must be the
			// end entity of the focus relationship.
			bool executeIfBody = _currentEntityRelationshipViaStartEntity ? _currentEntityRelationship.StartVertex != _currentEntity : _currentEntityRelationship.EndVertex != _currentEntity;
			executeIfBody ^= negate;
			PerformExecuteIfBody(nt, executeIfBody);
		}



		/// <summary>
		/// Writes the .NET type to Emit to the output stream as a string which is appropriate for the current language to use.
		/// </summary>
		/// <param name="typeToEmit">the .net type to emit</param>
		private void EmitDotNetType(Type typeToEmit)
		{
			_outputStream.Write(GeneratorUtils.GetDotNetTypeAsString(typeToEmit, _executingGenerator));
		}


		/// <summary>
		/// Breaks long lines if the amount of loopiterations on the current line exceeds the max. allowed loop iterations on one line.
		/// </summary>
		private void BreakLongLines()
		{
			// The counter is only incremented in the parameter loop, so this breaks lines only
			// there; the line concatenator lets languages needing one continue the statement.
			if(_amountLoopIterationsOnCurrentLine > MaxIterationsOnOneLine)
			{
				_outputStream.Write(" {0}{1}", _executingGenerator.LanguageToUse.LineConcatenator, CrLf);
				_amountLoopIterationsOnCurrentLine = 0;
			}
		}


		/// <summary>
		/// Checks if current entity is on the pk side of the current relationship by looking at either the start vertex or end vertex of the current relationship and the status of the
		/// currently placed traversal flag.
		/// </summary>
		private bool CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship()
		{
			// Only normal relationships have a pk side; indirect relationships and a missing
			// entity report false.
			NormalRelationshipEdge relationshipToUse = _currentEntityRelationship as NormalRelationshipEdge;
			if((relationshipToUse == null) || (_currentEntity == null))
			{
				return false;
			}
			// if we're visiting the relation from the start entity side, and if the start entity is on the pk side, we're on the pk side, if we're not visiting from the start
			// entity side and the start entity side isn't on the pk side, we're on the pk side as well.
			return (_currentEntityRelationshipViaStartEntity && relationshipToUse.StartEntityIsPkSide) || (!_currentEntityRelationshipViaStartEntity &&
					!relationshipToUse.StartEntityIsPkSide);
		}


		private void SetCurrentElementMapping(GroupableModelElement sourceElement)
		{
			if(sourceElement == null)
			{
				return;
			}
			// Mapping lookup is per driver, so the same element can map differently for each
			// database.
			_currentElementMapping = _currentProject.GetGroupableModelElementMapping(sourceElement, _currentDriverID);
			if((_currentElementMapping == null) && (sourceElement is TypedViewDefinition))
			{
				// check if it's mapped onto a sproc.
				_currentElementMapping = _currentProject.GetGroupableModelElementMapping(sourceElement, _currentDriverID, true);
			}
			if((_currentElementMapping != null) && (_currentElementMapping.MappedTarget != null))
			{
				switch(_currentElementMapping.MappedTarget.ElementType)
				{
					// A plain stored procedure target keeps whatever sp call is already set.
					case ProjectElementMapTargetElementType.StoredProcedure:
						break;
					case ProjectElementMapTargetElementType.ResultsetForStoredProcedure:
						// find a mapped sp call mapped onto this sproc.
						var resultset = (DBStoredProcedureResultset)_currentElementMapping.MappedTarget;
						MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition>
							mappedSPCallsPerTargetElement = _currentProject.GetAllMappedSPCallsPerTarget(_executingGenerator.DriverID);
						// When several sp calls target the same procedure, the first by name
						// ordering is chosen so the result is deterministic.
						_currentSPCall = mappedSPCallsPerTargetElement.GetValues(resultset.OwningStoredProcedure, true).OrderBy<SPCallDefinition, string>
							(sc => sc.Name, ApplicationUtils.GetNameOrderingComparer()).FirstOrDefault();
						break;
					default:
						// Any other target type clears the sp call so a stale call from a previous
						// element isn't used.
						_currentSPCall = null;
						break;
				}
			}
		}

		private void SetCurrentSubElementMapping(IFieldElementCore subElement)
		{
			SetCurrentSubElementMapping(subElement, subElement.ContainingElement);
		}

		private void SetCurrentSubElementMapping(IFieldElementCore subElement, GroupableModelElement containingElement)
		{
			if(subElement == null)
			{
				return;
			}
			this._currentSubElementMapping = _currentProject.GetGroupableModelSubElementMapping(subElement, containingElement, _currentDriverID);
			// Falls back to the element mapping's own field mappings when the driver-level lookup
			// finds nothing and the element mapping belongs to the same containing element.
			if((_currentSubElementMapping == null) && (_currentElementMapping != null) && (_currentElementMapping.MappedElement == containingElement))
			{
				_currentSubElementMapping = _currentElementMapping.GetFieldMappingOfField(subElement);
			}
		}

		private void SetMappedField()
		{
			this._mappedField = this._currentSubElementMapping == null ? null : this._currentSubElementMapping.MappedTarget;
		}


		/// <summary>
		/// Gets the output setting values target related to the described target 
		/// </summary>
		private IOutputSettingValuesTarget GetOutputSettingValuesTargetRelatedToDescribedElement(Token tokenID)
		{
			IOutputSettingValuesTarget toReturn = null;

			switch(tokenID)
			{
				case Token.ProjectKeyword:
					toReturn = _currentProject;
					break;
				case Token.EntityKeyword:
					toReturn = _currentEntity;
					break;
				case Token.ValueTypeKeyword:
					toReturn = _currentValueType;
					break;
				case Token.FieldKeyword:
				case Token.FieldIndexKeyword:
					toReturn = _currentEntityField;
					break;
				case Token.MappedFieldKeyword:
					toReturn = _currentFieldOnRelatedField;
					break;
				case Token.RelationshipKeyword:
					// Throws when no relationship is in scope, since the relationship is
					// dereferenced without a null check.
					toReturn = _currentEntityRelationshipViaStartEntity ? _currentEntityRelationship.GetStartNavigatorAsObject() : _currentEntityRelationship.GetEndNavigatorAsObject();
					break;
				case Token.TypedListKeyword:
					toReturn = this._currentTypedList;
					break;
				case Token.TypedViewKeyword:
					toReturn = this._currentTypedView;
					break;
				case Token.TypedListFieldKeyword:
					toReturn = this._currentTypedListField;
					break;
				case Token.TypedViewFieldKeyword:
					toReturn = this._currentTypedViewField;
					break;
				case Token.SPCallKeyword:
				case Token.SPCallParameterKeyword:
				case Token.SPCallParameterWithIndexKeyword:
					toReturn = _currentSPCall;
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Handles a control structure which is placed out of context: it's handled as literal text and its if body isn't executed.
		/// </summary>
		private void HandleIfError()
		{
			NonTerminal currentNT = _parseTree[_nonTerminalIndex];
			// The construct text is written as literal output before the else branch runs.
			HandleLiteralText();
			PerformExecuteIfBody(currentNT, false);
		}


		/// <summary>
		/// Precedence is entity, value type, typed view, typed list, then sp call; the first
		/// non-null wins.
		/// </summary>
		private IGroupableElement GetGroupableElementInScope()
		{
			if(_currentEntity != null)
			{
				return _currentEntity;
			}
			if(_currentValueType != null)
			{
				return _currentValueType;
			}
			if(_currentTypedView != null)
			{
				return _currentTypedView;
			}
			if(_currentTypedList != null)
			{
				return _currentTypedList;
			}
			if(_currentSPCall != null)
			{
				return _currentSPCall;
			}
			return null;
		}


		private IEnumerable<string> GetAdditionalInterfacesForGroupableModelElementInScope()
		{
			var elementInScope = this.GetGroupableElementInScope();
			if(elementInScope == null)
			{
				return new List<string>();
			}
			return elementInScope.GetAdditionalInterfaces(_currentProject);
		}


		private IEnumerable<string> GetAdditionalNamespacesForGroupableModelElementInScope()
		{
			var elementInScope = this.GetGroupableElementInScope();
			if(elementInScope == null)
			{
				return new List<string>();
			}
			return elementInScope.GetAdditionalNamespaces(_currentProject);
		}


		private bool HasCustomProperties(Token element)
		{
			bool toReturn = false;
			IOutputSettingValuesTarget target = this.GetOutputSettingValuesTargetRelatedToDescribedElement(element);
			if(target != null)
			{
				CustomProperties binding = target.OutputSettingValues.CustomProperties;
				toReturn = ((binding != null) && (binding.Count > 0));
			}
			return toReturn;
		}


		private IFieldType GetTypeOfFieldInScope()
		{
			if(_currentEntityField != null)
			{
				return _currentEntityField.FieldType;
			}
			if(_currentSPParameter != null)
			{
				return _currentSPParameter.FieldType;
			}
			if(_currentFieldOnRelatedField != null)
			{
				return _currentFieldOnRelatedField.FieldType;
			}
			if(_currentTypedViewField != null)
			{
				return _currentTypedViewField.FieldType;
			}
			if(_currentTypedListField != null)
			{
				return _currentTypedListField.MappedFieldInstance.FieldType;
			}
			return null;
		}


		/// <summary>
		/// Loops like a foreach over a list of elements, and sets the member indicated pointed to with the setter argument.
		/// 
		/// </summary>
		/// <typeparam name="TElement">The type of element to use</typeparam>
		/// <param name="toEnumerate">List to enumerate</param>
		/// <param name="current">current nonterminal</param>
		/// <param name="privateMemberSetterFunc">Action to set member pointed by current member variable</param>
		/// <param name="separatorToken">Separator token which should be used in the output as separator, i.e. ',' or whatever. If null, ignored</param>
		/// <param name="loopCodeStart">NT index where the loop code should return to, perform loop again.</param>
		/// <param name="resetValue">value to reset the member variable pointed by the setter action pointer</param>
		private void PerformElementListLoop<TElement>(IList<TElement> toEnumerate, NonTerminal current, Action<TElement> privateMemberSetterFunc, IToken separatorToken,
					int loopCodeStart, TElement resetValue = default)
		{
			// The index is 1-based for templates and restarts for every loop.
			_foreachIndex = 1;
			int totalAmountElements = toEnumerate.Count;

			for(int i = 0; i < totalAmountElements;i++)
			{
				privateMemberSetterFunc(toEnumerate[i]);
				this.InnerLoopHandler();
				// only put separator if it's not last element
				if((separatorToken != null) && (i < (totalAmountElements - 1)))
				{
					HandleSeparator(separatorToken);
				}
				// Each iteration rewinds to the loop body start so the same template statements
				// run again for the next element.
				_nonTerminalIndex = loopCodeStart;
				_foreachIndex++;
			}

			// set to end token
			_nonTerminalIndex = current.CorrespondingEndNTIndex;
			privateMemberSetterFunc(resetValue);
		}


		/// <summary>
		/// Loops like a foreach over a list of sp call parameters, and sets the member indicated pointed to with the setter argument.
		/// 
		/// </summary>
		/// <param name="current">current nonterminal</param>
		/// <param name="parametersToWalk">List to enumerate</param>
		/// <param name="separatorToken">Separator token which should be used in the output as separator, i.e. ',' or whatever. If null, ignored</param>
		/// <param name="loopCodeStart">NT index where the loop code should return to, perform loop again.</param>
		private void PerformParameterLoop(NonTerminal current, IList<SPCallParameterDefinition> parametersToWalk, IToken separatorToken, int loopCodeStart)
		{
			// Line breaking counts parameters per output line, so the counter starts at zero for
			// every parameter loop.
			_amountLoopIterationsOnCurrentLine = 0;	// reset
			int totalAmountElements = parametersToWalk.Count;
			_foreachIndex = 1;

			for(int i = 0; i < totalAmountElements; i++)
			{
				var parameter = parametersToWalk[i];
				_currentSPParameter = parameter;
				// The parameter's mapping must be set before the body runs so mapped field
				// keywords see this parameter.
				this.SetCurrentSubElementMapping(parameter);
				this.InnerLoopHandler();
				_amountLoopIterationsOnCurrentLine++;
				// only put separator if it's not last element
				if((separatorToken != null) && (i < (totalAmountElements - 1)))
				{
					HandleSeparator(separatorToken);
				}
				// Runs after the separator so a line concatenator follows the comma, not precedes
				// it.
				BreakLongLines();
				_nonTerminalIndex = loopCodeStart;
				_foreachIndex++;
			}

			// set to end token
			_nonTerminalIndex = current.CorrespondingEndNTIndex;
			// Both are cleared so parameter keywords used after the loop don't see the last
			// parameter.
			_currentSPParameter = null;
			this._currentSubElementMapping = null;
		}


		/// <summary>
		/// Executes either the if body or the else block of the current if control structure.
		/// </summary>
		/// <param name="current">current nonterminal</param>
		/// <param name="executeIfBody">if true, execution will continue as if it was an if control structure, if false
		/// execution will continue with the else control structure</param>
		private void PerformExecuteIfBody(NonTerminal current, bool executeIfBody)
		{
			// jump to endif or else control structure, so when an else is found we know it's part of this block.
			if(executeIfBody)
			{
				// Skips past the if statement itself into its body.
				_nonTerminalIndex++;
				this.InnerIfHandler();
				return;
			}
			HandleExecuteElseBlock(current);
		}


		/// <summary>
		/// Gets the loop element type which is specified on the header of a loop, i.e. PerEntity, PerPKField, or whatever else is specified.
		/// </summary>
		/// <returns>InheritanceHierarchyType enum value to indicate the loop element type to perform the loop for</returns>
		private static InheritanceHierarchyType GetSpecifiedHierarchyTypeInCurrentToken(NonTerminal current, int index)
		{
			// Unknown hierarchy tokens default to the target entity only.
			InheritanceHierarchyType toReturn = InheritanceHierarchyType.TargetEntityOnly;

			switch((Token)current.Tokens[index].TokenID)
			{
				case Token.HierarchyForTargetEntityOnly:
					toReturn = InheritanceHierarchyType.TargetEntityOnly;
					break;
				case Token.HierarchyForTPHAndTPCHierarchy:
					toReturn = InheritanceHierarchyType.HierarchyForInheritance;
					break;
				case Token.HierarchyForTPTHierarchy:
					toReturn = InheritanceHierarchyType.HierarchyForTPT;
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Checks if the current entity has any field with custom properties defined.
		/// </summary>
		private bool CheckIfCurrentEntityHasAFieldWithCustomProperties()
		{
			if(_currentEntity == null)
			{
				return false;
			}

			bool toReturn = false;
			IFieldElementCore oldEntityField = _currentEntityField;
			// Temporarily points the current field at each field because HasCustomProperties reads
			// the field in scope; the previous field is restored afterwards.
			foreach(var field in _currentEntity.GetAllFieldsInElement(false))
			{
				_currentEntityField = field;
				toReturn |= this.HasCustomProperties(Token.FieldKeyword);
			}
			_currentEntityField = oldEntityField;

			return toReturn;
		}

		#region Class Property Definitions
		/// <summary>
		/// Stream to write output to
		/// </summary>
		public StreamWriter OutputStream
		{
			set
			{
				_outputStream = value;
			}
			get
			{
				return _outputStream;
			}
		}


		/// <summary>
		/// the generator tree
		/// </summary>
		public List<NonTerminal> ParseTree
		{
			set
			{
				_parseTree = value;
			}
			get
			{
				return _parseTree;
			}
		}


		/// <summary>
		/// Gets the EldeRia Pro version.
		/// </summary>
		public string ElderiaProVersion
		{
			get
			{
				return _elderiaProVersion;
			}
			set
			{
				_elderiaProVersion = value;
			}
		}


		/// <summary>
		/// Gets or sets the current entity.
		/// </summary>
		public EntityDefinition CurrentEntity
		{
			get
			{
				return _currentEntity;
			}
			set
			{
				this._currentEntity = value;
				// Setting an element also refreshes its element mapping for the current driver; a
				// null value leaves the previous mapping in place.
				this.SetCurrentElementMapping(value);
			}
		}


		/// <summary>
		/// Gets or sets the current value type.
		/// </summary>
		public ValueTypeDefinition CurrentValueType
		{
			get
			{
				return _currentValueType;
			}
			set
			{
				this._currentValueType = value;
				this.SetCurrentElementMapping(value);
			}
		}


		/// <summary>
		/// Gets the current typed list.
		/// </summary>
		public TypedListDefinition CurrentTypedList
		{
			get
			{
				return _currentTypedList;
			}
			set
			{
				this._currentTypedList = value;
				// no mapping for typed lists.
			}
		}


		/// <summary>
		/// Gets or sets the current typed view.
		/// </summary>
		public TypedViewDefinition CurrentTypedView
		{
			get
			{
				return _currentTypedView;
			}
			set
			{
				this._currentTypedView = value;
				this.SetCurrentElementMapping(value);
			}
		}


		/// <summary>
		/// Gets the current SP call.
		/// </summary>
		public SPCallDefinition CurrentSPCall
		{
			get
			{
				return _currentSPCall;
			}
			set
			{
				this._currentSPCall = value;
				this.SetCurrentElementMapping(value);
			}
		}

		#endregion
	}
}
