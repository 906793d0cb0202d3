using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using Extensibility = BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;

namespace BRINENOR.EldeRia.Pro.Importers.EdmxImporter
{
    /// <summary>
    /// Importer which retrieves entities, value types, relationships etc. from an Entity Framework EDMX file. 
    /// </summary>
    [Serializable]
    public class ImportInformationRetriever : ImportInformationRetrieverBase
    {
        private EdmxToImportableHelper _edmx2ImportableHelper;

        #region Class Property Declaration


        /// <summary>
        /// Gets or sets edmx file name.
        /// </summary>
        public string EdmxFileName { get; set; }

        #endregion
        

        
        /// <summary>
        /// Obtains the first level of information for the selected objects. These elements are elements which depend directly
        /// on the data defined in the raw storage. For example, a type based entity has a code type, entity element have entity
        /// fields and so on. The second level of information details the first level, entity fields are detailed like their properties
        /// are specified etc. 
        /// </summary>
        /// <returns>List with all raw importable elements matching the criteria of this importer</returns>
        public override List<Extensibility.DataImport.RawImportableElementDefinition> GetFirstLevelInfo()
        {
            // Three sub-tasks are announced, yet only two are started and completed below.
            SubTaskProgressInitHandler(3);
            // A new helper is built for each first pass, so it always reads the EDMX file named at
            // this point; GetSecondLevelInfo relies on the helper set here.
            InitializeImportableHelper();

            var toReturn = new List<Extensibility.DataImport.RawImportableElementDefinition>();
            SubTaskProgressTaskStartHandler("Obtaining raw entity elements");
            // Both calls add to the same list, so entities come before value types in the result.
            _edmx2ImportableHelper.GetRawEntities(toReturn);
            SubTaskProgressTaskCompletedHandler();
            
            SubTaskProgressTaskStartHandler("Obtaining raw value type elements");
            _edmx2ImportableHelper.GetRawValueTypes(toReturn);
            SubTaskProgressTaskCompletedHandler();
            
            return toReturn;
        }


        /// <summary>
        /// Collects the second level info: entity fields and their properties, predicate expressions and so on for the given list of raw  
        /// elements. These raw elements have to be obtained by GetFirstLevelInfo(). This method is also used for copy-paste purposes, where a raw
        /// element is wrapping a .NET Type based element, or that isn't using a .NET assembly instance.
        /// </summary>
        /// <param name="elementsToImport">List of elements to import, which were
        /// processed by GetFirstLevelInfo()</param>
        /// <returns>The importable data for the elements to import.</returns>
        public override Extensibility.DataImport.ImportableData GetSecondLevelInfo(List<Extensibility.DataImport.RawImportableElementDefinition> elementsToImport)
        {
            var importable = new Extensibility.DataImport.ImportableData();

            // Entities and value types are settled first; the relationship, inheritance and
            // shortcut steps after them take their input from importable, not from
            // elementsToImport.
            _edmx2ImportableHelper.DetermineEntitiesToImport(importable, elementsToImport, ImportSuperTypesAutomatically);
            _edmx2ImportableHelper.DetermineValueTypesToImport(importable, elementsToImport);
            _edmx2ImportableHelper.DetermineNormalRelationshipsToImport(importable);
            _edmx2ImportableHelper.DetermineIndirectRelationshipsToImport(importable);
            _edmx2ImportableHelper.DetermineInheritanceEdgesToImport(importable);
            _edmx2ImportableHelper.DetermineTypeShortcutsToImport(importable);
            // Mappings and relational meta-data are optional and are only added when that flag is
            // set.
            if(ImportMappingsAndRelationalModelData)
            {
                _edmx2ImportableHelper.DetermineMappingsAndMetaDataToImport(importable);
            }

            return importable;
        }


        /// <summary>
        /// Initializes the imporable helper.
        /// </summary>
        private void InitializeImportableHelper()
        {
            // EntryExeLocation is passed through along with the file name.
            _edmx2ImportableHelper = new EdmxToImportableHelper(EdmxFileName, EntryExeLocation);
        }
    }
}
