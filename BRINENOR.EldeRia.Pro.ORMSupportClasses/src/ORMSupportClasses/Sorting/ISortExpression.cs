using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a sort expression: the list of sort clauses of an ORDER BY clause. The expression renders its SQL through the
	/// DatabaseSpecificCreator set.
	/// </summary>
	public interface ISortExpression : IEnumerable<ISortClause>
	{
		/// <summary>
		/// Adds the sort clause specified.
		/// </summary>
		/// <param name="clauseToAdd">The clause to add.</param>
		/// <returns>the index of the clause</returns>
		int Add(ISortClause clauseToAdd);

		/// <summary>
		/// Inserts the sort clause specified at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="clauseToInsert">The sort clause to insert.</param>
		void Insert(int index, ISortClause clauseToInsert);
		/// <summary>
		/// Creates the SQL of the sort clauses (without the ORDER BY keywords), using the DatabaseSpecificCreator set.
		/// </summary>
		/// <returns>the SQL text</returns>
		string ToQueryText();

		/// <summary>
		/// Gets the number of sort clauses.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the sort clause at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		ISortClause this[int index] { get; }
		/// <summary>
		/// Gets or sets the database specific creator to render the SQL with.
		/// </summary>
		IDbSpecificCreator DatabaseSpecificCreator { get; set; }
		/// <summary>
		/// Gets the parameters created by the last ToQueryText call.
		/// </summary>
		List<DbParameter> Parameters { get; }
	}
}
