namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface with the collection members only the runtime calls.
	/// </summary>
	public interface IEntityCollectionCoreInternal
	{
		/// <summary>
		/// Removes the entity specified, which was dereferenced from the entity owning the collection.
		/// </summary>
		/// <param name="toRemove">The entity.</param>
		/// <param name="signalRelatedEntityManyToOne">if set to <c>true</c> the FK fields of the removed entity are reset as well.</param>
		void PerformRelatedEntityRemoval(IEntityCore toRemove, bool signalRelatedEntityManyToOne);
	}
}
