using System;
using System.Data;
using System.Data.Common;
using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses.SelfServicingSpecific
{
	/// <summary>
	/// DataAccessCore wrapper/implementor class for Selfservicing
	/// </summary>
	public class DataAccessCoreImpl : IDataAccessCore
	{
		#region Class Member Declarations
		/// <summary>
		/// Every call below is forwarded to this instance, so it is required; the constructor
		/// rejects null, which means no method here needs its own null check.
		/// </summary>
		private readonly DaoBase _daoInstance;
		/// <summary>
		/// May be null; it is passed unchanged to every stored procedure call, so all calls made
		/// through one wrapper share the same transaction, or none.
		/// </summary>
		private readonly ITransaction _transaction;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="daoInstance">Instance of DaoBase to use for the callbacks</param>
		/// <param name="transaction">The transaction object to use</param>
		public DataAccessCoreImpl(DaoBase daoInstance, ITransaction transaction)
		{
			// Fail at construction time rather than with a NullReferenceException on the first
			// forwarded call.
			if(daoInstance == null)
			{
				throw new ArgumentNullException("daoInstance");
			}
			_daoInstance = daoInstance;
			// No null check here: a null transaction is allowed and is handed on to the Dao as is.
			_transaction = transaction;
		}
		
		#region Class Method Implementations

		/// <summary>
		/// Calls the action stored procedure specified, using the parameters gathered outside this method.
		/// </summary>
		/// <param name="storedProcedureToCall">The stored procedure to call.</param>
		/// <param name="parameters">The parameters array with Data.Common.DbParameter instances which will be passed to the stored procedure when
		/// executed. The input values for input parameters in the stored procedure and the output values for the output parameters in the stored procedure will be stored
		/// in the array.</param>
		/// <returns>The amount of rows affected by the stored procedure</returns>
		public int CallActionStoredProcedure(string storedProcedureToCall, DbParameter[] parameters)
		{
			// delegate actual call to dao instance
			return _daoInstance.CallActionStoredProcedure(storedProcedureToCall, parameters, _transaction);
		}


		/// <summary>
		/// Method to call a stored procedure with a length of 1, retrieving results in a DataTable instance which is returned to the caller
		/// </summary>
		/// <param name="storedProcedureToCall">The stored procedure to call.</param>
		/// <param name="parameters">The parameters array with Data.Common.DbParameter instances which will be passed to the stored procedure when
		/// executed. The input values for input parameters in the stored procedure and the output values for the output parameters in the stored procedure will be stored
		/// in the array.</param>
		/// <param name="tableToFill">Table to fill with the resultset of the stored procedure</param>
		/// <returns>True if succeeded, false otherwise</returns>
		public bool CallRetrievalStoredProcedure(string storedProcedureToCall, DbParameter[] parameters, DataTable tableToFill)
		{
			// delegate actual call to dao instance
			return _daoInstance.CallRetrievalStoredProcedure(storedProcedureToCall, parameters, tableToFill, _transaction);
		}


		/// <summary>
		/// Method to call a stored procedure with a length of 1, retrieving results in a Dataset instance which is returned to the caller
		/// </summary>
		/// <param name="storedProcedureToCall">The stored procedure to call.</param>
		/// <param name="parameters">The parameters array with Data.Common.DbParameter instances which will be passed to the stored procedure when
		/// executed. The input values for input parameters in the stored procedure and the output values for the output parameters in the stored procedure will be stored
		/// in the array.</param>
		/// <param name="dataSetToFill">Dataset to fill with the resultsets of the stored procedure</param>
		/// <returns>True if succeeded, false otherwise</returns>
		public bool CallRetrievalStoredProcedure(string storedProcedureToCall, DbParameter[] parameters, DataSet dataSetToFill)
		{
			// delegate actual call to dao instance
			return _daoInstance.CallRetrievalStoredProcedure(storedProcedureToCall, parameters, dataSetToFill, _transaction);
		}


		/// <summary>
		/// Returns the DbProviderFactory implementation used by the actual Dao instance.
		/// </summary>
		/// <returns>
		/// the call to the DbProviderFactory property of the Dao instance used by this instance
		/// </returns>
		public DbProviderFactory GetDbProviderFactoryInstance()
		{
			// Hands out the Dao's own factory rather than a new one, so parameters created by the
			// caller match the provider the stored procedure calls run on.
			return _daoInstance.DbProviderFactoryToUse;
		}


		/// <summary>
		/// Returns the dbSpecificCreator instance to use for various methods in Dao.
		/// </summary>
		/// <returns>the dbSpecificCreator instance of the Dao instance used by this instance</returns>
		public IDbSpecificCreator GetDbSpecificCreatorInstance()
		{
			// Exposes the Dao's creator so callers build names and parameters with the same
			// database-specific rules the Dao uses when it executes.
			return _daoInstance.DbSpecificCreatorToUse;
		}


		/// <summary>
		/// Creates the correct stored procedure name for the current target database, using the input name,
		/// input name is passed through the dbspecificCreator instance
		/// </summary>
		/// <param name="storedProcedureToCall">The stored procedure to call.</param>
		/// <returns>the correct stored procedure name to use</returns>
		/// <remarks>This method is specifically named to avoid conflict with a name chosen by a developer for custom methods in the partial Dao class which are based on
		/// stored procedures.</remarks>
		string IDataAccessCore.ProduceCorrectStoredProcedureName(string storedProcedureToCall)
		{
			// Implemented explicitly, so this method can only be called through IDataAccessCore
			// and does not appear as a public member of this class.
			return _daoInstance.CreateCorrectStoredProcedureName(storedProcedureToCall);
		}
		#endregion
	}
}
