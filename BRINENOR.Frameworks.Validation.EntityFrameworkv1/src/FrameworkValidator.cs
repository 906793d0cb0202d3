using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.BCLExtensions.TypeRelated;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;
using BRINENOR.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;

namespace BRINENOR.Frameworks.Validation.EntityFrameworkv1
{
	/// <summary>
	/// Validates projects for the Entity Framework v1.
	/// </summary>
	public class FrameworkValidator : FrameworkValidatorBase
	{
        #region Class Member Declarations
        private readonly HashSet<string> _supportedDriverIDs;
        #endregion

		/// <summary>
		/// CTor
		/// </summary>
		public FrameworkValidator()
		{
			_supportedDriverIDs = new HashSet<string>
						{
							"2D18D138-1DD2-467E-86CC-4838250611AE", 
							"3FABDE1A-21DF-4fcb-96FD-BBFA8F18B1EA", 
							"758A392F-06F3-498b-AED9-D85A4C795BDA", 
							"88EBFD8C-CBDD-4452-88AF-1C99E41A123F", 
							"BB438EBA-A0B5-4236-A2B8-64D828A138AF", 
							"BCF16BE3-7E29-4E07-AC27-9FBF79D3CA7A"
						};
		}


        /// <summary>
        /// Validates the project passed in for all kinds of framework specific issues. Sends messages to the UI about all found issues.
        /// </summary>
        /// <param name="toValidate">Project to validate</param>
        /// <returns>true if all is valid, false otherwise</returns>
        public override bool Validate(Project toValidate)
        {
			bool validationResult = true;
			// Each check runs even when an earlier one already failed, so all issues are reported
			// in one pass; the &= only combines the results.
			validationResult &= ReportNonPureManyToManyRelationships(toValidate, false);

			// Passing true makes missing identifying fields an error, whereas the non-pure
			// many-to-many check above only warns.
			validationResult &= ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, true);

