namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// An entity in an insert or update queue, with the extra restriction of its update.
	/// </summary>
	/// <typeparam name="TEntity">The entity type.</typeparam>
	public class ActionQueueElement<TEntity>
		where TEntity : class, IEntityCore
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="updateRestriction">The extra restriction of its update. Can be null.</param>
		public ActionQueueElement(TEntity entity, IPredicate updateRestriction)
		{
			this.Entity = entity;
			this.UpdateRestriction = updateRestriction;
		}

		/// <summary>Gets the entity.</summary>
		public TEntity Entity { get; private set; }
		/// <summary>Gets the extra restriction of the update. Can be null.</summary>
		public IPredicate UpdateRestriction { get; private set; }
	}
}
