using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Configuration;
using BRINENOR.EldeRia.Pro.ApplicationCore.DerivedModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using BRINENOR.EldeRia.Pro.ApplicationCore.Exceptions;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TvfCalls;
using BRINENOR.EldeRia.Pro.ApplicationCore.TypedViews;
using BRINENOR.EldeRia.Pro.ApplicationCore.Xml;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.Core.Xml;
using BRINENOR.Tools.Algorithmia.Commands;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.SystemRelated;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
    /// <summary>
    /// Importer plug-in for EldeRia Pro. Import from EldeRia Pro project files. Contains a user interface to enable the developer to specify the project file to import. The importer is aware
    /// of model data instances so the developer can import the same project more than once.
    /// </summary>
    public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
    {
        #region Class Property Definitions
        /// <summary>
        /// Gets the name for the field type specified
        /// </summary>
        /// <param name="fieldType">Type of the field.</param>
        /// <returns></returns>
        private string GetFieldTypeName(IFieldType fieldType)
        {
            // Names for built-in types come from the lookup first; only unknown types fall through
            // to the switch.
            string toReturn = _fieldTypeToName.GetValue(fieldType);
            if(toReturn != null)
            {
                return toReturn;
            }
            // it's apparently not a built-in type, get a name for it ourselves.
            switch(fieldType.KindOfType)
            {
                case FieldTypeKind.Primitive:
                    toReturn = fieldType.FieldTypeForXml;
                    break;
                case FieldTypeKind.ValueType:
                    var valueType = ((ValueTypeDefinition)fieldType);
                    // A value type renamed into a new group during import uses that new group,
                    // otherwise its own group, e.g. group "Common" and name "Address" give
                    // "Common:Address".
                    var groupName = _valueTypeToNewGroupName.GetValue(valueType) ?? valueType.GroupName;
                    toReturn = string.Format("{0}:{1}", groupName, valueType.Name);
                    break;
            }
            // Kinds other than Primitive and ValueType reach here with null.
            return toReturn;
        }


        /// <summary>
        /// Gets the raw Tvf calls.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawTvfCalls(List<RawImportableElementDefinition> toReturn)
        {
            GetRawEntityModelElements(toReturn, ImportableElementType.TvfCallDefinition,
                _loadedProject.TvfCalls.OrderBy(e => e.FullName, ApplicationUtils.GetNameOrderingComparer()), _tvfCallPerRawElementObjectID);
        }


        /// <summary>
        /// Gets the raw SP calls.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawSPCalls(List<RawImportableElementDefinition> toReturn)
        {
            GetRawEntityModelElements(toReturn, ImportableElementType.SPCallDefinition,
                _loadedProject.SPCalls.OrderBy(s => s.FullName, ApplicationUtils.GetNameOrderingComparer()), _spCallPerRawElementObjectID);
        }


        /// <summary>
        /// Gets the raw typed views.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawTypedViews(List<RawImportableElementDefinition> toReturn)
        {
            GetRawEntityModelElements(toReturn, ImportableElementType.TypedViewDefinition,
                _loadedProject.TypedViews.OrderBy(t => t.FullName, ApplicationUtils.GetNameOrderingComparer()), _typedViewPerRawElementObjectID);
        }


        /// <summary>
        /// Gets the raw typed lists.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawTypedLists(List<RawImportableElementDefinition> toReturn)
        {
            GetRawEntityModelElements(toReturn, ImportableElementType.TypedListDefinition,
                _loadedProject.TypedLists.OrderBy(t => t.FullName, ApplicationUtils.GetNameOrderingComparer()), _typedListPerRawElementObjectID);
        }


        /// <summary>
        /// Gets the raw value types.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawValueTypes(List<RawImportableElementDefinition> toReturn)
        {
            GetRawEntityModelElements(toReturn, ImportableElementType.ValueTypeDefinition,
                _loadedProject.ValueTypes.OrderBy(v => v.FullName, ApplicationUtils.GetNameOrderingComparer()), _valueTypePerRawElementObjectID);
        }


        /// <summary>
        /// Gets the elements in the source collection and puts them in the RawElements collection.
        /// </summary>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        /// <param name="elementType">Type of the element.</param>
        /// <param name="sourceElements">The source elements.</param>
        /// <param name="bookKeeperDictionary">The book keeper dictionary.</param>
        private static void GetRawEntityModelElements<TElement>(List<RawImportableElementDefinition> toReturn, ImportableElementType elementType, IEnumerable<TElement> sourceElements,
                                                                Dictionary<Guid, TElement> bookKeeperDictionary) where TElement : IGroupableElement
        {
            // Elements are added in the order given, so the caller's name ordering is the order
            // shown for import.
            foreach (TElement element in sourceElements)
            {
                var rv = new RawImportableEntityModelElementDefinition(elementType, element.Name, element.GroupName);

                // Each raw element gets its own ObjectID, so Add does not collide within one pass;
                // calling this twice with the same dictionary still keeps earlier entries, as
                // nothing clears it here.
                bookKeeperDictionary.Add(rv.ObjectID, element);
                toReturn.Add(rv);
            }
        }


        /// <summary>
        /// Gets the raw entities.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawEntities(List<RawImportableElementDefinition> toReturn)
        {
            // iterate over the entities and process per hierarchy
            foreach(EntityDefinition entityDef in _loadedProject.EntityModel.Vertices.OrderBy(v => v.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                // get the supertype and pass it as a possible namespace. We'll create a fake namespace from the toplevel type's name and groupname
                // so double entries are protected.
                EntityDefinition superTypeEntity = entityDef.GetSuperType();
                // For a subtype the supertype's name and group are passed as a namespace, so two
                // entities with the same name and group under different supertypes stay distinct.
                var rv = (superTypeEntity == null)
                            ? new RawImportableEntityModelElementDefinition(ImportableElementType.EntityDefinition, entityDef.Name, entityDef.GroupName)
                            : new RawImportableEntityModelElementDefinition(ImportableElementType.EntityDefinition, entityDef.Name, entityDef.GroupName, superTypeEntity.Name, superTypeEntity.GroupName);
                // Keyed by the raw element's ObjectID so a selected raw element can be mapped back
                // to its entity.
                _entityPerRawElementObjectID.Add(rv.ObjectID, entityDef);
                toReturn.Add(rv);
            }
        }


        /// <summary>
        /// Gets the raw root documents.
        /// </summary>
        /// <param name="toReturn">The existing RawImportableElementDefinition list to return the enumerable to.</param>
        private void GetRawRootDocuments(List<RawImportableElementDefinition> toReturn)
        {
            // iterate over the derived models and all root documents in the derived models.
            foreach (RootDocumentDefinition rootDocument in _loadedProject.DerivedModels.SelectMany(dm => dm, (dm, r) => r).OrderBy(x => x.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                // Root documents are keyed by their containing derived model's name rather than a
                // group, since they belong to a derived model.
                var rv = new RawImportableDerivedModelElementDefinition(ImportableElementType.DerivedModelRootDocument, rootDocument.Name, rootDocument.ContainingModelName);
                _rootDocumentPerRawElementObjectID.Add(rv.ObjectID, rootDocument);
                toReturn.Add(rv);
            }
        }



        /// <summary>
        /// Resets the autogenerated flags on orphaned imported fk fields.
        /// </summary>
        private void ResetAutoCreateFlagsOnOrphanedImportedFkFields()
        {
            // Get the imported fk fields of the relationships. The importable versions of these fields are no longer marked as auto-created
            HashSet<FieldElement> importedAutoCreatedFkFields = new HashSet<FieldElement>(
                _normalRelationshipToImportable.Keys.SelectMany(r => r.GetFkFieldsFromFkSide()).Where(r => r.FkImportedFromOtherData));
            // ToList takes a snapshot before the flags are changed, so the lookup is not
            // enumerated while it is being modified.
            foreach(ImportableField importableField in _fieldToImportable.Where(f => importedAutoCreatedFkFields.Contains(f.Key)).Select(e => e.Value).ToList())
            {
                // These fk fields came in with imported relationships, so they are kept as normal
                // fields instead of being treated as auto-created.
                importableField.IsAutoCreatedFkField = false;
            }
        }


        /// <summary>
        /// Resets the inheritance info on orphaned entities. If they're orphaned from the entities they relate to, they can't be in an inheritance hierarchy anymore.
        /// </summary>
        /// <param name="secondLevelInfo">The second level info.</param>
        private void ResetInheritanceInfoOnOrphanedEntities(ImportableData secondLevelInfo)
        {
            // Get all entities which are in the inheritance hierarchies. If they are not in the list anymore, reset the inheritance info
            HashSet<ImportableEntity> allImportablesInInheritanceEdges = new HashSet<ImportableEntity>(
                secondLevelInfo.InheritanceEdges.Select(e => e.ParentNode).Union(secondLevelInfo.InheritanceEdges.Select(e => e.ChildNode)));
            // Only entities appearing as neither parent nor child in any inheritance edge are
            // reset; an entity in any remaining edge keeps its settings.
            foreach(ImportableEntity selectedEntity in secondLevelInfo.Entities.Where(e => !allImportablesInInheritanceEdges.Contains(e)).ToList())
            {
                // the entity is no longer part of an hierarchy, so it can't have inheritance info anymore.
                if(selectedEntity.InheritanceType != InheritanceHierarchyType.None)
                {
                    // reset
                    selectedEntity.InheritanceType = InheritanceHierarchyType.None;
                    // Abstract and discriminator settings only mean something inside a hierarchy,
                    // so they are cleared together with the type.
                    selectedEntity.IsAbstract = false;
                    selectedEntity.DiscriminatorField = null;
                    selectedEntity.DiscriminatorValue = null;
                }
            }
        }


        /// <summary>
        /// Gets the setting data xml for a derived model specified
        /// </summary>
        /// <param name="derivedModel">The derived model.</param>
        /// <returns>
        /// setting data as an xml string for the derived model specified
        /// </returns>
        private string GetSettingDataXmlForDerivedModel(DerivedModelDefinition derivedModel)
        {
            // serialize to an xml string
            using (MemoryStream outputStream = new MemoryStream())
            using (XmlWriter xmlToReturnWriter = XmlUtils.CreateXmlWriter(outputStream, CoreUtils.EncodingTypeToTextEncoding(EncodingType.Utf8)))
            {
                derivedModel.SerializeSettingContentsForImport(new ProjectSerializer(xmlToReturnWriter));
                // Flushed before reading the stream, otherwise buffered output would be missing
                // from the returned string.
                xmlToReturnWriter.Flush();
                // Decoded as UTF8 to match the writer's encoding; any byte-order mark the writer
                // emits stays in the result.
                return Encoding.UTF8.GetString(outputStream.ToArray());
            }
        }


        /// <summary>
        /// Loads the project if required, otherwise returns directly.
        /// </summary>
        private void LoadProjectIfRequired()
        {
            // The project is loaded once per instance; a later call reuses it, so the driver,
            // config and preferences setup below also runs only on the first call.
            if(_loadedProject != null)
            {
                return;
            }
            StringBuilder inMemoryLogger = new StringBuilder();
            try
            {
                // lightweight logger function which logs into memory
                Action<string, string> lightweightMemoryLoggerFunction = (message, caption) => inMemoryLogger.AppendFormat("{0}:: {1}{2}", caption, message, Environment.NewLine);

                // the drivers are located in the folder of the core assembly
                string driverLocation = Path.GetDirectoryName(typeof(CoreStateSingleton).Assembly.Location);
                // init the core state first. We need the drivers and the enums in the enum xml file
                SubTaskProgressTaskStartHandler("Loading drivers and config data.");
                // All three log callbacks write into the same buffer, so driver loading messages
                // from any channel end up in the exception text if loading fails.
                CoreStateSingleton.GetInstance().Initialize(driverLocation, lightweightMemoryLoggerFunction, lightweightMemoryLoggerFunction, lightweightMemoryLoggerFunction);
                // load the configuration by hand
                Configuration configuration = ConfigurationManager.OpenExeConfiguration(EntryExeLocation);
                CoreStateSingleton.GetInstance().ConfigurationSettings = new ApplicationConfiguration(configuration, driverLocation);
                // load the objects and the config data
                CoreStateSingleton.GetInstance().LoadObjectsAndConfigData(true);
                SubTaskProgressTaskCompletedHandler();
                // load the preferences from the HD
                UserConfiguration preferences = null;
                string prefName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EldeRia Pro");
                // Created up front so the path exists; the preferences file itself is not created
                // here, so a missing file still makes loading fail.
                if(!Directory.Exists(prefName))
                {
                    Directory.CreateDirectory(prefName);
                }
                prefName = Path.Combine(prefName, ApplicationConstants.PreferencesFilename);
                // Any failure reading the preferences is not recovered here; it ends up in the
                // catch below and aborts the import.
                preferences = LoadPreferences(prefName);
                // inject code to retrieve the preferences
                CoreStateSingleton.GetInstance().PreferencesRetrievalFunc = () => preferences;
                // Inject a runner function to the designereventcontroller which runs the plugin in a command.
                DesignerEventController.RunPluginFunc = (pluginToRun, runnerArguments) => Command<PluginBase>.DoNow(() => pluginToRun.Execute(), null,
                                                                                        "Run plugin '{0}'".AsFormatted(pluginToRun.Describe().Description));

                SubTaskProgressTaskStartHandler(string.Format("Loading project '{0}'", Path.GetFileName(ProjectFilename)));
                // Core state, configuration and the preferences retrieval function must be in
                // place before this call, which is why it comes last.
                _loadedProject = Project.Load(ProjectFilename);
                SubTaskProgressTaskCompletedHandler();
            }
            catch(Exception ex)
            {
                // Cleared so a later call retries the whole load instead of seeing a
                // half-initialized project as loaded.
                _loadedProject = null;
                // The buffered log is appended so the caller sees what the core state reported
                // before the failure, not only the inner exception.
                throw new ImporterAbortException(string.Format("Could not load project from file '{0}'. Log of progress: {1}", ProjectFilename, inMemoryLogger), ex);
            }
        }


        /// <summary>
        /// Loads the preferences from the file specified. Does not recover exceptions, so if this fails, designer initialization fails as well.
        /// </summary>
        /// <param name="preferencesFileName">The preferences file name.</param>
        /// <returns></returns>
        private static UserConfiguration LoadPreferences(string preferencesFileName)
        {
            UserConfiguration toReturn = new UserConfiguration();

            // deserialize the object from the deserialization blob
            XmlTextReader reader = new XmlTextReader(preferencesFileName);
            // No resolver, so DTDs or external entities in the preferences file are not fetched
            // while reading it.
            reader.XmlResolver = null;
            try
            {
                toReturn.DeserializeFromReader(reader);
            }
            finally
            {
                // Closed in finally so the file handle is released even when deserialization
                // throws.
                reader.Close();
            }

            return toReturn;
        }


        /// <summary>
        /// Gets the name of the schema. Empty string if not known.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static string GetSchemaName(DBSchemaElement element)
        {
            // With no schema there is neither schema owner nor catalog, so an empty string is
            // returned rather than null.
            if(element.ContainingSchema == null)
            {
                return string.Empty;
            }
            return element.ContainingSchema.SchemaOwner;
        }


        /// <summary>
        /// Gets the name of the catalog. Empty string if not known.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private static string GetCatalogName(DBSchemaElement element)
        {
            if(element.ContainingSchema == null)
            {
                return string.Empty;
            }
            // A schema may have no parent catalog; that case also gives an empty string.
            if(element.ContainingSchema.ParentCatalog == null)
            {
                return string.Empty;
            }
            return element.ContainingSchema.ParentCatalog.CatalogName;
        }


        /// <summary>
        /// Adds the elements to local cache.
        /// </summary>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="cache">The cache.</param>
        /// <param name="source">The source.</param>
        private static void AddElementsToLocalCache<TElement>(Dictionary<Guid, TElement> cache, Dictionary<Guid, object> source) where TElement : class
        {
            // The cache is cleared first, so it only ever mirrors the current source.
            cache.Clear();
            foreach(KeyValuePair<Guid, object> kvp in source)
            {
                // The cast throws if a value in the source is not a TElement; null values pass
                // through as null.
                cache.Add(kvp.Key, (TElement)kvp.Value);
            }
        }
        #endregion
    }
}