			// get a list of all catalog names per target database where mappings are present in the project. We skip databases where the Driver
			// for the target database is not available. It is up to the user to add the correct drivers, this could be dynamically with Runtime Augmentation entity customization on the project.
			foreach(var dataPerDriver in toValidate.MappingData.MappingDataPerDriverID.ToListSafe<DatabaseMappingData>())
			{
				var driverConfig = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(dataPerDriver.DriverID);
				// Falls back to the raw driver ID in messages when no driver configuration is
				// cached for it.
				var driverName = (driverConfig == null) ? dataPerDriver.DriverID : driverConfig.DatabaseShortName;
				// Databases whose driver ID is not in the supported set only produce a warning and
				// get none of the per-database checks below; the overall result is not changed for
				// them.
				if(!_supportedDriverIDs.Contains(dataPerDriver.DriverID))
				{
					CreateAndDispatchCorrectableMessage(false, "EF0001", "The mappings to relational model data of database '{0}' are ignored as the Entity Framework doesn't support this database using an ADO.NET provider supported by EldeRia Pro.", driverName);
					continue;
				}

				var driverID = dataPerDriver.DriverID;
				// Counts distinct catalogs across all mapped targets of this database; more than
				// one catalog fails validation.
				if(toValidate.GetAllMappedTargets(driverID, true).Select(t => t.ContainingSchema.ParentCatalog).Distinct().Count() > 1)
				{
					CreateAndDispatchCorrectableMessage(true, string.Empty, "The entity model is mapped to more than one catalog for database '{0}'. This isn't supported by the Entity Framework", driverName);
					validationResult = false;
				}

				// Check if all mappings onto 'views', are part of an inheritance hierarchy. If so, if TPC, for each type we have to know the identifyingfields,
				// so each mapped view has to have at least one explicit identifying field in the inheritance chain, then all entities mapped onto the same view
				// have to have the same identifying fields. If it's TPH (or no inheritance) that chain has to consist of exactly one type, so all entities which are
				// mapped onto this view (so the type itself and all derived types) have to have the same identifying fields. This is required as the PKs on views
				// are important to find out to which type an entity belongs to.

				// Obtain all target elements which aren't tables, together with the entities mapped onto them
				var nonTablesMapped = (from kvp in dataPerDriver.GetAllMappedEntitiesPerTarget()
									   where kvp.Key.ElementType != ProjectElementMapTargetElementType.Table
									   select kvp);

				// check for each set mapped onto a view if we have a valid combination of PK fields
				foreach(var p in nonTablesMapped)
				{
					IProjectElementMapTargetElement target = p.Key;
					HashSet<EntityDefinition> entitiesMappedOntoTarget = p.Value;
					// A view or other non-table target with exactly one mapped entity is valid
					// only if that entity has identifying fields. Two entities with identical
					// identifying field mappings still go through the per-entity comparison below.
					if(entitiesMappedOntoTarget.Count == 1 && entitiesMappedOntoTarget.First().IdentifyingFields.Any())
					{
						// a single entity with identifying fields mapped onto the target is valid
						continue;
					}
					// gather all mapped entities and the pk's used in the mapping
					var identifyingFieldsOfFirstEntityInSet = entitiesMappedOntoTarget.FirstOrDefault(e => e.IdentifyingFields.Any());
					// This mapping is null when no entity in the set has identifying fields, and
					// then every entity in the set is reported by the check below.
					var identifyingFieldsOfFirstEntityMappingInSet = identifyingFieldsOfFirstEntityInSet == null ? null : toValidate.GetGroupableModelElementMapping(identifyingFieldsOfFirstEntityInSet, driverID);
					// These are target fields rather than entity fields, so entities in one
					// hierarchy with differently named identifying fields still match when they
					// map onto the same view columns.
					var firstEntityPKFieldMappingsInSet = identifyingFieldsOfFirstEntityMappingInSet == null ? null : identifyingFieldsOfFirstEntityMappingInSet.GetAllIdentifyingFieldMappings(false).Select(fm => fm.MappedTarget);
					foreach(var entityInSet in entitiesMappedOntoTarget)
					{
						var mappingPKsPerThisEntityInSet = toValidate.GetGroupableModelElementMapping(entityInSet, driverID).GetAllIdentifyingFieldMappings(false).Select(fm => fm.MappedTarget);
						// An entity fails when no entity in the set has identifying fields, when
						// it has none itself, or when the targets its identifying fields map onto
						// differ as a set from those of the first entity with identifying fields.
						// Because that first entity compares equal to itself, at most the entities
						// that disagree with it are flagged, never the reference entity for that
						// reason alone.
						if((identifyingFieldsOfFirstEntityInSet == null) ||
							!entityInSet.IdentifyingFields.Any() ||
							(entityInSet.IdentifyingFields.Any() && !(firstEntityPKFieldMappingsInSet.SetEqual(mappingPKsPerThisEntityInSet))))
						{
							validationResult =false;
                            SourceLocationData sourceLocator = entityInSet.CreateSourceLocationDataObject();
                            sourceLocator.EditorHint = SourceLocationEditorHintType.EntityElementMappingsTab;
							var correctableMessage = CreateCorrectableMessage(true, String.Empty, true,
                                "The entity '{0}' is mapped onto the target '{1}', which is a view. The Entity Framework requires a valid, unique PK to be defined on the target " +
                                "of a mapping and with a view this can only be determined from the entity mapped onto this view. You either haven't defined any identifying " +
                                "fields in the entity '{0}' and there's no other entity mapped onto this same target view '{1}', or you have mapped multiple entities onto the view " +
                                "with different (or no) identifying fields. A view without a set of identifying fields isn't supported by the Entity Framework and therefore not allowed.", 
                                entityInSet.FullName, target.FullNameWithCatalog);
							correctableMessage.AddCorrection("Open the entity '{0}' in its editor and map the entity onto a table instead.".AsFormatted(entityInSet.FullName), 1, () => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator); }, CorrectionActionType.Hyperlink);
							correctableMessage.AddCorrection("Remove the entity '{0}' from the project.".AsFormatted(entityInSet.FullName), 2, 
                                () => { 
                                    // Returning true from this correction tells the message system
                                    // the project was changed by the action.
                                    toValidate.RemoveEntityDefinition(entityInSet); 
                                    return true;
                                }, CorrectionActionType.Hyperlink);
							DispatchCorrectableMessage(correctableMessage);
						}
					}
				}

