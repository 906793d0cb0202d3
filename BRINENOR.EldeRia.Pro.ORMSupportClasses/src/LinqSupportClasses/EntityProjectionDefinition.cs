using System;

namespace BRINENOR.EldeRia.Pro.LinqSupportClasses
{
	/// <summary>
	/// Projection of a query whose rows are entities of one type.
	/// </summary>
	public class EntityProjectionDefinition : ProjectionDefinition
	{
		/// <summary>CTor</summary>
		/// <param name="typeOfEntity">The type of the entities.</param>
		/// <param name="alias">The alias of the entity set.</param>
		public EntityProjectionDefinition(Type typeOfEntity, SetAlias alias)
		{
			this.InitClass(ProjectionType.EntityProjection);
			this.TypeOfEntity = typeOfEntity;
			this.Alias = alias ?? new SetAlias();
		}

		/// <summary>Gets the type of the entities.</summary>
		public Type TypeOfEntity { get; private set; }
		/// <summary>Gets the alias of the entity set.</summary>
		public SetAlias Alias { get; private set; }
	}
}
