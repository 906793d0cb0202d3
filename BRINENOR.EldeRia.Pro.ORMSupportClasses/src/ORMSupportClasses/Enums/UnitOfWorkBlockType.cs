namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The blocks of work a unit of work runs, in the order its work order lists them.
	/// </summary>
	public enum UnitOfWorkBlockType
	{
		/// <summary>The inserts of new entities.</summary>
		Inserts,
		/// <summary>The updates of changed entities.</summary>
		Updates,
		/// <summary>The updates of entities performed directly on the database (UpdateMulti calls).</summary>
		UpdatesPerformedDirectly,
		/// <summary>The deletes of entities performed directly on the database (DeleteMulti calls).</summary>
		DeletesPerformedDirectly,
		/// <summary>The deletes of entities.</summary>
		Deletes
	}
}
