// Stand-in of the designer's application core (not among the sources): one side of a relationship: the navigator (the
// member) an entity reaches the related entity through.
using BRINENOR.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A navigator of a relationship.
	/// </summary>
	public partial class Navigator : IOutputSettingValuesTarget
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingEdge">The relationship.</param>
		/// <param name="owningEntity">The entity which has the navigator.</param>
		/// <param name="name">The name of the navigator.</param>
		/// <param name="isOptional">Whether the related entity is optional.</param>
		public Navigator(RelationshipEdge containingEdge, EntityDefinition owningEntity, string name, bool isOptional)
		{
			this.ContainingEdge = containingEdge;
			this.OwningEntity = owningEntity;
			this.Name = name ?? string.Empty;
			this.IsOptional = isOptional;
			this.OutputSettingValues = new OutputSettingValues();
		}

		/// <summary>Gets the name.</summary>
		public string Name { get; }
		/// <summary>Gets whether the related entity is optional.</summary>
		public bool IsOptional { get; }
		/// <summary>Gets the entity which has the navigator.</summary>
		public EntityDefinition OwningEntity { get; }
		/// <summary>Gets the relationship.</summary>
		public RelationshipEdge ContainingEdge { get; }
		/// <summary>Gets the output setting values.</summary>
		public OutputSettingValues OutputSettingValues { get; }
	}
}
