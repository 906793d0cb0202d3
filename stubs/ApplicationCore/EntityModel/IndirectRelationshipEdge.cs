// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// An m:n relationship between two entities, through an intermediate entity which is the FK side of two m:1 relationships: the first to
	/// the start entity, the second to the end entity.
	/// </summary>
	public class IndirectRelationshipEdge : RelationshipEdge
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="firstRelationship">The relationship between the intermediate entity and the start entity.</param>
		/// <param name="secondRelationship">The relationship between the intermediate entity and the end entity.</param>
		public IndirectRelationshipEdge(NormalRelationshipEdge firstRelationship, NormalRelationshipEdge secondRelationship)
			: base(firstRelationship.EntityPkSide, secondRelationship.EntityPkSide)
		{
			this.FirstRelationship = firstRelationship;
			this.SecondRelationship = secondRelationship;
		}


		/// <summary>
		/// Gets the intermediate entity: the FK side of both relationships.
		/// </summary>
		public EntityDefinition DetermineIntermediateEntity()
		{
			return this.FirstRelationship.EntityFkSide;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets ManyToMany.
		/// </summary>
		public override EntityRelationshipType RelationshipType
		{
			get { return EntityRelationshipType.ManyToMany; }
		}

		/// <summary>
		/// Gets the relationship between the intermediate entity and the start entity.
		/// </summary>
		public NormalRelationshipEdge FirstRelationship { get; private set; }

		/// <summary>
		/// Gets the relationship between the intermediate entity and the end entity.
		/// </summary>
		public NormalRelationshipEdge SecondRelationship { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the relationship is a pure m:n relationship: the intermediate entity has no other fields than
		/// the FK fields of both relationships, and these form its identifying fields.
		/// </summary>
		public bool IsPureManyToMany
		{
			get
			{
				var intermediate = this.DetermineIntermediateEntity();
				var fkFields = new HashSet<FieldElement>(this.FirstRelationship.GetFkFieldsFromFkSide().Concat(this.SecondRelationship.GetFkFieldsFromFkSide()));
				return fkFields.SetEquals(intermediate.GetAllFieldsInElement()) && fkFields.SetEquals(intermediate.IdentifyingFields.Cast<FieldElement>());
			}
		}
		#endregion
	}
}
