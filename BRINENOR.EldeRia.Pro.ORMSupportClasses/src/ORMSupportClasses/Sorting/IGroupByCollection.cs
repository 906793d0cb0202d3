using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a group by collection: the fields of a GROUP BY clause with an optional HAVING clause. The collection renders its SQL
	/// through the DatabaseSpecificCreator set.
	/// </summary>
	public interface IGroupByCollection : IEnumerable<IEntityFieldCore>
	{
		/// <summary>
		/// Adds the field specified.
		/// </summary>
		/// <param name="fieldToAdd">The field to add.</param>
		/// <returns>the index of the field</returns>
		int Add(IEntityFieldCore fieldToAdd);
		/// <summary>
		/// Creates the SQL of the fields to group on (without the GROUP BY keywords), using the DatabaseSpecificCreator set. The having clause
		/// isn't part of it: the engine emits it separately.
		/// </summary>
		/// <returns>the SQL text</returns>
		string ToQueryText();

		/// <summary>
		/// Gets the number of fields.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the field at the index specified.
		/// </summary>
		/// <param name="index">The index.</param>
		IEntityFieldCore this[int index] { get; }
		/// <summary>
		/// Gets or sets the having clause. Null if none.
		/// </summary>
		IPredicateExpression HavingClause { get; set; }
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
