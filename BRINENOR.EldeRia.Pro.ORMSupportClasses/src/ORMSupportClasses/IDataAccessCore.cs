using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Provides raw data access routines for use on a particular database, using a .net 2.0 deep driver, like SQL Server or Oracle.
	/// </summary>
	public interface IDataAccessCore
	{
		/// <summary>
		/// Fetches the next batch of excluded fields from the persistent storage.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="resultFields">The structural information on the fields to exclude</param>
		/// <param name="batchSize">Size of the batch.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>
		/// Filled IDataReader with one or more records in it if there's more data to retrieve. Caller is responsible for
		/// closing this stream
		/// </returns>
		/// <exception cref="BRINENOR.EldeRia.Pro.ORMSupportClasses.ORMQueryExecutionException">If something failed</exception>
		Task<IDataReader> FetchExcludedFieldBatchAsync(IEntityFieldsCore resultFields, IRelationPredicateBucket filter, int batchSize, CancellationToken cancellationToken);

		/// <summary>Executes the specified action stored procedure and returns the number of rows affected.</summary>
		/// <param name="storedProcedureToCall">Stored procedure name and schema (if applicable) to call.</param>
		/// <param name="parameters">Parameters needed by the stored procedure</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns>Amount of rows that were affected</returns>
		Task<int> CallActionStoredProcedureAsync(string storedProcedureToCall, DbParameter[] parameters, CancellationToken cancellationToken);

		/// <summary>Executes the specified action stored procedure and returns the number of rows affected.</summary>
		/// <param name="storedProcedureToCall">Stored procedure name and schema (if applicable) to call.</param>
		/// <param name="parameters">Parameters needed by the stored procedure</param>
		/// <returns>Amount of rows that were affected</returns>
		int CallActionStoredProcedure(string storedProcedureToCall, DbParameter[] parameters);

		/// <summary>Executes the specified retrieval stored procedure and fills the datatable specified with the results</summary>
		/// <param name="storedProcedureToCall">Stored procedure name to call.</param>
		/// <param name="parameters">Parameters needed by the stored procedure</param>
		/// <param name="tableToFill">Table to fill with the results from the stored procedure</param>
		bool CallRetrievalStoredProcedure(string storedProcedureToCall, DbParameter[] parameters, DataTable tableToFill);

		/// <summary>Executes the specified retrieval stored procedure and fills the dataset specified with the results.</summary>
		/// <param name="storedProcedureToCall">Stored procedure name and schema (if applicable) to call.</param>
		/// <param name="parameters">Parameters needed by the stored procedure</param>
		/// <param name="dataSetToFill">DataSet to fill with the results from the stored procedure</param>
		bool CallRetrievalStoredProcedure(string storedProcedureToCall, DbParameter[] parameters, DataSet dataSetToFill);

		/// <summary>Replaces the placeholder for the schema in the name of the stored procedure to call with the correct schema in the database. </summary>
		/// <param name="storedProcedureToCall">Stored procedure name and schema (if applicable) to call.</param>
		/// <returns>The name of the stored procedure to call, with the placeholder for the schema replaced with the correct schema</returns>
		string ProduceCorrectStoredProcedureName(string storedProcedureToCall);

		/// <summary>Creates the stored procedure command.</summary>
		/// <param name="storedProcedureToCall">The stored procedure to call.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns>A command which can be used to execute the stored procedure.</returns>
		DbCommand CreateStoredProcedureCommand(string storedProcedureToCall, DbParameter[] parameters);

		/// <summary>Retrieves the DbProviderFactory instance for the target db.</summary>
		/// <returns>The DbProviderFactory instance for the targeted db in this instance</returns>
		DbProviderFactory GetDbProviderFactoryInstance();

		/// <summary>Gets an instance of the IDbSpecificCreator instance for the targeted db</summary>
		/// <returns>An IDbSpecificCreator instance for the target DB</returns>
		IDbSpecificCreator GetDbSpecificCreatorInstance();

		/// <summary>
		/// Fetches the next batch of excluded fields from the persistent storage.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="resultFields">The structural information on the fields to exclude</param>
		/// <param name="batchSize">Size of the batch.</param>
		/// <returns>
		/// Filled IDataReader with one or more records in it if there's more data to retrieve. Caller is responsible for
		/// closing this stream
		/// </returns>
		/// <exception cref="BRINENOR.EldeRia.Pro.ORMSupportClasses.ORMQueryExecutionException">If something failed</exception>
		IDataReader FetchExcludedFieldBatch(IEntityFieldsCore resultFields, IRelationPredicateBucket filter, int batchSize);
	}
}
