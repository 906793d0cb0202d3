namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The single statement actions an auditor can ask a transaction for.
	/// </summary>
	public enum SingleStatementQueryAction
	{
		/// <summary>Insert of a new entity.</summary>
		NewEntityInsert,
		/// <summary>Update of an existing entity.</summary>
		ExistingEntityUpdate,
		/// <summary>Update of entities directly in the database.</summary>
		DirectUpdateEntities,
		/// <summary>Delete of a single entity.</summary>
		SingleEntityDelete,
		/// <summary>Delete of entities directly in the database.</summary>
		DirectDeleteEntities,
		/// <summary>Insert of entities directly in the database.</summary>
		DirectInsertEntities
	}
}
