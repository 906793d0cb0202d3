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
		/// <summary>
		/// Creates a transaction of the generated layer.
		/// </summary>
		/// <param name="levelOfIsolation">The isolation level.</param>
		/// <param name="name">The name of the transaction.</param>
		/// <returns>a new transaction</returns>
		ITransaction CreateTransaction(System.Data.IsolationLevel levelOfIsolation, string name);
	}
}
