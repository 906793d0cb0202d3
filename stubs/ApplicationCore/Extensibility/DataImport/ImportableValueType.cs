// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A value type to import.
	/// </summary>
	public class ImportableValueType : ImportableGroupableModelElement
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableValueType()
		{
			this.UniqueConstraints = new List<ImportableUniqueConstraint>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the unique constraints of the value type.
		/// </summary>
		public List<ImportableUniqueConstraint> UniqueConstraints { get; private set; }
		#endregion
	}
}
