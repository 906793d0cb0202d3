// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// A typed list to import.
	/// </summary>
	public class ImportableTypedList
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableTypedList()
		{
			this.EntityAliases = new List<ImportableTypedListEntityAlias>();
			this.Relationships = new List<ImportableTypedListRelationship>();
			this.Fields = new List<ImportableTypedListField>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the group the typed list is placed in.
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// Gets or sets the name of the typed list.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets the entity aliases of the typed list.
		/// </summary>
		public List<ImportableTypedListEntityAlias> EntityAliases { get; private set; }

		/// <summary>
		/// Gets the relationships between the aliases.
		/// </summary>
		public List<ImportableTypedListRelationship> Relationships { get; private set; }

		/// <summary>
		/// Gets the fields of the typed list.
		/// </summary>
		public List<ImportableTypedListField> Fields { get; private set; }
		#endregion
	}
}
