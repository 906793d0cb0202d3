// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A foreign key constraint to import.
	/// </summary>
	public class ImportableDBForeignKeyConstraint
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableDBForeignKeyConstraint()
		{
			this.FieldPairs = new List<Pair<ImportableDBField, ImportableDBField>>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of the constraint.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the table (foreign key side) the constraint is defined on.
		/// </summary>
		public ImportableDBTable AppliedToTable { get; set; }

		/// <summary>
		/// Gets the field pairs: the primary key field first, the foreign key field second.
		/// </summary>
		public List<Pair<ImportableDBField, ImportableDBField>> FieldPairs { get; private set; }

		/// <summary>
		/// Gets or sets the custom properties of the constraint.
		/// </summary>
		public CustomProperties CustomProperties { get; set; }
		#endregion
	}
}
