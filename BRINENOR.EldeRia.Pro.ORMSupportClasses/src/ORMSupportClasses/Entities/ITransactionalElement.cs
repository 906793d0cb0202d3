namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of an element (entity, collection) which can take part in a transaction.
	/// </summary>
	public interface ITransactionalElement
	{
		/// <summary>
		/// Called by the transaction after it committed.
		/// </summary>
		void TransactionCommit();
		/// <summary>
		/// Called by the transaction after it rolled back.
		/// </summary>
		void TransactionRollback();

		/// <summary>
		/// Gets or sets the transaction the element takes part in.
		/// </summary>
		ITransaction Transaction { get; set; }
		/// <summary>
		/// Gets a value indicating whether the element takes part in a transaction.
		/// </summary>
		bool ParticipatesInTransaction { get; }
	}
}
