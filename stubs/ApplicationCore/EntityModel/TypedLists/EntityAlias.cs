// Stand-in of the designer's application core (not among the sources), written from its callers in this code base.

namespace BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// An entity as a typed list uses it, under an alias: a vertex of the typed list.
	/// </summary>
	public partial class EntityAlias
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="aliassedEntity">The entity.</param>
		public EntityAlias(string alias, EntityDefinition aliassedEntity)
		{
			this.Alias = alias;
			this.AliassedEntity = aliassedEntity;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the alias.
		/// </summary>
		public string Alias { get; private set; }

		/// <summary>
		/// Gets the entity.
		/// </summary>
		public EntityDefinition AliassedEntity { get; private set; }
		#endregion
	}
}
