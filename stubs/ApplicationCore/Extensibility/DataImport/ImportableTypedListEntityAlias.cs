// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An entity alias in an importable typed list.
	/// </summary>
	public class ImportableTypedListEntityAlias
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		public string Alias { get; set; }

		/// <summary>
		/// Gets or sets the entity the alias stands for.
		/// </summary>
		public ImportableEntity RepresentedEntity { get; set; }
		#endregion
	}
}
