// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A field reached over a path of value-typed fields: the path and the field at its end.
	/// </summary>
	public class ImportableMappableFieldWrapper
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableMappableFieldWrapper()
		{
			this.Path = new List<ImportableField>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the fields walked to reach the referred field (empty for a field of the element itself).
		/// </summary>
		public List<ImportableField> Path { get; private set; }

		/// <summary>
		/// Gets or sets the field referred to.
		/// </summary>
		public ImportableField ReferredField { get; set; }
		#endregion
	}
}
