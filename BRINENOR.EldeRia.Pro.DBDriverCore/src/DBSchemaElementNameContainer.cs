using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The names of the elements to retrieve from one schema, per element kind, together with the sync source of that schema.
	/// </summary>
	public class DBSchemaElementNameContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBSchemaElementNameContainer"/> class, with empty name lists.
		/// </summary>
		/// <param name="schemaName">Name of the schema.</param>
		public DBSchemaElementNameContainer(string schemaName)
		{
			this.SchemaName = schemaName;
			this.TableNames = new List<DBElementName>();
			this.ViewNames = new List<DBElementName>();
			this.StoredProcedureNames = new List<DBElementName>();
			this.TableValuedFunctionNames = new List<DBElementName>();
			this.SynonymNames = new List<SynonymElementName>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the schema.
		/// </summary>
		public string SchemaName { get; private set; }

		/// <summary>
		/// Gets or sets the sync source of the schema.
		/// </summary>
		public SyncSourceType SchemaSyncSourceType { get; set; }

		/// <summary>
		/// Gets the names of the tables to retrieve.
		/// </summary>
		public List<DBElementName> TableNames { get; private set; }

		/// <summary>
		/// Gets the names of the views to retrieve.
		/// </summary>
		public List<DBElementName> ViewNames { get; private set; }

		/// <summary>
		/// Gets the names of the stored procedures to retrieve.
		/// </summary>
		public List<DBElementName> StoredProcedureNames { get; private set; }

		/// <summary>
		/// Gets the names of the table valued functions to retrieve.
		/// </summary>
		public List<DBElementName> TableValuedFunctionNames { get; private set; }

		/// <summary>
		/// Gets the synonyms to retrieve.
		/// </summary>
		public List<SynonymElementName> SynonymNames { get; private set; }
		#endregion
	}
}
