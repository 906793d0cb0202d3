// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An entity referenced over a path of navigators.
	/// </summary>
	public class ImportableReferencedEntity
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableReferencedEntity()
		{
			this.SourcePath = new List<ImportableNavigator>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the entity.
		/// </summary>
		public ImportableEntity Entity { get; set; }

		/// <summary>
		/// Gets the navigators walked.
		/// </summary>
		public List<ImportableNavigator> SourcePath { get; private set; }
		#endregion
	}
}
