namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Synonym class which holds information which can be used by ProjectStructureBuilder objects to create View objects which are targeted at elements in other DB's. The Synonym DBView contains information about the target element. Synonym objects are only created by DBDriver's which resolve Synonyms. 
	/// </summary>
	public class SynonymDBView
	{
		/// <summary>CTor</summary>
		public SynonymDBView()
		{
            // Names start empty instead of null, matching SynonymDBTable, so callers can treat
            // both synonym kinds alike.
            this.OriginalSchema = string.Empty;
            this.OriginalViewName = string.Empty;
            this.OriginalCatalogName = string.Empty;
            this.Name = string.Empty;
		}


		#region Class Property Definitions

        /// <summary>Name of the Synonym view</summary>
        public string Name
        {
            get; set;
        }

        /// <summary>Name of the target catalog name</summary>
        public string OriginalCatalogName
        {
            get; set;
        }

        /// <summary>Resolved target view object</summary>
        public DBView ViewObject
        {
            // Not set by the constructor, so it stays null until a target view is assigned.
            get; set;
        }

        /// <summary>Name of the target schema name</summary>
        public string OriginalSchema
        {
            get; set;
        }

        /// <summary>Name of the target view name</summary>
        public string OriginalViewName
        {
            get; set;
        }
		
		#endregion
	}
}
