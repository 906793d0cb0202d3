using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.TDLParser;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// The if-handlers HandleNonTerminal dispatches to which the other parts don't hold. Each follows the pattern of the
	/// handlers beside them: an if placed where its element isn't in scope is handled by HandleIfError, a NT_NO token at
	/// Tokens[2] negates the condition, and PerformExecuteIfBody runs the if body or the else block.
	/// </summary>
	public partial class Interpreter
	{
		#region If-handlers on element sets and the project
		/// <summary>
		/// Handles an if whose condition is whether the element set given holds elements.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="elements">The element set to check.</param>
		private void HandleIfHasElementStart<T>(HashSet<T> elements)
		{
			this.PerformIfWithCondition((elements != null) && (elements.Count > 0));
		}


		/// <summary>
		/// Handles an if whose condition is the project setting ConvertNulledReferenceTypesToDefaultValue.
		/// </summary>
		private void HandleConvertNulledReferenceTypesToDefaultValueStart()
		{
			this.PerformIfWithCondition(_currentProject.GetRealBoolSettingValue("ConvertNulledReferenceTypesToDefaultValue"));
		}


		/// <summary>
		/// Handles an if whose condition is whether the project's meta-data for the driver in scope has more than one catalog.
		/// </summary>
		private void HandleIfHasMultipleCatalogsStart()
		{
			this.PerformIfWithCondition(_currentProject.GetAllPopulatedCatalogsFromMetaData(_currentDriverID).Count > 1);
		}


		/// <summary>
		/// Handles an if whose condition is whether the platform generated for supports partial classes.
		/// </summary>
		private void HandleIfUsePartialClassesStart()
		{
			var platform = _executingGenerator.PlatformToUse;
			string aspectValue = (platform == null) ? null : platform.GetAspectValue("supportsPartialClasses");
			this.PerformIfWithCondition((aspectValue ?? string.Empty).ToLowerInvariant() == "true");
		}


		/// <summary>
		/// Handles an if whose condition is whether the element in scope is a value type.
		/// </summary>
		private void HandleIfIsValueTypeDefinitionStart()
		{
			this.PerformIfWithCondition(_currentValueType != null);
		}
		#endregion

		#region If-handlers on the entity in scope
		/// <summary>
		/// Handles an if whose condition is whether the entity in scope is abstract.
		/// </summary>
		private void HandleIfIsAbstractStart()
		{
			this.PerformIfOnEntity(_currentEntity, e => e.IsAbstract);
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope is a subtype.
		/// </summary>
		private void HandleIfIsSubTypeStart()
		{
			this.PerformIfOnEntity(_currentEntity, e => e.IsSubType);
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope has subtypes.
		/// </summary>
		private void HandleIfIsSuperTypeStart()
		{
			this.PerformIfOnEntity(_currentEntity, e => _currentProject.GetAllDirectSubtypesForEntity(e).Any());
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope can only be read and updated.
		/// </summary>
		private void HandleIfIsUpdateOnlyEntityStart()
		{
			this.PerformIfOnEntity(_currentEntity, e => e.SupportedActionCombination == ActionCombinationType.ReadUpdate);
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope has fields mapped onto related fields.
		/// </summary>
		private void HandleIfHasForfStart()
		{
			this.PerformIfOnEntity(_currentEntity, e => e.FieldsMappedOntoRelatedFields.Count > 0);
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope has relationships (inherited ones included).
		/// </summary>
		private void HandleIfHasRelationStart()
		{
			var allTypes = new HashSet<EntityRelationshipType> { EntityRelationshipType.OneToOne, EntityRelationshipType.OneToMany,
																 EntityRelationshipType.ManyToOne, EntityRelationshipType.ManyToMany };
			this.PerformIfOnEntity(_currentEntity, e => _currentProject.GetAllRelationshipsOfSpecificTypesForEntity(e, true, allTypes).Any());
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope is in the kind of hierarchy the token after the
		/// condition names (HierarchyForTargetEntityOnly: in no hierarchy, HierarchyForTPHAndTPCHierarchy,
		/// HierarchyForTPTHierarchy).
		/// </summary>
		private void HandleIfIsInHierarchyTypeStart()
		{
			this.PerformIfOnEntity(_currentEntity, IsInSpecifiedHierarchyType);
		}


		/// <summary>
		/// Handles an if whose condition is whether the related entity in scope is in the kind of hierarchy the token after the
		/// condition names.
		/// </summary>
		private void HandleIfRelatedEntityIsInHierarchyTypeStart()
		{
			this.PerformIfOnEntity(_currentRelatedEntity, IsInSpecifiedHierarchyType);
		}
		#endregion

		#region If-handlers on the field in scope
		/// <summary>
		/// Handles an if whose condition is whether the field in scope is optional (nullable).
		/// </summary>
		private void HandleIfIsNullableStart()
		{
			this.PerformIfOnField(f => f.IsOptional);
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is part of the identifying fields (primary key).
		/// </summary>
		private void HandleIfIsPrimaryKeyStart()
		{
			this.PerformIfOnField(f => f.IsPartOfIdentifyingFields);
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is a foreign key field.
		/// </summary>
		private void HandleIfIsForeignKeyStart()
		{
			this.PerformIfOnField(f => f.IsForeignKeyField);
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is read-only.
		/// </summary>
		private void HandleIfIsReadOnlyStart()
		{
			this.PerformIfOnField(f => f.IsReadOnly);
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is of type string.
		/// </summary>
		private void HandleIfIsStringFieldStart()
		{
			this.PerformIfOnField(f => (f.FieldType != null) && (f.FieldType.RepresentedType == typeof(string)));
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is of a value type (a value type of the model).
		/// </summary>
		private void HandleIfIsValueTypeStart()
		{
			this.PerformIfOnField(f => (f.FieldType != null) && (f.FieldType.KindOfType == FieldTypeKind.ValueType));
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope is generated as a nullable type: an optional field of a
		/// .NET value type whose setting GenerateAsNullableType is on (as the call-by-PK handler decides it).
		/// </summary>
		private void HandleIfGenerateAsNullableTypeStart()
		{
			this.PerformIfOnField(f => f.IsOptional && (f.FieldType != null) && (f.FieldType.RepresentedType != null) && f.FieldType.RepresentedType.IsValueType &&
										f.OutputSettingValues.GetRealBoolSettingValue("GenerateAsNullableType", _currentProject));
		}


		/// <summary>
		/// Handles an if whose condition is whether the field in scope has a type converter in its mapping.
		/// </summary>
		private void HandleIfHasTypeConverterDefinedStart()
		{
			this.PerformIfOnField(f =>
			{
				if((_currentSubElementMapping == null) || (_currentSubElementMapping.MappedFieldInstance != f))
				{
					this.SetCurrentSubElementMapping(f);
				}
				return (_currentSubElementMapping != null) && (_currentSubElementMapping.TypeConverterToUse != null);
			});
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity field in scope is declared in the entity in scope (and not
		/// inherited from a supertype).
		/// </summary>
		private void HandleIfEntityFieldContainedInCurrentEntity()
		{
			if((_currentEntity == null) || (_currentEntityField == null))
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition(_currentEntityField.ContainingElement == _currentEntity);
		}
		#endregion

		#region If-handlers on the relationship in scope
		/// <summary>
		/// Handles an if whose condition is whether a field of the entity in scope is mapped onto a field reached over the
		/// relationship in scope.
		/// </summary>
		private void HandleIfHasMappedFieldRelationStart()
		{
			if((_currentEntity == null) || (_currentEntityRelationship == null))
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition(_currentEntity.FieldsMappedOntoRelatedFields.Any(f => (f.MappedField != null) && (f.MappedField.RelationshipUsed == _currentEntityRelationship)));
		}


		/// <summary>
		/// Handles an if whose condition is whether the entity in scope is on the PK side of the relationship in scope.
		/// </summary>
		private void HandleIfIsOnPkSideStart()
		{
			if(_currentEntityRelationship == null)
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition(CheckIfCurrentEntityIsOnPkSideOfCurrentRelationship());
		}


		/// <summary>
		/// Handles an if whose condition is whether the relationship in scope is a 1:1 relationship whose FK fields aren't the
		/// FK side's primary key (so a unique constraint makes it 1:1).
		/// </summary>
		private void HandleIfOneToOnePkFkUcStart()
		{
			this.PerformIfOnOneToOneRelationship(r => !r.FkFieldsFormPkOfFkSide);
		}


		/// <summary>
		/// Handles an if whose condition is whether the relationship in scope is a 1:1 relationship between the primary keys
		/// of both sides.
		/// </summary>
		private void HandleIfOneToOnePkPkStart()
		{
			this.PerformIfOnOneToOneRelationship(r => r.FkFieldsFormPkOfFkSide);
		}


		/// <summary>
		/// Handles an if whose condition is whether the relationship in scope, seen from the entity in scope, is of the type
		/// the token after the condition names (OneToOneOnlyRelationships, OneToManyOnlyRelationships,
		/// ManyToOneOnlyRelationships, ManyToManyOnlyRelationships).
		/// </summary>
		private void HandleIfRelationTypeStart()
		{
			if(_currentEntityRelationship == null)
			{
				HandleIfError();
				return;
			}
			NonTerminal nonTerminal = _parseTree[_nonTerminalIndex];
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			int tokenOffset = negateResults ? 4 : 3;
			EntityRelationshipType? typeToCheckFor = null;
			switch((Token)nonTerminal.Tokens[tokenOffset].TokenID)
			{
				case Token.OneToOneOnlyRelationships:
					typeToCheckFor = EntityRelationshipType.OneToOne;
					break;
				case Token.OneToManyOnlyRelationships:
					typeToCheckFor = EntityRelationshipType.OneToMany;
					break;
				case Token.ManyToOneOnlyRelationships:
					typeToCheckFor = EntityRelationshipType.ManyToOne;
					break;
				case Token.ManyToManyOnlyRelationships:
					typeToCheckFor = EntityRelationshipType.ManyToMany;
					break;
			}
			// the relationship's type is stated from its start entity; from the end entity it's the opposite type.
			EntityRelationshipType typeSeenFromEntity = _currentEntityRelationshipViaStartEntity ? _currentEntityRelationship.RelationshipType
																: ApplicationUtils.GetOppositeRelationshipType(_currentEntityRelationship.RelationshipType);
			PerformExecuteIfBody(nonTerminal, (typeToCheckFor.HasValue && (typeSeenFromEntity == typeToCheckFor.Value)) ^ negateResults);
		}
		#endregion

		#region If-handler on the typed view in scope
		/// <summary>
		/// Handles an if whose condition is whether the typed view in scope is mapped onto a stored procedure resultset.
		/// </summary>
		private void HandleIfIsMappedOnResultsetStart()
		{
			if(_currentTypedView == null)
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition((_currentElementMapping != null) && (_currentElementMapping.MappedTarget != null) &&
										(_currentElementMapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.ResultsetForStoredProcedure));
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Runs the if body or the else block of the current if, by the condition given, negated when the if says so.
		/// </summary>
		private void PerformIfWithCondition(bool condition)
		{
			NonTerminal nonTerminal = _parseTree[_nonTerminalIndex];
			bool negateResults = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO);
			PerformExecuteIfBody(nonTerminal, condition ^ negateResults);
		}


		/// <summary>
		/// Runs the current if on an entity: an error if the entity isn't in scope.
		/// </summary>
		private void PerformIfOnEntity(EntityDefinition entity, System.Func<EntityDefinition, bool> condition)
		{
			if(entity == null)
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition(condition(entity));
		}


		/// <summary>
		/// Runs the current if on the field in scope: an error if there is none.
		/// </summary>
		private void PerformIfOnField(System.Func<IFieldElementCore, bool> condition)
		{
			IFieldElementCore field = GetFieldInScope();
			if(field == null)
			{
				HandleIfError();
				return;
			}
			this.PerformIfWithCondition(condition(field));
		}


		/// <summary>
		/// Runs the current if on the relationship in scope, which has to be a 1:1 relationship for the condition to hold.
		/// </summary>
		private void PerformIfOnOneToOneRelationship(System.Func<NormalRelationshipEdge, bool> condition)
		{
			if(_currentEntityRelationship == null)
			{
				HandleIfError();
				return;
			}
			var relationship = _currentEntityRelationship as NormalRelationshipEdge;
			this.PerformIfWithCondition((relationship != null) && (relationship.RelationshipType == EntityRelationshipType.OneToOne) && condition(relationship));
		}


		/// <summary>
		/// Gets the field in scope: the entity field, related entity field, stored procedure parameter, typed view field or the
		/// field a typed list field maps, in that order.
		/// </summary>
		private IFieldElementCore GetFieldInScope()
		{
			if(_currentEntityField != null)
			{
				return _currentEntityField;
			}
			if(_currentRelatedEntityField != null)
			{
				return _currentRelatedEntityField;
			}
			if(_currentSPParameter != null)
			{
				return _currentSPParameter;
			}
			if(_currentTypedViewField != null)
			{
				return _currentTypedViewField;
			}
			return (_currentTypedListField == null) ? null : _currentTypedListField.MappedFieldInstance;
		}


		/// <summary>
		/// Checks whether an entity is in the kind of hierarchy the token after the current if's condition names.
		/// </summary>
		private bool IsInSpecifiedHierarchyType(EntityDefinition entity)
		{
			NonTerminal nonTerminal = _parseTree[_nonTerminalIndex];
			int tokenOffset = (nonTerminal.Tokens[2].TokenID == (int)Token.NT_NO) ? 4 : 3;
			switch(GetSpecifiedHierarchyTypeInCurrentToken(nonTerminal, tokenOffset))
			{
				case InheritanceHierarchyType.HierarchyForInheritance:
					return entity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy;
				case InheritanceHierarchyType.HierarchyForTPT:
					return entity.InheritanceType == InheritanceHierarchyType.TargetPerEntity;
				default:
					return entity.InheritanceType == InheritanceHierarchyType.None;
			}
		}
		#endregion
	}
}
