#if !CF
using System.Data;
using System.EnterpriseServices;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;


namespace Northwind.HelperClasses
{
	/// <summary>Trasnaction class for used with DTC</summary>
	[MustRunInClientContext(true)]
	public class TransactionComPlus : TransactionComPlusBase
	{
		/// <summary>CTor</summary>
		public TransactionComPlus()
		{
		}
		
		/// <summary>Creates a new connection instance using the ComPlus DbUtils class</summary>
		/// <returns>a new connection instance</returns>
		protected override IDbConnection CreateConnection()
		{
			DbUtilsComPlus comPlus = new DbUtilsComPlus();
			return comPlus.CreateConnection();
		}

		/// <summary>Creates a new connection instance using the ComPlus DbUtils class</summary>
		/// <param name="connectionString">The connection string to use</param>
		/// <returns>a new connection instance</returns>
		protected override IDbConnection CreateConnection(string connectionString)
		{
			DbUtilsComPlus comPlus = new DbUtilsComPlus();
			return comPlus.CreateConnection(connectionString);
		}

		/// <summary>Create a new (physical) transactionobject.</summary>
		/// <returns>ContextUtil.Transaction</returns>
		protected override IDbTransaction CreatePhysicalTransaction()
		{
			// get's it's transaction from the context.
			return null;
		}
	}
}
#endif
