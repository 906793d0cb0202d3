/*
 * Emits template output by dispatching the non-terminal at _nonTerminalIndex in _parseTree to a
 * handler chosen by its NonTerminalType, and implements three of those handlers directly. The
 * handlers share the interpreter's state: they write to _outputStream, read the current project,
 * entity, related entity and relationship, and may move _nonTerminalIndex forward to skip a block.
 * A user code region start records its name in _lastUserRegionName, and the matching
 * UserCodeRegionEnd case clears it again. Setting value statements and FK reference calls compute
 * text from project metadata and write it straight to the output stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.LptParser;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	public partial class Interpreter
	{
		/// <summary>
		/// Compared against a token's TokenID in HandleUserCodeRegionStart to decide whether the
		/// region name is given as a quoted string or must be resolved as a named element.
		/// </summary>
		private const int StringLiteralTokenId = 139;


#region TDL Module Generation Functions
	/// <summary>
	/// Acts on the non-terminal at _nonTerminalIndex only. The switch has no default branch, so a
	/// NonTerminalType that matches no case writes nothing and changes no state.
	/// </summary>
	private void HandleNonTerminal()
		{
			// DECL Add handling routines for new TDL items here
			switch(_parseTree[_nonTerminalIndex].Type)
			{
				// Element loop constructs: each case starts iteration over one kind of metadata
				// element, such as entities, fields, relations, parameters or typed views.
				case NonTerminalType.ActionStoredProcedureCall:
					HandleActionStoredProcedureCallLoopStart();
					break;
				case NonTerminalType.AdditionalInterfaces:
					HandleAdditionalInterfacesLoopStart();
					break;
				case NonTerminalType.AdditionalNamespaces:
					HandleAdditionalNamespacesLoopStart();
					break;
				case NonTerminalType.Attribute:
					HandleAttributeLoopStart();
					break;
				case NonTerminalType.CustomProperty:
					HandleCustomPropertyLoopStart();
					break;
				case NonTerminalType.EntityField:
					HandleEntityFieldLoopStart();
					break;
				case NonTerminalType.Entity:
					HandleEntityLoopStart();
					break;
				case NonTerminalType.EntityRelation:
					HandleEntityRelationLoopStart();
					break;
				case NonTerminalType.InputParameter:
					HandleInputParameterLoopStart();
					break;
				case NonTerminalType.OutputParameter:
					HandleOutputParameterLoopStart();
					break;
				case NonTerminalType.Parameter:
					HandleParameterLoopStart();
					break;
				case NonTerminalType.PrimaryKeyEntityField:
					HandlePrimaryKeyEntityFieldLoopStart();
					break;
				case NonTerminalType.RelatedEntityField:
					HandleRelatedEntityFieldLoopStart();
					break;
				case NonTerminalType.RelatedEntity:
					HandleRelatedEntityLoopStart();
					break;
				case NonTerminalType.RelatedEntityPrimaryKeyField:
					HandleRelatedEntityPrimaryKeyFieldLoopStart();
					break;
				case NonTerminalType.RetrievalStoredProcedureCall:
					HandleRetrievalStoredProcedureCallLoopStart();
					break;
				case NonTerminalType.RelationFieldIsInFkSide:
					HandleRelationFieldIsInFkSideLoopStart();
					break;
				case NonTerminalType.RelationField:
					HandleRelationFieldLoopStart();
					break;
				case NonTerminalType.SubType:
					HandleSubTypeLoopStart();
					break;
				case NonTerminalType.TypedListField:
					HandleTypedListFieldLoopStart();
					break;
				case NonTerminalType.TypedList:
					HandleTypedListLoopStart();
					break;
				case NonTerminalType.TypedViewField:
					HandleTypedViewFieldLoopStart();
					break;
				case NonTerminalType.TypedView:
					HandleTypedViewLoopStart();
					break;
				case NonTerminalType.ValueType:
					HandleValueTypeLoopStart();
					break;
                case NonTerminalType.UniqueConstraintEntityField:
                    HandleUniqueConstraintEntityFieldLoopStart();
                    break;
                case NonTerminalType.UniqueConstraint:
                    HandleUniqueConstraintLoopStart();
                    break;

				// Conditional constructs: each case starts a handler that evaluates one condition
				// for the template block it opens.
				case NonTerminalType.ConvertNulledReferenceTypesToDefaultValueStart:
					HandleConvertNulledReferenceTypesToDefaultValueStart();
					break;
				case NonTerminalType.IfEntityFieldContainedInCurrentEntity:
					HandleIfEntityFieldContainedInCurrentEntity();
					break;
				case NonTerminalType.IfEntityIsAliased:
					HandleIfEntityIsAliased();
					break;
				case NonTerminalType.IfGenerateAsNullableTypeStart:
					HandleIfGenerateAsNullableTypeStart();
					break;
				case NonTerminalType.IfHasCustomPropertyStart:
					HandleIfHasCustomPropertyStart();
					break;
				// The generic handler receives the collection that matches the construct, so one
				// method serves entities, typed views, typed lists and value types.
				case NonTerminalType.IfHasEntityIfHasEntitiesStart:
					HandleIfHasElementStart<EntityDefinition>(_entities);
					break;
				case NonTerminalType.IfHasEntityFieldStart:
					HandleIfHasEntityFieldStart();
					break;
				case NonTerminalType.IfHasFieldsStart:
					HandleIfHasFieldsStart();
					break;
				case NonTerminalType.IfHasForeignKeyFieldStart:
					HandleIfHasForeignKeyFieldStart();
					break;
				case NonTerminalType.IfHasForfStart:
					HandleIfHasForfStart();
					break;
				case NonTerminalType.IfHasInputAndOutputParametersStart:
					HandleIfHasInputAndOutputParametersStart();
					break;
				case NonTerminalType.IfHasMappedFieldRelationStart:
					HandleIfHasMappedFieldRelationStart();
					break;
				case NonTerminalType.IfHasMultipleCatalogsStart:
					HandleIfHasMultipleCatalogsStart();
					break;
				case NonTerminalType.IfHasParameterStart:
					HandleIfHasParameterStart();
					break;
				case NonTerminalType.IfHasPrimaryKeyStart:
					HandleIfHasPrimaryKeyStart();
					break;
				case NonTerminalType.IfHasRelationStart:
					HandleIfHasRelationStart();
					break;
				case NonTerminalType.IfHasTypeConverterDefinedStart:
					HandleIfHasTypeConverterDefinedStart();
					break;
				case NonTerminalType.IfHasTypedViewIfHasTypedViewsStart:
					HandleIfHasElementStart<TypedViewDefinition>(_typedViews);
					break;
				case NonTerminalType.IfHasTypedListIfHasTypedListsStart:
					HandleIfHasElementStart<TypedListDefinition>(_typedLists);
					break;
				case NonTerminalType.IfHasValueTypeIfHasValueTypesStart:
					HandleIfHasElementStart<ValueTypeDefinition>(_valueTypes);
					break;
				case NonTerminalType.IfIsAbstractStart:
					HandleIfIsAbstractStart();
					break;
				case NonTerminalType.IfIsForeignKeyStart:
					HandleIfIsForeignKeyStart();
					break;
				case NonTerminalType.IfIsInHierarchyTypeStart:
					HandleIfIsInHierarchyTypeStart();
					break;
				case NonTerminalType.IfIsMappedOnResultsetStart:
					HandleIfIsMappedOnResultsetStart();
					break;
				case NonTerminalType.IfIsNullableStart:
					HandleIfIsNullableStart();
					break;
				case NonTerminalType.IfIsPrimaryKeyStart:
					HandleIfIsPrimaryKeyStart();
					break;
				case NonTerminalType.IfOneToOnePkFkUcStart:
					HandleIfOneToOnePkFkUcStart();
					break;
				case NonTerminalType.IfIsOnPkSideStart:
					HandleIfIsOnPkSideStart();
					break;
				case NonTerminalType.IfOneToOnePkPkStart:
					HandleIfOneToOnePkPkStart();
					break;
				case NonTerminalType.IfIsReadOnlyStart:
					HandleIfIsReadOnlyStart();
					break;
				case NonTerminalType.IfIsStringFieldStart:
					HandleIfIsStringFieldStart();
					break;
				case NonTerminalType.IfIsSubTypeStart:
					HandleIfIsSubTypeStart();
					break;
				case NonTerminalType.IfIsSuperTypeStart:
					HandleIfIsSuperTypeStart();
					break;
				case NonTerminalType.IfIsUpdateOnlyEntityStart:
					HandleIfIsUpdateOnlyEntityStart();
					break;
				case NonTerminalType.IfIsValueTypeStart:
					HandleIfIsValueTypeStart();
					break;
				case NonTerminalType.IfIsValueTypeDefinitionStart:
					HandleIfIsValueTypeDefinitionStart();
					break;
				case NonTerminalType.IfMappedFieldRelationIsHiddenStart:
					HandleIfMappedFieldRelationIsHiddenStart();
					break;
				case NonTerminalType.IfOppositeRelationPresentStart:
					HandleIfOppositeRelationPresentStart();
					break;
				case NonTerminalType.IfRelatedEntityIsInHierarchyTypeStart:
					HandleIfRelatedEntityIsInHierarchyTypeStart();
					break;
				case NonTerminalType.IfRelatedEntityIsOtherEntityStart:
					HandleIfRelatedEntityIsOtherEntityStart();
					break;
				case NonTerminalType.IfRelationTypeStart:
					HandleIfRelationTypeStart();
					break;
				case NonTerminalType.IfRelationIsInheritedStart:
					HandleIfRelationIsInheritedStart();
					break;
				case NonTerminalType.IfSettingValueEqualsStart:
					HandleIfSettingValueEqualsStart();
					break;
				case NonTerminalType.IfStringValueEqualsStart:
					HandleIfStringValueEqualsStart();
					break;
				case NonTerminalType.IfUsePartialClassesStart:
					HandleIfUsePartialClassesStart();
					break;

				// Statements that compute text: casing, element counts and literal template text.
				case NonTerminalType.CasingStatement:
					HandleCasingStatement();
					break;
				case NonTerminalType.AmountOfElementsStatement:
					HandleAmountOfElementsStatement();
					break;
				case NonTerminalType.LiteralText:
					HandleLiteralText();
					break;
				// All of these start markers and statements share one handler,
				// HandleNameStatement, so a new name-like construct can be added here without a
				// handler of its own.
				case NonTerminalType.AccessModifierStatement:
				case NonTerminalType.ActionStoredProcedureCallStart:
				case NonTerminalType.AssemblyFileNameStart:
				case NonTerminalType.AttributeStart:
				case NonTerminalType.ClassNameStart:
				case NonTerminalType.CollectionClassNameStart:
				case NonTerminalType.CustomPropertyStart:
				case NonTerminalType.CustomPropertyNameStart:
				case NonTerminalType.CustomPropertyValueStart:
				case NonTerminalType.DataTypeStatement:
				case NonTerminalType.EntityFieldStart:
				case NonTerminalType.EntityNameStart:
				case NonTerminalType.EntityRelationStart:
				case NonTerminalType.FieldNameStart:
				case NonTerminalType.InputParameterStart:
				case NonTerminalType.OutputParameterStart:
				case NonTerminalType.ParameterStart:
				case NonTerminalType.PrimaryKeyEntityFieldStart:
				case NonTerminalType.RelatedEntityFieldStart:
				case NonTerminalType.RelatedEntityPrimaryKeyFieldStart:
				case NonTerminalType.RelatedEntityStart:
				case NonTerminalType.ResultsetNameStart:
				case NonTerminalType.ResultsetParameterNameStart:
				case NonTerminalType.RetrievalStoredProcedureCallStart:
				case NonTerminalType.RelationFieldStart:
				case NonTerminalType.RelationFieldIsInFkSideStart:
				case NonTerminalType.RelationNameStart:
				case NonTerminalType.RelationTypeOppositeRelationNameStart:
				case NonTerminalType.SchemaStatement:
				case NonTerminalType.SubTypeStart:
				case NonTerminalType.TargetFrameworkVersionStart:
				case NonTerminalType.TargetStoredProcedureStart:
				case NonTerminalType.TypedListFieldStart:
				case NonTerminalType.TypedListStart:
				case NonTerminalType.TypedViewFieldStart:
				case NonTerminalType.TypedViewStart:
				case NonTerminalType.ValueTypeStart:
					HandleNameStatement();
					break;
				// End markers, operators and single-token constructs are all routed to
				// HandleSingleTokenStatement.
				case NonTerminalType.AccessModifier:
				case NonTerminalType.ActionStoredProcedureCallEnd:
				case NonTerminalType.AmountOfElements:
				case NonTerminalType.Answer:
				case NonTerminalType.CasingStatetementEnd:
				case NonTerminalType.ConvertNulledReferenceTypesToDefaultValueEnd:
				case NonTerminalType.Condition:
				case NonTerminalType.ConstantExpression:
				case NonTerminalType.DataType:
				case NonTerminalType.FieldName:
				case NonTerminalType.IfEntityFieldContainedInCurrentEntityEnd:
				case NonTerminalType.IfEntityIsAliasedEnd:
				case NonTerminalType.IfGenerateAsNullableTypeEnd:
				case NonTerminalType.IfHasCustomPropertyEnd:
				case NonTerminalType.IfHasEntityIfHasEntitiesEnd:
				case NonTerminalType.IfHasEntityFieldEnd:
				case NonTerminalType.IfHasFieldsEnd:
				case NonTerminalType.IfHasForeignKeyFieldEnd:
				case NonTerminalType.IfHasForfEnd:
				case NonTerminalType.IfHasInputAndOutputParametersEnd:
				case NonTerminalType.IfHasMappedFieldRelationEnd:
				case NonTerminalType.IfHasMultipleCatalogsEnd:
				case NonTerminalType.IfHasParameterEnd:
				case NonTerminalType.IfHasPrimaryKeyEnd:
				case NonTerminalType.IfHasRelationEnd:
				case NonTerminalType.IfHasTypeConverterDefinedEnd:
				case NonTerminalType.IfHasTypedViewIfHasTypedViewsEnd:
				case NonTerminalType.IfHasTypedListIfHasTypedListsEnd:
				case NonTerminalType.IfHasValueTypeIfHasValueTypesEnd:
				case NonTerminalType.IfIsAbstractEnd:
				case NonTerminalType.IfIsForeignKeyEnd:
				case NonTerminalType.IfIsInHierarchyTypeEnd:
				case NonTerminalType.IfIsMappedOnResultsetEnd:
				case NonTerminalType.IfIsNullableEnd:
				case NonTerminalType.IfIsPrimaryKeyEnd:
				case NonTerminalType.IfOneToOnePkFkUcEnd:
				case NonTerminalType.IfIsOnPkSideEnd:
				case NonTerminalType.IfOneToOnePkPkEnd:
				case NonTerminalType.IfIsReadOnlyEnd:
				case NonTerminalType.IfIsStringFieldEnd:
				case NonTerminalType.IfIsSubTypeEnd:
				case NonTerminalType.IfIsSuperTypeEnd:
				case NonTerminalType.IfIsUpdateOnlyEntityEnd:
				case NonTerminalType.IfIsValueTypeEnd:
				case NonTerminalType.IfIsValueTypeDefinitionEnd:
				case NonTerminalType.IfMappedFieldRelationIsHiddenEnd:
				case NonTerminalType.IfOppositeRelationPresentEnd:
				case NonTerminalType.IfRelatedEntityIsInHierarchyTypeEnd:
				case NonTerminalType.IfRelatedEntityIsOtherEntityEnd:
				case NonTerminalType.IfRelationTypeEnd:
				case NonTerminalType.IfRelationIsInheritedEnd:
				case NonTerminalType.IfSettingValueEqualsEnd:
				case NonTerminalType.IfStringValueEqualsEnd:
				case NonTerminalType.IfUsePartialClassesEnd:
				case NonTerminalType.InputParameterEnd:
				case NonTerminalType.ItemEnd:
				case NonTerminalType.MultilineStatement:
				case NonTerminalType.Operator:
				case NonTerminalType.OutputParameterEnd:
				case NonTerminalType.ParameterEnd:
				case NonTerminalType.PrimaryKeyEntityFieldEnd:
				case NonTerminalType.Program:
				case NonTerminalType.RelatedEntityFieldEnd:
				case NonTerminalType.RelatedEntityPrimaryKeyFieldEnd:
				case NonTerminalType.RelationFieldEnd:
				case NonTerminalType.RelationFieldIsInFkSideEnd:
				case NonTerminalType.RetrievalStoredProcedureCallEnd:
				case NonTerminalType.ServantFieldName:
				case NonTerminalType.SubTypeEnd:
				case NonTerminalType.TypedListFieldEnd:
				case NonTerminalType.TypedListEnd:
				case NonTerminalType.TypedViewFieldEnd:
				case NonTerminalType.TypedViewEnd:
                case NonTerminalType.UniqueConstraintEntityFieldEnd:
                case NonTerminalType.UseNullableReferenceTypes:
                case NonTerminalType.UseNullableReferenceTypesStart:
				case NonTerminalType.UsesForCaseSensitiveDB:
				case NonTerminalType.UsesForCaseSensitiveDBStart:
                case NonTerminalType.UniqueConstraintEnd:
                case NonTerminalType.UseOneToOneRelationsAsNavigatorMembers:
                case NonTerminalType.ValueTypeEnd:
					HandleSingleTokenStatement();
					break;
				case NonTerminalType.CallByFKReference:
					HandleCallByFKReference();
					break;
				case NonTerminalType.CallByPKReference:
					HandleCallByPKReference();
					break;
				case NonTerminalType.CallByUCReference:
					HandleCallByUCReference();
					break;
				case NonTerminalType.UserCodeRegionStart:
					HandleUserCodeRegionStart();
					break;
				case NonTerminalType.LptIncludeStatement:
					HandleLptIncludeStatement();
					break;
				case NonTerminalType.SettingValueStatement:
					HandleSettingValueStatement();
					break;

				// Clears the region name recorded by HandleUserCodeRegionStart, so the name does
				// not outlive its region.
				case NonTerminalType.UserCodeRegionEnd:
					_lastUserRegionName = string.Empty;
					break;
				// These end markers need no work of their own here, and hitting them has no
				// effect.
				case NonTerminalType.IfHasElementEnd:
				case NonTerminalType.IfSettingValueHasElementEnd:
					break;
			}
		}


		/// <summary>
		/// Handles the user code region start.
		/// </summary>
		private void HandleUserCodeRegionStart()
		{
			// Expects the region's start non-terminal to hold the name at token index 2 and, when
			// that name is not a string literal, a name pattern at index 3. Fewer tokens would
			// make the indexing throw.
			var ntStart = _parseTree[_nonTerminalIndex];

			// <USERCODEREGION:$($VALUE)$OPENREGION>...</USERCODEREGION:$($VALUE)$CLOSEREGION>

			var regionNameToken = ntStart.Tokens[2];

			// Quotes are stripped from a literal name, so a token text of "\"Header\"" gives the
			// name Header.
			string regionName;
			// could be a string with the region name
			if(regionNameToken.TokenID == StringLiteralTokenId)
				regionName = regionNameToken.LiteralMatchedTokenText.Replace("\"", "");
			else
			{
				// probably a named element
				var metaDataString = HandleNameStatementToken(regionNameToken); // Get the value..
				// The value of the named element replaces the ($VALUE) placeholder in the pattern
				// of token 3. For example, the pattern "\"($VALUE)Methods\"" with the value
				// Customer gives the name CustomerMethods.
				regionName = ntStart.Tokens[3].LiteralMatchedTokenText.Replace("\"", "").Replace("($VALUE)", metaDataString);
			}

			// A region is replaced only when stored content exists under exactly this name.
			// Otherwise processing continues normally into the region's template content.
			if(_userCodeRegions.ContainsKey(regionName))
			{
                // A line break is written before the stored content, so that content starts on a
                // fresh line after whatever text came before the region start.
                _outputStream.Write(CrLf);
				_outputStream.Write(_userCodeRegions[regionName]);
				// Moves _nonTerminalIndex to the region's matching end non-terminal, so the
				// template's own content between start and end is not processed after the stored
				// content.
				_nonTerminalIndex = ntStart.CorrespondingEndNTIndex;
			}
			// The name is recorded whether or not stored content was found.
			_lastUserRegionName = regionName;
		}


		/// <summary>
		/// Handles the setting value statement.
		/// </summary>
		private void HandleSettingValueStatement()
		{
			// Expects the element reference at token index 2 and the quoted setting name at token
			// index 3.
			var ntStart = _parseTree[_nonTerminalIndex];

			var elementToken = ntStart.Tokens[2];
			var settingToken = ntStart.Tokens[3];

			// The element token's ID is cast to the Token enum to look up which metadata element's
			// output settings apply. The lookup may return null.
			var elementForSetting = GetOutputSettingValuesTargetRelatedToDescribedElement((Token)elementToken.TokenID);
			// The setting name is matched without its surrounding quotes.
			var settingLabel = settingToken.LiteralMatchedTokenText.Replace("\"", "");
			// Defaults to an empty string, so a statement whose element can't be resolved still
			// writes something harmless: an empty value.
			var metaDataString = string.Empty;
			if(elementForSetting != null)
			{
				// A null setting value is turned into an empty string before ToString is called,
				// so a missing setting writes nothing instead of throwing.
				metaDataString = (elementForSetting.OutputSettingValues.GetRealSettingValue(settingLabel, _currentProject)??string.Empty).ToString();
			}
			_outputStream.Write(metaDataString);
		}


		/// <summary>
		/// Handles the call by FK reference.
		/// </summary>
		private void HandleCallByFKReference()
		{
			// Both the current entity and the current related entity must be set. If either is
			// null, nothing is written.
			if((_currentEntity == null) || (_currentRelatedEntity == null))
			{
				return;
			}

			// Collects only the many-to-one relationships of the related entity, since these are
			// the ones that produce foreign-key references.
			var edges = _currentProject.GetAllRelationshipsOfSpecificTypesForEntity(_currentRelatedEntity, true,
																					new HashSet<EntityRelationshipType>()
																						{EntityRelationshipType.ManyToOne});
			// Sorting by the related entity's full name with the shared name comparer fixes each
			// relationship's position in the list. Only the relationship itself, Value1 of the
			// key, is kept.
			var entityRelationshipsWithRelatedEntityList = GeneratorUtils.GetRelationshipsWithRelatedEntity(edges, _executingGenerator)
																		.OrderBy(kvp => kvp.Value.FullName, ApplicationUtils.GetNameOrderingComparer())
																		.Select(kvp => kvp.Key.Value1)
																		.ToList();
			
			// When the related entity has no matching relationships, the count is zero, the loop
			// does not run, and an empty string is written.
			var amountOfEntityRelationships = entityRelationshipsWithRelatedEntityList.Count;
			var sb = new StringBuilder();
			// Builds one argument per relationship, in the sorted order.
			for(var i = 0; i < amountOfEntityRelationships; i++)
			{
				var relationship = entityRelationshipsWithRelatedEntityList[i];
				// The slot that holds the relationship currently being processed gets the
				// language's "this" keyword. Every other slot gets the "null" keyword. For
				// example, with three relationships and the current one second, the output is the
				// null keyword, Comma, the this keyword, Comma, the null keyword.
				if(_currentEntityRelationship == relationship)
				{
					sb.Append(_executingGenerator.LanguageToUse.GetKeyword("thisKeyword"));
				}
				else
				{
					sb.Append(_executingGenerator.LanguageToUse.GetKeyword("nullKeyword"));
				}
				// The separator goes between arguments only, so no Comma trails the last one.
				if(i < (amountOfEntityRelationships - 1))
				{
					sb.Append(Comma);
				}
			}
			// The finished argument list is written to the output in one call.
			_outputStream.Write(sb.ToString());
		}
	}
#endregion
}
