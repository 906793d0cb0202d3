using System;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.QuerySpec
{
	/// <summary>
	/// Query which returns entities of type TEntity: it selects the entity's fields, from the source given to From (the entity's target if none).
	/// </summary>
	/// <typeparam name="TEntity">The type of the entities returned.</typeparam>
	public class EntityQuery<TEntity> : QuerySpec, IEntityQueryInternal
		where TEntity : IEntityCore
	{
		#region Class Member Declarations
		private IEntityFieldCore[] _entityFields;
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="creator">The element creator of the generated layer.</param>
		/// <param name="alias">The alias of the entity in the query; empty if none.</param>
		/// <param name="aliasCounter">The number of this query within its factory.</param>
		public EntityQuery(IElementCreatorCore creator, string alias, int aliasCounter) : base(creator, alias, aliasCounter)
		{
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Gets the fields of the entity, created through the entity's factory; with the query's alias as their object alias if it has one.
		/// </summary>
		/// <returns>the fields of the entity</returns>
		protected override IEntityFieldCore[] GetFieldsForQuery()
		{
			if(_entityFields == null)
			{
				IEntityFactoryCore factory = this.Creator.GetFactory(typeof(TEntity));
				if(factory == null)
				{
					throw new ORMQueryConstructionException(string.Format("The element creator has no factory for the entity type '{0}'.", typeof(TEntity).FullName));
				}
				IEntityFieldCore[] fields = factory.Create().Fields.GetAsEntityFieldCoreArray();
				var toUse = new IEntityFieldCore[fields.Length];
				for(int i = 0; i < fields.Length; i++)
				{
					toUse[i] = fields[i].Clone();
					if(!string.IsNullOrEmpty(this.Alias))
					{
						toUse[i].ObjectAlias = this.Alias;
					}
				}
				_entityFields = toUse;
			}
			return _entityFields;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the type of the entities this query returns.
		/// </summary>
		public Type EntityType
		{
			get { return typeof(TEntity); }
		}

		/// <summary>
		/// Gets or sets the context the collection fetched into is added to, so the fetched entities are in it; null if none.
		/// </summary>
		public Context ContextToUse { get; set; }

		/// <summary>
		/// Gets a value indicating whether the query returns each row once when it joins relations: true, each entity is fetched once.
		/// </summary>
		protected override bool ReturnsEachRowOnceOverRelations
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the kind of this query.
		/// </summary>
		protected override string QueryKind
		{
			get { return "EntityQuery<" + typeof(TEntity).Name + ">"; }
		}
		#endregion
	}
}
