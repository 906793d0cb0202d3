// Stand-in of the designer's application core (not among the sources): the importer contracts, written from their callers (the importers).
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// A retriever which produces the data of a copy in the designer from a project already loaded, with the raw elements of
	/// the copied elements handed in through caches rather than read at the first level.
	/// </summary>
	public interface ICopyPasteDataProducer
	{
		/// <summary>
		/// Sets the cache of the elements of the type specified, per raw element id.
		/// </summary>
		/// <param name="elementsForCaches">The elements per raw element id.</param>
		/// <param name="elementType">The type of the elements.</param>
		void SetFirstLevelCaches(Dictionary<Guid, object> elementsForCaches, ImportableElementType elementType);

		/// <summary>
		/// Sets the project to produce the data from.
		/// </summary>
		/// <param name="sourceProject">The project.</param>
		void SetSourceProject(Project sourceProject);

		/// <summary>
		/// Returns what to copy for the elements specified.
		/// </summary>
		/// <param name="elementsToImport">The raw elements of the elements copied.</param>
		/// <returns>the data to paste</returns>
		ImportableData GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport);

		/// <summary>
		/// Gets or sets a value indicating whether the supertypes of the entities copied are copied as well.
		/// </summary>
		bool ImportSuperTypesAutomatically { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the relational meta-data and mappings are copied as well.
		/// </summary>
		bool ImportMappingsAndRelationalModelData { get; set; }
	}
}
