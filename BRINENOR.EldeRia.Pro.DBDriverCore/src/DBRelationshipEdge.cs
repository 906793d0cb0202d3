namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    using BRINENOR.EldeRia.Pro.Core;
    using BRINENOR.Tools.Algorithmia.Graphs;

    /// <summary>
    /// Class which represents a (many to many) edge between two DBTable instances.
    /// </summary>
    /// <remarks>The type isn't relevant (though it's an indirect edge), its added to have the same semantics as with the designer specified graph</remarks>
    public class DBRelationshipEdge : NonDirectedEdge<DBTable>, ISerializableToXml
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DBRelationshipEdge"/> class.
        /// </summary>
        /// <param name="fkSide">The fk side.</param>
        /// <param name="pkSide">The pk side.</param>
        /// <param name="relationshipType">The relationship type.</param>
        public DBRelationshipEdge(DBTable fkSide, DBTable pkSide, DBRelationshipType relationshipType)
            : base(fkSide, pkSide)
        {
            // The base edge is non-directed, so keeping fkSide first and pkSide second in the
            // constructor is the only thing that records the direction.
            this.RelationshipType = relationshipType;
        }


        /// <summary>
        /// Serializes this object to the supplied XmlWriter using the supplied serializer.
        /// </summary>
        /// <param name="serializer">serializer instance to use to serialize.</param>
        public virtual void SerializeToWriter(ISerializer serializer)
        {
            // no-op.
        }


        /// <summary>
        /// Gets or sets the type of the relationship. Optional, as it's not relevant
        /// </summary>
        public DBRelationshipType RelationshipType
        {
            get;
            set;
        }
    }
}
