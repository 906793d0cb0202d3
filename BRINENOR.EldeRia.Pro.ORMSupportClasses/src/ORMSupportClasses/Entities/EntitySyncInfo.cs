namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The information to sync the FK fields of an entity with the PK fields of a related entity.
	/// </summary>
	/// <typeparam name="T">The type of the related entity.</typeparam>
	public class EntitySyncInfo<T>
		where T : IEntityCore
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="dataSupplyingEntity">The entity which supplies the values.</param>
		/// <param name="relation">The relation between both entities.</param>
		public EntitySyncInfo(T dataSupplyingEntity, IEntityRelation relation)
		{
			this.DataSupplyingEntity = dataSupplyingEntity;
			this.Relation = relation;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the entity which supplies the values.
		/// </summary>
		public T DataSupplyingEntity { get; private set; }
		/// <summary>
		/// Gets the relation between both entities.
		/// </summary>
		public IEntityRelation Relation { get; private set; }
		/// <summary>
		/// Gets or sets a value indicating whether the values were synced.
		/// </summary>
		public bool Used { get; set; }
		#endregion
	}
}
