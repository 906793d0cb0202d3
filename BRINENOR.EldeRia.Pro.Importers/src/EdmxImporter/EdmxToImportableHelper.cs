using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Xml.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.Importers.EdmxImporter.CustomExtensions;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Edmx;

namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter
{
	/// <summary>
	/// Turns an Entity Framework EDMX file into import data. The first level offers the conceptual model's entity types and
	/// complex types (value types); the second level gives, for the ones picked, the entities with their fields and types, the
	/// value types they use, the relationships (an m:n association becomes an indirect relationship over an entity for its join
	/// table), the inheritance edges, type shortcuts for the enum types used and, when asked, the storage model's tables with the
	/// mappings of the entities onto them. The models are read through Entity Framework's metadata, loaded by EdmxLoader.
	/// </summary>
	public class EdmxToImportableHelper
	{
		#region Class Member Declarations
		private static readonly Dictionary<PrimitiveTypeKind, string> _typeShortcutPerPrimitiveType = new Dictionary<PrimitiveTypeKind, string>()
		{
			{ PrimitiveTypeKind.Boolean, "bool" }, { PrimitiveTypeKind.Byte, "byte" }, { PrimitiveTypeKind.SByte, "sbyte" }, { PrimitiveTypeKind.Int16, "short" },
			{ PrimitiveTypeKind.Int32, "int" }, { PrimitiveTypeKind.Int64, "long" }, { PrimitiveTypeKind.Decimal, "decimal" }, { PrimitiveTypeKind.Single, "float" },
			{ PrimitiveTypeKind.Double, "double" }, { PrimitiveTypeKind.String, "string" }, { PrimitiveTypeKind.DateTime, "DateTime" },
			{ PrimitiveTypeKind.DateTimeOffset, "DateTimeOffset" }, { PrimitiveTypeKind.Time, "TimeSpan" }, { PrimitiveTypeKind.Guid, "Guid" },
			{ PrimitiveTypeKind.Binary, "byte[]" }
		};
		private static readonly Dictionary<string, string> _driverIDPerProvider = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "System.Data.SqlClient", "2D18D138-1DD2-467E-86CC-4838250611AE" },
			{ "Npgsql", "88EBFD8C-CBDD-4452-88AF-1C99E41A123F" },
			{ "FirebirdSql.Data.FirebirdClient", "BCF16BE3-7E29-4E07-AC27-9FBF79D3CA7A" }
		};

		private readonly ObjectContextExtended _context;
		private readonly string _storeProvider;
		private readonly EntityContainerMapping _containerMapping;
		private readonly Dictionary<Guid, EntityType> _entityTypePerRawElementObjectID;
		private readonly Dictionary<Guid, ComplexType> _complexTypePerRawElementObjectID;
		private readonly Dictionary<ComplexType, string> _complexTypeToDestinationGroup;
		private readonly Dictionary<EntityType, ImportableEntity> _entityToImportable;
		private readonly Dictionary<ComplexType, ImportableValueType> _complexTypeToImportable;
		private readonly Dictionary<EdmProperty, ImportableField> _propertyToImportable;
		private readonly Dictionary<EntitySet, ImportableEntity> _joinTableToIntermediateEntity;
		private readonly Dictionary<EntitySet, ImportableDBTable> _storeEntitySetToImportable;
		private readonly Dictionary<EdmProperty, ImportableDBField> _storePropertyToImportable;
		private readonly HashSet<EnumType> _enumTypesUsed;
		#endregion


		/// <summary>
		/// Loads the EDMX file specified. The storage model, conceptual model and mappings are written next to it (.ssdl, .csdl, .msl).
		/// </summary>
		/// <param name="edmxFile">The EDMX file.</param>
		/// <param name="entryExeLocation">The full path of the designer's executable (reading the EDMX doesn't need it).</param>
		/// <exception cref="ImporterAbortException">When the file is missing or isn't a valid EDMX file.</exception>
		public EdmxToImportableHelper(string edmxFile, string entryExeLocation)
		{
			_entityTypePerRawElementObjectID = new Dictionary<Guid, EntityType>();
			_complexTypePerRawElementObjectID = new Dictionary<Guid, ComplexType>();
			_complexTypeToDestinationGroup = new Dictionary<ComplexType, string>();
			_entityToImportable = new Dictionary<EntityType, ImportableEntity>();
			_complexTypeToImportable = new Dictionary<ComplexType, ImportableValueType>();
			_propertyToImportable = new Dictionary<EdmProperty, ImportableField>();
			_joinTableToIntermediateEntity = new Dictionary<EntitySet, ImportableEntity>();
			_storeEntitySetToImportable = new Dictionary<EntitySet, ImportableDBTable>();
			_storePropertyToImportable = new Dictionary<EdmProperty, ImportableDBField>();
			_enumTypesUsed = new HashSet<EnumType>();
			try
			{
				_storeProvider = EdmxLoader.GetSsdlFromEdmx(XDocument.Load(edmxFile)).Attribute("Provider").Value;
				_context = EdmxLoader.ProduceObjectContextFromEdmx(edmxFile);
				// load all three models now, so a faulty file is reported here rather than halfway through an import.
				_context.MetadataWorkspace.GetItemCollection(DataSpace.CSpace);
				_context.MetadataWorkspace.GetItemCollection(DataSpace.SSpace);
				_containerMapping = ((StorageMappingItemCollection)_context.MetadataWorkspace.GetItemCollection(DataSpace.CSSpace))
											.GetItems<EntityContainerMapping>().Single();
			}
			catch(Exception ex)
			{
				throw new ImporterAbortException(string.Format("Could not load the EDMX file '{0}': {1}", edmxFile, ex.Message), ex);
			}
		}


		#region First level
		/// <summary>
		/// Adds a raw element per entity type of the conceptual model, in the group named after the model's namespace.
		/// </summary>
		/// <param name="toReturn">The list to add to.</param>
		public void GetRawEntities(List<RawImportableElementDefinition> toReturn)
		{
			foreach(var entityType in GetConceptualItems<EntityType>())
			{
				var superType = entityType.BaseType as EntityType;
				var rv = (superType == null)
							? new RawImportableEntityModelElementDefinition(ImportableElementType.EntityDefinition, entityType.Name, entityType.NamespaceName)
							: new RawImportableEntityModelElementDefinition(ImportableElementType.EntityDefinition, entityType.Name, entityType.NamespaceName,
																			superType.Name, superType.NamespaceName);
				_entityTypePerRawElementObjectID.Add(rv.ObjectID, entityType);
				toReturn.Add(rv);
			}
		}


		/// <summary>
		/// Adds a raw element per complex type of the conceptual model, which are imported as value types.
		/// </summary>
		/// <param name="toReturn">The list to add to.</param>
		public void GetRawValueTypes(List<RawImportableElementDefinition> toReturn)
		{
			foreach(var complexType in GetConceptualItems<ComplexType>())
			{
				var rv = new RawImportableEntityModelElementDefinition(ImportableElementType.ValueTypeDefinition, complexType.Name, complexType.NamespaceName);
				_complexTypePerRawElementObjectID.Add(rv.ObjectID, complexType);
				toReturn.Add(rv);
			}
		}
		#endregion


		#region Second level
		/// <summary>
		/// Adds the entities picked and, if asked, their supertypes, with their fields and their inheritance information.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		/// <param name="elementsToImport">The raw elements picked.</param>
		/// <param name="importSuperTypes">If true, the supertypes of the entities picked are imported as well.</param>
		public void DetermineEntitiesToImport(ImportableData importable, List<RawImportableElementDefinition> elementsToImport, bool importSuperTypes)
		{
			// value types picked go into the group chosen for them; fields typed with them have to name that group.
			foreach(var raw in elementsToImport.OfType<RawImportableEntityModelElementDefinition>().Where(r => r.ElementType == ImportableElementType.ValueType))
			{
				ComplexType complexType;
				if(_complexTypePerRawElementObjectID.TryGetValue(raw.ObjectID, out complexType))
				{
					_complexTypeToDestinationGroup[complexType] = raw.DestinationGroupName;
				}
			}
			foreach(var raw in elementsToImport.OfType<RawImportableEntityModelElementDefinition>().Where(r => r.ElementType == ImportableElementType.Entity))
			{
				EntityType entityType;
				if(!_entityTypePerRawElementObjectID.TryGetValue(raw.ObjectID, out entityType))
				{
					continue;
				}
				var toAdd = GetImportable(entityType, raw.DestinationGroupName);
				toAdd.IsIncludedDirectly |= raw.IsIncludedDirectly;
				if(importSuperTypes)
				{
					for(var superType = entityType.BaseType as EntityType; superType != null; superType = superType.BaseType as EntityType)
					{
						GetImportable(superType, raw.DestinationGroupName);
					}
				}
			}
			importable.Entities.AddRange(_entityToImportable.Values);
			foreach(var pair in _entityToImportable)
			{
				SetInheritanceInfo(pair.Key, pair.Value);
			}
		}


		/// <summary>
		/// Adds the value types picked and those used by the fields of the entities and value types imported.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		/// <param name="elementsToImport">The raw elements picked.</param>
		public void DetermineValueTypesToImport(ImportableData importable, List<RawImportableElementDefinition> elementsToImport)
		{
			foreach(var raw in elementsToImport.Where(r => r.ElementType == ImportableElementType.ValueType))
			{
				ComplexType complexType;
				if(_complexTypePerRawElementObjectID.TryGetValue(raw.ObjectID, out complexType))
				{
					GetImportable(complexType).IsIncludedDirectly |= raw.IsIncludedDirectly;
				}
			}
			// the complex types used by the entities imported; GetImportable adds those their own fields use.
			foreach(var complexType in _entityToImportable.Keys.SelectMany(e => e.DeclaredProperties).Where(p => p.IsComplexType).Select(p => p.ComplexType).ToList())
			{
				GetImportable(complexType);
			}
			importable.ValueTypes.AddRange(_complexTypeToImportable.Values);
		}


		/// <summary>
		/// Adds the 1:1, 1:n and m:1 associations between the entities imported.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		public void DetermineNormalRelationshipsToImport(ImportableData importable)
		{
			foreach(var association in GetConceptualItems<AssociationType>().Where(a => !IsManyToMany(a) && BothEndsImported(a)))
			{
				var start = association.AssociationEndMembers[0];
				var end = association.AssociationEndMembers[1];
				var relationship = CreateRelationship(GetImportable(start), GetImportable(end), GetRelationshipType(start, end));
				relationship.StartNavigator = GetNavigatorName(start);
				relationship.EndNavigator = GetNavigatorName(end);
				relationship.StartEntityIsOptional = (start.RelationshipMultiplicity == RelationshipMultiplicity.ZeroOrOne);
				relationship.EndEntityIsOptional = (end.RelationshipMultiplicity == RelationshipMultiplicity.ZeroOrOne);
				var constraint = association.ReferentialConstraints.FirstOrDefault();
				if(constraint != null)
				{
					relationship.StartEntityIsPkSide = (constraint.FromRole == start);
					for(int i = 0; i < constraint.FromProperties.Count; i++)
					{
						relationship.FieldRelationships.Add(new Pair<ImportableField, ImportableField>(GetImportable(constraint.FromProperties[i]),
																									 GetImportable(constraint.ToProperties[i])));
					}
				}
				var pkEnd = relationship.StartEntityIsPkSide ? start : end;
				relationship.DeleteRuleAction = (pkEnd.DeleteBehavior == OperationAction.Cascade) ? ForeignKeyRuleAction.Cascade : ForeignKeyRuleAction.None;
				relationship.ModelOnly = !HasStoreForeignKey(GetEntityType(pkEnd), GetEntityType(relationship.StartEntityIsPkSide ? end : start));
				importable.Relationships.Add(relationship);
			}
		}


		/// <summary>
		/// Adds the m:n associations between the entities imported. Each gets an entity for its join table, with a field per
		/// join table column (the identifying fields), and an m:1 relationship from it to each of the two entities.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		public void DetermineIndirectRelationshipsToImport(ImportableData importable)
		{
			foreach(var association in GetConceptualItems<AssociationType>().Where(a => IsManyToMany(a) && BothEndsImported(a)))
			{
				var associationSetMapping = _containerMapping.AssociationSetMappings.FirstOrDefault(m => m.AssociationSet.ElementType == association);
				if(associationSetMapping == null)
				{
					// not mapped onto a join table: there's nothing to form the intermediate entity from.
					continue;
				}
				var start = association.AssociationEndMembers[0];
				var end = association.AssociationEndMembers[1];
				var joinTable = associationSetMapping.StoreEntitySet;
				var intermediate = new ImportableEntity()
				{
					Name = GetTableName(joinTable),
					Group = GetImportable(start).Group,
					ObjectID = Guid.NewGuid(),
					InheritanceType = InheritanceHierarchyType.None
				};
				var firstRelationship = CreateRelationshipToIntermediate(intermediate, associationSetMapping.SourceEndMapping);
				var secondRelationship = CreateRelationshipToIntermediate(intermediate, associationSetMapping.TargetEndMapping);
				if(associationSetMapping.SourceEndMapping.AssociationEnd != start)
				{
					var swap = firstRelationship;
					firstRelationship = secondRelationship;
					secondRelationship = swap;
				}
				_joinTableToIntermediateEntity[joinTable] = intermediate;
				importable.Entities.Add(intermediate);
				importable.Relationships.Add(firstRelationship);
				importable.Relationships.Add(secondRelationship);
				importable.Relationships.Add(new ImportableIndirectRelationship()
				{
					StartEntity = firstRelationship.EndEntity,
					EndEntity = secondRelationship.EndEntity,
					StartNavigator = GetNavigatorName(start),
					EndNavigator = GetNavigatorName(end),
					RelationshipType = EntityRelationshipType.Indirect,
					FirstRelationship = firstRelationship,
					SecondRelationship = secondRelationship
				});
			}
		}


		/// <summary>
		/// Adds an inheritance edge for every entity imported whose supertype is imported as well.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		public void DetermineInheritanceEdgesToImport(ImportableData importable)
		{
			foreach(var pair in _entityToImportable)
			{
				var superType = pair.Key.BaseType as EntityType;
				ImportableEntity superTypeImportable;
				if((superType != null) && _entityToImportable.TryGetValue(superType, out superTypeImportable))
				{
					importable.InheritanceEdges.Add(new ImportableInheritanceEdge() { SubType = pair.Value, SuperType = superTypeImportable });
				}
			}
		}


		/// <summary>
		/// Adds a type shortcut for every enum type the fields imported use: the enum's name, for its underlying type.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		public void DetermineTypeShortcutsToImport(ImportableData importable)
		{
			foreach(var enumType in _enumTypesUsed)
			{
				importable.TypeShortcuts[enumType.Name] = new ImportableTypeShortcut(new TypeShortcut(enumType.Name, enumType.UnderlyingType.ClrEquivalentType, false));
			}
		}


		/// <summary>
		/// Adds the storage model's tables the entities imported are mapped onto, with the foreign key constraints between them,
		/// and the mappings of the entities (the intermediate entities of m:n associations included) onto them.
		/// </summary>
		/// <param name="importable">The import data to fill.</param>
		public void DetermineMappingsAndMetaDataToImport(ImportableData importable)
		{
			string driverID;
			if(!_driverIDPerProvider.TryGetValue(_storeProvider, out driverID))
			{
				driverID = _storeProvider;
			}
			var dbData = new ImportableDBData() { DriverID = driverID };
			var mappingData = new ImportableMappingData() { DriverID = driverID };
			foreach(var pair in _entityToImportable)
			{
				// an entity split over several tables is mapped onto the first of them.
				var fragment = GetMappingFragments(pair.Key).FirstOrDefault();
				if(fragment == null)
				{
					continue;
				}
				var mapping = new ImportableGroupableModelElementMapping<ImportableEntity>() { MappedElement = pair.Value, MappedTarget = GetImportable(fragment.StoreEntitySet) };
				AddFieldMappings(mapping, fragment.PropertyMappings, new List<ImportableField>());
				// the discriminator is no property of the conceptual model (its column is tested by the conditions): map it onto its column.
				var discriminatorTarget = (pair.Value.DiscriminatorField == null) ? null : mapping.MappedTarget.Fields.FirstOrDefault(f => f.FieldName == pair.Value.DiscriminatorField.Name);
				if(discriminatorTarget != null)
				{
					mapping.FieldMappings.Add(CreateFieldMapping(new List<ImportableField>(), pair.Value.DiscriminatorField, discriminatorTarget));
				}
				dbData.Add(mapping.MappedTarget);
				mappingData.Add(mapping);
			}
			foreach(var pair in _joinTableToIntermediateEntity)
			{
				var table = GetImportable(pair.Key);
				var mapping = new ImportableGroupableModelElementMapping<ImportableEntity>() { MappedElement = pair.Value, MappedTarget = table };
				foreach(var field in pair.Value.Fields)
				{
					mapping.FieldMappings.Add(CreateFieldMapping(new List<ImportableField>(), field, table.Fields.FirstOrDefault(f => f.FieldName == field.Name)));
				}
				dbData.Add(table);
				mappingData.Add(mapping);
			}
			DetermineFKConstraintsToImport(dbData);
			if(!mappingData.IsEmpty())
			{
				importable.DBData.Add(dbData);
				importable.MappingData.Add(mappingData);
			}
		}
		#endregion


		#region Private methods: the conceptual model
		/// <summary>
		/// Gets the items of the type specified of the conceptual model, ordered by name.
		/// </summary>
		private IEnumerable<TItem> GetConceptualItems<TItem>()
			where TItem : EdmType
		{
			return _context.MetadataWorkspace.GetItems<TItem>(DataSpace.CSpace).OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase);
		}


		/// <summary>
		/// Returns the importable of the entity type specified, creating it with its declared fields in the group specified if it
		/// isn't created yet.
		/// </summary>
		private ImportableEntity GetImportable(EntityType entityType, string group)
		{
			ImportableEntity toReturn;
			if(_entityToImportable.TryGetValue(entityType, out toReturn))
			{
				return toReturn;
			}
			toReturn = new ImportableEntity()
			{
				Name = entityType.Name,
				Group = group,
				ObjectID = Guid.NewGuid(),
				IsAbstract = entityType.Abstract,
				InheritanceType = InheritanceHierarchyType.None
			};
			_entityToImportable.Add(entityType, toReturn);
			var keyNames = new HashSet<string>(entityType.KeyMembers.Select(k => k.Name));
			foreach(var property in entityType.DeclaredProperties)
			{
				toReturn.Fields.Add(CreateField(property, toReturn.Fields.Count, keyNames.Contains(property.Name)));
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the importable of the entity at the end of the association specified (it must be imported).
		/// </summary>
		private ImportableEntity GetImportable(AssociationEndMember end)
		{
			return _entityToImportable[GetEntityType(end)];
		}


		/// <summary>
		/// Returns the importable of the complex type specified, creating it (and those of the complex types its fields use) if it
		/// isn't created yet, in the group picked for it or else in its namespace's.
		/// </summary>
		private ImportableValueType GetImportable(ComplexType complexType)
		{
			ImportableValueType toReturn;
			if(_complexTypeToImportable.TryGetValue(complexType, out toReturn))
			{
				return toReturn;
			}
			toReturn = new ImportableValueType() { Name = complexType.Name, Group = GetGroupName(complexType), ObjectID = Guid.NewGuid() };
			_complexTypeToImportable.Add(complexType, toReturn);
			foreach(var property in complexType.Properties)
			{
				toReturn.Fields.Add(CreateField(property, toReturn.Fields.Count, false));
				if(property.IsComplexType)
				{
					GetImportable(property.ComplexType);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the importable field of the conceptual property specified, or null if the property's element isn't imported.
		/// </summary>
		private ImportableField GetImportable(EdmProperty property)
		{
			ImportableField toReturn;
			return _propertyToImportable.TryGetValue(property, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Creates the importable field of the conceptual property specified. Its type is a system type shortcut, the name of an
		/// enum type (for which a type shortcut is imported) or 'Group:Name' of a value type.
		/// </summary>
		private ImportableField CreateField(EdmProperty property, int fieldIndex, bool isKeyField)
		{
			var toReturn = new ImportableField()
			{
				Name = property.Name,
				Description = (property.Documentation == null) ? string.Empty : (property.Documentation.Summary ?? string.Empty),
				FieldType = GetFieldTypeName(property),
				Direction = ParameterDirection.Input,
				IsOptional = property.Nullable && !property.IsComplexType,
				IsPartOfIdentifyingFields = isKeyField,
				IsReadOnly = IsStoreGenerated(property),
				MaxLength = property.MaxLength ?? 0,
				Precision = property.Precision ?? 0,
				Scale = property.Scale ?? 0,
				FieldIndex = fieldIndex
			};
			_propertyToImportable.Add(property, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Determines whether the database generates the value of the conceptual property specified (identity or computed), as its
		/// StoreGeneratedPattern annotation says.
		/// </summary>
		private static bool IsStoreGenerated(EdmProperty property)
		{
			var annotation = property.MetadataProperties.FirstOrDefault(m => m.Name.EndsWith(":StoreGeneratedPattern", StringComparison.Ordinal));
			return (annotation != null) && (annotation.Value != null) && (annotation.Value.ToString() != "None");
		}


		/// <summary>
		/// Gets the name of the type of the property specified.
		/// </summary>
		private string GetFieldTypeName(EdmProperty property)
		{
			if(property.IsComplexType)
			{
				return string.Format("{0}:{1}", GetGroupName(property.ComplexType), property.ComplexType.Name);
			}
			if(property.IsEnumType)
			{
				_enumTypesUsed.Add(property.EnumType);
				return property.EnumType.Name;
			}
			string toReturn;
			return _typeShortcutPerPrimitiveType.TryGetValue(property.PrimitiveType.PrimitiveTypeKind, out toReturn) ? toReturn : property.PrimitiveType.ClrEquivalentType.FullName;
		}


		/// <summary>
		/// Gets the group a complex type is imported in: the one picked for it, or else its namespace.
		/// </summary>
		private string GetGroupName(ComplexType complexType)
		{
			string toReturn;
			return _complexTypeToDestinationGroup.TryGetValue(complexType, out toReturn) ? toReturn : complexType.NamespaceName;
		}


		/// <summary>
		/// Sets the inheritance information of an imported entity whose supertype or a subtype is imported as well (else it's in no
		/// hierarchy): a subtype mapped onto the same table as its supertype makes a target-per-entity-hierarchy, told apart by the
		/// value of the column its mapping's condition tests (the discriminator, which becomes a field of the hierarchy's root);
		/// else each entity has its own table (target-per-entity).
		/// </summary>
		private void SetInheritanceInfo(EntityType entityType, ImportableEntity importable)
		{
			var root = entityType;
			while(root.BaseType is EntityType)
			{
				root = (EntityType)root.BaseType;
			}
			var hierarchy = GetConceptualItems<EntityType>().Where(e => GetRoot(e) == root).ToList();
			// an entity imported without its supertype and subtypes is in no hierarchy in the destination.
			if(!_entityToImportable.Keys.Any(e => (e.BaseType == entityType) || (entityType.BaseType == e)))
			{
				return;
			}
			var rootFragment = GetMappingFragments(root).FirstOrDefault();
			var fragment = GetMappingFragments(entityType).FirstOrDefault();
			bool sharesTable = (rootFragment != null) && hierarchy.Where(e => e != root).Any(e => GetMappingFragments(e).Any(f => f.StoreEntitySet == rootFragment.StoreEntitySet));
			if(!sharesTable)
			{
				importable.InheritanceType = InheritanceHierarchyType.TargetPerEntity;
				return;
			}
			importable.InheritanceType = InheritanceHierarchyType.TargetPerEntityHierarchy;
			var condition = (fragment == null) ? null : fragment.Conditions.OfType<ValueConditionMapping>().FirstOrDefault();
			if(condition == null)
			{
				return;
			}
			importable.DiscriminatorValue = condition.Value;
			ImportableEntity rootImportable;
			if(!_entityToImportable.TryGetValue(root, out rootImportable))
			{
				return;
			}
			var discriminatorField = rootImportable.Fields.FirstOrDefault(f => f.IsDiscriminator);
			if(discriminatorField == null)
			{
				var column = condition.Column;
				string fieldType;
				discriminatorField = new ImportableField()
				{
					Name = column.Name,
					Description = string.Empty,
					FieldType = _typeShortcutPerPrimitiveType.TryGetValue(((PrimitiveType)column.TypeUsage.EdmType).PrimitiveTypeKind, out fieldType) ? fieldType : "string",
					Direction = ParameterDirection.Input,
					IsDiscriminator = true,
					MaxLength = column.MaxLength ?? 0,
					FieldIndex = rootImportable.Fields.Count
				};
				rootImportable.Fields.Add(discriminatorField);
			}
			importable.DiscriminatorField = discriminatorField;
			rootImportable.DiscriminatorField = discriminatorField;
		}


		/// <summary>
		/// Gets the root of the hierarchy the entity type is in (itself if it has no supertype).
		/// </summary>
		private static EntityType GetRoot(EntityType entityType)
		{
			while(entityType.BaseType is EntityType)
			{
				entityType = (EntityType)entityType.BaseType;
			}
			return entityType;
		}


		/// <summary>
		/// Gets the entity type at the end of an association.
		/// </summary>
		private static EntityType GetEntityType(AssociationEndMember end)
		{
			return (EntityType)((RefType)end.TypeUsage.EdmType).ElementType;
		}


		/// <summary>
		/// Determines whether both ends of the association are many.
		/// </summary>
		private static bool IsManyToMany(AssociationType association)
		{
			return association.AssociationEndMembers.All(e => e.RelationshipMultiplicity == RelationshipMultiplicity.Many);
		}


		/// <summary>
		/// Determines whether the entities at both ends of the association are imported.
		/// </summary>
		private bool BothEndsImported(AssociationType association)
		{
			return association.AssociationEndMembers.All(e => _entityToImportable.ContainsKey(GetEntityType(e)));
		}


		/// <summary>
		/// Gets the type of the relationship from the start end to the end end.
		/// </summary>
		private static EntityRelationshipType GetRelationshipType(AssociationEndMember start, AssociationEndMember end)
		{
			bool startIsMany = (start.RelationshipMultiplicity == RelationshipMultiplicity.Many);
			bool endIsMany = (end.RelationshipMultiplicity == RelationshipMultiplicity.Many);
			if(startIsMany)
			{
				return EntityRelationshipType.ManyToOne;
			}
			return endIsMany ? EntityRelationshipType.OneToMany : EntityRelationshipType.OneToOne;
		}


		/// <summary>
		/// Gets the name of the navigation property which leaves from the end specified, empty if there's none.
		/// </summary>
		private static string GetNavigatorName(AssociationEndMember from)
		{
			var navigator = GetEntityType(from).NavigationProperties.FirstOrDefault(n => n.FromEndMember == from);
			return (navigator == null) ? string.Empty : navigator.Name;
		}


		/// <summary>
		/// Creates a normal relationship between the entities specified. The primary key side is the start entity of a 1:n and 1:1
		/// relationship, the end entity of an m:1 relationship.
		/// </summary>
		private static ImportableNormalRelationship CreateRelationship(ImportableEntity startEntity, ImportableEntity endEntity, EntityRelationshipType relationshipType)
		{
			return new ImportableNormalRelationship()
			{
				StartEntity = startEntity,
				EndEntity = endEntity,
				RelationshipType = relationshipType,
				StartEntityIsPkSide = (relationshipType != EntityRelationshipType.ManyToOne),
				StartNavigator = string.Empty,
				EndNavigator = string.Empty,
				DeleteRuleAction = ForeignKeyRuleAction.None,
				UpdateRuleAction = ForeignKeyRuleAction.None
			};
		}


		/// <summary>
		/// Adds to the intermediate entity of an m:n association the fields of the join table columns one end is mapped onto, and
		/// creates the m:1 relationship from the intermediate entity to that end's entity over them.
		/// </summary>
		private ImportableNormalRelationship CreateRelationshipToIntermediate(ImportableEntity intermediate, EndPropertyMapping endMapping)
		{
			var relatedEntity = GetImportable(endMapping.AssociationEnd);
			var toReturn = CreateRelationship(intermediate, relatedEntity, EntityRelationshipType.ManyToOne);
			toReturn.StartNavigator = relatedEntity.Name;
			toReturn.EndNavigator = intermediate.Name;
			foreach(var columnMapping in endMapping.PropertyMappings)
			{
				var pkField = GetImportable(columnMapping.Property);
				var fkField = new ImportableField()
				{
					Name = columnMapping.Column.Name,
					Description = string.Empty,
					FieldType = (pkField == null) ? GetFieldTypeName(columnMapping.Property) : pkField.FieldType,
					Direction = ParameterDirection.Input,
					IsPartOfIdentifyingFields = true,
					MaxLength = columnMapping.Property.MaxLength ?? 0,
					Precision = columnMapping.Property.Precision ?? 0,
					Scale = columnMapping.Property.Scale ?? 0,
					FieldIndex = intermediate.Fields.Count
				};
				intermediate.Fields.Add(fkField);
				toReturn.FieldRelationships.Add(new Pair<ImportableField, ImportableField>(pkField, fkField));
			}
			return toReturn;
		}
		#endregion


		#region Private methods: the storage model and the mappings
		/// <summary>
		/// Gets the mapping fragments of the entity type: those of the entity type mappings which name it (alone or as IsTypeOf).
		/// </summary>
		private IEnumerable<MappingFragment> GetMappingFragments(EntityType entityType)
		{
			return _containerMapping.EntitySetMappings.SelectMany(s => s.EntityTypeMappings)
									.Where(m => m.EntityTypes.Contains(entityType) || m.IsOfEntityTypes.Contains(entityType))
									.SelectMany(m => m.Fragments);
		}


		/// <summary>
		/// Adds the field mappings of the property mappings specified, walking into complex properties: a field of a value type is
		/// reached over the path of value-typed fields.
		/// </summary>
		private void AddFieldMappings(ImportableGroupableModelElementMapping mapping, IEnumerable<PropertyMapping> propertyMappings, List<ImportableField> path)
		{
			foreach(var propertyMapping in propertyMappings)
			{
				var complexMapping = propertyMapping as ComplexPropertyMapping;
				if(complexMapping != null)
				{
					var innerPath = new List<ImportableField>(path) { GetImportable(complexMapping.Property) };
					foreach(var typeMapping in complexMapping.TypeMappings)
					{
						AddFieldMappings(mapping, typeMapping.PropertyMappings, innerPath);
					}
					continue;
				}
				var scalarMapping = propertyMapping as ScalarPropertyMapping;
				if(scalarMapping != null)
				{
					var storeTable = GetImportable(GetStoreEntitySet((EntityType)scalarMapping.Column.DeclaringType));
					mapping.FieldMappings.Add(CreateFieldMapping(path, GetImportable(scalarMapping.Property), GetImportable(scalarMapping.Column, storeTable)));
				}
			}
		}


		/// <summary>
		/// Creates the mapping of the field reached over the path specified onto the table field specified.
		/// </summary>
		private static ImportableFieldMapping CreateFieldMapping(List<ImportableField> path, ImportableField field, ImportableDBField target)
		{
			var wrapper = new ImportableMappableFieldWrapper() { ReferredField = field };
			wrapper.Path.AddRange(path);
			return new ImportableFieldMapping() { MappedField = wrapper, MappedTarget = target, TypeConverterToUse = string.Empty };
		}


		/// <summary>
		/// Adds the foreign key constraints of the storage model whose two tables are both among the targets of the DB data.
		/// </summary>
		private void DetermineFKConstraintsToImport(ImportableDBData dbData)
		{
			foreach(var association in _context.MetadataWorkspace.GetItems<AssociationType>(DataSpace.SSpace).OrderBy(a => a.Name, StringComparer.Ordinal))
			{
				var constraint = association.ReferentialConstraints.FirstOrDefault();
				if(constraint == null)
				{
					continue;
				}
				var pkTable = GetImportable(GetStoreEntitySet(GetEntityType((AssociationEndMember)constraint.FromRole)));
				var fkTable = GetImportable(GetStoreEntitySet(GetEntityType((AssociationEndMember)constraint.ToRole)));
				if(!dbData.Targets.Contains(pkTable) || !dbData.Targets.Contains(fkTable))
				{
					continue;
				}
				var toAdd = new ImportableDBForeignKeyConstraint() { Name = association.Name, AppliedToTable = fkTable, CustomProperties = new CustomProperties() };
				for(int i = 0; i < constraint.FromProperties.Count; i++)
				{
					toAdd.FieldPairs.Add(new Pair<ImportableDBField, ImportableDBField>(GetImportable(constraint.FromProperties[i], pkTable),
																					 GetImportable(constraint.ToProperties[i], fkTable)));
				}
				dbData.ForeignKeyConstraints.Add(toAdd);
			}
		}


		/// <summary>
		/// Determines whether the storage model has a foreign key constraint from the table of the foreign key side's entity to the
		/// table of the primary key side's entity.
		/// </summary>
		private bool HasStoreForeignKey(EntityType pkSide, EntityType fkSide)
		{
			var pkTables = new HashSet<EntitySet>(GetMappingFragments(pkSide).Select(f => f.StoreEntitySet));
			var fkTables = new HashSet<EntitySet>(GetMappingFragments(fkSide).Select(f => f.StoreEntitySet));
			return _context.MetadataWorkspace.GetItems<AssociationType>(DataSpace.SSpace)
							.SelectMany(a => a.ReferentialConstraints)
							.Any(c => pkTables.Contains(GetStoreEntitySet(GetEntityType((AssociationEndMember)c.FromRole))) &&
									  fkTables.Contains(GetStoreEntitySet(GetEntityType((AssociationEndMember)c.ToRole))));
		}


		/// <summary>
		/// Gets the entity set of the storage model's container which holds the store entity type specified.
		/// </summary>
		private EntitySet GetStoreEntitySet(EntityType storeEntityType)
		{
			return _containerMapping.StoreEntityContainer.BaseEntitySets.OfType<EntitySet>().First(s => s.ElementType == storeEntityType);
		}


		/// <summary>
		/// Gets the name of the table of the store entity set.
		/// </summary>
		private static string GetTableName(EntitySet storeEntitySet)
		{
			return string.IsNullOrEmpty(storeEntitySet.Table) ? storeEntitySet.Name : storeEntitySet.Table;
		}


		/// <summary>
		/// Returns the importable table of the store entity set specified, creating it with its fields if it isn't created yet.
		/// </summary>
		private ImportableDBTable GetImportable(EntitySet storeEntitySet)
		{
			ImportableDBTable toReturn;
			if(_storeEntitySetToImportable.TryGetValue(storeEntitySet, out toReturn))
			{
				return toReturn;
			}
			toReturn = new ImportableDBTable()
			{
				Catalog = string.Empty,
				Schema = storeEntitySet.Schema ?? string.Empty,
				Name = GetTableName(storeEntitySet),
				CustomProperties = new CustomProperties()
			};
			_storeEntitySetToImportable.Add(storeEntitySet, toReturn);
			foreach(var column in storeEntitySet.ElementType.Properties)
			{
				toReturn.Fields.Add(GetImportable(column, toReturn));
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the importable field of the store property (column) specified, creating it if it isn't created yet.
		/// </summary>
		private ImportableDBField GetImportable(EdmProperty column, ImportableDBTable table)
		{
			ImportableDBField toReturn;
			if(_storePropertyToImportable.TryGetValue(column, out toReturn))
			{
				return toReturn;
			}
			var storeType = column.TypeUsage.EdmType.Name;
			var defaultValue = column.DefaultValueFromFacet();
			toReturn = new ImportableDBField()
			{
				FieldName = column.Name,
				OrdinalPosition = ((EntityType)column.DeclaringType).Properties.IndexOf(column) + 1,
				Parent = table,
				DBType = GetDBType(storeType),
				DbTypeAsNETType = ((PrimitiveType)column.TypeUsage.EdmType).ClrEquivalentType,
				DbTypeAsString = storeType,
				Length = column.MaxLength ?? 0,
				Precision = column.Precision ?? 0,
				Scale = column.Scale ?? 0,
				IsComputed = column.IsComputed(),
				IsForeignKey = column.IsForeignKey(_context),
				IsIdentity = column.IsIdentity(),
				IsNullable = column.IsNullable(),
				IsPrimaryKey = column.IsPrimaryKey(),
				IsTimeStamp = (storeType == "timestamp") || (storeType == "rowversion"),
				DefaultValue = (defaultValue.Length > 0) ? defaultValue : null,
				Direction = ParameterDirection.Input,
				CustomProperties = new CustomProperties()
			};
			_storePropertyToImportable.Add(column, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Gets the driver's number of the store type specified: for SQL Server the SqlDbType; 0 for the types of other providers,
		/// whose numbers the importer doesn't know.
		/// </summary>
		private int GetDBType(string storeType)
		{
			SqlDbType sqlDbType;
			if((_storeProvider == "System.Data.SqlClient") && Enum.TryParse(storeType, true, out sqlDbType))
			{
				return (int)sqlDbType;
			}
			return 0;
		}
		#endregion
	}
}
