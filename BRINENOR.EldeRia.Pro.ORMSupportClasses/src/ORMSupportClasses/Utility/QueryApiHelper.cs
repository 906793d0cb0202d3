using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Helper methods shared by the query API elements (predicates, expressions, relations, clauses) to render their SQL through a db specific
	/// creator.
	/// </summary>
	internal static class QueryApiHelper
	{
		/// <summary>
		/// Checks whether the creator specified is set.
		/// </summary>
		/// <param name="creator">The creator.</param>
		/// <exception cref="InvalidOperationException">if creator is null</exception>
		internal static void CheckCreator(IDbSpecificCreator creator)
		{
			if(creator == null)
			{
				throw new InvalidOperationException("DatabaseSpecificCreator object not set. Cannot create query part.");
			}
		}


		/// <summary>
		/// Creates the SQL of the field specified through the creator specified. The persistence info of a SelfServicing field is the field
		/// itself, if none is specified. The object alias specified wins over the field's own object alias, if not empty.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. Can be null.</param>
		/// <param name="objectAlias">The object alias to use. If empty, the field's own object alias is used.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="applyAggregateFunction">if set to <c>true</c> the field's aggregate function is applied.</param>
		/// <param name="parameters">The list to add the parameters of an expression of the field to.</param>
		/// <returns>the SQL text of the field</returns>
		internal static string FieldToQueryText(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, string objectAlias, IDbSpecificCreator creator,
												bool applyAggregateFunction, List<DbParameter> parameters)
		{
			string aliasToUse = string.IsNullOrEmpty(objectAlias) ? field.ObjectAlias : objectAlias;
			return creator.CreateFieldName(field, persistenceInfo ?? (field as IFieldPersistenceInfo), field.Name, aliasToUse, applyAggregateFunction, parameters);
		}


		/// <summary>
		/// Creates the SQL of the expression specified through the creator specified and adds its parameters to the list specified.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="inHavingClause">if set to <c>true</c> the expression is in a having clause.</param>
		/// <param name="parameters">The list to add the parameters to.</param>
		/// <returns>the SQL text of the expression</returns>
		internal static string ExpressionToQueryText(IExpression expression, IDbSpecificCreator creator, bool inHavingClause, List<DbParameter> parameters)
		{
			expression.DatabaseSpecificCreator = creator;
			string toReturn = expression.ToQueryText(inHavingClause);
			parameters.AddRange(expression.Parameters);
			return toReturn;
		}


		/// <summary>
		/// Creates the SQL of the predicate specified through the creator specified and adds its parameters to the list specified.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="inHavingClause">if set to <c>true</c> the predicate is in a having clause.</param>
		/// <param name="parameters">The list to add the parameters to.</param>
		/// <returns>the SQL text of the predicate</returns>
		internal static string PredicateToQueryText(IPredicate predicate, IDbSpecificCreator creator, bool inHavingClause, List<DbParameter> parameters)
		{
			predicate.DatabaseSpecificCreator = creator;
			string toReturn = predicate.ToQueryText(inHavingClause);
			parameters.AddRange(predicate.Parameters);
			return toReturn;
		}


		/// <summary>
		/// Creates the SQL of the sub query specified by the query parameters through the creator specified, and moves its parameters to the list
		/// specified (they're removed from the sub query's command, so they can be added to the command of the outer query).
		/// </summary>
		/// <param name="subQueryParameters">The parameters of the sub query.</param>
		/// <param name="creator">The creator.</param>
		/// <param name="parameters">The list to add the parameters to.</param>
		/// <returns>the SQL text of the sub query, without surrounding brackets</returns>
		internal static string SubQueryToQueryText(QueryParameters subQueryParameters, IDbSpecificCreator creator, List<DbParameter> parameters)
		{
			IRetrievalQuery subQuery = creator.CreateSubQuery(subQueryParameters);
			DbCommand command = subQuery.Command;
			string toReturn = command.CommandText;
			DbParameter[] subQueryParameterArray = new DbParameter[command.Parameters.Count];
			command.Parameters.CopyTo(subQueryParameterArray, 0);
			command.Parameters.Clear();
			parameters.AddRange(subQueryParameterArray);
			return toReturn;
		}
	}
}
