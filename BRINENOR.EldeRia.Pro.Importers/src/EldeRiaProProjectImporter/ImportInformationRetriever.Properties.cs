using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using ProjectClasses = BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
    /// <summary>
    /// Importer which retrieves entities, value types, typed lists etc. from a loaded project. 
    /// </summary>
    public partial class ImportInformationRetriever : ImportInformationRetrieverBase, ICopyPasteDataProducer
    {
        /// <summary>
        /// Caches the passed in list of elements for faster loading of the data
        /// </summary>
        /// <param name="elementsForCaches"></param>
        void ICopyPasteDataProducer.SetFirstLevelCaches(Dictionary<Guid, object> elementsForCaches, ImportableElementType elementType)
        {
            // Only the listed element types are cached; any other element type leaves every cache
            // untouched, so its elements are looked up again in the second pass.
            switch(elementType)
            {
                case ImportableElementType.Entity:
                    // Each cache is keyed by the raw element's object ID, so GetSecondLevelInfo
                    // can resolve a raw element straight to its project element.
                    AddElementsToLocalCache(_entityPerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.SPCall:
                    AddElementsToLocalCache(_spCallPerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.TvfCall:
                    AddElementsToLocalCache(_tvfCallPerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.TypedList:
                    AddElementsToLocalCache(_typedListPerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.TypedView:
                    AddElementsToLocalCache(_typedViewPerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.ValueType:
                    AddElementsToLocalCache(_valueTypePerRawElementObjectID, elementsForCaches);
                    break;
                case ImportableElementType.RootDocument:
                    AddElementsToLocalCache(_rootDocumentPerRawElementObjectID, elementsForCaches);
                    break;
            }
        }


        /// <summary>
        /// Caches the passed in project instance for fast importing the second level info based on the passed raw elements. 
        /// </summary>
        /// <param name="sourceProject"></param>
        void ICopyPasteDataProducer.SetSourceProject(ProjectClasses.Project sourceProject)
        {
            // Stored so that copy-paste can reuse an already loaded project instead of opening
            // ProjectFilename again.
            _loadedProject = sourceProject;
        }


        /// <summary>
        /// Collects the second level info: entity fields and their properties, predicate expressions and so on for the given list of raw  
        /// elements. These raw elements have to be obtained by GetFirstLevelInfo(). This method is also used for copy-paste purposes, where a raw
        /// element is wrapping a .NET Type based element, or that isn't using a project instance.
        /// </summary>
        /// <param name="elementsToImport">List of elements to import, which were
        /// processed by GetFirstLevelInfo()</param>
        /// <returns>The importable data for the elements to import.</returns>
        ImportableData ICopyPasteDataProducer.GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport)
        {
            // Explicit interface members forward to the public implementation, so copy-paste and a
            // normal import share one code path.
            return GetSecondLevelInfo(elementsToImport);
        }


        #region Class Property Declaration
        /// <summary>
        /// The explicit interface properties forward to the base class flags, so both paths see the
        /// same setting.
        /// </summary>
        bool ICopyPasteDataProducer.ImportSuperTypesAutomatically
        {
            get { return base.ImportSuperTypesAutomatically; }
            set { base.ImportSuperTypesAutomatically = value; }
        }


        bool ICopyPasteDataProducer.ImportMappingsAndRelationalModelData
        {
            get { return base.ImportMappingsAndRelationalModelData; }
            set { base.ImportMappingsAndRelationalModelData = value; }
        }

        /// <summary>
        /// The filename of the project to open and import from. 
        /// </summary>
        public string ProjectFilename { get; set; }
        #endregion
    }
}
