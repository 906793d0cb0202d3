// Stand-in of the designer's application core (not among the sources): the importer contracts, written from their callers (the importers).
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Base class of the part of an importer which reads its source: first the list of elements it offers (first level), then,
	/// for the elements picked, everything to import (second level). The designer's import wizard sets the flags and the
	/// progress handlers; each handler does nothing until set.
	/// </summary>
	[Serializable]
	public abstract class ImportInformationRetrieverBase
	{
		/// <summary>
		/// Creates a new instance whose progress handlers do nothing.
		/// </summary>
		protected ImportInformationRetrieverBase()
		{
			this.SubTaskProgressInitHandler = amountOfTasks => { };
			this.SubTaskProgressTaskStartHandler = description => { };
			this.SubTaskProgressTaskCompletedHandler = () => { };
			this.EntryExeLocation = string.Empty;
		}


		/// <summary>
		/// Returns the elements the source offers for import.
		/// </summary>
		/// <returns>the raw elements, one per element in the source</returns>
		public abstract List<RawImportableElementDefinition> GetFirstLevelInfo();


		/// <summary>
		/// Returns what to import for the elements specified, which were returned by GetFirstLevelInfo.
		/// </summary>
		/// <param name="elementsToImport">The elements picked.</param>
		/// <returns>the data to import</returns>
		public abstract ImportableData GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport);


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets a value indicating whether the supertypes of the entities picked are imported as well.
		/// </summary>
		public bool ImportSuperTypesAutomatically { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the relational meta-data and the mappings of the elements picked are imported as well.
		/// </summary>
		public bool ImportMappingsAndRelationalModelData { get; set; }

		/// <summary>
		/// Gets or sets the full path of the designer's executable, whose configuration the importer may load.
		/// </summary>
		public string EntryExeLocation { get; set; }

		/// <summary>
		/// Gets or sets the handler told how many sub-tasks follow.
		/// </summary>
		public SubTaskProgressInitCallBack SubTaskProgressInitHandler { get; set; }

		/// <summary>
		/// Gets or sets the handler told that a sub-task starts.
		/// </summary>
		public SubTaskProgressTaskStartCallBack SubTaskProgressTaskStartHandler { get; set; }

		/// <summary>
		/// Gets or sets the handler told that the current sub-task is completed.
		/// </summary>
		public SubTaskProgressTaskCompletedCallBack SubTaskProgressTaskCompletedHandler { get; set; }
		#endregion
	}
}
