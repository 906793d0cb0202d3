using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
namespace BRINENOR.EldeRia.Pro.Importers.EldeRiaProProjectImporter
{
	/// <summary>
	/// Importer class which utilizes the databasetable importer functionality to import EldeRia Pro Project information into a model
	/// </summary>
	public class Importer : ImporterBase<ImportInformationRetriever>, ICopyPasteProducerController
	{
		#region Class Constructors

		/// <summary>
		/// CTor
		/// </summary>
		public Importer()
		{
		}

		#endregion
		/// <summary>
		/// Creates the source data collector. 
		/// </summary>
		/// <returns>
		/// The instance SD.EldeRia.Pro.ApplicationCore.Extensibility.SourceDataCollector is holding as its dataobject
		/// </returns>
		public override DataCollectorBase CreateSourceDataCollector()
		{
			// Created once and reused, so later calls return the same locator with its selected
			// filename.
			if(base.DataCollector == null)
			{
				base.DataCollector = new SourceLocator();
			}
			return base.DataCollector;
		}


		/// <summary>
		/// Creates the retriever.
		/// </summary>
		protected override void CreateRetriever()
		{
			// The base call creates InformationRetriever, so it must run before the filename is
			// assigned.
			base.CreateRetriever();
			if(base.InformationRetriever != null)
			{
				// need the filename, which is stored in the source locator.
				base.InformationRetriever.ProjectFilename = ((SourceLocator)DataCollector).EldeRiaProProjectFilename;
			}
		}


		#region ICopyPasteProducerController Members

		ImportableData ICopyPasteProducerController.GetDataForClipboard(Project sourceProject, List<RawImportableElementDefinition> elementsToCopy, Dictionary<ImportableElementType, Dictionary<Guid, object>> elementsForCaches)
		{
			// With nothing to copy, null is returned and no retriever is built.
			if (elementsToCopy.Count <= 0)
			{
				return null;
			}
			// copy data from model into clipboardinstance
			ICopyPasteDataProducer infoRetriever = new ImportInformationRetriever();
			// Caches and the source project must be set before GetSecondLevelInfo reads them.
			foreach (KeyValuePair<ImportableElementType, Dictionary<Guid, object>> toAdd in elementsForCaches)
			{
				infoRetriever.SetFirstLevelCaches(toAdd.Value, toAdd.Key);
			}
			infoRetriever.SetSourceProject(sourceProject);
			// mapping and supertype import are always enabled when import inherit action is called (like here)
			infoRetriever.ImportMappingsAndRelationalModelData = true;
			infoRetriever.ImportSuperTypesAutomatically = true;
			return infoRetriever.GetSecondLevelInfo(elementsToCopy);
		}

		#endregion

		#region Properties (+Backing fields)

		/// <summary>
		/// Returns the description of this importer
		/// </summary>
		public override string Description
		{
			get
			{
				return "EldeRia Pro project importer";
			}
		}
		#endregion
	}
}
