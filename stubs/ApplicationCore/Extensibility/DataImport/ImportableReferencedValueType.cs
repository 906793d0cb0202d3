// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A value type referenced over a path of fields.
	/// </summary>
	public class ImportableReferencedValueType
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableReferencedValueType()
		{
			this.SourcePath = new List<ImportableField>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the value type.
		/// </summary>
		public ImportableValueType ValueType { get; set; }

		/// <summary>
		/// Gets the fields walked.
		/// </summary>
		public List<ImportableField> SourcePath { get; private set; }
		#endregion
	}
}
