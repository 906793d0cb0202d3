// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The mapping of an element onto a table, view, stored procedure, resultset or function, to import.
	/// </summary>
	public abstract class ImportableGroupableModelElementMapping
	{
		/// <summary>
		/// Creates a new instance with an empty field mapping list.
		/// </summary>
		protected ImportableGroupableModelElementMapping()
		{
			this.FieldMappings = new List<ImportableFieldMapping>();
		}


		/// <summary>
		/// Gets the element mapped.
		/// </summary>
		public abstract ImportableGroupableModelElement MappedElementBase { get; }


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the target the element is mapped onto.
		/// </summary>
		public ImportableDBTarget MappedTarget { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the mapping was created by the designer.
		/// </summary>
		public bool IsAutoCreated { get; set; }

		/// <summary>
		/// Gets the field mappings.
		/// </summary>
		public List<ImportableFieldMapping> FieldMappings { get; private set; }
		#endregion
	}
}
