// Stand-in of the designer's application core (not among the sources): the members of entities the code generator and the
// TDL interpreter call.
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// An entity: the members the code generator uses.
	/// </summary>
	public partial class EntityDefinition
	{
		#region Class Member Declarations
		private List<FieldMappedOntoRelatedField> _fieldsMappedOntoRelatedFields;
		#endregion


		/// <summary>
		/// Gets the fields of the entity.
		/// </summary>
		/// <param name="includeInheritedFields">If true the fields of the supertypes come first.</param>
		/// <param name="includeValueTypeFields">If true the fields of value types come in place of value-typed fields.</param>
		public IEnumerable<IFieldElementCore> GetAllFieldsInElement(bool includeInheritedFields, bool includeValueTypeFields)
		{
			return ExpandValueTypedFields(includeInheritedFields ? this.GetAllFieldsInElement() : this.Fields, includeValueTypeFields);
		}


		/// <summary>
		/// Gets the relationships in which the field given is a foreign key field of this entity.
		/// </summary>
		/// <param name="fkField">The field.</param>
		public IEnumerable<NormalRelationshipEdge> GetAllRelationshipsContainingFkField(IFieldElementCore fkField)
		{
			if(this.ContainingProject == null)
			{
				return Enumerable.Empty<NormalRelationshipEdge>();
			}
			return this.ContainingProject.EntityModel.GetEdgesOfVertex(this).OfType<NormalRelationshipEdge>()
						.Where(r => (r.EntityFkSide == this) && r.GetFkFieldsFromFkSide().Contains(fkField as FieldElement)).ToList();
		}


		/// <summary>
		/// Gets the relationships in which the field given is a foreign key field of this entity; with
		/// <paramref name="includeInherited"/> those of the supertypes too.
		/// </summary>
		public IEnumerable<NormalRelationshipEdge> GetAllRelationshipsContainingFkField(IFieldElementCore fkField, bool includeInherited)
		{
			var entities = includeInherited ? this.GetAllEntitiesOnPathToHierarchyRoot() : new List<EntityDefinition> { this };
			return entities.SelectMany(e => e.GetAllRelationshipsContainingFkField(fkField)).Distinct().ToList();
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets / sets the project the entity is in (set when it's added to a project).
		/// </summary>
		public Project ContainingProject { get; set; }

		/// <summary>
		/// Gets the fields of the entity which are mapped onto a field of a related entity (none in the stand-in's project files).
		/// </summary>
		public List<FieldMappedOntoRelatedField> FieldsMappedOntoRelatedFields
		{
			get { return _fieldsMappedOntoRelatedFields ?? (_fieldsMappedOntoRelatedFields = new List<FieldMappedOntoRelatedField>()); }
		}
		#endregion
	}
}
