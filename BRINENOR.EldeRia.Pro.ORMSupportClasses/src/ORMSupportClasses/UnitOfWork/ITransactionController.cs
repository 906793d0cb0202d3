using System;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Controls a transaction and tells when it was committed or rolled back.
	/// </summary>
	public interface ITransactionController
	{
		/// <summary>Raised when the transaction was committed.</summary>
		event EventHandler TransactionCommitted;
		/// <summary>Raised when the transaction was rolled back.</summary>
		event EventHandler TransactionRolledback;
	}
}
