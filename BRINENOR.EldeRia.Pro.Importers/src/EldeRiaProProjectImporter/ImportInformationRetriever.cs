using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.Mapping;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// ImportInformationRetriever implementation for the source project.
	/// </summary>
	[Serializable()]
	public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
	{
		#region Class Member Declarations
		/// <summary>
		/// This is set when the source project is loaded and is read by both the first-level and
		/// second-level passes.
		/// </summary>
		private Project _loadedProject;
		/// <summary>
		/// These per-ObjectID maps link the raw elements returned by GetFirstLevelInfo back to the
		/// source definitions. They must be filled before GetSecondLevelInfo resolves the user's
		/// selection.
		/// </summary>
		private Dictionary<Guid, EntityDefinition> _entityPerRawElementObjectID;
		private Dictionary<Guid, ValueTypeDefinition> _valueTypePerRawElementObjectID;
		private Dictionary<Guid, TypedListDefinition> _typedListPerRawElementObjectID;
		private Dictionary<Guid, TypedViewDefinition> _typedViewPerRawElementObjectID;
		private Dictionary<Guid, SPCallDefinition> _spCallPerRawElementObjectID;
		private Dictionary<Guid, TvfCallDefinition> _tvfCallPerRawElementObjectID;
		private Dictionary<Guid, RootDocumentDefinition> _rootDocumentPerRawElementObjectID;
		/// <summary>
		/// These maps, keyed by source element, record what has been made importable. They also
		/// serve as membership tests for the later steps, such as mappings and FK constraints.
		/// </summary>
		private Dictionary<EntityDefinition, ImportableEntity> _entityToImportable;
		private Dictionary<FieldElement, ImportableField> _fieldToImportable;
		private Dictionary<NormalRelationshipEdge, ImportableNormalRelationship> _normalRelationshipToImportable;
		private Dictionary<IndirectRelationshipEdge, ImportableIndirectRelationship> _indirectRelationshipToImportable;
		private Dictionary<ValueTypeDefinition, ImportableValueType> _valueTypeToImportable;
		private Dictionary<TypedViewDefinition, ImportableTypedView> _typedViewToImportable;
		private Dictionary<SPCallDefinition, ImportableSPCall> _spCallToImportable;
		private Dictionary<TvfCallDefinition, ImportableTvfCall> _tvfCallToImportable;
		private Dictionary<ValueTypeDefinition, string> _valueTypeToNewGroupName;
		/// <summary>
		/// Maps a field type to the name it is imported under, so that types which conflict with
		/// existing ones can be renamed.
		/// </summary>
		private Dictionary<IFieldType, string> _fieldTypeToName; // used to rename the field types in the case of conflicts
		/// <summary>
		/// The relational-model maps below are filled only while mappings and meta-data are being
		/// imported.
		/// </summary>
		private Dictionary<DBTable, ImportableDBTable> _dbTableToImportable;
		private Dictionary<DBView, ImportableDBView> _dbViewToImportable;
		private Dictionary<DBTableField, ImportableDBField> _dbTableFieldToImportable;
		private Dictionary<DBViewField, ImportableDBField> _dbViewFieldToImportable;
		private Dictionary<DBStoredProcedureParameter, ImportableDBField> _dbParameterToImportable;
		private Dictionary<DBSequence, ImportableDBSequence> _dbSequenceToImportable;
		private Dictionary<DBStoredProcedure, ImportableDBStoredProcedure> _dbStoredProcToImportable;
		private Dictionary<DBTableValuedFunction, ImportableDBTableValuedFunction> _dbTvfToImportable;
		private Dictionary<DBStoredProcedureResultset, ImportableDBResultset> _dbStoredProcResultsetToImportable;
		private Dictionary<DerivedModelDefinition, ImportableDerivedModel> _derivedModelToImportable;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public ImportInformationRetriever()
		{
			_entityPerRawElementObjectID = new Dictionary<Guid, EntityDefinition>();
			_valueTypePerRawElementObjectID = new Dictionary<Guid, ValueTypeDefinition>();
			_typedListPerRawElementObjectID = new Dictionary<Guid, TypedListDefinition>();
			_typedViewPerRawElementObjectID = new Dictionary<Guid, TypedViewDefinition>();
			_spCallPerRawElementObjectID = new Dictionary<Guid, SPCallDefinition>();
			_tvfCallPerRawElementObjectID = new Dictionary<Guid, TvfCallDefinition>();
			_rootDocumentPerRawElementObjectID = new Dictionary<Guid, RootDocumentDefinition>();

			_entityToImportable = new Dictionary<EntityDefinition, ImportableEntity>();
			_fieldToImportable = new Dictionary<FieldElement, ImportableField>();
			_normalRelationshipToImportable = new Dictionary<NormalRelationshipEdge, ImportableNormalRelationship>();
			_valueTypeToImportable = new Dictionary<ValueTypeDefinition, ImportableValueType>();
			_valueTypeToNewGroupName = new Dictionary<ValueTypeDefinition, string>();
			_fieldTypeToName = new Dictionary<IFieldType, string>();
			_typedViewToImportable = new Dictionary<TypedViewDefinition, ImportableTypedView>();
			_spCallToImportable = new Dictionary<SPCallDefinition, ImportableSPCall>();
			_tvfCallToImportable = new Dictionary<TvfCallDefinition, ImportableTvfCall>();

			_dbTableFieldToImportable = new Dictionary<DBTableField, ImportableDBField>();
			_dbViewFieldToImportable = new Dictionary<DBViewField, ImportableDBField>();
			_dbTableToImportable = new Dictionary<DBTable, ImportableDBTable>();
			_dbSequenceToImportable = new Dictionary<DBSequence, ImportableDBSequence>();
			_dbStoredProcToImportable = new Dictionary<DBStoredProcedure, ImportableDBStoredProcedure>();
			_dbStoredProcResultsetToImportable = new Dictionary<DBStoredProcedureResultset, ImportableDBResultset>();
			_dbViewToImportable = new Dictionary<DBView, ImportableDBView>();
			_dbTvfToImportable = new Dictionary<DBTableValuedFunction, ImportableDBTableValuedFunction>();
			_dbParameterToImportable = new Dictionary<DBStoredProcedureParameter, ImportableDBField>();
			_derivedModelToImportable = new Dictionary<DerivedModelDefinition, ImportableDerivedModel>();
			_indirectRelationshipToImportable = new Dictionary<IndirectRelationshipEdge, ImportableIndirectRelationship>();
		}



		/// <summary>
		/// Returns the raw information about all available elements the retriever router can return for import.
		/// </summary>
		/// <remarks>
		/// Called by GUI</remarks>
		public override List<RawImportableElementDefinition> GetFirstLevelInfo()
		{
			base.SubTaskProgressInitHandler(8);
			LoadProjectIfRequired();
			// All raw element kinds go into one shared list. Their order in the result follows the
			// order of the calls below.
			List<RawImportableElementDefinition> toReturn = new List<RawImportableElementDefinition>();
			base.SubTaskProgressTaskStartHandler("Obtaining raw entity elements");
			GetRawEntities(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw value type elements");
			GetRawValueTypes(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw typed list elements");
			GetRawTypedLists(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw typed view elements");
			GetRawTypedViews(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw stored procedure call elements");
			GetRawSPCalls(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw table valued function call elements");
			GetRawTvfCalls(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			base.SubTaskProgressTaskStartHandler("Obtaining raw root derived elements");
			GetRawRootDocuments(toReturn);
			base.SubTaskProgressTaskCompletedHandler();

			return toReturn;
		}


		/// <summary>
		/// Returns the second level information about all the given elements to import. The given raw importable element definition objects are provided
		/// by this object, therefore first level information is available for this method.
		/// </summary>
		/// <param name="elementsToImport">The elements to import.</param>
		/// <returns>The importable data for the given elements.</returns>
		/// <remarks>Called by GUI</remarks>
		public override ImportableData GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport)
		{
			// search for all valuetypes to import and map their object id to the groupname the valuetype will be placed in in the model of the
			// destination project.
			foreach(RawImportableElementDefinition vt in elementsToImport.Where(re => re.ElementType==ImportableElementType.ValueType))
			{
				// Value types chosen in the GUI are looked up by the ObjectID handed out during
				// the first-level pass. An ID with no value type behind it yields null and is
				// skipped.
				ValueTypeDefinition vtd = _valueTypePerRawElementObjectID.GetValue(vt.ObjectID);
				if(vtd!=null)
				{
					// This runs before any Determine call so later steps can read the destination
					// group name. The cast assumes every raw value type element is a
					// RawImportableEntityModelElementDefinition; any other type throws
					// InvalidCastException. A duplicate value type simply overwrites its earlier
					// group name.
					_valueTypeToNewGroupName[vtd] = ((RawImportableEntityModelElementDefinition)vt).DestinationGroupName;
				}
			}
			
			ImportableData toReturn = new ImportableData();

			// pass the id of the source project.
			toReturn.SourceProjectID = _loadedProject.ProjectID;

			// determine the typed lists to import.
			DetermineTypedListsToImport(toReturn, elementsToImport);

			// determine the table valued function calls to import
			DetermineTvfCallsToImport(toReturn, elementsToImport);

			// determine the derived elements to import
			DetermineRootDocumentsToImport(toReturn, elementsToImport);

			// DETERMINE entities
			DetermineEntitiesToImport(toReturn, elementsToImport);
			
			// DETERMINE valuetypes
			DetermineValueTypesToImport(toReturn, elementsToImport);

			// DETERMINE typed views
			DetermineTypedViewsToImport(toReturn, elementsToImport);

			// DETERMINE stored procedure calls
			DetermineSPCallsToImport(toReturn, elementsToImport);

			// DETERMINE normal relationships.
			DetermineNormalRelationshipsToImport(toReturn);
			
			// Determine indirect relationships.
			DetermineIndirectRelationshipsToImport(toReturn);

			// DETERMINE inheritance edges.
			DetermineInheritanceEdgesToImport(toReturn);

			// DETERMINE FORFs.
			DetermineForfsToImport(toReturn);

			// DETERMINE typeshortcuts.
			DetermineTypeShortcutsToImport(toReturn);

			// reset the auto-create flags on imported fk fields which have become orphaned.
			ResetAutoCreateFlagsOnOrphanedImportedFkFields();

			// reset the inheritance information on entities whose hierarchy isn't imported completely.
			ResetInheritanceInfoOnOrphanedEntities(toReturn);

			// when requested, import the mappings and the relational model data used by the importable elements as well.
			if(base.ImportMappingsAndRelationalModelData)
			{
				// This must stay last. The mapping step keeps only elements already present in the
				// *ToImportable dictionaries, which the Determine calls above fill. Anything
				// determined after this call would be imported without its mappings.
				DetermineMappingsAndMetaDataToImport(toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Determines the mappings and meta-data to import. 
		/// </summary>
		/// <param name="secondLevelInfo">The second level info.</param>
		private void DetermineMappingsAndMetaDataToImport(ImportableData secondLevelInfo)
		{
			// get all drivers for which there are meta-data
			foreach(string driverID in _loadedProject.GetAllDriverIDsOfDatabasesWithMetaDataInProject())
			{
				// the tables seen for an earlier driver are in its DB data already; their FK constraints mustn't end up in this one's.
				_dbTableToImportable.Clear();
				// Each driver with meta-data in the source project gets its own DB data and
				// mapping data, tagged with the same driver ID.
				ImportableDBData dbData = new ImportableDBData() { DriverID = driverID };
				ImportableMappingData mappingData = new ImportableMappingData() { DriverID = driverID };

				// walk all mappings for this driver of the importable mappable elements (entities, typedviews, spcalls and tvfcalls) and create the
				// import data for each of them.
				foreach(KeyValuePair<EntityDefinition, GroupableModelElementMapping> mapping in _loadedProject.GetAllEntitiesWithTheirMappingsForDatabase(driverID)
											.Where(v => _entityToImportable.ContainsKey(v.Key)))
				{
					// Only entities selected for import are mapped here. Mappings of the source
					// project's other entities are never copied.
					CreateImportDataForMapping(mapping.Key, mapping.Value, dbData, mappingData);
				}
				foreach(KeyValuePair<TypedViewDefinition, GroupableModelElementMapping> mapping in _loadedProject.GetAllTypedViewsWithTheirMappingsForDatabase(driverID)
											.Where(v => _typedViewToImportable.ContainsKey(v.Key)))
				{
					CreateImportDataForMapping(mapping.Key, mapping.Value, dbData, mappingData);
				}
				foreach(KeyValuePair<SPCallDefinition, GroupableModelElementMapping> mapping in _loadedProject.GetAllSPCallsWithTheirMappingsForDatabase(driverID)
											.Where(v => _spCallToImportable.ContainsKey(v.Key)))
				{
					CreateImportDataForMapping(mapping.Key, mapping.Value, dbData, mappingData);
				}
				// Value1 is the mapping of the call itself. Value2 is the mapping of the element
				// the call returns.
				foreach(KeyValuePair<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>> mapping in _loadedProject.GetAllTvfCallsWithTheirMappingsForDatabase(driverID)
											.Where(v => _tvfCallToImportable.ContainsKey(v.Key)))
				{
					CreateImportDataForMapping(mapping.Key, mapping.Value.Value1, dbData, mappingData);
					// The return element gets its mapping data here as well. If it is neither an
					// entity nor a typed view, Value2 is ignored.
					EntityDefinition entity = mapping.Key.ReturnElement as EntityDefinition;
					if(entity==null)
					{
						TypedViewDefinition tv = mapping.Key.ReturnElement as TypedViewDefinition;
						if(tv!=null)
						{
							CreateImportDataForMapping(tv, mapping.Value.Value2, dbData, mappingData);
						}
					}
					else
					{
						CreateImportDataForMapping(entity, mapping.Value.Value2, dbData, mappingData);
					}
				}

				// DBData filled: resolve fk constraints
				if(!dbData.IsEmpty())
				{
					DetermineFKConstraintsToImport(dbData);
				}
				
				// all done.
				if(!mappingData.IsEmpty())
				{
					secondLevelInfo.DBData.Add(dbData);
					secondLevelInfo.MappingData.Add(mappingData);
				}
			}
		}


		/// <summary>
		/// Determines the FK constraints to import. It selects all fk constraints of all importable tables for which the PK side is also in the list 
		/// of importable tables and adds them to the collection. 
		/// </summary>
		/// <param name="dbData">dbdata collection to add fk constraints to</param>
		private void DetermineFKConstraintsToImport(ImportableDBData dbData)
		{
			// take every table which is importable, and from every table all fk constraints where the pk side is importable as well.
			// This collection of fks is transformed into importable fk constraints which are added to the collection.
			foreach(DBForeignKeyConstraint fkConstraint in from t in _dbTableToImportable.Keys
								from fk in t.ForeignKeyConstraints
								where _dbTableToImportable.ContainsKey(fk.PKSide)
								select fk)
			{
				// A null result means no importable form could be made, and the constraint is left
				// out.
				ImportableDBForeignKeyConstraint importable = GetImportable(fkConstraint);
				if(importable != null)
				{
					dbData.ForeignKeyConstraints.Add(importable);
				}
			}
		}
	}
}
