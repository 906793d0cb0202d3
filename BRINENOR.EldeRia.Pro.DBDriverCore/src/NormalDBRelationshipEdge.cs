using System;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.Algorithmia.UtilityClasses;
using BRINENOR.EldeRia.Pro.Core;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which represents an edge between two DBTable nodes. Represents a relationship between
	/// two tables, with a certain type. All edges are directed edges.
	/// </summary>
	public class NormalDBRelationshipEdge : DBRelationshipEdge
	{
		#region Class Member Declarations
		private readonly DBForeignKeyConstraint _fkConstraint;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="NormalDBRelationshipEdge"/> class.
		/// </summary>
		/// <param name="fkConstraint">The fk constraint.</param>
		/// <param name="relationshipType">Type of the relationship.</param>
		public NormalDBRelationshipEdge(DBForeignKeyConstraint fkConstraint, DBRelationshipType relationshipType) :
			base(fkConstraint.ForeignKeyFields[0].ParentTable, fkConstraint.PrimaryKeyFields[0].ParentTable, relationshipType)
		{
			_fkConstraint = fkConstraint;
		}


		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return string.Format("{0} {1} {2}", this.StartVertex.FullName, this.RelationshipType, this.EndVertex.FullName);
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
			// RelationshipType is written as its integer value, so renumbering the enum breaks
			// reading files written earlier.
			serializer.Writer.WriteStartElement("NormalRelationship");
			serializer.Writer.WriteAttributeString("ForeignKeyConstraint", this.FkConstraint.FullNameForXml);
			serializer.Writer.WriteAttributeString("Type", System.Xml.XmlConvert.ToString((int)this.RelationshipType));
			serializer.Writer.WriteEndElement();
		}
	

		/// <summary>Gets the fk constraint.</summary>
		public DBForeignKeyConstraint FkConstraint
		{
			get { return _fkConstraint; }
		}
	}
}
