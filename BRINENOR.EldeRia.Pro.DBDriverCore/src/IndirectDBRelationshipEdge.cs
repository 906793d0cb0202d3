using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// An 'edge' in a graph of DBTable instances which represents the relationship
	/// between 2 DBTables in the context of a many-to-many relationship. The actual
	/// relationship information is stored in an IndirectRelationship instance.
	/// </summary>
	public class IndirectDBRelationshipEdge : DBRelationshipEdge
	{
		#region Class Member Declarations
		private readonly NormalDBRelationshipPair _relationships;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="IndirectDBRelationshipEdge"/> class.
		/// </summary>
		/// <param name="relationships">The relationships to add.</param>
		public IndirectDBRelationshipEdge(NormalDBRelationshipPair relationships) :
			base(relationships.Value1.EndVertex, relationships.Value2.EndVertex, DBRelationshipType.ManyToMany)
		{
			ArgumentVerifier.CantBeNull(relationships, "relationships");
			_relationships = relationships;
		}
		
		/// <summary>
		/// Serializes itself using the serializer instance passed in. A sub class must not have to override
		/// this method but should expose its members as public read/write members so the Serializer will be able
		/// to find it
		/// </summary>
		/// <param name="serializer">Serializer object needed to drive the serialization process. Serializer provides
		/// access to the XML stream, binary stream and custom serializers</param>
		public override void SerializeToWriter(ISerializer serializer)
		{
			// Only the two FK constraint names are written, so reading this back depends on those
			// constraints being resolvable by their XML full names.
			serializer.Writer.WriteStartElement("IndirectRelationship");
			serializer.Writer.WriteAttributeString("Relationship1", Relationships.Value1.FkConstraint.FullNameForXml);
			serializer.Writer.WriteAttributeString("Relationship2", Relationships.Value2.FkConstraint.FullNameForXml);
			serializer.Writer.WriteEndElement();
		}
		

		/// <summary>
		/// Gets the relationships representing this indirect relationship.
		/// </summary>
		public NormalDBRelationshipPair Relationships
		{
			get { return _relationships; }
		}


		/// <summary>
		/// Gets the intermediate table on the basis of the relationship endpoints. Can be derived from 
		/// the start and end node of the edge.
		/// </summary>
		public DBTable IntermediateTable
		{
			// Value1 starts at the intermediate table, because each edge runs from the FK side to
			// the PK side and the intermediate table holds both FKs.
			get { return _relationships.Value1.StartVertex; }
		}
	}
}
