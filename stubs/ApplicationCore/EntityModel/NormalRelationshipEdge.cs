// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A 1:1, 1:n or m:1 relationship, based on FK fields of one entity referring to the identifying fields of the other.
	/// </summary>
	public partial class NormalRelationshipEdge : RelationshipEdge
	{
		#region Class Member Declarations
		private readonly EntityRelationshipType _relationshipType;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start entity.</param>
		/// <param name="endVertex">The end entity.</param>
		/// <param name="relationshipType">OneToOne, OneToMany (the start entity is the PK side) or ManyToOne (the end entity is the PK side).</param>
		/// <param name="startEntityIsPkSide">For a OneToOne relationship: true if the start entity is the PK side. Ignored otherwise.</param>
		public NormalRelationshipEdge(EntityDefinition startVertex, EntityDefinition endVertex, EntityRelationshipType relationshipType, bool startEntityIsPkSide)
			: base(startVertex, endVertex)
		{
			this._relationshipType = relationshipType;
			switch(relationshipType)
			{
				case EntityRelationshipType.OneToMany:
					this.StartEntityIsPkSide = true;
					break;
				case EntityRelationshipType.ManyToOne:
					this.StartEntityIsPkSide = false;
					break;
				default:
					this.StartEntityIsPkSide = startEntityIsPkSide;
					break;
			}
			this.FieldRelationships = new List<FieldRelationship>();
		}


		/// <summary>
		/// Gets the FK fields, in the order of the field relationships.
		/// </summary>
		public IEnumerable<FieldElement> GetFkFieldsFromFkSide()
		{
			return this.FieldRelationships.Select(r => r.FkField);
		}


		/// <summary>
		/// Gets the PK fields, in the order of the field relationships.
		/// </summary>
		public IEnumerable<FieldElement> GetPkFieldsFromPkSide()
		{
			return this.FieldRelationships.Select(r => r.PkField);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the relationship, seen from the start entity.
		/// </summary>
		public override EntityRelationshipType RelationshipType
		{
			get { return this._relationshipType; }
		}

		/// <summary>
		/// Gets a value indicating whether the start entity is the PK side.
		/// </summary>
		public bool StartEntityIsPkSide { get; private set; }

		/// <summary>
		/// Gets the entity on the PK side.
		/// </summary>
		public EntityDefinition EntityPkSide
		{
			get { return this.StartEntityIsPkSide ? this.StartVertex : this.EndVertex; }
		}

		/// <summary>
		/// Gets the entity on the FK side.
		/// </summary>
		public EntityDefinition EntityFkSide
		{
			get { return this.StartEntityIsPkSide ? this.EndVertex : this.StartVertex; }
		}

		/// <summary>
		/// Gets the pairs of PK field and FK field this relationship is based on.
		/// </summary>
		public List<FieldRelationship> FieldRelationships { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the FK fields are exactly the identifying fields of the FK side, as in a 1:1 relationship between
		/// the primary keys of both sides.
		/// </summary>
		public bool FkFieldsFormPkOfFkSide
		{
			get
			{
				var fkFields = new HashSet<FieldElement>(this.GetFkFieldsFromFkSide());
				return (fkFields.Count > 0) && fkFields.SetEquals(this.EntityFkSide.IdentifyingFields.Cast<FieldElement>());
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the relationship exists only in the model, without a foreign key constraint.
		/// </summary>
		public bool ModelOnly { get; set; }
		#endregion
	}
}
