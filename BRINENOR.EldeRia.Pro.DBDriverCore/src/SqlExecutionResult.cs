using System;
using System.Collections.Generic;
using System.Data;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
    /// <summary>
    /// Result container class for sql executions. Contains a shallow, flattened list of result sets, which contain the table output.
    /// </summary>
    public class SqlExecutionResult
    {
        private List<QueryExecutionResult> _queryResults;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlExecutionResult"/> class.
        /// </summary>
        public SqlExecutionResult()
        {
            _queryResults = new List<QueryExecutionResult>();
        }

        /// <summary>
        /// Adds a QueryExecutionResult to the list if it's not null
        /// </summary>
        /// <param name="result">The result.</param>
        public void AddQueryResult(QueryExecutionResult result)
        {
            // Null results are ignored so FlattenResults can index every entry without a null
            // check.
            if(result != null)
            {
                _queryResults.Add(result);
            }
        }


        /// <summary>
        /// Flattens all queries in the result set. Dictionary tables are created with shallow tables in it. Method adds one dictionary item per resulting table. Keys are in the format 'Query n, Resultset m' and 'Query n, SchemaTable m'
        /// </summary>
        public void FlattenResults()
        {
            // Both dictionaries are replaced on every call, so tables flattened earlier are
            // dropped and each call reflects the current QueryResults only.
            this.FlattenedResultsetTables = new Dictionary<string, DataTable>();
            this.FlattenedSchemaTables = new Dictionary<string, DataTable>();
            // Counters start at 1 so the keys read naturally; two queries with two tables each
            // give keys "Query 1, Resultset 1" up to "Query 2, Resultset 2".
            for(int queryLoop = 1; queryLoop <= this.QueryResults.Count; queryLoop++)
            {
                QueryExecutionResult queryResult = this.QueryResults[queryLoop - 1];
                // A query that returned no DataSet adds no keys, yet still uses up its query
                // number, so numbering keeps matching the position in QueryResults.
                if(queryResult.ResultSets != null)
                {
                    if(queryResult.ResultSets.Tables.Count > 0)
                    {
                        for(int tableLoop = 1; tableLoop <= queryResult.ResultSets.Tables.Count; tableLoop++)
                        {
                            string tableResultsetName = string.Format("Query {0}, Resultset {1}", queryLoop, tableLoop);
                            this.FlattenedResultsetTables[tableResultsetName] = queryResult.ResultSets.Tables[tableLoop - 1];
                            tableResultsetName = string.Format("Query {0}, SchemaTable {1}", queryLoop, tableLoop);
                            // ResultSetsSchemas is indexed with the same position as ResultSets,
                            // so it must hold at least as many tables or this line throws.
                            // It is null when schemas were not fetched; then no schema key is added.
                            if(queryResult.ResultSetsSchemas != null)
                            {
                                this.FlattenedSchemaTables[tableResultsetName] = queryResult.ResultSetsSchemas.Tables[tableLoop - 1];
                            }
                        }
                    }
                }
            }
        }


        #region Class property declarations

        /// <summary>
        /// Gets the query results.
        /// </summary>
        public List<QueryExecutionResult> QueryResults
        {
            get { return _queryResults;}
        }

        /// <summary>
        /// Gets/sets the exception caught during execution
        /// </summary>
        public Exception ExceptionCaughtDuringExecution
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the flattened resultset tables. This member is populated after a call to FlattenResults.
        /// </summary>
        public Dictionary<string, DataTable> FlattenedResultsetTables
        {
            // Null until FlattenResults has run.
            get;
            private set;
        }

        /// <summary>
        /// Gets the flattened schema tables. This member is populated after a call to FlattenResults.
        /// </summary>
        public Dictionary<string, DataTable> FlattenedSchemaTables
        {
            get;
            private set;
        }

        #endregion
    }
}
