using System;
using System.Data;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a SelfServicing transaction: a connection with a physical transaction, and the elements (entities, collections) which take
	/// part in it.
	/// </summary>
	public interface ITransaction : IDisposable
	{
		/// <summary>
		/// Adds the element specified to the transaction: the element runs its actions in this transaction and hears of its commit or rollback.
		/// </summary>
		/// <param name="participant">The element.</param>
		void Add(ITransactionalElement participant);
		/// <summary>
		/// Removes the element specified from the transaction.
		/// </summary>
		/// <param name="participant">The element.</param>
		void Remove(ITransactionalElement participant);
		/// <summary>
		/// Commits the transaction.
		/// </summary>
		void Commit();
		/// <summary>
		/// Rolls the transaction back.
		/// </summary>
		void Rollback();

		/// <summary>
		/// Gets the open connection of the transaction.
		/// </summary>
		IDbConnection ConnectionToUse { get; }
		/// <summary>
		/// Gets the physical transaction.
		/// </summary>
		IDbTransaction PhysicalTransaction { get; }
		/// <summary>
		/// Gets the isolation level of the transaction.
		/// </summary>
		IsolationLevel TransactionIsolationLevel { get; }
		/// <summary>
		/// Gets the name of the transaction.
		/// </summary>
		string Name { get; }
	}
}
