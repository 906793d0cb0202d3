using System;
using System.Data;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Class which encapsulates the result of a QueryExecute method. Contains the result sets (can be zero!) and/or an error message (can be empty!).
	/// </summary>
	public class QueryExecutionResult
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the message resulting from the query execution.
		/// </summary>
		public string Message { get; set; }


		/// <summary>
		/// Gets or sets the result sets resulting from the query execution.
		/// </summary>
		public DataSet ResultSets { get; set; }


		/// <summary>
		/// Gets or sets the result sets schemas resulted from the query execution. Will be filled in if called with fetchSchemas true.
		/// </summary>
		public DataSet ResultSetsSchemas { get; private set; }


		/// <summary>
		/// Gets or sets the exception caught during execution. If set, status is not ok and an error has occured. Null if everything went okay.
		/// </summary>
		public Exception ExceptionCaughtDuringExecution { get; set; }


		/// <summary>
		/// Adds the result set schema.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		public void AddResultSetSchema(DataTable toAdd)
		{
			// Created lazily, so ResultSetsSchemas stays null when no schema was ever added;
			// callers must check for null.
			if(this.ResultSetsSchemas == null)
			{
				this.ResultSetsSchemas = new DataSet();
			}
			// DataSet rejects a table already in another DataSet or a duplicate table name, so
			// adding two schemas with the same TableName throws.
			this.ResultSetsSchemas.Tables.Add(toAdd);
		}

		#endregion
	}
}
