// Stand-in of the designer's application core (not among the sources): the import data, written from its callers (the importers).
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// An entity to import.
	/// </summary>
	public class ImportableEntity : ImportableGroupableModelElement
	{
		/// <summary>
		/// Creates a new instance with empty collections.
		/// </summary>
		public ImportableEntity()
		{
			this.UniqueConstraints = new List<ImportableUniqueConstraint>();
			this.Forfs = new List<ImportableForf>();
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the value of the discriminator field which marks this entity's rows in a target-per-entity-hierarchy.
		/// </summary>
		public object DiscriminatorValue { get; set; }

		/// <summary>
		/// Gets or sets the discriminator field of the hierarchy (null if none).
		/// </summary>
		public ImportableField DiscriminatorField { get; set; }

		/// <summary>
		/// Gets or sets the type of the inheritance hierarchy the entity is in.
		/// </summary>
		public InheritanceHierarchyType InheritanceType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the entity is abstract.
		/// </summary>
		public bool IsAbstract { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the entity's hierarchy members were already included.
		/// </summary>
		public bool IsInheritanceHierarchyMemberIncluded { get; set; }

		/// <summary>
		/// Gets the unique constraints of the entity.
		/// </summary>
		public List<ImportableUniqueConstraint> UniqueConstraints { get; private set; }

		/// <summary>
		/// Gets the fields mapped onto related fields of the entity.
		/// </summary>
		public List<ImportableForf> Forfs { get; private set; }
		#endregion
	}
}
