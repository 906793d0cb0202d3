using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.GeneratorCore;
using BRINENOR.EldeRia.Pro.TDLParser;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.TDLInterpreter
{
	/// <summary>
	/// Walks the given generator parse tree using template semantics and executes the generator to produce output.
	/// </summary>
	public partial class Interpreter
	{
		#region Private Methods
		#region Handle* and related methods
		/// <summary>
		/// Walks the entity fields expression
		/// </summary>
		private void HandleEntityFieldLoopStart()
		{
			if((_currentEntity==null) && (_currentValueType==null))
			{
				return;
			}
			// HandleEntityFieldLoopStart is called when the parse loop has found an EntityFieldLoopStart node
			// and the current entity instance or value type instance isn't null.
			NonTerminal cfStart = this._parseTree[this._nonTerminalIndex];
			// The index moves past the loop-start node so that the body's first node is rendered.
			// startNTIndex is reset after each item so the same body is rendered again for the
			// next item.
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// check if we'r dealing with fields of subtypes as well or all the fields, including fields of subtypes
			bool walkField = false;
			bool walkFieldsOfSubtypesAsWell = false;
			bool walkAllFields = false;
			// The token count shows which form of the loop header was parsed. Any count other than
			// 4, 5 or 6 leaves the loop unhandled.
			switch(cfStart.Tokens.Count)
			{
				case 5: // like "foreach (Entityfield ..." or "foreach(EntityField ... "
					// With five tokens, token 3 is either a walk modifier or the separator. A
					// separator is used only when token 3 is not a modifier.
					if(cfStart.Tokens[3].TokenID == (int)Token.WalkFieldsOfSubTypesAsWell)
					{
						walkFieldsOfSubtypesAsWell = true;
					}
					else
					{
						if(cfStart.Tokens[3].TokenID == (int)Token.WalkAllFields)
						{
							walkAllFields = true;
						}
						else
						{
							walkField = true;
						}
					}
					break;
				case 6: // like "foreach ( Entityfield "
					walkField = true;
					// With six tokens, token 3 is the modifier and token 4 is the separator.
					walkFieldsOfSubtypesAsWell = (cfStart.Tokens[3].TokenID == (int)Token.WalkFieldsOfSubTypesAsWell);
					walkAllFields = (cfStart.Tokens[3].TokenID == (int)Token.WalkAllFields);
					break;
				case 4: // like "foreach (Entityfield)"
					break;
				default:
					return;
			}
			IToken separator = null;
			if(walkField)
			{
				// When a modifier token precedes the separator, the separator moves from index 3
				// to index 4.
				separator = (walkFieldsOfSubtypesAsWell || walkAllFields) ? cfStart.Tokens[4] : cfStart.Tokens[3];
			}

			// fill arraylist with all entityfields we have to walk. 
			bool inlineField = true;
			List<Pair<IFieldElementCore, GroupableModelElement> > entityFieldsWithContainingElementPair = new List<Pair<IFieldElementCore, GroupableModelElement>>();
			List<IFieldElementCore> fieldsToWalk;
			
			// A loop over a value type gets only the value type's own fields. Value-typed fields
			// inside it are never replaced by their submappings, because inlineField stays false.
			if(this._currentEntity==null)
			{
				// Value type, no subtype support. 
				fieldsToWalk = this._currentValueType.GetAllFieldsInElement(false).ToList();
				inlineField = false;
			}
			else
			{
				// entity
				fieldsToWalk = this._currentEntity.GetAllFieldsInElement(false, false).ToList();

				// add the related fields as well the fields from the elements containing the fields (so these are PK fields).
				List<IIdentifyingField> fields = this._currentEntity.IdentifyingFields.ApplyFieldOrdering().ToList();

				// When the current entity is a subtype in a TargetPerEntityHierarchy, its
				// identifying fields are added paired with the entity itself. They come before the
				// regular fields that are appended later.
				if(walkFieldsOfSubtypesAsWell && this._currentEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy
					&& this._currentEntity.IsSubType)
				{
					// special joy. If walkFieldsOfSubTypesAsWell we need to add all fk fields of the subtypes as well. We have to do this via a new loop
					// as currentfieldname can't be set. Some more code though... 
					foreach(IIdentifyingField field in fields)
					{
						entityFieldsWithContainingElementPair.Add(new Pair<IFieldElementCore, GroupableModelElement>(field, this._currentEntity));
					}
				}

				if(walkAllFields)
				{
					// For TargetPerEntityHierarchy, walkAllFields changes the list only when the
					// entity is a subtype. For other inheritance types, fieldsToWalk is replaced
					// with the result of GetAllFieldsInElement(true, false).
					if(this._currentEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
					{
						if(this._currentEntity.IsSubType)
						{
							// add all the fields of ALL subtype hierarchies. The fields which might be of super types as well are EXCLUDED as they're overlapping with the other set! 
							List<EntityDefinition> entities = this._currentProject.GetAllEntitiesOnPathToHierarchyRoot(this._currentEntity);
							// The path list is walked from its last entry back to its first. Each
							// entity's fields are paired with that entity, so each field keeps the
							// element it comes from.
							for(int i=entities.Count-1;i>=0;i--)
							{
								EntityDefinition entity = entities[i];
								IEnumerable<IFieldElementCore> entityFields = entity.GetAllFieldsInElement(false, false);

								// Every entity except the one at the last index gets the
								// identifying fields paired with it, ahead of its own fields. For
								// example, with three entities on the path, indexes 1 and 0 get
								// them and index 2 does not.
								if(i < (entities.Count - 1))
								{
									foreach(IIdentifyingField field in fields)
									{
										entityFieldsWithContainingElementPair.Add(new Pair<IFieldElementCore, GroupableModelElement>(field, entity));
									}
								}
								entityFieldsWithContainingElementPair.AddRange(entityFields.Select(c => new Pair<IFieldElementCore, GroupableModelElement>(c, entity)));
							}
							
							// add the pk fields of the current hierarchy from the type of this._currentEntity for the current fields.
							foreach(IIdentifyingField field in fields)
							{
								// The identifying fields are added once more, paired with the
								// current entity. The current entity's own fields are appended
								// after this, at the end of the method.
								entityFieldsWithContainingElementPair.Add(new Pair<IFieldElementCore, GroupableModelElement>(field, this._currentEntity));
							}
						}
					}
					else
					{
						fieldsToWalk = this._currentEntity.GetAllFieldsInElement(true, false).ToList();
					}
				}
			}

			// now add all the fields we need to walk to the entity list to walk. 
			entityFieldsWithContainingElementPair.AddRange(fieldsToWalk.Select(c => new Pair<IFieldElementCore, GroupableModelElement>(c, this._currentEntity)));

			// Each pair becomes one loop item. A value-typed field in an entity can expand into
			// several items, one per submapping.
			List<FieldInfoForFieldLoop> fieldInfoForFieldLoopWalk = new List<FieldInfoForFieldLoop>();
			HashSet<FieldMapping> addedSubMappings = new HashSet<FieldMapping>();
			// now find mappingsof value type fields if they are available, as walking over these fields is actually walking over the mapping of these fields, so we 
			// can't do that as we have to walk over mapping instances and not the fields. 
			foreach(var pair in entityFieldsWithContainingElementPair)
			{
				bool subMappingAdded = false;
				// Expansion happens only when inlining of value-typed fields is switched on and
				// the field belongs to an entity. The submappings come from the mapping of the
				// containing element for the current driver.
				if(inlineField && pair.Value1.FieldType.KindOfType == FieldTypeKind.ValueType && this._inlineValueTypedFields)
				{
					// find mapping of the field in the parent containing element and use the submappings of that mapping
					GroupableModelElementMapping elementMapping = this._currentProject.GetGroupableModelElementMapping(pair.Value2, this._currentDriverID);
					if(elementMapping != null)
					{
						// All value-typed submappings of the element mapping that cover a field
						// are added here, each only once. The field in the pair is not used as a filter.
						foreach(FieldMapping submapping in elementMapping.FieldMappings.Where(p => p.MappingCoversField && p.MappedFieldIsValueTypedField))
						{
							subMappingAdded = true;
							if(!addedSubMappings.Add(submapping))
							{
								continue;
							}
							fieldInfoForFieldLoopWalk.Add(new FieldInfoForFieldLoop()
							{
								MappingOfField = submapping, 
								Field = submapping.MappedFieldInstance as IFieldElementCore, // mapping of valuetyped field maps onto field, cube f.e. so we need to do a cast here. 
								ContainingElement = pair.Value2,
								InlineName = true
							});
						}
					}
				}
				// When there is no element mapping, or it has no matching submappings, the field
				// itself is walked. Its mapping is then resolved later through
				// SetCurrentSubElementMapping.
				if(!subMappingAdded)
				{
					fieldInfoForFieldLoopWalk.Add(new FieldInfoForFieldLoop() { ContainingElement = pair.Value2, Field = pair.Value1, MappingOfField = null });
				}
			}

			int numberOfEntityFields = fieldInfoForFieldLoopWalk.Count;

			// _foreachIndex is 1-based. It counts the items rendered so far, so templates can show
			// the item's position.
			this._foreachIndex = 1;
			for(int i=0;i<numberOfEntityFields;i++)
			{
				// walk loop

				// set the information required for the current entityfield found in the local arraylist.
				FieldInfoForFieldLoop fieldInfo = fieldInfoForFieldLoopWalk[i];
				this._currentEntityField = fieldInfo.Field;
				this._actualContainingElementForCurrentEntityField = fieldInfo.ContainingElement;
				// For an inlined submapping, the mapping is taken as it is. Looking it up again
				// from the field would not find the submapping.
				if(fieldInfo.MappingOfField == null)
				{
					// set default current mapping of entity field
					SetCurrentSubElementMapping(fieldInfo.Field, fieldInfo.ContainingElement);
				}
				else
				{
					// mapping was passed directly
					this._currentSubElementMapping = fieldInfo.MappingOfField;
				}
				this._currentFieldNameIsInlined = fieldInfo.InlineName;
				// Set up the currently mapped field
				SetMappedField();
				// _currentType must be set after _currentEntityField, because the inner template
				// reads it for this item.
				this._currentType = this._currentEntityField.FieldType.RepresentedType;

				// handle inner non-terminals 
				InnerLoopHandler();
				// A separator is written only between items, never after the last one. With one
				// item or none, no separator is written.
				if(walkField && i<(numberOfEntityFields-1))
				{
					HandleSeparator(separator);
				}

				// Index resets like this one, in every loop handler, rewind the parse position so
				// the body is rendered again.
				this._nonTerminalIndex = startNTIndex;
				this._foreachIndex++;
			}

			// quit loop
			this._actualContainingElementForCurrentEntityField = null;
			// Jumping to the matching end node also skips the body when the list is empty. The
			// context fields are then cleared so that nodes after the loop do not see the last
			// item.
			this._nonTerminalIndex = cfStart.CorrespondingEndNTIndex;
			this._currentEntityField = null;
			this._currentFieldNameIsInlined = false;
			this._mappedField = null;
			this._currentType = null;
			this._currentSubElementMapping = null;
		}



		/// <summary>
		/// Handles walking of the relationships in a typed list context
		/// </summary>
		private void HandleEntityRelationLoopStart()
		{
			if(this._currentTypedList==null)
			{
				return;
			}

			// HandleEntityRelationLoopStart is called when the parse loop has found an EntityRelationLoopStart node
			// and the current typed list instance isn't null.
			// 
			NonTerminal erStart = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// Find all edges of the typed list relating to directly underlying entities. All recursive edges are ignored.
			List<TypedListRelationshipEdge> edgesToWalk = this._currentTypedList.GetAllRelationshipsForQueryConstruction().ToList();

			int numberOfEdgesToWalk = edgesToWalk.Count;
			// A fifth token means there is a separator, and it sits at index 3.
			bool hasSeparator = (erStart.Tokens.Count > 4);
			IToken separatorIToken = null;
			if(hasSeparator)
			{
				separatorIToken = erStart.Tokens[3];
			}
			this._foreachIndex = 1;

			for(int i=0; i<numberOfEdgesToWalk; i++)
			{
				// set the information required for the current edge.
				this._currentTypedListRelationship = edgesToWalk[i];
				this._currentEntityRelationship = this._currentTypedListRelationship.RepresentedRelationship;
				// This records whether the typed-list edge runs in the same direction as the
				// relationship. It decides which relationship vertex is the current entity and
				// which is the related entity.
				this._currentEntityRelationshipViaStartEntity = this._currentTypedListRelationship.StartVertexIsRelationshipStartVertex;
				this._currentEntity = this._currentEntityRelationshipViaStartEntity ? 
										// relationship is like A - B, the edge navigates A - B
										this._currentEntityRelationship.StartVertex : 
										// relationship is like A - B, the edge navigates B - A
										this._currentEntityRelationship.EndVertex;
				// the related entity will then be the other entity over the relationship navigate direction
				this._currentRelatedEntity = this._currentEntityRelationshipViaStartEntity ? 
												this._currentEntityRelationship.EndVertex : 
												this._currentEntityRelationship.StartVertex;
				// load aliasses
				EntityDefinition relationshipStartEntity = this._currentTypedListRelationship.StartVertex.AliassedEntity;
				EntityDefinition relationshipEndEntity = this._currentTypedListRelationship.EndVertex.AliassedEntity;

				// to override the earlier set situation, based around the relationship instance in isolation, we use the information of the edge in the typed list
				// graph. If the edge was flipped, we should flip it back and also flip the bool. We do this by checking the related entity with the end vertex of the
				// edge or the current entity with the start vertex of the edge. If the related entity is a subtype or if the current entity is a subtype, we set those
				// accordingly to the actual subtype in the typed list and flip the bool if necessary. 
				this._typedListRelationshipWasFlipped = false;
				// If the related entity is a supertype of the subtype at the edge's end vertex,
				// the end subtype is used instead. The two entities are then swapped and the
				// direction flag is inverted, so the pair follows the edge as the typed list has
				// it.
				if(_currentRelatedEntity.InheritanceType!=InheritanceHierarchyType.None && _currentRelatedEntity!=relationshipEndEntity && relationshipEndEntity.IsSubType
					&& _currentProject.GetAllSuperTypesForEntities(new[] { relationshipEndEntity }).Contains(_currentRelatedEntity))
				{
					this._currentRelatedEntity = relationshipEndEntity;
					EntityDefinition tempEntity = this._currentEntity;
					this._currentEntity = this._currentRelatedEntity;
					this._currentRelatedEntity = tempEntity;
					this._currentEntityRelationshipViaStartEntity = !this._currentEntityRelationshipViaStartEntity;
					this._typedListRelationshipWasFlipped = true;
				}
				else if(_currentEntity.InheritanceType!=InheritanceHierarchyType.None && _currentEntity!=relationshipStartEntity && relationshipStartEntity.IsSubType
					&& _currentProject.GetAllSuperTypesForEntities(new[] { relationshipStartEntity }).Contains(_currentEntity))
				{
					this._currentEntity = relationshipStartEntity;
				}

				
				// handle the inner non-terminals of the loop
				this.InnerLoopHandler();

				// check if the "separator is upcoming", it's not for the last element in the set
				if(hasSeparator && (i < numberOfEdgesToWalk -1))
				{
					this.HandleSeparator(separatorIToken);
				}

				// reset the nt index to the start of the set, so the set is walked again
				this._nonTerminalIndex = startNTIndex;
				this._foreachIndex++;
			}
			// After the loop, _currentEntity and _currentRelatedEntity still hold the values from
			// the last edge. Only the relationship fields are cleared here.
			this._nonTerminalIndex = erStart.CorrespondingEndNTIndex;
			this._currentEntityRelationship = null;
			this._currentTypedListRelationship = null;
		}


		/// <summary>
		/// Walks the input parameter expression
		/// </summary>
		private void HandleInputParameterLoopStart()
		{
			// to make -sure- no client code ran into a difference between alternative- where we don't have 
			// a null ref exception (as we use the fixed parse tree) by not testing for null references, we
			// test for null references here as well. 
			if(this._currentSPCall==null)
			{
				return;
			}

			// HandleInputParameterLoopStart is called when the parse loop has found an InputParameterLoopStart node
			// and the current stored procedure call instance isn't null.
			// 
			NonTerminal startNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			bool hasSeparator = (startNT.Tokens.Count > 4);
			IToken separatorIToken = null;
			if(hasSeparator)
			{
				separatorIToken = startNT.Tokens[3];
			}

			// Find the parameters of the current stored procedure.
			List<SPCallParameterDefinition> spCallParamsForInput = 
				GeneratorUtils.GetStoredProcedureParametersToWalk(false, false, this._currentSPCall, this._executingGenerator)
					.Where(p=>p.Direction==ParameterDirection.Input).ToList();

			PerformParameterLoop(startNT, spCallParamsForInput, separatorIToken, startNTIndex);
		}


		/// <summary>
		/// Walks the output parameter expression
		/// </summary>
		private void HandleOutputParameterLoopStart()
		{
			// to make -sure- no client code ran into a difference between alternative- where we don't have 
			// a null ref exception (as we use the fixed parse tree) by not testing for null references, we
			// test for null references here as well. 
			if(this._currentSPCall==null)
			{
				return;
			}

			// HandleOutputParameterLoopStart is called when the parse loop has found an OutputParameterLoopStart node
			// and the current stored procedure call instance isn't null.
			// 
			NonTerminal startNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// Token 3 may hold a filter modifier. When it does, the parameter set changes and the
			// separator moves to index 4.
			bool doOutputOnly = (startNT.Tokens[3].TokenID == (int)Token.OutputOnly);
			bool doNonScalarOnly = (startNT.Tokens[3].TokenID == (int)Token.NonScalarOnly);
			
			// Find the parameters of the current stored procedure.
			List<SPCallParameterDefinition> spCallParamsForOutput = 
				GeneratorUtils.GetStoredProcedureParametersToWalk(doOutputOnly, doNonScalarOnly, this._currentSPCall, this._executingGenerator)
					.Where(p=>p.Direction!=ParameterDirection.Input).ToList();

			// Check whether a separator is present AFTER determining which call to GetStoredProcedureParametersToWalk() is made. 
			bool hasSeparator;
			IToken separatorIToken = null;
			int srcTokenIndex;
			// A modifier adds one token, so a separator needs more than five tokens instead of
			// more than four.
			if(doOutputOnly || doNonScalarOnly)
			{
				hasSeparator = (startNT.Tokens.Count > 5);
				srcTokenIndex=4;
			}
			else
			{
				hasSeparator = (startNT.Tokens.Count > 4);
				srcTokenIndex=3;
			}
			if(hasSeparator)
			{
				separatorIToken = startNT.Tokens[srcTokenIndex];
			}

			PerformParameterLoop(startNT, spCallParamsForOutput, separatorIToken, startNTIndex);
		}

		/// <summary>
		/// Walks the in/output parameter expression
		/// </summary>
		private void HandleParameterLoopStart()
		{
			// to make -sure- no client code ran into a difference between alternative- where we don't have 
			// a null ref exception (as we use the fixed parse tree) by not testing for null references, we
			// test for null references here as well. 
			if(this._currentSPCall==null)
			{
				return;
			}

			// HandleParameterLoopStart is called when the parse loop has found a ParameterLoopStart node
			// and the current stored procedure call instance isn't null.
			// 
			NonTerminal startNT = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// Unlike the other parameter loops, this one keeps parameters of every direction. Only
			// the output-only modifier is recognised here.
			bool doOutputOnly  = (startNT.Tokens[3].TokenID == (int)Token.OutputOnly);
			// Find the parameters of the current stored procedure.
			List<SPCallParameterDefinition> spCallParameters = GeneratorUtils.GetStoredProcedureParametersToWalk(doOutputOnly, 
				false, 
				this._currentSPCall, 
				this._executingGenerator).ToList();
			bool hasSeparator;
			IToken separatorIToken = null;
			int srcTokenIndex;
			if(doOutputOnly)
			{
				hasSeparator = (startNT.Tokens.Count > 5);
				srcTokenIndex=4;
			}
			else
			{
				hasSeparator = (startNT.Tokens.Count > 4);
				srcTokenIndex=3;
			}
			if(hasSeparator)
			{
				separatorIToken = startNT.Tokens[srcTokenIndex];
			}

			PerformParameterLoop(startNT, spCallParameters, separatorIToken, startNTIndex);
		}


		/// <summary>
		/// Walks the primary key entity fields expression
		/// </summary>
		private void HandlePrimaryKeyEntityFieldLoopStart()
		{
			if(this._currentEntity==null)
			{
				return;
			}
			// HandlePrimaryKeyEntityFieldLoopStart is called when the parse loop has found an PrimaryKeyEntityFieldLoopStart node
			// and the current entity instance isn't null.
			// 
			NonTerminal pfStart = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			bool hasSeparator;
			int numberOfToksInNT = pfStart.Tokens.Count;
			// Four tokens mean no separator and five tokens mean a separator at index 3. Any other
			// count leaves the loop unhandled.
			switch(numberOfToksInNT)
			{
				case 4: // like "foreach ( PrimarykeyEntityField )"
					hasSeparator = false;
					break;
				case 5: // like "foreach ( PrimarykeyEntityField " or "foreach (PrimaryKeyEntityField)" or "foreach(PrimaryKeyEntityField ... "
					hasSeparator = true;
					break;
				default: // nothing to do
					return;
			}

			// if no extra token is present in the nt, there's no separator
			IToken separatorIToken = null;
			if(hasSeparator)
			{
				separatorIToken = pfStart.Tokens[3];
			}

			// ApplyFieldOrdering sets the order in which the identifying fields are rendered, and
			// so the order of the generated key members.
			List<IIdentifyingField> fields = this._currentEntity.IdentifyingFields.ApplyFieldOrdering().ToList();
			int numberOfEntityFields = fields.Count;
			this._foreachIndex = 1;
			for(int i=0;i<numberOfEntityFields;i++)
			{
				// walk loop

				// set the information required for the current entityfield found in the local arraylist.
				this._currentEntityField = fields[i];
				SetCurrentSubElementMapping(this._currentEntityField);
				// Set up the currently mapped field
				SetMappedField();

				this._currentType = this._currentEntityField.FieldType.RepresentedType;
				// handle inner non-terminals 
				InnerLoopHandler();

				if(hasSeparator && (i<(numberOfEntityFields-1)))
				{
					HandleSeparator(separatorIToken);
				}

				this._nonTerminalIndex = startNTIndex;
				this._foreachIndex++;
			}
			// quit loop
			this._nonTerminalIndex = pfStart.CorrespondingEndNTIndex;
			this._currentEntityField = null;
			this._currentType = null;
			this._currentSubElementMapping = null;
		}


		/// <summary>
		/// Walks the relationships of an entity
		/// </summary>
		private void HandleRelatedEntityLoopStart()
		{
			if(this._currentEntity==null)
			{
				return;
			}

			// HandleRelatedEntityLoopStart is called when the parse loop has found an RelatedEntityLoopStart node
			// and the current entity instance isn't null.
			// 
			NonTerminal reStart = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// go over tokens to decide which relationships to walk
			IToken relTypeSpecifierToken = reStart.Tokens[3];

			// check if we'r dealing with relationships to subtypes as well
			bool walkRelationship = false;
			bool walkRelationshipsToSubTypesAsWell = false;
			// Here the header has one more token than in the field loop, because token 3 names the
			// kind of relationship.
			switch(reStart.Tokens.Count)
			{
				case 6: // like "foreach (RelatedEntity ..." or "foreach(RelatedEntity ... "
					if(reStart.Tokens[4].TokenID == (int)Token.WalkRelationshipsToSubTypesAsWell)
					{
						walkRelationshipsToSubTypesAsWell = true;
					}
					else
					{
						walkRelationship = true;
					}
					break;
				case 7: // like "foreach ( RelatedEntity "
					// Seven tokens mean both a modifier at index 4 and a separator at index 5.
					walkRelationship = true;
					walkRelationshipsToSubTypesAsWell = true;
					break;
				case 5: // like "foreach (RelatedEntity)"
					break;
				default:
					return;
			}

			IToken separator = null;
			if(walkRelationship)
			{
				separator = walkRelationshipsToSubTypesAsWell ? reStart.Tokens[5] : reStart.Tokens[4];
			}

			// figure out which relationship types to walk.
			EntityRelationshipType relationshipType;
			// Only one relationship type is walked per loop, and an unknown specifier leaves the
			// loop unhandled.
			switch(relTypeSpecifierToken.TokenID)
			{
				case (int)Token.OneToManyOnlyRelationships:
					relationshipType = EntityRelationshipType.OneToMany;
					break;
				case (int)Token.ManyToManyOnlyRelationships:
					relationshipType = EntityRelationshipType.ManyToMany;
					break;
				case (int)Token.ManyToOneOnlyRelationships:
					relationshipType = EntityRelationshipType.ManyToOne;
					break;
				case (int)Token.OneToOneOnlyRelationships:
					relationshipType = EntityRelationshipType.OneToOne;
					break;
				default:
					return; // none of the above -> unsupported, quit
			}

			// fill list with all relations we have to walk. relations are kvps with the relationship and a boolean telling us
			// the direction of the relationship compared to the main entity 'in focus'
			List<KeyValuePair<Pair<RelationshipEdge, bool>, EntityDefinition>> relationsToWalk =
				GeneratorUtils.GetRelationshipsToWalk(walkRelationshipsToSubTypesAsWell, new HashSet<EntityRelationshipType>() { relationshipType }, 
													  this._executingGenerator, this._currentEntity);

			int numberOfRelations = relationsToWalk.Count;

			this._foreachIndex = 1;
			for(int i=0;i<numberOfRelations;i++)
			{
				// set the information required for the current relationship
				KeyValuePair<Pair<RelationshipEdge, bool>, EntityDefinition> relation = relationsToWalk[i];
				this._currentEntityRelationship = relation.Key.Value1;
				// The bool tells how the relationship is oriented relative to the entity in focus.
				// The templates use it to choose which side to render.
				this._currentEntityRelationshipViaStartEntity = relation.Key.Value2;
				this._currentRelatedEntity = relation.Value;

				// handle inner non-terminals 
				InnerLoopHandler();
				if(walkRelationship && (i<(numberOfRelations-1)))
				{
					HandleSeparator(separator);
				}

				this._nonTerminalIndex = startNTIndex;
				this._foreachIndex++;
			}

			// quit loop
			this._nonTerminalIndex = reStart.CorrespondingEndNTIndex;
			this._currentRelatedEntity = null;
			this._currentEntityRelationship = null;
		}


		/// <summary>
		/// Walks the primary key fields of a related entity
		/// </summary>
		private void HandleRelatedEntityPrimaryKeyFieldLoopStart()
		{
			if(this._currentRelatedEntity==null)
			{
				return;
			}
			// HandleRelatedEntityPrimaryKeyFieldLoopStart is called when the parse loop has found an RelatedEntityPrimaryKeyFieldLoopStart node
			// and the current related entity instance isn't null.
			// 
			NonTerminal rePkfStart = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			List<IIdentifyingField> fields = this._currentRelatedEntity.IdentifyingFields.ApplyFieldOrdering().ToList();

			IToken separatorIToken = null;
			if(rePkfStart.Tokens.Count > 4)
			{
				separatorIToken = rePkfStart.Tokens[3];
			}

			// PerformElementListLoop sets _currentRelatedEntityField for each key field of the
			// related entity.
			PerformElementListLoop(fields, rePkfStart, field=>this._currentRelatedEntityField = field,
								   separatorIToken, startNTIndex, null);
		}


		/// <summary>
		/// Walks the fields of the current entity fk side map.
		/// </summary>
		private void HandleRelationFieldIsInFkSideLoopStart()
		{
			if((this._currentEntityField==null) || (this._currentEntity == null))
			{
				return;
			}
			// HandleRelationFieldIsInFkSideLoopStart is called when the parse loop has found an RelationFieldIsInFkSideLoopStart node
			// and the current entity instance isn't null.
			// 
			NonTerminal rffss = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			IToken separatorIToken = null;
			if(rffss.Tokens.Count > 4)
			{
				separatorIToken = rffss.Tokens[3];
			}

			// collect all relationships containing the field and which have a fk side navigator
			List<NormalRelationshipEdge> relationships = new List<NormalRelationshipEdge>();
			// A field that is not a foreign key field gives an empty list, so the body is skipped
			// entirely.
			if(this._currentEntityField.IsForeignKeyField)
			{
				// Only relationships with a navigator on the fk side are walked.
				relationships.AddRange(this._currentEntity.GetAllRelationshipsContainingFkField(this._currentEntityField)
					.Where(r => !string.IsNullOrEmpty(r.NavigatorFkSide)));
			}

			// walk them all
			relationships = relationships.Distinct().ToList();
			int numberOfRelations = relationships.Count;
			this._foreachIndex = 1;
			for(int i=0;i<numberOfRelations;i++)
			{
				this._currentEntityRelationship = relationships[i];
				// The start entity is on the fk side here, so navigation is treated as starting
				// from the current entity.
				this._currentEntityRelationshipViaStartEntity = !relationships[i].StartEntityIsPkSide;

				// handle inner non-terminals 
				InnerLoopHandler();

				if(separatorIToken!=null && (i<(numberOfRelations-1)))
				{
					HandleSeparator(separatorIToken);
				}

				this._nonTerminalIndex = startNTIndex;
				this._foreachIndex++;
			}

			// quit loop
			this._nonTerminalIndex = rffss.CorrespondingEndNTIndex;
			this._currentEntityRelationship = null;
		}


		/// <summary>
		/// Walks the custom properties walk-set
		/// </summary>
		private void HandleCustomPropertyLoopStart()
		{
			// HandleCustomPropertyLoopStart is called when the parse loop has found an CustomPropertyLoopStart node
			// 
			NonTerminal propStart = this._parseTree[this._nonTerminalIndex];
			this._nonTerminalIndex++;
			int startNTIndex = this._nonTerminalIndex;

			// determine the set of properties we have to walk.
			CustomProperties properties = null;
			IOutputSettingValuesTarget targetElement = 
				this.GetOutputSettingValuesTargetRelatedToDescribedElement((Token)propStart.Tokens[3].TokenID);
			if(targetElement!=null)
			{
				properties = targetElement.OutputSettingValues.CustomProperties;
			}

			if(properties!=null)
			{
				// The element token comes before the separator, so the separator is at index 4 and
				// needs more than five tokens.
				bool hasSeparator = (propStart.Tokens.Count > 5);
				IToken separatorIToken = null;
				if(hasSeparator)
				{
					separatorIToken = propStart.Tokens[4];
				}
				this._foreachIndex = 1;
				int numberOfProperties = properties.Count;
				foreach(KeyValuePair<string, string> property in properties)
				{
					this._currentCustomProperty = property;
					InnerLoopHandler();
					// A foreach has no index of its own, so _foreachIndex - 1 serves as the
					// 0-based position. This keeps the separator off the last property.
					if(hasSeparator && ((_foreachIndex - 1) < (numberOfProperties-1)))
					{
						HandleSeparator(separatorIToken);
					}

					this._nonTerminalIndex = startNTIndex;
					this._foreachIndex++;
				}
			}
			// quit loop
			this._nonTerminalIndex = propStart.CorrespondingEndNTIndex;
		}
		#endregion
		#endregion
	}
}
