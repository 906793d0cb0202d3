/*
 * Writes the output text for a template statement made of a single token, picking the text by the
 * token's ID and reading it from the interpreter's current scope fields. Those fields hold the
 * entity, field, stored procedure call, parameter, typed list, typed view, relationship and
 * element mappings currently in scope. Many cases check the fields they need and write nothing
 * when one is null, so a token used outside its enclosing loop leaves no output instead of
 * failing. Some values are turned into target-language text by GeneratorUtils or by the executing
 * generator's language definition, such as the true/false keywords. Tokens that are not handled
 * reach the default case and write nothing.
 */
using System;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.EldeRiaProProject;
using BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.ConfigurationObjectModel;
using BRINENOR.EldeRia.Pro.GeneratorCore.Configuration.AdoNet;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// Class to interpret the tokens (recognized) within an NCode definition. These tokens are 'executed' within the framework in this class.
	/// </summary>
	public partial class Interpreter
	{
		/// <summary>
		/// Handles a statement which consists of a single token, and isn't an option or template call.
		/// </summary>
		private void HandleSingleTokenStatement()
		{
			// The statement's token is read from position 1 of the current non-terminal's token
			// list, and its TokenID is cast to the Token enum that the switch below uses.
			Token theValue = (Token)_parseTree[_nonTerminalIndex].Tokens[1].TokenID;
			// Resolved once before the switch for every token, although only the additional
			// interface and additional namespace cases read it.
			IGroupableElement currentGroupableElementInScope = GetGroupableElementInScope();
			switch(theValue)
			{
				case Token.CurrentDbObjectName:
					// Needs both a parameter in scope and its sub-element mapping. The name
					// written is the mapped target's FieldName, not a name taken from
					// _currentSPParameter itself.
					if(_currentSPParameter != null && _currentSubElementMapping != null)
					{
						_outputStream.Write(_currentSubElementMapping.MappedTarget.FieldName);
					}
					break;
				case Token.CurrentStoredProcedureName:
					if(_currentSPCall != null && _currentElementMapping != null)
					{
						_outputStream.Write(_currentElementMapping.MappedTarget.Name);
					}
					break;
				case Token.AggregateFunctionToProject:
					if(_currentTypedListField != null)
					{
						_outputStream.Write(_currentTypedListField.AggregateFunctionToUse.ToString());
					}
					break;
				case Token.TotalNumberOfFieldsInEntityOrTypedList:
					// The entity takes precedence over the value type. If both are null nothing is
					// written. Count() enumerates the mappable fields each time the token is met.
					if(_currentEntity != null)
					{
						_outputStream.Write(_currentEntity.GetAllMappableFields().Count());
					}
					else
					{
						if(_currentValueType != null)
						{
							_outputStream.Write(_currentValueType.GetAllMappableFields().Count());
						}
					}
					break;
				case Token.TotalNumberOfFieldsInStoredProcedure:
					if(_currentSPCall != null)
					{
						_outputStream.Write(_currentSPCall.Fields.Count);
					}
					break;
				case Token.TotalNumberOfFieldsInTypedList:
					if(_currentTypedList != null)
					{
						_outputStream.Write(_currentTypedList.Fields.Count);
					}
					break;
				case Token.TotalNumberOfFieldsInTypedView:
					if(_currentTypedView != null)
					{
						_outputStream.Write(_currentTypedView.Fields.Count);
					}
					break;
				case Token.ArrayIndexOperator:
					// Needs all three conditions: the language has the operator, a type is in
					// scope, and that type is an array. The open and close characters are written
					// back to back with nothing between, so a language using '[' and ']' yields
					// "[]".
					if(_executingGenerator.LanguageToUse.HasArrayIndexOperatorOnIdentifier && _currentType != null && _currentType.IsArray)
					{
						_outputStream.Write("{0}{1}", _executingGenerator.LanguageToUse.ArrayIndexOperatorOpenChar, _executingGenerator.LanguageToUse.ArrayIndexOperatorCloseChar);
					}
					break;
				case Token.CurrentCustomProperty:
					_outputStream.Write(_executingGenerator.ProduceRealAttributeString(_currentAttribute));
					break;
				case Token.CurrentConnectionString:
					// The connection string and its key name are both built by the project for
					// _currentDriverID, so they change with the driver in scope.
					_outputStream.Write(_currentProject.CreateConnectionStringForDatabase(_currentDriverID));
					break;
				case Token.CurrentConnectionStringKeyName:
					_outputStream.Write(_currentProject.CreateConnectionStringKeyNameForDatabase(_currentDriverID));
					break;
				case Token.CurrentAdditionalInterface:
					if(currentGroupableElementInScope != null)
					{
						// Macros in the additional interface string are expanded against the
						// groupable element in scope. Without such an element nothing is written,
						// even when _currentAdditionalInterface is set.
						_outputStream.Write(GeneratorUtils.ProcessCodeGenerationOptionMacros(_currentAdditionalInterface, currentGroupableElementInScope, _executingGenerator));
					}
					break;
				case Token.CurrentAdditionalNamespace:
					if(currentGroupableElementInScope != null)
					{
						// Same expansion as the additional interface case, applied to the
						// additional namespace string.
						_outputStream.Write(GeneratorUtils.ProcessCodeGenerationOptionMacros(_currentAdditionalNamespace, currentGroupableElementInScope, _executingGenerator));
					}
					break;
				case Token.CurrentParameterDirection:
					if(_currentSPParameter != null && _currentSubElementMapping != null)
					{
						// The direction enum value of the mapped target is written by name through
						// ToString().
						_outputStream.Write(_currentSubElementMapping.MappedTarget.Direction.ToString());
					}
					break;
				case Token.CurrentCustomPropertyName:
					_outputStream.Write(GeneratorUtils.GetCustomPropertyName(_currentCustomProperty));
					break;
				case Token.CurrentCustomPropertyValue:
					_outputStream.Write(GeneratorUtils.GetCustomPropertyValue(_currentCustomProperty));
					break;
				case Token.FrameworkNamespaceSuffix:
					// A non-empty suffix gets a leading dot so it can be appended straight to a
					// namespace. For example "Sql" becomes ".Sql", and an empty setting writes an
					// empty string.
					string databaseSpecificNamespaceSuffix = _currentProject.GetRealStringSettingValue("AdapterDbSpecificNamespaceSuffix");
					if(databaseSpecificNamespaceSuffix.Length > 0)
					{
						databaseSpecificNamespaceSuffix = "." + databaseSpecificNamespaceSuffix;
					}
					_outputStream.Write(databaseSpecificNamespaceSuffix);
					break;
				case Token.LockingInformation:
					// deprecated
					break;
				case Token.FieldDescription:
					if(_currentSubElementMapping != null && _currentSubElementMapping.MappedFieldInstance != null)
					{
						// A null description is replaced by an empty string before CR/LF
						// stripping, so a field without a description writes an empty string.
						_outputStream.Write(GeneratorUtils.StripFromCLRFs(_currentSubElementMapping.MappedFieldInstance.Description ?? String.Empty, true, true));
					}
					break;
				case Token.CurrentDiscriminatorColumnName:
					// Only entities using TargetPerEntityHierarchy inheritance have a
					// discriminator here. Other inheritance types, or a discriminator lookup that
					// returns null, write nothing.
					if(_currentEntity!=null && _currentEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
					{
						IFieldElementCore discriminatorField = GeneratorUtils.GetDiscriminatorField(_currentEntity, _currentProject);
						if(discriminatorField != null)
						{
							_outputStream.Write(discriminatorField.Name);
						}
					}
					break;
				case Token.CurrentDiscriminatorValue:
					if(_currentEntity!=null && _currentEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
					{
						_outputStream.Write(GeneratorUtils.GetDiscriminatorValueAsString(_currentEntity, _executingGenerator));
					}
					break;
				case Token.CurrentCatalog:
					if(_currentElementMapping!=null)
					{
						// Walks from the mapped target to its containing schema and then to that
						// schema's parent catalog.
						_outputStream.Write(_currentElementMapping.MappedTarget.ContainingSchema.ParentCatalog.CatalogName);
					}
					break;
				case Token.CurrentElementName:
					if(_currentElementMapping!=null)
					{
						_outputStream.Write(_currentElementMapping.MappedTarget.Name);
					}
					break;
				case Token.CurrentSchema:
					if(_currentElementMapping!=null)
					{
						_outputStream.Write(_currentElementMapping.MappedTarget.ContainingSchema.SchemaOwner);
					}
					break;
				case Token.EndNodeNameOfCurrentUnrelatedRelationship:
					if(_currentTypedListRelationship != null)
					{
						// When the relationship was flipped, the start and end vertices trade
						// roles, so the end node name is then taken from StartVertex. The start
						// node case below mirrors this.
						_outputStream.Write(_typedListRelationshipWasFlipped ? _currentTypedListRelationship.StartVertex.Alias : _currentTypedListRelationship.EndVertex.Alias);
					}
					break;
				case Token.StartNodeNameOfCurrentUnrelatedRelationship:
					if(_currentTypedListRelationship != null)
					{
						_outputStream.Write(_typedListRelationshipWasFlipped ? _currentTypedListRelationship.EndVertex.Alias : _currentTypedListRelationship.StartVertex.Alias);
					}
					break;
				case Token.EntityAliasOfCurrentTypedListField:
					if(_currentTypedListField != null)
					{
						// Starts empty, so a typed list field without a source alias, or with an
						// empty alias, writes an empty string.
						string aliasToWrite = string.Empty;
						EntityAlias sourceAlias = _currentTypedListField.SourceEntityAlias;
						if(sourceAlias != null && !string.IsNullOrEmpty(sourceAlias.Alias))
						{
							aliasToWrite = sourceAlias.Alias;
						}
						_outputStream.Write(aliasToWrite);
					}
					break;
				case Token.CurrentFieldCaption:
					if(_currentTypedListField != null)
					{
						// A typed list field's Caption takes precedence. A typed view field in
						// scope writes its Name instead.
						_outputStream.Write(_currentTypedListField.Caption);
					}
					else
					{
						if(_currentTypedViewField != null)
						{
							_outputStream.Write(_currentTypedViewField.Name);
						}
					}
					break;
				case Token.CurrentForeachIndexZeroBased:
					// The zero-based form subtracts one from _foreachIndex, so an index of 1
					// writes "0" and 3 writes "2". The plain CurrentForeachIndex case below writes
					// the counter unchanged.
					_outputStream.Write((_foreachIndex - 1).ToString());
					break;
				case Token.CurrentForeachIndex:
					_outputStream.Write(_foreachIndex.ToString());
					break;
				case Token.MaxLengthOfCurrentField:
					if(_currentEntityField != null)
					{
						// GetRealMaxLength gets both the stored MaxLength and the field's
						// represented CLR type. An entity field takes precedence over a typed view
						// field, and precision and scale follow the same order.
						_outputStream.Write(GeneratorUtils.GetRealMaxLength(_currentEntityField.MaxLength, _currentEntityField.FieldType.RepresentedType).ToString());
					}
					else
					{
						if(_currentTypedViewField != null)
						{
							_outputStream.Write(GeneratorUtils.GetRealMaxLength(_currentTypedViewField.MaxLength, _currentTypedViewField.FieldType.RepresentedType).ToString());
						}
					}
					break;
				case Token.PrecisionOfCurrentField:
					if(_currentEntityField != null)
					{
						_outputStream.Write((_currentEntityField.Precision).ToString());
					}
					else
					{
						if(_currentTypedViewField != null)
						{
							_outputStream.Write((_currentTypedViewField.Precision).ToString());
						}
					}
					break;
				case Token.ScaleOfCurrentField:
					if(_currentEntityField != null)
					{
						_outputStream.Write((_currentEntityField.Scale).ToString());
					}
					else
					{
						if(_currentTypedViewField != null)
						{
							_outputStream.Write((_currentTypedViewField.Scale).ToString());
						}
					}
					break;
				case Token.CurrentFieldIsForeignKey:
					if(_currentEntityField != null)
					{
						// Boolean flags are written as the target language's keyword, found by
						// looking up "trueKeyword" or "falseKeyword", so the output is a valid
						// literal in that language.
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword(_currentEntityField.IsForeignKeyField ? "trueKeyword" : "falseKeyword"));
					}
					break;
				case Token.CurrentFieldIsOptional:
					if(_currentEntityField != null)
					{
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword(_currentEntityField.IsOptional ? "trueKeyword" : "falseKeyword"));
					}
					break;
				case Token.CurrentFieldIsPartOfIdentifyingFields:
					if(_currentEntityField != null)
					{
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword(_currentEntityField.IsPartOfIdentifyingFields ? "trueKeyword" : "falseKeyword"));
					}
					break;
				case Token.CurrentFieldIsReadOnly:
					if(_currentEntityField != null)
					{
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword(_currentEntityField.IsReadOnly ? "trueKeyword" : "falseKeyword"));
					}
					break;
				case Token.JoinHintOfCurrentUnrelatedRelationship:
					if(_currentTypedListRelationship != null)
					{
						// The stored hint is written as-is when the relationship was flipped. When
						// it was not flipped, Left and Right are swapped. For example, a stored
						// Left on an unflipped relationship writes "Right". Any other hint value
						// is left unchanged.
						JoinHint hintToWrite = _currentTypedListRelationship.HintForJoins;
						if(!_typedListRelationshipWasFlipped)
						{
							switch(hintToWrite)
							{
								case JoinHint.Left:
									hintToWrite = JoinHint.Right;
									break;
								case JoinHint.Right:
									hintToWrite = JoinHint.Left;
									break;
							}
						}
						_outputStream.Write(hintToWrite.ToString());
					}
					break;
				case Token.LazyLoadingWithoutResultReturnsNew:
					// The project setting decides the keyword. Unlike most cases, this one always
					// writes either true or false.
					if(_currentProject.GetRealBoolSettingValue("LazyLoadingWithoutResultReturnsNew"))
					{
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("trueKeyword"));
					}
					else
					{
						_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("falseKeyword"));
					}
					break;
				case Token.EldeRiaProVersion:
					_outputStream.Write(_elderiaProVersion);
					break;
				case Token.OrdinalOfCurrentSPParameter:
					if(_currentSPParameter != null && _currentSubElementMapping != null)
					{
						// Ordinals are rebased so the parameter with the lowest ordinal writes 0.
						// For example, ordinals 1, 2 and 3 give 0, 1 and 2. A parameter in scope
						// without a sub-element mapping writes nothing.
						int lowestOrdinal = DetermineLowestOrdinalOfParameters();
						_outputStream.Write((_currentSubElementMapping.MappedTarget.OrdinalPosition - lowestOrdinal).ToString());
					}
					break;
				case Token.PrecisionOfCurrentSPParameter:
					if(_currentSPParameter != null)
					{
						// Without a sub-element mapping, the parameter's own precision is written.
						// With one, the mapped target's precision is used. Scale and max length
						// below follow the same rule, with max length taken from the target's
						// Length.
						if(_currentSubElementMapping == null)
						{
							_outputStream.Write((_currentSPParameter.Precision).ToString());
						}
						else
						{
							_outputStream.Write((_currentSubElementMapping.MappedTarget.Precision).ToString());
						}
					}
					break;
				case Token.ScaleOfCurrentSPParameter:
					if(_currentSPParameter != null)
					{
						if(_currentSubElementMapping == null)
						{
							_outputStream.Write((_currentSPParameter.Scale).ToString());
						}
						else
						{
							_outputStream.Write((_currentSubElementMapping.MappedTarget.Scale).ToString());
						}
					}
					break;
				case Token.MaxLengthOfCurrentSPParameter:
					if(_currentSPParameter != null)
					{
						if(_currentSubElementMapping == null)
						{
							_outputStream.Write((_currentSPParameter.MaxLength).ToString());
						}
						else
						{
							_outputStream.Write((_currentSubElementMapping.MappedTarget.Length).ToString());
						}
					}
					break;
				case Token.ReturnTypeOfCurrentStoredProcedure:
					if(_currentSPCall != null && _currentElementMapping != null)
					{
						// The mapped target is cast to DBStoredProcedure, so this case expects the
						// element mapping to point at a stored procedure.
						DBStoredProcedure storedProcedure = (DBStoredProcedure)_currentElementMapping.MappedTarget;
						// Zero resultsets write nothing, one writes "DataTable", and two or more
						// write "DataSet".
						if(storedProcedure.NumberOfResultsets > 0)
						{
							_outputStream.Write(storedProcedure.NumberOfResultsets > 1 ? "DataSet" : "DataTable");
						}
					}
					break;
				case Token.CurrentResultsetNumber:
					if(_currentElementMapping != null && _currentElementMapping.MappedTarget != null &&
					   _currentElementMapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoredProcedureResultset)
					{
						// The cast depends on the ElementType check in the condition above.
						DBStoredProcedureResultset resultset = (DBStoredProcedureResultset)_currentElementMapping.MappedTarget;
						// Adding one to IndexOf makes the number one-based, so the first resultset
						// of its owning procedure writes 1.
						_outputStream.Write(resultset.OwningStoredProcedure.Resultsets.IndexOf(resultset) + 1);
					}
					break;
				case Token.RootNamespace:
					_outputStream.Write(_executingGenerator.RootNamespaceToUse);
					break;
				case Token.CurrentElementEnumValue:
					if(_currentEntity != null && _currentElementMapping != null)
					{
						// Writes the mapped target's ElementType value itself, and only while an
						// entity is also in scope.
						_outputStream.Write(_currentElementMapping.MappedTarget.ElementType);
					}
					break;
				case Token.CurrentTemplateBindingsName:
					_outputStream.Write(_executingGenerator.GetTemplateBindingsName(this.TemplateID, this.TemplateBindingDefinitionName));
					break;
				// Writes nothing visible. The token is accepted so templates that contain it still
				// run.
				case Token.CurrentTemplateBindingsSuffix:
					// supported by the C# template bindings for type checking purposes only.
					_outputStream.Write(string.Empty);
					break;
				case Token.TimeDateInfoForGenerationToken:
					// Off unless the project setting is enabled. When on, it writes the local
					// current time in the "F" full date/time pattern of the current culture.
					if(_currentProject.GetRealBoolSettingValue("TdlEmitTimeDateInOutputFiles"))
					{
						_outputStream.Write(System.DateTime.Now.ToString("F"));
					}
					break;
				case Token.CurrentSystemTypeConverterToUse:
					{
						// An explicit converter on the sub-element mapping wins. Without one, a
						// generic ChangeTypeConverter is emitted only when the mapping needs an
						// implicit numeric conversion at runtime. If neither applies, or the
						// resulting name is empty, nothing is written.
						TypeConverterDefinition typeConverterToUse = null;
						if(_currentSubElementMapping != null)
						{
							typeConverterToUse = _currentSubElementMapping.TypeConverterToUse;
							string typeNameConverterToEmit = string.Empty;
							if(typeConverterToUse == null)
							{
								// this is the ORM support class we might have to use. Check which one to use first.
								if(_currentSubElementMapping.RequiresImplicitNumericConversionAtRuntime)
								{
									string templateToUse = "<{0}>";
									// The language name must match "VB.NET" exactly to get the
									// "(Of T)" generic syntax. All other languages get angle
									// brackets, for example ChangeTypeConverter<int> when the type
									// string is "int".
									if(_executingGenerator.LanguageToUse.Name == "VB.NET")
									{
										templateToUse = "(Of {0})";
									}
									// this is a field of an entity, which is mapped onto a field with a CLR type which can safely be converted to the field type.
									typeNameConverterToEmit = string.Format("BRINENOR.EldeRia.Pro.ORMSupportClasses.ChangeTypeConverter" + templateToUse, 
												GeneratorUtils.GetDotNetTypeAsString(_currentSubElementMapping.MappedFieldInstance.FieldType.RepresentedType, _executingGenerator));
								}
							}
							else
							{
								typeNameConverterToEmit = typeConverterToUse.TypeFullName;
								// A non-empty name registered in SystemTypeConverters for this
								// converter overrides the converter's TypeFullName.
								string tempType = _executingGenerator.SystemTypeConverters.GetValue(typeConverterToUse);
								if(!string.IsNullOrEmpty(tempType))
								{
									typeNameConverterToEmit = tempType;
								}
							}	
							if(!string.IsNullOrEmpty(typeNameConverterToEmit))
							{
								_outputStream.Write(typeNameConverterToEmit);
							}
						}
					}
					break;
				case Token.CurrentDotNetTypeOfField:
				case Token.CurrentDotNetTypeOfNullableField:
				case Token.DotNetTypeOfCurrentSchemaFieldInScope:
					// The three tokens share one path, and this method treats them the same. The
					// field type comes from GetTypeOfFieldInScope. .NET types go through
					// EmitDotNetType, value types write their definition Name, and any other kind
					// writes nothing.
					IFieldType fieldTypeInScope = GetTypeOfFieldInScope();
					if(fieldTypeInScope != null)
					{
						switch(fieldTypeInScope.KindOfType)
						{
							case FieldTypeKind.DotNetType:
								EmitDotNetType(fieldTypeInScope.RepresentedType);
								break;
							case FieldTypeKind.ValueType:
								_outputStream.Write(((ValueTypeDefinition)fieldTypeInScope).Name);
								break;
							default:
								// not supported
								break;
						}
					}
					break;
				case Token.DotNetTypeOfSPParameterInScope:
					if(_currentSubElementMapping != null)
					{
						// The .NET type is taken from the mapped target's database type
						// definition, not from a field's type.
						EmitDotNetType(_currentSubElementMapping.MappedTarget.TypeDefinition.DBTypeAsNETType);
					}
					break;
				case Token.DotNetTypeOfCurrentTypedListField:
					if(_currentTypedListField != null)
					{
						EmitDotNetType(_currentTypedListField.MappedFieldInstance.FieldType.RepresentedType);
					}
					break;
				case Token.AdoNetProviderTypeOfCurrentSPParameter:
					if(_currentSPParameter != null && _currentSubElementMapping != null)
					{
						// The provider type is looked up by the generator from the mapped target's
						// database type.
						_outputStream.Write(_executingGenerator.GetDBNETProviderTypeForDbType(_currentSubElementMapping.MappedTarget.TypeDefinition.DBType));
					}
					break;
				case Token.AdoNetProviderTypeOfCurrentSchemaField:
					// These schema field cases read _mappedField, which is separate from the
					// sub-element mapping used by the entity field cases.
					if(_mappedField != null)
					{
						_outputStream.Write(_executingGenerator.GetDBNETProviderTypeForDbType(_mappedField.TypeDefinition.DBType));
					}
					break;
				case Token.CurrentSchemaFieldIsNullable:
					if(_currentEntityField != null && _currentSubElementMapping != null)
					{
						// Needs both an entity field and its mapping. Nullability comes from the
						// mapped target, and it is written as the language's true or false
						// keyword.
						if(_currentSubElementMapping.MappedTarget.IsNullable)
						{
							_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("trueKeyword"));
						}
						else
						{
							_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("falseKeyword"));
						}
					}
					break;
				case Token.MaxLengthOfCurrentSchemaField:
					if(_mappedField != null)
					{
						// Uses the type definition's Length together with its database type as a
						// .NET type, the same way entity field max length is computed.
						_outputStream.Write(GeneratorUtils.GetRealMaxLength(_mappedField.TypeDefinition.Length, _mappedField.TypeDefinition.DBTypeAsNETType).ToString());
					}
					break;
				case Token.PrecisionOfCurrentSchemaField:
					if(_mappedField != null)
					{
						_outputStream.Write((_mappedField.TypeDefinition.Precision).ToString());
					}
					break;
				case Token.ScaleOfCurrentSchemaField:
					if(_mappedField != null)
					{
						_outputStream.Write((_mappedField.TypeDefinition.Scale).ToString());
					}
					break;
				case Token.NameOfCurrentSchemaField:
					if(_mappedField != null)
					{
						_outputStream.Write(_mappedField.FieldName);
					}
					break;
				case Token.NameofContainingEntity:
					if(_currentSubElementMapping != null)
					{
						// Writes the Name of the mapped target's Parent.
						_outputStream.Write(_currentSubElementMapping.MappedTarget.Parent.Name);
					}
					break;
				case Token.CatalogNameOfCurrentElement:
					if(_currentSubElementMapping != null)
					{
						// A sub-element mapping wins and resolves through its target's Parent.
						// Otherwise the element mapping's target is used directly. With neither,
						// nothing is written. The schema owner case below uses the same order.
						_outputStream.Write(_currentSubElementMapping.MappedTarget.Parent.ContainingSchema.ParentCatalog.CatalogName);
					}
					else
					{
						if(_currentElementMapping != null)
						{
							_outputStream.Write(_currentElementMapping.MappedTarget.ContainingSchema.ParentCatalog.CatalogName);
						}
					}
					break;
				case Token.SchemaOwnerOfCurrentElement:
					if(_currentSubElementMapping != null)
					{
						_outputStream.Write(_currentSubElementMapping.MappedTarget.Parent.ContainingSchema.SchemaOwner);
						
					}
					else
					{
						if(_currentElementMapping != null)
						{
							_outputStream.Write(_currentElementMapping.MappedTarget.ContainingSchema.SchemaOwner);
						}
					}
					break;
				case Token.SequenceNameOfIdentityField:
					if(_currentEntityField != null && _currentSubElementMapping != null && _currentSubElementMapping.SequenceToUse != null)
					{
						// Drivers that support schema-less sequences get the bare sequence Name.
						// Others get its FullName.
						if(_executingGenerator.DriverSupportsRdbmsFunctionalityAspect(RdbmsFunctionalityAspect.SchemaLessSequences))
						{
							_outputStream.Write(_currentSubElementMapping.SequenceToUse.Name);
						}
						else
						{
							_outputStream.Write(_currentSubElementMapping.SequenceToUse.FullName);
						}
					}
					break;
				case Token.CurrentFieldIsIdentity:
					if(_currentEntityField != null && _currentSubElementMapping != null)
					{
						// Whether a field counts as identity is decided only by whether the
						// mapping has a sequence to use.
						if(_currentSubElementMapping.SequenceToUse == null)
						{
							_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("falseKeyword"));
						}
						else
						{
							_outputStream.Write(_executingGenerator.LanguageToUse.GetKeyword("trueKeyword"));
						}
					}
					break;
				case Token.CurrentUniqueConstraintIndex:
					// Both values are written as they currently stand in the interpreter's state.
					_outputStream.Write(_uniqueConstraintIndex);
					break;
				case Token.LastUserRegionName:
					_outputStream.Write(_lastUserRegionName);
					break;
				case Token.CommentOfCurrentSchemaField:
					// This statement isn't supported.
					break;
				// These tokens are listed explicitly but share the default branch, so each one
				// writes nothing in this method.
				case Token.TotalNumberOfEntitiesInProject:
				case Token.TotalNumberOfTypedListsInProject:
				case Token.TotalNumberOfStoredProceduresInProject:
				case Token.TotalNumberOfTypedViewsInProject:
				case Token.InterproductTable:
				case Token.FieldScript:
				case Token.FieldScriptDefinition:
				case Token.SchemaContextProperty:
				case Token.StoredProcedureContextProperty:
				case Token.TypedListContextProperty:
				case Token.TypedViewContextProperty:
				case Token.ProjectContextProperty:
				case Token.UseEntityCollectionLessThanSelect:
				case Token.UsePaging:
				case Token.TheTempResultset:
				case Token.CurrentTableHintTable:
				case Token.CurrentTableHintUsage:
				case Token.NumberOfHintsForCurrentTable:
				case Token.CurrentEntityFullClassName:
				case Token.DocumentationSummaryForSchemaField:
				default:
					// not supported, or not supported at this location.
					break;
			}
		}
	}
}
