/*
 * Converts model elements into their importable counterparts: entities, value types, typed views,
 * typed lists, stored procedure calls, table-valued function calls, relationships and fields. Most
 * conversions are memoized in per-kind dictionaries, so a source element that is reached from
 * several places yields one shared importable instance, and the resulting object graph keeps the
 * references of the source model. A null lookup result is treated as "not yet converted".
 * Entities, value types and typed views are registered in their cache before their fields and
 * unique constraints are converted, so recursion back into the same element returns the instance
 * under construction. Typed lists and referenced entities are built fresh on every call.
 */
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.Algorithmia.Graphs;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// Represents the "root" element of the tree of elements to import.
	/// </summary>
	public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
	{
		#region Class Member Methods - private "Caster"
		/// <summary>
		/// Returns the importable structure for the referenced entity.
		/// </summary>
		/// <param name="referencedEntity">The referenced entity.</param>
		/// <returns>the referenced entity as an IImportable version</returns>
		private ImportableReferencedEntity GetImportable(ReferencedEntity referencedEntity)
		{
			// A null referenced entity yields null, so callers can pass optional references
			// straight through.
			if(referencedEntity == null)
			{
				return null;
			}
			ImportableReferencedEntity toReturn = new ImportableReferencedEntity();
			toReturn.Entity = this.GetImportable(referencedEntity.Entity);
			// Each navigator on the path becomes an ImportableNavigator, in path order, and keeps
			// its start-navigator flag. Its relationship goes through the relationship dispatcher,
			// so it reuses the cached relationship instance.
			foreach(Navigator pathElement in referencedEntity.Path.PathElements)
			{
				toReturn.SourcePath.Add(new ImportableNavigator() { Relationship = this.GetImportable(pathElement.ContainingEdge), IsStartNavigator = pathElement.IsStartNavigator });
			}
		
			return toReturn;
		}

		
		/// <summary>
		/// Returns the importable structure for the typedlist
		/// </summary>
		/// <param name="typedList">The typedlist.</param>
		/// <returns>the typed list as an IImportable version</returns>
		private ImportableTypedList GetImportable(TypedListDefinition typedList)
		{
			ImportableTypedList toReturn = new ImportableTypedList();
			toReturn.Group = typedList.GroupName;
			toReturn.Name = typedList.Name;
			// Maps each source alias to its importable alias. It must be filled before the edge
			// and field loops, because those loops look their aliases up here and must point at
			// the same alias objects that are held in EntityAliases. Dictionary.Add throws if the
			// same vertex appears twice.
			Dictionary<EntityAlias, ImportableTypedListEntityAlias> aliasLookups= new Dictionary<EntityAlias,ImportableTypedListEntityAlias>();
			foreach(EntityAlias vertex in typedList.Vertices)
			{
				ImportableTypedListEntityAlias toAdd = new ImportableTypedListEntityAlias() { Alias = vertex.Alias, RepresentedEntity = this.GetImportable(vertex.AliassedEntity) };
				aliasLookups.Add(vertex, toAdd);
				toReturn.EntityAliases.Add(toAdd);
			}
			foreach(TypedListRelationshipEdge edge in typedList.Edges)
			{
				// Each edge links the importable aliases at both of its ends and carries the
				// shared relationship instance and the join hint.
				ImportableTypedListRelationship toAdd = new ImportableTypedListRelationship()
				{
					HintForJoins = edge.HintForJoins,
					StartAliasIsRelationshipStartEntity = edge.StartVertexIsRelationshipStartVertex,
					StartEntityAlias = aliasLookups.GetValue(edge.StartVertex),
					EndEntityAlias = aliasLookups.GetValue(edge.EndVertex),
					RepresentedRelationship = this.GetImportable(edge.RepresentedRelationship)
				};
				toReturn.Relationships.Add(toAdd);
			}
			foreach(TypedListFieldDefinition field in typedList.Fields)
			{
				// Each field references its source alias through the lookup, and its mapped field
				// through the wrapper conversion, which keeps the wrapper's path.
				ImportableTypedListField toAdd = new ImportableTypedListField()
				{
					AggregateFunctionToUse = field.AggregateFunctionToUse,
					Caption = field.Caption,
					FieldAlias = field.FieldAlias,
					RepresentedField = this.GetImportable(field.MappedFieldWrapper),
					SourceEntityAlias = aliasLookups.GetValue(field.SourceEntityAlias)
				};
				toReturn.Fields.Add(toAdd);
			}

			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the given wrapper.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <returns></returns>
		private ImportableMappableFieldWrapper GetImportable(MappableFieldWrapper wrapper)
		{
			ImportableMappableFieldWrapper toReturn = new ImportableMappableFieldWrapper();
			// Path elements are converted in order. An element that is not a FieldElement adds a
			// null entry, because the field conversion returns null for it, so positions stay
			// aligned with the source path.
			foreach(IMappableField item in wrapper.Path)
			{
				toReturn.Path.Add(this.GetImportable(item as IFieldElementCore));
			}
			toReturn.ReferredField = this.GetImportable(wrapper.ReferredField as IFieldElementCore);
			
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns></returns>
		private ImportableRelationship GetImportable(RelationshipEdge relationship)
		{
			if(relationship == null)
			{
				return null;
			}
			// Dispatches on the relationship type. Indirect edges go to the indirect overload, and
			// one-to-many, one-to-one and many-to-one edges go to the normal overload. Any other
			// type value falls through and returns null.
			switch(relationship.RelationshipType)
			{
				case EntityRelationshipType.Indirect:
					return GetImportable((IndirectRelationshipEdge)relationship);
				case EntityRelationshipType.OneToMany:
				case EntityRelationshipType.OneToOne:
				case EntityRelationshipType.ManyToOne:
					return GetImportable((NormalRelationshipEdge)relationship);
			}
			return null;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns></returns>
		private ImportableNormalRelationship GetImportable(NormalRelationshipEdge relationship)
		{
			// Cache lookup. A relationship already converted is returned as is, so every typed
			// list, navigator and indirect relationship that refers to it shares one instance.
			ImportableNormalRelationship toReturn = this._normalRelationshipToImportable.GetValue(relationship);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableNormalRelationship()
			{
				EndEntityIsOptional = relationship.EndEntityIsOptional,
				EndNavigator = relationship.EndEntityNavigator,
				ModelOnly = relationship.ModelOnly,
				RelationshipType = relationship.RelationshipType,
				StartEntityIsOptional = relationship.StartEntityIsOptional,
				StartEntityIsPkSide = relationship.StartEntityIsPkSide,
				StartNavigator = relationship.StartEntityNavigator,
				StartEntity = this.GetImportable(relationship.StartVertex),
				EndEntity = this.GetImportable(relationship.EndVertex),
				DeleteRuleAction = relationship.DeleteRuleAction,
				UpdateRuleAction = relationship.UpdateRuleAction
			};
			// Each field relationship becomes a pair with the primary key field first and the
			// foreign key field second, both taken from the field cache.
			foreach(FieldRelationship item in relationship.FieldRelationships)
			{
				Pair<ImportableField, ImportableField> toAdd = new Pair<ImportableField, ImportableField>(this.GetImportable(item.PkField), this.GetImportable(item.FkField));
				toReturn.FieldRelationships.Add(toAdd);
			}
			// The relationship is registered only after its endpoints and field pairs are built,
			// so later requests reuse the completed instance.
			this._normalRelationshipToImportable.Add(relationship, toReturn);
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns></returns>
		private ImportableIndirectRelationship GetImportable(IndirectRelationshipEdge relationship)
		{
			ImportableIndirectRelationship toReturn = this._indirectRelationshipToImportable.GetValue(relationship);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableIndirectRelationship()
			{
				EndNavigator = relationship.EndEntityNavigator,
				RelationshipType = relationship.RelationshipType,
				StartNavigator = relationship.StartEntityNavigator,
				FirstRelationship = GetImportable(relationship.FirstRelationship),
				SecondRelationship = GetImportable(relationship.SecondRelationship),
				StartEntity = this.GetImportable(relationship.StartVertex),
				EndEntity = this.GetImportable(relationship.EndVertex)
			};
			this._indirectRelationshipToImportable.Add(relationship, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns></returns>
		private ImportableEntity GetImportable(EntityDefinition entity)
		{
			if(entity == null)
			{
				return null;
			}
			// Returns the existing instance if this entity was converted before.
			ImportableEntity toReturn = this._entityToImportable.GetValue(entity);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableEntity()
			{
				Group = entity.GroupName,
				DiscriminatorValue = entity.DiscriminatorValue,
				DiscriminatorField = this.GetImportable(entity.DiscriminatorField),
				InheritanceType = entity.InheritanceType,
				IsAbstract = entity.IsAbstract,
				Name = entity.Name,
				ObjectID = entity.ObjectID
			};
			// Registers the entity before its fields and unique constraints are filled. Unique
			// constraints come after the fields, so their members resolve to the already cached
			// field instances. For example, an entity with fields Id and Name and a unique
			// constraint on Name converts Name in the fields loop, and the constraint then
			// receives that same object.
			this._entityToImportable.Add(entity, toReturn);
			GetImportableFields(toReturn.Fields, entity);
			GetImportableUCs(toReturn.UniqueConstraints, entity);
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="typedView">The typed view.</param>
		/// <returns></returns>
		private ImportableTypedView GetImportable(TypedViewDefinition typedView)
		{
			ImportableTypedView toReturn = this._typedViewToImportable.GetValue(typedView);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableTypedView()
			{
				Group = typedView.GroupName,
				Name = typedView.Name,
				ObjectID = typedView.ObjectID
			};
			// Registered before its fields are filled, in the same way as entities.
			this._typedViewToImportable.Add(typedView, toReturn);
			GetImportableFields(toReturn.Fields, typedView);
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="spCall">The stored procedure call.</param>
		/// <returns></returns>
		private ImportableSPCall GetImportable(SPCallDefinition spCall)
		{
			ImportableSPCall toReturn = this._spCallToImportable.GetValue(spCall);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableSPCall()
			{
				Group = spCall.GroupName,
				Name = spCall.Name,
				ObjectID = spCall.ObjectID
			};
			// Here the fields are filled before the call is registered in its cache.
			GetImportableFields(toReturn.Fields, spCall);
			this._spCallToImportable.Add(spCall, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="tvfCall">The tvfCall.</param>
		/// <returns></returns>
		private ImportableTvfCall GetImportable(TvfCallDefinition tvfCall)
		{
			ImportableTvfCall toReturn = this._tvfCallToImportable.GetValue(tvfCall);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableTvfCall()
			{
				Group = tvfCall.GroupName,
				Name = tvfCall.Name,
				ObjectID = tvfCall.ObjectID
			};
			// An entity return element takes priority. Otherwise a typed view return element is
			// used. If the return element is neither, ReturnElement is left unset.
			var entityReturnElement = tvfCall.ReturnElement as EntityDefinition;
			if(entityReturnElement == null)
			{
				var typedViewReturnElement = tvfCall.ReturnElement as TypedViewDefinition;
				if(typedViewReturnElement != null)
				{
					toReturn.ReturnElement = this.GetImportable(typedViewReturnElement);
				}
			}
			else
			{
				toReturn.ReturnElement = this.GetImportable(entityReturnElement);
			}
		
			// The fields are filled, then the call is registered, so later lookups return this
			// instance.
			GetImportableFields(toReturn.Fields, tvfCall);
			this._tvfCallToImportable.Add(tvfCall, toReturn);
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="valueType">The value type.</param>
		/// <returns></returns>
		private ImportableValueType GetImportable(ValueTypeDefinition valueType)
		{
			// A null value type yields null, so optional value-type references pass straight
			// through.
			if(valueType == null)
			{
				return null;
			}
			ImportableValueType toReturn = this._valueTypeToImportable.GetValue(valueType);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableValueType()
			{
				Group = valueType.GroupName,
				Name = valueType.Name,
				ObjectID = valueType.ObjectID
			};
			// Registered before its fields and unique constraints, so the constraint members
			// resolve to the cached field instances, as with entities.
			this._valueTypeToImportable.Add(valueType, toReturn);
			GetImportableFields(toReturn.Fields, valueType);
			GetImportableUCs(toReturn.UniqueConstraints, valueType);
			return toReturn;
		}
		
		
		/// <summary>
		/// Fills the provided list with UC's defined on the element.
		/// </summary>
		/// <param name="toFill">To fill.</param>
		/// <param name="element">The element.</param>
		private void GetImportableUCs(ICollection<ImportableUniqueConstraint> toFill, EntityBaseElement element)
		{
			foreach(UniqueConstraint uc in element.UniqueConstraints)
			{
				ImportableUniqueConstraint toAdd = new ImportableUniqueConstraint() { Name = uc.Name };
				// Members that are not FieldElements convert to null and are skipped. A constraint
				// that ends up with no convertible members is not added at all.
				foreach(IFieldElementCore item in uc)
				{
					ImportableField importableField = GetImportable(item);
					if(importableField != null)
					{
						toAdd.Add(importableField);
					}
				}
				if(toAdd.Any())
				{
					toFill.Add(toAdd);
				}
			}
		}


		/// <summary>
		/// Fills the provided list with Field's defined on the element.
		/// </summary>
		/// <param name="toFill">To fill.</param>
		/// <param name="element">The element.</param>
		private void GetImportableFields(ICollection<ImportableField> toFill, GroupableModelElement element)
		{
			// Each field is converted through the field cache, and null results are skipped.
			foreach(FieldElement item in element.Fields)
			{
				ImportableField temp = GetImportable(item);
				if(temp != null)
				{
					toFill.Add(temp);
				}
			}
		}


		/// <summary>
		/// Returns the importable structure for the entity model.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		private ImportableField GetImportable(IFieldElementCore field)
		{
			// Only FieldElement instances are converted. Any other implementation returns null,
			// which every caller in this class filters out or stores as a null entry.
			FieldElement toCast = field as FieldElement;
			if(toCast == null)
			{
				return null;
			}
			// Fields are cached by source element. Entities, unique constraints, relationships and
			// field wrappers therefore all reference one ImportableField per field.
			ImportableField toReturn = this._fieldToImportable.GetValue(toCast);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = new ImportableField()
			{
				Description = toCast.Description,
				Direction = toCast.Direction,
				FieldType = this.GetFieldTypeName(toCast.FieldType),
				IsDiscriminator = toCast.IsDiscriminator,
				IsOptional = toCast.IsOptional,
				IsPartOfIdentifyingFields = toCast.IsPartOfIdentifyingFields,
				IsReadOnly = toCast.IsReadOnly,
				MaxLength = toCast.MaxLength,
				Name = toCast.Name,
				Precision = toCast.Precision,
				Scale = toCast.Scale,
				IsAutoCreatedFkField = toCast.IsAutoCreatedFkField,
				FieldIndex = toCast.FieldIndex
			};
			this._fieldToImportable.Add(toCast, toReturn);
			return toReturn;
		}
		#endregion
	}
}
