using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.DQE.SqlServer;
using Northwind.HelperClasses;

namespace Northwind.DaoClasses
{
	/// <summary>General DAO class for typed lists and other queries which aren't bound to one entity.</summary>
	public class TypedListDAO : DaoBase
	{
		/// <summary>CTor</summary>
		public TypedListDAO() : base(InheritanceInfoProviderSingleton.GetInstance(), new DynamicQueryEngine(), InheritanceHierarchyType.None, string.Empty, null)
		{
		}

		#region Custom DAO code

		/// <summary>Determines the connection to use. If transaction to use is null, a new connection is created, otherwise the connection of the transaction is used.</summary>
		/// <param name="transactionToUse">transaction to use when this is usage in a transaction</param>
		/// <returns>connection to use</returns>
		protected override IDbConnection DetermineConnectionToUse(ITransaction transactionToUse)
		{
			return DbUtils.DetermineConnectionToUse(transactionToUse);
		}

		/// <summary>Creates a new DataAdapter object and returns it</summary>
		/// <returns>ready to use DataAdapter</returns>
		protected override DbDataAdapter CreateDataAdapter()
		{
			return DbUtils.CreateDataAdapter();
		}
		#endregion
	}
}
