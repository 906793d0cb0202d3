// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.
using System.Collections.Generic;
using System.Linq;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// An entity: a vertex of the entity model. It can be a subtype of another entity (inheritance).
	/// </summary>
	public partial class EntityDefinition : EntityBaseElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the entity.</param>
		/// <param name="groupName">The group the entity is placed in; empty for none.</param>
		public EntityDefinition(string name, string groupName) : base(name, groupName)
		{
			this.SupportedActionCombination = ActionCombinationType.CreateReadUpdateDelete;
		}


		/// <summary>
		/// Gets the supertype of this entity.
		/// </summary>
		/// <returns>the supertype, or null if this entity isn't a subtype</returns>
		public EntityDefinition GetSuperType()
		{
			return this.SuperType;
		}


		/// <summary>
		/// Gets this entity and its supertypes, from this entity up to the root of its hierarchy.
		/// </summary>
		public List<EntityDefinition> GetAllEntitiesOnPathToHierarchyRoot()
		{
			var toReturn = new List<EntityDefinition>();
			for(var current = this; (current != null) && !toReturn.Contains(current); current = current.SuperType)
			{
				toReturn.Add(current);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the fields of this entity and of its supertypes, the root's fields first.
		/// </summary>
		public IEnumerable<FieldElement> GetAllFieldsInElement()
		{
			var path = this.GetAllEntitiesOnPathToHierarchyRoot();
			path.Reverse();
			return path.SelectMany(e => e.Fields);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets "entity".
		/// </summary>
		public override string ElementTypeName
		{
			get { return "entity"; }
		}

		/// <summary>
		/// Gets Entities.
		/// </summary>
		public override FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.Entities; }
		}

		/// <summary>
		/// Gets the identifying fields (the primary key) of this entity: the identifying fields defined in the entity and its supertypes.
		/// </summary>
		public IEnumerable<IIdentifyingField> IdentifyingFields
		{
			get { return this.GetAllFieldsInElement().Where(f => f.IsPartOfIdentifyingFields).Cast<IIdentifyingField>(); }
		}

		/// <summary>
		/// Gets the supertype, or null if this entity isn't a subtype. Set by the project when an inheritance edge is added or removed.
		/// </summary>
		public EntityDefinition SuperType { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this entity is a subtype.
		/// </summary>
		public bool IsSubType
		{
			get { return this.SuperType != null; }
		}

		/// <summary>
		/// Gets or sets the kind of inheritance hierarchy this entity is in.
		/// </summary>
		public InheritanceHierarchyType InheritanceType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the entity is abstract.
		/// </summary>
		public bool IsAbstract { get; set; }

		/// <summary>
		/// Gets or sets the discriminator field, which tells the entities of a 'target per entity hierarchy' hierarchy apart; set on the
		/// entity which defines it.
		/// </summary>
		public FieldElement DiscriminatorField { get; set; }

		/// <summary>
		/// Gets or sets the value of the discriminator field which marks a row as an instance of this entity.
		/// </summary>
		public object DiscriminatorValue { get; set; }

		/// <summary>
		/// Gets or sets the persistence actions the entity supports.
		/// </summary>
		public ActionCombinationType SupportedActionCombination { get; set; }
		#endregion
	}
}
