namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// What a DataScope does with the entities it saved once its commit succeeded.
	/// </summary>
	public enum DataScopeRefetchStrategyType
	{
		/// <summary>Nothing: a saved entity refetches itself when it's read again (as any saved entity).</summary>
		DoNothing,
		/// <summary>The saved entities are marked as fetched: they keep the values they were saved with and aren't refetched.</summary>
		MarkSavedEntitiesAsFetched
	}
}
