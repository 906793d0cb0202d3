using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Interface of the database specific creator: the object through which the dynamic query engine and the query API objects (predicates,
	/// relations, sort and group by clauses, expressions) produce the database specific SQL fragments and parameters.
	/// </summary>
	public interface IDbSpecificCreator
	{
		/// <summary>
		/// Creates a valid parameter for the field specified, using the persistence info for its type and size. The value of the parameter is the
		/// current value of the field, converted with the persistence info's type converter, if any.
		/// </summary>
		/// <param name="field">The field to create the parameter for.</param>
		/// <param name="persistenceInfo">The persistence info of the field.</param>
		/// <param name="direction">The direction of the parameter.</param>
		/// <returns>a new DbParameter with a unique name for this creator</returns>
		DbParameter CreateParameter(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ParameterDirection direction);

		/// <summary>
		/// Creates a valid parameter for the field specified, using the persistence info for its type and size, with the value specified. The value
		/// is converted with the persistence info's type converter, if any.
		/// </summary>
		/// <param name="field">The field the value is compared with or set to. Can be null if persistenceInfo is set.</param>
		/// <param name="persistenceInfo">The persistence info of the field. If null, the type is determined from the value.</param>
		/// <param name="direction">The direction of the parameter.</param>
		/// <param name="valueToSet">The value to set as the parameter's value.</param>
		/// <returns>a new DbParameter with a unique name for this creator</returns>
		DbParameter CreateParameter(IEntityFieldCore field, IFieldPersistenceInfo persistenceInfo, ParameterDirection direction, object valueToSet);

		/// <summary>
		/// Creates a parameter for the value specified. The type of the parameter is determined from the value.
		/// </summary>
		/// <param name="direction">The direction.</param>
		/// <param name="value">The value.</param>
		/// <returns>a new DbParameter with a unique name for this creator</returns>
		DbParameter CreateParameter(ParameterDirection direction, object value);

		/// <summary>
		/// Creates a parameter with the db type name specified (a name of the provider's db type enum, e.g. "NVarChar").
		/// </summary>
		/// <param name="parameterType">Name of the provider specific db type.</param>
		/// <param name="size">The size.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="isNullable">if set to <c>true</c> the parameter accepts null.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="value">The value.</param>
		/// <returns>a new DbParameter with a unique name for this creator</returns>
		DbParameter CreateParameter(string parameterType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, object value);

		/// <summary>
		/// Creates a parameter for the pattern of a LIKE predicate, typed after the db type of the target field.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldDbType">Name of the db type of the target field.</param>
		/// <returns>a new DbParameter</returns>
		DbParameter CreateLikeParameter(string pattern, string targetFieldDbType);

		/// <summary>
		/// Creates a parameter for the pattern of a LIKE predicate, typed after the db type in the persistence info specified.
		/// </summary>
		/// <param name="pattern">The pattern.</param>
		/// <param name="targetFieldPersistenceInfo">The persistence info of the target field. If null, the pattern is typed from its value.</param>
		/// <returns>a new DbParameter</returns>
		DbParameter CreateLikeParameter(string pattern, IFieldPersistenceInfo targetFieldPersistenceInfo);

		/// <summary>
		/// Determines the name of the provider specific db type for the value specified.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="realValueToUse">The value to set as the parameter value.</param>
		/// <returns>name of the db type</returns>
		string DetermineDbTypeNameForValue(object value, out object realValueToUse);

		/// <summary>
		/// Creates the name of the field as it has to appear in a query: the expression applied to the field (if any), otherwise the column name
		/// prefixed with the object alias or, if no alias is specified, with the full object name. If applyAggregateFunction is true and the field has
		/// an aggregate function set, the name is wrapped in the aggregate function call.
		/// </summary>
		/// <param name="fieldCore">The field.</param>
		/// <param name="persistenceInfo">The persistence info of the field. If null, the field targets a derived table / alias and fieldName is used as the column.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info is specified.</param>
		/// <param name="objectAlias">The alias of the object containing the field. Empty or null if none.</param>
		/// <param name="applyAggregateFunction">if set to <c>true</c> the aggregate function set on the field is applied.</param>
		/// <param name="parametersCreated">the list to which parameters created for an expression applied to the field are added. Can be null if the
		/// field has no expression.</param>
		/// <returns>the field name, ready to use in a query</returns>
		string CreateFieldName(IEntityFieldCore fieldCore, IFieldPersistenceInfo persistenceInfo, string fieldName, string objectAlias, bool applyAggregateFunction, List<DbParameter> parametersCreated);

		/// <summary>
		/// Creates the name of the field as it has to appear in a query, without an expression or aggregate applied: [objectAlias].[column] or,
		/// without an alias, [catalog].[schema].[object].[column]
		/// </summary>
		/// <param name="persistenceInfo">The persistence info.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info is specified.</param>
		/// <param name="objectAlias">The object alias.</param>
		/// <returns>the field name, ready to use in a query</returns>
		string CreateFieldName(IFieldPersistenceInfo persistenceInfo, string fieldName, string objectAlias);

		/// <summary>
		/// Creates the name of the field without any object prefix, e.g. [column].
		/// </summary>
		/// <param name="persistenceInfo">The persistence info.</param>
		/// <param name="fieldName">Name of the field, used when no persistence info is specified.</param>
		/// <returns>the column name, ready to use in a query</returns>
		string CreateFieldNameSimple(IFieldPersistenceInfo persistenceInfo, string fieldName);

		/// <summary>
		/// Creates the full name of the object the persistence info points to, with catalog and schema name overwrites applied.
		/// </summary>
		/// <param name="persistenceInfo">The persistence info.</param>
		/// <returns>the object name, ready to use in a query</returns>
		string CreateObjectName(IFieldPersistenceInfo persistenceInfo);

		/// <summary>
		/// Creates the full name of the object specified, with catalog and schema name overwrites applied.
		/// </summary>
		/// <param name="catalogName">Name of the catalog; null or empty if none.</param>
		/// <param name="schemaName">Name of the schema; null or empty if none.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>the object name, ready to use in a query</returns>
		string CreateObjectName(string catalogName, string schemaName, string elementName);

		/// <summary>
		/// Creates a valid alias (quoted identifier) from the raw alias specified.
		/// </summary>
		/// <param name="rawAlias">The raw alias.</param>
		/// <returns>the alias, ready to use in a query</returns>
		string CreateValidAlias(string rawAlias);

		/// <summary>
		/// Appends a valid (quoted) identifier to the fragments specified.
		/// </summary>
		/// <param name="toAppendTo">The fragments to append to.</param>
		/// <param name="rawIdentifier">The raw identifier.</param>
		void AppendValidIdentifier(QueryFragments toAppendTo, string rawIdentifier);

		/// <summary>
		/// Strips the quote characters from the object name specified.
		/// </summary>
		/// <param name="toStrip">The name to strip.</param>
		/// <returns>the name without quote characters</returns>
		string StripObjectNameChars(string toStrip);

		/// <summary>
		/// Converts the comparison operator specified to its SQL operator, e.g. " = ".
		/// </summary>
		/// <param name="operatorToConvert">The operator to convert.</param>
		/// <returns>the operator text, surrounded by spaces</returns>
		string ConvertComparisonOperator(ComparisonOperator operatorToConvert);

		/// <summary>
		/// Creates a sub query from the query parameters specified, with parameter names unique within the outer query.
		/// </summary>
		/// <param name="parameters">The parameters of the sub query.</param>
		/// <returns>the sub query; its command text and parameters are to be merged into the outer query</returns>
		IRetrievalQuery CreateSubQuery(QueryParameters parameters);

		/// <summary>
		/// Creates the temporal table predicate for an element in a FROM clause.
		/// </summary>
		/// <param name="predicateType">Type of the predicate.</param>
		/// <param name="directive">The directive, with {n} placeholders for the arguments.</param>
		/// <param name="arguments">The arguments.</param>
		/// <param name="parameters">The parameters created for the arguments, or null if none.</param>
		/// <returns>the predicate text, or an empty string if none</returns>
		string CreateTemporalTablePredicate(TemporalTablePredicateType predicateType, string directive, List<DateTime> arguments, out List<DbParameter> parameters);

		/// <summary>
		/// Produces the fragments for the FROM clause element directives specified: a table hint fragment and a temporal predicate fragment.
		/// </summary>
		/// <param name="fromClauseElementDirectives">The directives.</param>
		/// <param name="tableHintFragment">The table hint fragment.</param>
		/// <param name="temporalPredicateFragment">The temporal predicate fragment.</param>
		/// <param name="temporalPredicateParameters">The parameters of the temporal predicate fragment, or null if none.</param>
		void ProduceFromClauseDirectiveFragments(IEnumerable<FromClauseElementDirective> fromClauseElementDirectives, out string tableHintFragment, out string temporalPredicateFragment, out List<DbParameter> temporalPredicateParameters);

		/// <summary>
		/// Creates a new command for the connection specified, using the factory of this creator.
		/// </summary>
		/// <param name="connectionToUse">The connection to use. Can be null.</param>
		/// <returns>a new DbCommand</returns>
		DbCommand CreateCommand(DbConnection connectionToUse);

		/// <summary>
		/// Gets the factory to use to create connections, commands and parameters with.
		/// </summary>
		DbProviderFactory FactoryToUse { get; }
	}
}
