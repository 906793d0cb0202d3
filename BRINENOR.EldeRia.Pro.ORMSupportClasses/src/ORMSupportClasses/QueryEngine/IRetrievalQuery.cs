using System.Data;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a query which retrieves a resultset (a SELECT query), with the flags of the work that has to be done on the client
	/// because the SQL couldn't express it (row limitation, distinct filtering, paging).
	/// </summary>
	public interface IRetrievalQuery : IQuery
	{
		/// <summary>
		/// Executes the query and returns an open data reader on its resultset.
		/// </summary>
		/// <param name="behavior">The command behavior.</param>
		/// <returns>open data reader</returns>
		IDataReader Execute(CommandBehavior behavior);

		/// <summary>
		/// Executes the query and returns the first column of the first row of its resultset.
		/// </summary>
		/// <returns>the scalar value; DBNull.Value or null if there's no row</returns>
		object ExecuteScalar();

		/// <summary>
		/// Gets or sets a value indicating whether the number of rows to return has to be limited on the client.
		/// </summary>
		bool RequiresClientSideLimitation { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether duplicate rows have to be filtered out on the client.
		/// </summary>
		bool RequiresClientSideDistinctFiltering { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether paging has to be done on the client.
		/// </summary>
		bool RequiresClientSidePaging { get; set; }

		/// <summary>
		/// Gets or sets the number of rows to skip on the client (client side paging).
		/// </summary>
		int ManualRowsToSkip { get; set; }

		/// <summary>
		/// Gets or sets the number of rows to take on the client (client side paging or limitation).
		/// </summary>
		int ManualRowsToTake { get; set; }

		/// <summary>
		/// Gets the page number for client side paging (1-based), derived from ManualRowsToSkip and ManualRowsToTake. 0 if no paging is set.
		/// </summary>
		int ManualPageNumber { get; }

		/// <summary>
		/// Gets the page size for client side paging, which is ManualRowsToTake.
		/// </summary>
		int ManualPageSize { get; }

		/// <summary>
		/// Gets or sets the maximum number of items to return when the limitation is done on the client. 0 means no limit.
		/// </summary>
		long MaxNumberOfItemsToReturnClientSide { get; set; }
	}
}
