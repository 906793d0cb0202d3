// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// The second level of an import: everything an importer hands to the designer to add to the destination project, the
	/// elements with their fields and types, the relationships between them, the type shortcuts and, when asked, per database
	/// the relational meta-data and the mappings onto it.
	/// </summary>
	public class ImportableData
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableData()
		{
			this.Entities = new List<ImportableEntity>();
			this.ValueTypes = new List<ImportableValueType>();
			this.TypedLists = new List<ImportableTypedList>();
			this.TypedViews = new List<ImportableTypedView>();
			this.StoredProcedureCalls = new List<ImportableSPCall>();
			this.TvfCalls = new List<ImportableTvfCall>();
			this.RootDocuments = new List<ImportableRootDocumentDefinition>();
			this.Relationships = new List<ImportableRelationship>();
			this.InheritanceEdges = new List<ImportableInheritanceEdge>();
			this.DBData = new List<ImportableDBData>();
			this.MappingData = new List<ImportableMappingData>();
			this.TypeShortcuts = new Dictionary<string, ImportableTypeShortcut>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the id of the project the data comes from (empty when it doesn't come from a project).
		/// </summary>
		public Guid SourceProjectID { get; set; }

		/// <summary>
		/// Gets the entities to import.
		/// </summary>
		public List<ImportableEntity> Entities { get; private set; }

		/// <summary>
		/// Gets the value types to import.
		/// </summary>
		public List<ImportableValueType> ValueTypes { get; private set; }

		/// <summary>
		/// Gets the typed lists to import.
		/// </summary>
		public List<ImportableTypedList> TypedLists { get; private set; }

		/// <summary>
		/// Gets the typed views to import.
		/// </summary>
		public List<ImportableTypedView> TypedViews { get; private set; }

		/// <summary>
		/// Gets the stored procedure calls to import.
		/// </summary>
		public List<ImportableSPCall> StoredProcedureCalls { get; private set; }

		/// <summary>
		/// Gets the table valued function calls to import.
		/// </summary>
		public List<ImportableTvfCall> TvfCalls { get; private set; }

		/// <summary>
		/// Gets the root documents of derived models to import.
		/// </summary>
		public List<ImportableRootDocumentDefinition> RootDocuments { get; private set; }

		/// <summary>
		/// Gets the relationships (normal and indirect) to import.
		/// </summary>
		public List<ImportableRelationship> Relationships { get; private set; }

		/// <summary>
		/// Gets the inheritance edges (subtype, supertype) to import.
		/// </summary>
		public List<ImportableInheritanceEdge> InheritanceEdges { get; private set; }

		/// <summary>
		/// Gets the relational meta-data to import, one per database driver.
		/// </summary>
		public List<ImportableDBData> DBData { get; private set; }

		/// <summary>
		/// Gets the mappings to import, one per database driver.
		/// </summary>
		public List<ImportableMappingData> MappingData { get; private set; }

		/// <summary>
		/// Gets the type shortcuts to import, per shortcut name.
		/// </summary>
		public Dictionary<string, ImportableTypeShortcut> TypeShortcuts { get; private set; }
		#endregion
	}
}