				// Check splitoff scenarios done for an entity. If so, all the non-null fields in other entities in the split off chain have to be mapped as well.
				var splitOffEntitiesPerRoot = toValidate.GetAllSplitOffEntities(dataPerDriver.DriverID);
				// Flattened set of every split-off entity across all roots, so the call below can
				// test membership with a hash lookup instead of searching each root's list.
				var splitOffEntities = new HashSet<EntityDefinition>(splitOffEntitiesPerRoot.Values.SelectMany(s => s.Select(e => e)));
				// Split-off entities and their roots are skipped by this call and checked per
				// chain below, so each entity is reported by only one of the two checks.
				validationResult &= ReportUnmappedNonNullableTableFieldsAsCorrectableMessage(dataPerDriver, splitOffEntities, splitOffEntitiesPerRoot, false);

				// for each split off chain, the non-nullable target fields have to be mapped by at least one entity in the chain
				var unmappedNonNullableFieldsPerRoot = new MultiValueDictionary<EntityDefinition, IProjectElementFieldMapTargetElement>();
				foreach(var rootAndSplitOffs in splitOffEntitiesPerRoot.ToList())
				{
					// The chain mapping is reassigned for each split-off entity below; only the
					// root's mapping is read before the loop.
					var chainMapping = dataPerDriver.FindEntityMappingByEntity(rootAndSplitOffs.Key, false);
					var unmappedNonNullableTargetFields = chainMapping.GetAllUnmappedTargetElements().Where(f => !f.IsNullable).ToList();
					var mappedTargetFields = chainMapping.GetAllMappedFieldTargets().ToList();
					foreach(var splitOffEntity in rootAndSplitOffs.Value)
					{
						chainMapping = dataPerDriver.FindEntityMappingByEntity(splitOffEntity, false);
						unmappedNonNullableTargetFields.AddRange(chainMapping.GetAllUnmappedTargetElements().Where(f => !f.IsNullable));
						mappedTargetFields.AddRange(chainMapping.GetAllMappedFieldTargets());
					}
					// A non-nullable target field counts as covered when any entity in the chain
					// maps it, even if another entity in the chain leaves it unmapped. For
					// example, a field unmapped by the root but mapped by a split-off entity is
					// removed here.
					var fieldsNotMappedInChain = unmappedNonNullableTargetFields.Except(mappedTargetFields);
					if(fieldsNotMappedInChain.Any())
					{
						unmappedNonNullableFieldsPerRoot.AddRange(rootAndSplitOffs.Key, fieldsNotMappedInChain);
					}
				}
				foreach(var rootAndUnmappedFields in unmappedNonNullableFieldsPerRoot)
				{
					validationResult = false;
					var unmappedFields = rootAndUnmappedFields.Value;
					var rootMapping = dataPerDriver.FindEntityMappingByEntity(rootAndUnmappedFields.Key, false);
					// The root is not among its own split-off values, so it is added here so the
					// message and the corrections cover the whole chain. Entities are listed
					// alphabetically in the message text but corrections follow chain order.
					var entitiesInChain = splitOffEntitiesPerRoot.GetValues(rootAndUnmappedFields.Key, true);
					entitiesInChain.Add(rootAndUnmappedFields.Key);
					var correctableMessage = CreateCorrectableMessage(true, String.Empty, true,
						"The entities '{0}' are mapped onto {1} '{2}' using a split-off scenario, however the non-nullable field(s) '{3}' are not mapped by any field in any of these entities. " +
						"The Entity Framework requires a valid entity field to be mapped onto these fields.",
						string.Join(", ", entitiesInChain.OrderBy(e => e.FullName).Select(e => e.FullName).ToArray()), rootMapping.MappedTarget.ElementType.ToString().ToLowerInvariant(),
						rootMapping.MappedTarget.FullNameWithCatalog, string.Join(", ", unmappedFields.OrderBy(f => f.FieldName).Select(f => f.FieldName).ToArray()));
					// Correction IDs run from 1 in the order the entities are listed, one per
					// entity in the chain.
					int correctionID = 1;
					foreach(var entityInChain in entitiesInChain)
					{
						SourceLocationData sourceLocator = entityInChain.CreateSourceLocationDataObject();
						sourceLocator.EditorHint = SourceLocationEditorHintType.EntityElementMappingsTab;
						correctableMessage.AddCorrection("Open the entity '{0}' in its editor and on the 'Field Mappings' tab, use the reverse engineer button to create entity fields mapped onto the unmapped target fields. Make sure the names don't clash with inherited fields (if applicable).".AsFormatted(entityInChain.FullName),
							correctionID,
							() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator); },
							CorrectionActionType.Hyperlink);
						correctionID++;
					}
					DispatchCorrectableMessage(correctableMessage);
				}

				// type converters aren't supported, so flag every mapping which uses one
				foreach(var mappingWithTypeConverter in dataPerDriver.EntityMappings.ToListSafe<GroupableModelElementMapping>()
							.Union(dataPerDriver.TypedViewMappings.ToListSafe<GroupableModelElementMapping>())
							.Union(dataPerDriver.SPCallMappings.ToListSafe<GroupableModelElementMapping>())
							.Where(m => m.FieldMappings.ToListSafe<FieldMapping>().Any(fm => fm.TypeConverterToUse != null)))
				{
					validationResult = false;
					// Copied into a local so each correction lambda captures the mapping of its
					// own iteration.
					var mappingForClosure = mappingWithTypeConverter;
					SourceLocationData sourceLocator = mappingForClosure.MappedElement.CreateSourceLocationDataObject();
					sourceLocator.EditorHint = SourceLocationEditorHintType.EntityElementMappingsTab;
					var correctableMessage = CreateCorrectableMessage(true, String.Empty, true,
						"The {0} '{1}' uses a type converter in one or more of its mappings. Type converters aren't supported by the Entity Framework.",
						mappingForClosure.MappedElement.GetElementNameForErrorReporting(), mappingForClosure.MappedElement.FullName);
					correctableMessage.AddCorrection("Open the {0} '{1}' in its editor and correct the mappings or the field types.".AsFormatted(mappingForClosure.MappedElement.GetElementNameForErrorReporting(), mappingForClosure.MappedElement.FullName), 1,
						() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator); }, CorrectionActionType.Hyperlink);
					DispatchCorrectableMessage(correctableMessage);
				}

				// check for stored procedures which return non-system sequences, currently not supported
				if(dataPerDriver.DriverID == "2D18D138-1DD2-467E-86CC-4838250611AE")
				{
					validationResult &= ReportNonSystemSequenceUsageAsCorrectableMessage(toValidate, "2D18D138-1DD2-467E-86CC-4838250611AE");
				}
			}

			// check if the project has typed views. these aren't supported with EF1
			validationResult &= ReportTypedViewMappingsAsCorrectableMessage(toValidate);

			validationResult &= ReportOneToOneFkUcPKRelationshipsAsCorrectableMessage(toValidate);

			validationResult &= ReportBinaryPkFieldsAsCorrectableMessage(toValidate);

			validationResult &= ReportDiscriminatorFieldsInPkAsCorrectableMessage(toValidate, true);

			validationResult &= ReportEnumTypedFieldsAsCorrectableMessage(toValidate);

			// Discriminator fields are checked against this narrower set, which differs from the
			// general scalar list: it includes SByte but excludes DateTime, Guid, floating-point
			// and binary types.
			var allowedDiscriminatorFieldTypes = new HashSet<System.Type>() { typeof(bool), typeof(Int32), typeof(byte), typeof(Int16), typeof(Int64), typeof(sbyte), typeof(string) };
			// Only scalar discriminator fields are checked; value-typed or other kinds pass
			// through.
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().Where(e => e.DiscriminatorField != null && e.DiscriminatorField.FieldType.KindOfType == FieldTypeKind.Scalar).ToList())
			{
				if(!allowedDiscriminatorFieldTypes.Contains(entity.DiscriminatorField.FieldType.RepresentedType))
				{
					validationResult = false;
					var entityForClosure = entity;
					var discriminatorField = entity.DiscriminatorField;
					var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, 
						"The entity '{0}' has as discriminator field '{1}' which has as type '{2}', however this type isn't supported by the Entity Framework for discriminator fields. " + 
						"Only Boolean, Byte, Int16, Int32, Int64, String and SByte are supported by Entity Framework as field types for discriminator fields", 
						entityForClosure.FullName, discriminatorField.Name, discriminatorField.FieldType.RepresentedType.FullName);
					correctableMessage.AddCorrection("Open the entity '{0}' in its editor and make sure the field '{1}' gets a different field type.".AsFormatted(entityForClosure.FullName, discriminatorField.Name), 1,
						() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityForClosure.CreateSourceLocationDataObject()); }, CorrectionActionType.Hyperlink);
					DispatchCorrectableMessage(correctableMessage);
				}
			}

			// Check if all fields in entities, elements, parameter have a supported type by EF
			var allowedScalarFieldTypes = ConstructAllowedFieldTypesLookup(toValidate);
			// Names are sorted so the list of supported types in the message stays stable between
			// runs.
			var allowedScalarFieldTypesAsString = string.Join(", ",allowedScalarFieldTypes.Select(t => t.Name).OrderBy(s => s).ToArray());
			foreach(GroupableModelElement element in toValidate.GetAllEntities().
					Union(toValidate.TypedViews.ToListSafe().Cast<GroupableModelElement>()).Union(toValidate.SPCalls.ToListSafe().Cast<GroupableModelElement>()).
					Union(toValidate.ValueTypes.ToListSafe().Cast<GroupableModelElement>()).ToList())
			{
				string elementContainsTag = "field";
				// Stored procedure calls contain parameters rather than fields, and the word is
				// used in both messages for that element.
				if(element.TargetElementType == FrameworkSettingTargetElementType.SPCall)
				{
					elementContainsTag = "parameter";
				}

				foreach(FieldElement field in element.Fields.ToListSafe().Where(f => f.FieldType.KindOfType == FieldTypeKind.Scalar))
				{
					if(!allowedScalarFieldTypes.Contains(field.FieldType.RepresentedType))
					{
						validationResult = false;
						var elementForClosure = element;
						var fieldForClosure = field;
						var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, 
							"The {0} '{1}' contains {2} '{3}' which type is set to '{4}' however that type isn't supported by the Entity Framework. " +
							"Supported types are: {5}.", element.GetElementNameForErrorReporting(), element.FullName, elementContainsTag, field.Name, field.FieldType.TypeName, allowedScalarFieldTypesAsString);
						correctableMessage.AddCorrection("Open the {0} '{1}' in its editor and manually correct the type for {2} '{3}' to one of the types supported by the Entity Framework.".AsFormatted(elementForClosure.GetElementNameForErrorReporting(), elementForClosure.FullName, elementContainsTag, fieldForClosure.Name), 
							1,
							() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(elementForClosure.CreateSourceLocationDataObject()); }, CorrectionActionType.Hyperlink);
						DispatchCorrectableMessage(correctableMessage);
					}
				}

				// check for fields with the name which is the same as the element's name
				foreach(FieldElement field in element.Fields.ToListSafe().OrderBy(f => f.Name))
				{
					// The comparison ignores case, so a field 'Order' in an element 'order' is
					// still reported.
					if(field.Name.ToLowerInvariant() == element.Name.ToLowerInvariant())
					{
						validationResult = false;
						var elementForClosure = element;
						var fieldForClosure = field;
						var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, 
							"The {0} '{1}' contains {2} '{3}' which has the same name as its containing element, something which isn't supported by the Entity Framework.", 
							elementForClosure.GetElementNameForErrorReporting(), elementForClosure.FullName, elementContainsTag, fieldForClosure.Name);
						correctableMessage.AddCorrection("Open the {0} '{1}' in its editor and manually correct the name for {2} '{3}' to a different one.".AsFormatted(elementForClosure.GetElementNameForErrorReporting(), elementForClosure.FullName, elementContainsTag, fieldForClosure.Name), 
							1,
							() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(elementForClosure.CreateSourceLocationDataObject()); }, CorrectionActionType.Hyperlink);
						DispatchCorrectableMessage(correctableMessage);
					}
				}
			}

			// check for specified or reverse engineered value typed fields inside entities. We can't check value type expansion in other elements like typed views,
			// sp calls etc because those use value type expansion in another way, they expand valuetype fields automatically into their scalar counterparts.
			// So we check only entities here.
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().OrderBy(e => e.FullName))
			{
				// Fields without a field type are skipped here and also guarded against inside the
				// recursive check.
				foreach(var field in entity.Fields.ToListSafe().Where(f => f.FieldType != null && f.FieldType.KindOfType == FieldTypeKind.ValueType))
				{
					validationResult &= ReportNullableValueTypedFields(entity, field);
				}
			}

			// A null or empty setting value fails validation; any non-empty value passes, whatever
			// its content.
			if(string.IsNullOrEmpty(toValidate.GetRealStringSettingValue("ProviderManifestTokenValue")))
			{
				validationResult = false;
				var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, "The target framework specific setting 'ProviderManifestTokenValue' hasn't been set to a valid value. This value is required by the Entity Framework at runtime.");
				correctableMessage.AddCorrection("Open the Project Settings and click the 'Entity Framework' node in the tree at the left. At the right, specify a value for the setting 'ProviderManifestTokenValue'",
					1, () => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new SourceLocationData(SourceLocationDataType.GeneralSetting)); },
					CorrectionActionType.Hyperlink);
				DispatchCorrectableMessage(correctableMessage);
			}

			validationResult &= ReportSubElementNameConflictsAsCorrectableMessages(toValidate, true);

			validationResult &= ReportTvfCallsAsCorrectableMessages(toValidate, true);

			return validationResult;
		}


		/// <summary>
		/// Reports correctable messages for all tables which have requirements on the mapping but the mapped entity doesn't map a field onto it (for an optional or required (might be required because
		/// it's part of the pk, or it's a non nullable field)), or a computed field mapping.
		/// </summary>
		/// <param name="mappingData">The mapping data of the database to check</param>
		/// <param name="splitOffEntities">A set with all split off entities. This was done to a lookup per entity takes too much time. Has to contain all split off entities in the project.</param>
		/// <param name="splitOffEntitiesPerRoot">Contains all split off entities, grouped by root entity. Used to check if the root entity of a split-off entity mapped onto a target has fields
		/// required to be mapped. This is required as the root entity is mapped as well onto that target but it isn't listed in the splitOffEntities.</param>
		/// <param name="computedColumnsIsWarning">The computed columns is warning.</param>
		/// <returns>
		/// true if no correctable messages were sent, false otherwise
		/// </returns>
		protected virtual bool ReportUnmappedNonNullableTableFieldsAsCorrectableMessage(DatabaseMappingData mappingData, HashSet<EntityDefinition> splitOffEntities, MultiValueDictionary<EntityDefinition, EntityDefinition> splitOffEntitiesPerRoot, bool computedColumnsIsWarning)
		{
			bool noIssuesFound = true;
			foreach(EntityMapping entityMapping in mappingData.EntityMappings.ToListSafe().Cast<EntityMapping>())
			{
				// Skip mappings without target and entities in a target-per-entity-hierarchy.
				if(entityMapping.MappedTarget == null || entityMapping.MappedEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
				{
					continue;
				}
				if(splitOffEntities.Contains(entityMapping.MappedEntity) || splitOffEntitiesPerRoot.ContainsKey(entityMapping.MappedEntity))
				{
					// split off chains are checked separately, skip it
					continue;
				}

				var unmappedNonNullableReadCols = entityMapping.GetAllUnmappedTargetElements().Where(f => !f.IsNullable).ToList();
				// All() is true for an empty list, but the result is only read when at least one
				// unmapped column exists.
				var allRemainingUnmappedColumnsAreComputed = unmappedNonNullableReadCols.All(f => f.IsComputed);
				if(unmappedNonNullableReadCols.Count > 0)
				{
					EntityMapping mapping = entityMapping;
					SourceLocationData sourceLocator = mapping.MappedElement.CreateSourceLocationDataObject();
					sourceLocator.EditorHint = SourceLocationEditorHintType.EntityElementMappingsTab;
					bool errorMessage = true;
					string messageCode = "EF0006";
					string messageText = "The entity '{0}' is mapped onto {1} '{2}', however the non-nullable field(s) '{3}' are not mapped by any field in '{0}'. The Entity Framework requires a valid entity field "+
						"to be mapped onto these fields.";
					// Only when the caller asks for it and every unmapped non-nullable column is
					// computed does the message become a warning; one non-computed column keeps it
					// an error.
					if(computedColumnsIsWarning && allRemainingUnmappedColumnsAreComputed)
					{
						errorMessage = false;
						messageText = "The entity '{0}' is mapped onto {1} '{2}', however the computed field(s) '{3}' are not mapped by any field in '{0}'. For EDMX/DbContext, the Entity Framework requires a valid entity field " +
							"to be mapped onto these fields";
					}
					var correctableMessage = CreateCorrectableMessage(errorMessage, messageCode, true, messageText, mapping.MappedElement.FullName, mapping.MappedTarget.ElementType.ToString().ToLowerInvariant(), mapping.MappedTarget.FullNameWithCatalog,
								string.Join(", ", unmappedNonNullableReadCols.OrderBy(f => f.FieldName).Select(f => f.FieldName).ToArray()));
					correctableMessage.AddCorrection("Open the entity '{0}' in its editor and on the 'Field Mappings' tab, use the reverse engineer button to create entity fields mapped onto the unmapped target fields. Make sure the names don't clash with inherited fields (if applicable).".AsFormatted(mapping.MappedElement.FullName), 
						1, 
						() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(sourceLocator); }, 
						CorrectionActionType.Hyperlink);
					DispatchCorrectableMessage(correctableMessage);
					// Warnings are still dispatched but do not make the result false; only error
					// messages do.
					noIssuesFound &= !errorMessage;
				}
			}

			return noIssuesFound;
		}


		/// <summary>
		/// Reports entities which have no identifying fields as correctable messages. This is problematic for views (and scalar functions!) as the 'table' can have multiple non-unique PKs
		/// and the EF then has a problem
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">severity to send, false=warning, true = error</param>
		/// <param name="combinationsToAllow">The combinations to allow. Ignored, no combinations are allowed.</param>
		/// <returns>
		/// true if no messages were sent, false otherwise
		/// </returns>
		protected override bool ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(Project toValidate, bool error, HashSet<ActionCombinationType> combinationsToAllow)
		{
			// Whatever combinations the caller passes in are replaced by an empty set, so no
			// action combinations are ever allowed.
			return base.ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, error, new HashSet<ActionCombinationType>());
		}


		/// <summary>
		/// Constructs the type lookup for allowed types for fields on elements. The lookup types are to be inspected with a find or [] access method
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns></returns>
		protected virtual HashSet<System.Type> ConstructAllowedFieldTypesLookup(Project toValidate)
		{
			// This is the allowed set for all scalar fields of entities, typed views, stored
			// procedure calls and value types; derived validators can override it.
			return new HashSet<System.Type> { typeof(byte[]), typeof(bool), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(decimal), typeof(float), typeof(double), typeof(Guid), typeof(Int16), typeof(Int32), typeof(Int64), typeof(byte), typeof(String) };
		}


		/// <summary>
		/// Reports fields which are Enum-typed as correctable messages. Not supported.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>
		/// true if no messages were sent, false otherwise
		/// </returns>
		protected virtual bool ReportEnumTypedFieldsAsCorrectableMessage(Project toValidate)
		{
			bool noMessageSent = true;
			// An entity is reported once, however many enum-typed fields it has.
			foreach(var entity in toValidate.EntityModel.GetVerticesSyncedAsList().Where(e => e.Fields.Any(f => f.FieldType.KindOfType == FieldTypeKind.Scalar && f.FieldType.RepresentedType.IsEnum)))
			{
				noMessageSent = false;
				var entityForClosure = entity;
				var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, "The entity '{0}' has at least one field which is an enum type. The Entity Framework doesn't support enum types", entityForClosure.FullName);
				correctableMessage.AddCorrection("Open the entity '{0}' in its editor and make sure the enum typed fields are set to a different type".AsFormatted(entityForClosure.FullName), 1,
					() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityForClosure.CreateSourceLocationDataObject()); }, CorrectionActionType.Hyperlink);
				DispatchCorrectableMessage(correctableMessage);
			}
			return noMessageSent;
		}


		/// <summary>
		/// Reports all 1:1 relationship FK/UC relationships in the project as correctabble messages. They are flagged as such as 1-1 FK/UC relationships can't be hooked together into a single
		/// association on a 1:1 relationship.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>
		/// true if no messages were sent, false otherwise
		/// </returns>
		protected virtual bool ReportOneToOneFkUcPKRelationshipsAsCorrectableMessage(Project toValidate)
		{
			bool noMessagesSent = true;

			// flag 1:1 relationships which are not PK-PK
			var fkUcOneToOneRelationships = toValidate.EntityModel.GetEdgesSyncedAsList().OfType<NormalRelationshipEdge>().Where(r => r.RelationshipType == EntityRelationshipType.OneToOne && !r.FkFieldsFormPkOfFkSide);
			foreach(var r in fkUcOneToOneRelationships)
			{
				noMessagesSent = false;
				var relationshipForClosure = r;
				var correctableMessage = CreateCorrectableMessage(true, String.Empty, true, "The relationship '{0}' is a 1:1 relationship which isn't supported by the Entity Framework. The Entity Framework v1 doesn't support a 1:1 relationship based on a FK/UC combination for the FK side (only 1:1 pk-pk relationships)", relationshipForClosure.FullDescription);
				correctableMessage.AddCorrection("Open the relationship '{0}' in its editor and change the relationship type to 1 (pk side) : many (fk/uc side)".AsFormatted(relationshipForClosure.FullDescription), 1, 
					() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(relationshipForClosure)); }, CorrectionActionType.Hyperlink);
				correctableMessage.AddCorrection("Remove the relationship '{0}' from the project".AsFormatted(relationshipForClosure.FullDescription), 2, 
					() => { toValidate.RemoveRelationship(relationshipForClosure); return true; }, CorrectionActionType.Hyperlink);
				DispatchCorrectableMessage(correctableMessage);
			}
			
			return noMessagesSent;
		}


		/// <summary>
		/// Reports the typed view mappings as correctable messages.
		/// TypedViews are unsupported, so flag them
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns></returns>
		protected virtual bool ReportTypedViewMappingsAsCorrectableMessage(Project toValidate)
		{
			bool noMessageSent = true;
			// One warning for the whole project, not one per typed view, and it makes this method
			// return false even though it is only a warning.
			if(toValidate.TypedViews.Any())
			{
				CreateAndDispatchCorrectableMessage(false, "EF0002", "For Entity Framework v1, typed views aren't supported as the Entity Framework can't deal with types without a PK, multiple types mapped onto the same target, or non-entity based resultsets.");
				noMessageSent = false;
			}

			return noMessageSent;
		}


		/// <summary>
		/// Reports fields which are nullable and have a value type definition assigned to them as a correctable message.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		private bool ReportNullableValueTypedFields(EntityDefinition entity, FieldElement field)
		{
			// Fields that are not value-typed end the recursion and count as valid.
			if(field == null || field.FieldType == null || field.FieldType.KindOfType != FieldTypeKind.ValueType)
			{
				return true;
			}

			bool toReturn = true;
			// Only optional value-typed fields are reported; a non-optional field is still
			// descended into so nested optional value-typed fields are found.
			if(field.IsOptional)
			{
				toReturn = false;
				var correctableMessage = CreateCorrectableMessage(true, String.Empty, true,
					"The field '{0}' in entity '{1}' is optional and its type is a valuetype definition. The Entity Framework doesn't support optional (nullable) fields which have a value type definition as their type.", field.Name, entity.FullName);
				correctableMessage.AddCorrection("Open the entity '{0}' in its editor and make sure the value typed fields are marked non-optional".AsFormatted(entity.FullName), 1,
					() => { MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entity.CreateSourceLocationDataObject()); }, CorrectionActionType.Hyperlink);
				DispatchCorrectableMessage(correctableMessage);
			}

			// recurse
			var valueTypedFieldType = field.FieldType as ValueTypeDefinition;
			if(valueTypedFieldType != null)
			{
				// Recurses through nested value-typed fields only; scalar inner fields are not
				// checked here. Messages name the outer entity so the correction opens that
				// entity's editor.
				foreach(var innerField in valueTypedFieldType.Fields.ToListSafe().Where(f => f.FieldType != null && f.FieldType.KindOfType == FieldTypeKind.ValueType))
				{
					toReturn &= ReportNullableValueTypedFields(entity, innerField);
				}
			}

			return toReturn;
		}

    }
}
