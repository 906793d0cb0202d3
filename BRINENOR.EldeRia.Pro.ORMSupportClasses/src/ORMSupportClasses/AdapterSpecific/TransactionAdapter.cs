using System;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses.AdapterSpecific
{
    /// <summary>
    /// Generic adapter implementation of the TransactionBase abstract type. Creates connections and physical transactions
    /// using the passed in functions.
    /// </summary>
	internal class TransactionAdapter : TransactionBase
	{
        private Func<string, DbConnection> _createConnectionFunc;
        private Func<DbTransaction> _createTransactionFunc;
	    
        internal TransactionAdapter(string connectionString, Func<string, DbConnection> createConnectionFunc, 
            Func<DbTransaction> createTransactionFunc) : base(connectionString)
		{
		    // Checked here so the creation methods can call both functions without null checks.
		    ArgumentVerifier.CantBeNull(createConnectionFunc, "createConnectionFunc");
		    ArgumentVerifier.CantBeNull(createTransactionFunc, "createTransactionFunc");

		    _createConnectionFunc = createConnectionFunc;
		    _createTransactionFunc = createTransactionFunc;
		}


		/// <summary>
		/// Creates, in a generic way, an object which is an actual transaction. 
		/// </summary>
		protected override DbTransaction CreatePhysicalTransaction()
		{
            // No connection is passed in, so the function itself decides which connection the
            // transaction uses.
            return _createTransactionFunc();
		}

        protected override DbConnection CreateConnection()
        {
            // Goes through the string overload so a connection made from the stored connection
            // string gets the same trace line.
            return CreateConnection(ConnectionString);
        }

        /// <summary>
        /// Creates, in a generic way, an object which is an actual connection to a datasource (database), using 
        /// the passed in connection string
        /// </summary>
        /// <param name="connectionString">Connectionstring to use to create a connection.</param>
        /// <returns>A connection object</returns>
        protected override DbConnection CreateConnection(string connectionString)
        {
            var connection = _createConnectionFunc(connectionString);
            // Written only after the function returns, so a throwing function writes no trace, and
            // only when the verbose level is on.
            TraceHelper.WriteLineIf(TraceHelper.PersistenceExecutionSwitch.TraceVerbose, "New connection created.");
            return connection;
        }
	}
}
