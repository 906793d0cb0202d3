using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using BRINENOR.EldeRia.Pro.ApplicationCore.Common;
using BRINENOR.EldeRia.Pro.ApplicationCore.DatabaseSpecific;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.FileTemplates;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.SystemFramework;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.LptParser;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	public partial class Interpreter
	{
		#region Code-based language statement handler methods

		private void HandleCallByPKReference()
		{
			// Both entities must be set; otherwise nothing is written.
			if(_currentEntity == null || _currentRelatedEntity == null || _currentEntityRelationship == null)
			{
				return;
			}

			// The cast to NormalRelationshipEdge below is only reached for non m:n relationships.
			if(_currentEntityRelationship.RelationshipType == EntityRelationshipType.ManyToMany)
			{
				// handled by default processing
				return;
			}

			// check if it's the last attr.
			bool isLastAttribute = _parseTree[_nonTerminalIndex].Tokens[2].TokenID == (int)Token.Last;

			// we need to know which entity is the owner of the relationship: if an entity mapping is done to a M:1
			// relation, at both the PK and FK side the entity should be on the left of the formula. However, if
			// we're processing TDL, we sometimes could have the situation that _currentEntity is the PK side of the
			// relationship and _currentRelatedEntity is the FK side of the relationship. In that case, we have to
			// swap the entities here. This is done by checking if the FK fields are the same as the PK fields (means
			// no new FK fields exists, so it means it's a mapping to a M:1 FK side).

			EntityDefinition entityToProcess = _currentRelatedEntity;
			bool useLocalCondition = true;

			NormalRelationshipEdge entityRelation = (NormalRelationshipEdge)_currentEntityRelationship;
			// Swap to the PK side only when the current entity is the PK side of a 1:n whose FK
			// fields are the FK side's own PK; the fields then come from the PK side and are
			// written as-is instead of as FK fields.
			if((entityRelation.RelationshipType == EntityRelationshipType.OneToMany) && (entityRelation.FkFieldsFormPkOfFkSide)
				&& entityRelation.EntityPkSide == _currentEntity)
			{
				// fk fields equal the pk fields of the fk side entity, and the pk side entity is loaded.
				entityToProcess = _currentEntity;
				useLocalCondition = false;
			}
			
			List<Pair<IFieldElementCore, IFieldElementCore>> referencedFields = new List<Pair<IFieldElementCore, IFieldElementCore>>();
			foreach(IIdentifyingField pkField in entityToProcess.IdentifyingFields.ApplyFieldOrdering().ToList())
			{
				IFieldElementCore fkField = entityRelation.GetFkFieldAssignedToPkField(pkField);
				if(fkField != null)
				{
					referencedFields.Add(new Pair<IFieldElementCore, IFieldElementCore>(pkField, fkField));
				}
			}
			// Reorders the pairs by PK field index, then by name, so the written list keeps the PK
			// order no matter how the identifying fields were enumerated.
			referencedFields = referencedFields.OrderBy(p=>p.Value1.FieldIndex)
												.ThenBy(p=>p.Value1.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
			int amountOfReferencedFields = referencedFields.Count;
			StringBuilder builder = new StringBuilder();
			for(int i = 0; i < amountOfReferencedFields; i++)
			{
				Pair<IFieldElementCore, IFieldElementCore> thisReferencedField = referencedFields[i];
				IFieldElementCore fieldToWrite = useLocalCondition ? thisReferencedField.Value2 : thisReferencedField.Value1;

				builder.AppendFormat("{0}.{1}", _executingGenerator.LanguageToUse.GetKeyword("thisKeyword"), fieldToWrite.Name);

				// Only with the Last attribute are optional value-type fields generated as
				// nullable unwrapped with GetValueOrDefault(), so the call receives plain values.
				if(isLastAttribute && fieldToWrite.IsOptional && fieldToWrite.FieldType.RepresentedType.IsValueType 
					&& fieldToWrite.OutputSettingValues.GetRealBoolSettingValue("GenerateAsNullableType", _currentProject))
				{
					builder.Append(".GetValueOrDefault()");
				}
				// No separator after the final pair; an empty pair list writes nothing.
				if(i < amountOfReferencedFields - 1)
				{
					builder.Append(Comma);
				}
			}
			_outputStream.Write(builder.ToString());
		}


		/// <summary>
		/// Handles the call by UC reference.
		/// </summary>
		private void HandleCallByUCReference()
		{
			if(_currentEntity == null || _currentUniqueConstraint == null || _currentEntityRelationship == null)
			{
				return;
			}

			// Only a m:1 relationship, seen from its FK side, is handled here; for any other type
			// nothing is written. The relationship's type is stated from its start entity; from the end entity it's the opposite type.
			EntityRelationshipType typeSeenFromEntity = _currentEntityRelationshipViaStartEntity ? _currentEntityRelationship.RelationshipType
																: ApplicationUtils.GetOppositeRelationshipType(_currentEntityRelationship.RelationshipType);
			if(typeSeenFromEntity != EntityRelationshipType.ManyToOne)
			{
				// not many to one, so not handled with the attribute.
				return;
			}

			// for a many to one relationship, it means, the FK side has to add all the FK fields to the SELECT..PARAMETERS list.
			Token tokenID = (Token)_parseTree[_nonTerminalIndex].Tokens[2].TokenID;
			
			StringBuilder builder = new StringBuilder();
			NormalRelationshipEdge entityRelation = (NormalRelationshipEdge)_currentEntityRelationship;
			List<FieldElement> relationFKFields = entityRelation.GetFkFieldsFromFkSide().ApplyFieldOrdering().ToList();
			for(int i = 0; i < relationFKFields.Count; i++) 
			{
				FieldElement currentFKField = relationFKFields[i];
				
				// check if we have a matching PK field
				IFieldElementCore matchingPKField = entityRelation.GetPkFieldAssignedToFkField(currentFKField);
				if(matchingPKField != null)
				{
					builder.AppendFormat("{0}.{1}", 
										_executingGenerator.LanguageToUse.GetKeyword("thisKeyword"), matchingPKField.Name);
					// The comma test uses the FK list index, not the count of written fields, so
					// an FK field without a matching PK field that sits last leaves a trailing
					// comma.
					if(i < relationFKFields.Count - 1)
					{
						builder.Append(Comma);
					}
				}
			}
			_outputStream.Write(builder.ToString());
		}
		

		/// <summary>
		/// Handles the lpt include statement.
		/// </summary>
		private void HandleLptIncludeStatement()
		{
			IToken includeToken = _parseTree[_nonTerminalIndex].Tokens[2];
			
			// execute the template with its own phase generator...
			// retrieve a reference to the generator assembly. This can be shared for each thread so no locking is required.
			Assembly compiledIncludesAssembly = _executingGenerator.GetCompiledIncludeTemplatesAssemblyFromCache();
			// Without a compiled includes assembly, or when the class isn't found in it, the
			// statement writes nothing.
			if(compiledIncludesAssembly == null)
			{
				return;
			}
			
			// The class name is the text between the opening quote at index 0 and the last quote;
			// for "\"MyInclude\"" this yields MyInclude. A literal without a closing quote gives a
			// negative length and throws.
			string className = includeToken.LiteralMatchedTokenText.Substring(1, includeToken.LiteralMatchedTokenText.LastIndexOf("\"") - 1);

			ITemplateClass iTemplateInstance = (ITemplateClass)compiledIncludesAssembly.CreateInstance(className);

			if(iTemplateInstance == null)
			{
				return;
			}

			// Every current model element is passed under a fixed key, even when null, so the
			// included template can look up any of these keys.
			Hashtable voldemort = new Hashtable
			{
				{"CurrentValueType", _currentValueType},
				{"CurrentEntity", _currentEntity},
				{"CurrentRelatedEntity", _currentRelatedEntity},
				{"CurrentFieldOnRelatedField", _currentFieldOnRelatedField},
				{"CurrentEntityField", _currentEntityField},
				{"CurrentRelatedEntityField", _currentRelatedEntityField},
				{"CurrentEntityFieldRelation", _currentFieldRelationshipPair},
				{"CurrentEntityRelation", _currentEntityRelationship},
				{"CurrentTypedListRelation", _currentTypedListRelationship},
				{"CurrentSPCall", _currentSPCall},
				{"CurrentSPCallParameter", _currentSPParameter},
				{"CurrentTypedView", _currentTypedView},
				{"CurrentTypedViewField", _currentTypedViewField},
				{"CurrentTypedList", _currentTypedList},
				{"CurrentTypedListField", _currentTypedListField}
			};

			// User code regions found so far are merged before the run so the included template
			// can emit them.
			DotNetTemplateEngine.MergeUserCodeRegionsFromTDL(_userCodeRegions);
			// The include gets an empty task parameter set and writes straight into this
			// interpreter's output stream.
			iTemplateInstance.___RUN(_executingGenerator, new Dictionary<string, TaskParameter>(), _outputStream, voldemort);
		}


		/// <summary>
		/// Handles the amount of elements statement.
		/// </summary>
		private void HandleAmountOfElementsStatement()
		{
			IToken token = _parseTree[_nonTerminalIndex].Tokens[2];
			int amount = 0;
			// An unknown element token writes 0 rather than nothing.
			switch((Token)token.TokenID)
			{
				case Token.Entities:
					amount = _entities.Count;
					break;
				case Token.TypedLists:
					amount = _typedLists.Count;
					break;
				case Token.TypedViews:
					amount = _typedViews.Count;
					break;
				case Token.ActionProcedures:
					amount = _actionProcedures.Count;
					break;
				case Token.RetrievalProcedures:
					amount = _retrievalProcedures.Count;
					break;
				case Token.ValueTypes:
					amount = _valueTypes.Count;
					break;
				default:
					break;
			}
			_outputStream.Write(amount.ToString());
		}


		/// <summary>
		/// Handles the casing statement.
		/// </summary>
		private void HandleCasingStatement()
		{
			IToken token = _parseTree[_nonTerminalIndex].Tokens[2];

			string stringToCase = HandleNameStatementToken(token);

			// An empty name writes nothing, so the camel-casing is never given an empty string.
			if(stringToCase.Length <= 0)
			{
				return;
			}
			_outputStream.Write(GeneratorUtils.CamelCaseString(stringToCase));
		}
		#endregion
	}
}
