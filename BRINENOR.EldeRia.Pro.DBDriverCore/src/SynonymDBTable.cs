namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Synonym class which holds information which can be used by ProjectStructureBuilder objects to create Table objects which are targeted at elements in other DB's. The Synonym DBTable contains information about the target element. Synonym objects are only created by DBDriver's which resolve Synonyms. 
	/// </summary>
	public class SynonymDBTable
    {
        #region Class Member Declarations
        private string _name;
        #endregion


		/// <summary>CTor</summary>
		public SynonymDBTable()
		{
            // All names start as empty strings rather than null, so callers can compare or
            // concatenate them without null checks.
            this.OriginalSchema = string.Empty;
            this.OriginalTableName = string.Empty;
            this.OriginalCatalogName = string.Empty;
            this.Name = string.Empty;
		}


		#region Class Property Definitions

        /// <summary>Name of Synonym table</summary>
        public string Name
        {
            // Plain pass-through to the field; empty or null names are accepted without checks.
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>Name of the target catalog name</summary>
        public string OriginalCatalogName
        {
            get; set;
        }

        /// <summary>Resolved target table object</summary>
        public DBTable TableObject
        {
            // Not set by the constructor, so it stays null until a target table is assigned.
            get; set;
        }

        /// <summary>Name of the target schema name</summary>
        public string OriginalSchema
        {
            get; set;
        }

        /// <summary>Name of the target table name</summary>
        public string OriginalTableName
        {
            get; set;
        }

		#endregion
	}
}
