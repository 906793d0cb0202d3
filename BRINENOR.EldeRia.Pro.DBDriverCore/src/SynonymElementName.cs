namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Synonym class which holds information about a synonym element defined in a DB. 
	/// </summary>
	public class SynonymElementName
	{
        #region Class Property Definitions

        /// <summary>Name of the synonym</summary>
        public string Name
        {
            // No constructor sets defaults, so unlike SynonymDBTable and SynonymDBView every
            // string here starts as null.
            get; set;
        }

        /// <summary>Catalog name which is the target of the synonym's target</summary>
        public string TargetCatalog
        {
            get; set;
        }

        /// <summary>Schema name which is the target of the synonym's target</summary>
        public string TargetSchema
        {
            get; set;
        }

        /// <summary>Element name which is the target of the synonym's target</summary>
        public string TargetName
        {
            get; set;
        }

        /// <summary>Indicates what the target type of the synonym is.</summary>
        public SynonymTargetType TypeOfTarget
        {
            // Defaults to Unknown, the first enum member, when nothing is assigned.
            get; set;
        }
		#endregion
	}
}
