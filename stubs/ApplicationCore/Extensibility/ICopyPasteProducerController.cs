// Stand-in of the designer's application core (not among the sources): the importer contracts, written from their callers (the importers).
using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// An importer which also serves copy/paste in the designer: it produces the clipboard data for elements of a loaded project.
	/// </summary>
	public interface ICopyPasteProducerController
	{
		/// <summary>
		/// Returns the data for the clipboard for the elements specified.
		/// </summary>
		/// <param name="sourceProject">The project the elements are in.</param>
		/// <param name="elementsToCopy">The raw elements of the elements copied.</param>
		/// <param name="elementsForCaches">Per element type, the elements per raw element id.</param>
		/// <returns>the data to paste, or null if nothing is copied</returns>
		ImportableData GetDataForClipboard(Project sourceProject, List<RawImportableElementDefinition> elementsToCopy,
										   Dictionary<ImportableElementType, Dictionary<Guid, object>> elementsForCaches);
	}
}
