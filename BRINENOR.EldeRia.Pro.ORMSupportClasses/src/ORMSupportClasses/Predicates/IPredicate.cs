using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of a predicate (a filter clause element). The predicate renders its SQL through the DatabaseSpecificCreator set; the values in
	/// it become parameters, available in Parameters after ToQueryText.
	/// </summary>
	public interface IPredicate
	{
		/// <summary>
		/// Creates the SQL of this predicate, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <returns>the SQL text of this predicate</returns>
		string ToQueryText();
		/// <summary>
		/// Creates the SQL of this predicate, using the DatabaseSpecificCreator set. Parameters is filled with the parameters created.
		/// </summary>
		/// <param name="inHavingClause">if set to <c>true</c> the predicate is emitted in a having clause: aggregate functions of fields are applied.</param>
		/// <returns>the SQL text of this predicate</returns>
		string ToQueryText(bool inHavingClause);
		/// <summary>
		/// Gets the framework elements (fields, expressions, sub query elements) used in this predicate.
		/// </summary>
		/// <returns>list of the elements</returns>
		List<object> GetFrameworkElementsInPredicate();

		/// <summary>
		/// Gets the kind of this predicate, a PredicateType value.
		/// </summary>
		int InstanceType { get; }
		/// <summary>
		/// Gets or sets a value indicating whether the predicate is negated (NOT).
		/// </summary>
		bool Negate { get; set; }
		/// <summary>
		/// Gets or sets the alias of the object the field(s) of this predicate belong to. Empty if none.
		/// </summary>
		string ObjectAlias { get; set; }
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
