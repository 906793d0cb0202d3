using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace Northwind.HelperClasses
{
	/// <summary>Transaction class: a physical transaction on a connection made by DbUtils, which the entities, collections and DAOs added to
	/// it run their actions in.</summary>
	public class Transaction : TransactionBase
	{
		/// <summary>CTor</summary>
		/// <param name="transactionIsolationLevel">The isolation level of the transaction.</param>
		/// <param name="name">The name of the transaction.</param>
		public Transaction(IsolationLevel transactionIsolationLevel, string name) : base(transactionIsolationLevel, name)
		{
		}

		/// <summary>Creates a new connection through DbUtils, with the connection string of the config file or DbUtils.ActualConnectionString.</summary>
		/// <returns>a new, closed connection</returns>
		protected override DbConnection CreateConnection()
		{
			return DbUtils.CreateConnection();
		}
	}
}
