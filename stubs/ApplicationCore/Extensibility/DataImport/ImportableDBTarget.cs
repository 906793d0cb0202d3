// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class of the relational meta-data elements an element can be mapped onto.
	/// </summary>
	public abstract class ImportableDBTarget
	{
		/// <summary>
		/// Creates a new instance with an empty field list.
		/// </summary>
		protected ImportableDBTarget()
		{
			this.Fields = new List<ImportableDBField>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the catalog (empty if not known).
		/// </summary>
		public string Catalog { get; set; }

		/// <summary>
		/// Gets or sets the name of the schema (empty if not known).
		/// </summary>
		public string Schema { get; set; }

		/// <summary>
		/// Gets or sets the name of the element.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the custom properties of the element.
		/// </summary>
		public CustomProperties CustomProperties { get; set; }

		/// <summary>
		/// Gets the fields (columns or parameters) of the element.
		/// </summary>
		public List<ImportableDBField> Fields { get; private set; }
		#endregion
	}
}
