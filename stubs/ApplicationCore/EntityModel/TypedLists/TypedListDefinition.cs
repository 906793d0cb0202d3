// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// A typed list: a list of fields of related entities, as a graph of entity aliases joined over relationships.
	/// </summary>
	public partial class TypedListDefinition : GroupableModelElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the typed list.</param>
		/// <param name="groupName">The group the typed list is placed in; empty for none.</param>
		public TypedListDefinition(string name, string groupName) : base(name, groupName)
		{
			this.Vertices = new List<EntityAlias>();
			this.Edges = new List<TypedListRelationshipEdge>();
			this.Fields = new List<TypedListFieldDefinition>();
		}


		/// <summary>
		/// Removes the aliases of the entity specified, the edges and fields which use them, and the edges over the relationship specified.
		/// </summary>
		/// <param name="entity">The entity removed from the project; may be null.</param>
		/// <param name="relationship">The relationship removed from the project; may be null.</param>
		internal void RemoveUsesOf(EntityDefinition entity, RelationshipEdge relationship)
		{
			this.Edges.RemoveAll(e => (e.RepresentedRelationship == relationship) || (e.StartVertex.AliassedEntity == entity) || (e.EndVertex.AliassedEntity == entity));
			this.Fields.RemoveAll(f => f.SourceEntityAlias.AliassedEntity == entity);
			this.Vertices.RemoveAll(a => a.AliassedEntity == entity);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "typed list".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "typed list"; }
		}

		/// <summary>
		/// Gets TypedLists.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.TypedLists; }
		}

		/// <summary>
		/// Gets the entity aliases.
		/// </summary>
		public List<EntityAlias> Vertices { get; private set; }

		/// <summary>
		/// Gets the relationships joined over.
		/// </summary>
		public List<TypedListRelationshipEdge> Edges { get; private set; }

		/// <summary>
		/// Gets the fields of the typed list.
		/// </summary>
		public new List<TypedListFieldDefinition> Fields { get; private set; }
		#endregion
	}
}
