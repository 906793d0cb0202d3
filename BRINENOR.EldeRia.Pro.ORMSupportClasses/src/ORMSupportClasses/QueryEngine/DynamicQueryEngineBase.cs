using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// Base class of the dynamic query engines (DQE): produces the SELECT, row count, INSERT, UPDATE and DELETE queries from the query API objects
	/// (fields with their persistence infos, predicates, relations, sort and group by clauses), through the database specific creator of the
	/// engine. Values always end up in the queries as parameters. Database specific engines override the parts of the SQL which differ per
	/// database (row limitation, paging, inserts with identity/sequence values).
	/// </summary>
	public abstract class DynamicQueryEngineBase
	{
		#region Class Member Declarations
		private static TraceSwitch _switch = TraceHelper.RegisterSwitch(new TraceSwitch("DQE", "Tracer for the Dynamic Query Engine"));
		private static int _commandTimeOut = 30;
		private readonly bool _wrapBatchInBeginEnd;
		private readonly bool _distinctWithUnselectedSortFieldsSupported;
		private readonly bool _emitAsKeywordForObjectAliases;
		private IDbSpecificCreator _creator;
		#endregion


		#region Class Constructors
		/// <summary>
		/// CTor. Batches aren't wrapped in BEGIN END, DISTINCT isn't emitted when sorting on fields outside the select list (the distinct filtering
		/// is then done on the client), and object aliases are emitted without AS.
		/// </summary>
		protected DynamicQueryEngineBase() : this(false, false, false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="wrapBatchInBeginEnd">if set to <c>true</c> a batch of several statements is wrapped in BEGIN ... END;</param>
		/// <param name="distinctWithUnselectedSortFieldsSupported">if set to <c>true</c> the database accepts SELECT DISTINCT with ORDER BY on
		/// fields which aren't in the select list; otherwise such queries do their distinct filtering on the client.</param>
		/// <param name="emitAsKeywordForObjectAliases">if set to <c>true</c> object aliases in the FROM clause are preceded by AS.</param>
		protected DynamicQueryEngineBase(bool wrapBatchInBeginEnd, bool distinctWithUnselectedSortFieldsSupported, bool emitAsKeywordForObjectAliases)
		{
			_wrapBatchInBeginEnd = wrapBatchInBeginEnd;
			_distinctWithUnselectedSortFieldsSupported = distinctWithUnselectedSortFieldsSupported;
			_emitAsKeywordForObjectAliases = emitAsKeywordForObjectAliases;
		}
		#endregion


		#region Public entry points
		/// <summary>
		/// Creates a SELECT query from the parameters specified. If rows have to be skipped, a paging query is created.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="connectionToUse">The connection to use. Can be null (e.g. for sub queries).</param>
		/// <returns>the query</returns>
		/// <exception cref="ORMQueryConstructionException">when the select list is empty, or a field refers to an alias the relations don't define.</exception>
		public IRetrievalQuery CreateSelectDQ(QueryParameters parameters, DbConnection connectionToUse)
		{
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateSelectDQ", "Method Enter");
			PrepareParameters(parameters);
			IRetrievalQuery toReturn = parameters.RowsToSkip > 0 ? CreatePagingSelectDQ(parameters, connectionToUse) : CreateSelectDQImpl(parameters, connectionToUse, true);
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateSelectDQ", "Method Exit");
			return toReturn;
		}


		/// <summary>
		/// Creates a query which returns the number of rows the SELECT query of the parameters specified would return:
		/// SELECT COUNT(*) AS NumberOfRows FROM (select query) TmpResult. The sort clauses are left out of the inner query unless a row limit is set.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="connection">The connection to use.</param>
		/// <returns>the query, to be executed as a scalar query</returns>
		public virtual IRetrievalQuery CreateRowCountDQ(QueryParameters parameters, DbConnection connection)
		{
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateRowCountDQ", "Method Enter");
			ISortExpression originalSorter = parameters.SorterToUse;
			if(parameters.RowsToTake <= 0)
			{
				parameters.SorterToUse = null;
			}
			IRetrievalQuery innerQuery;
			try
			{
				innerQuery = CreateSelectDQ(parameters, connection);
			}
			finally
			{
				parameters.SorterToUse = originalSorter;
			}
			innerQuery.SetCommandText(string.Format("SELECT COUNT(*) AS {0} FROM ({1}) {2}", this.Creator.CreateValidAlias("NumberOfRows"),
													innerQuery.Command.CommandText, this.Creator.CreateValidAlias("TmpResult")));
			TraceHelper.WriteIf(Switch.TraceVerbose, innerQuery, "Generated Sql query");
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateRowCountDQ", "Method Exit");
			return innerQuery;
		}


		/// <summary>
		/// Creates an INSERT query for the fields specified, which all target the same object.
		/// </summary>
		/// <param name="fields">The fields with the values to insert.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <returns>the query</returns>
		public IActionQuery CreateInsertDQ(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo, DbConnection connectionToUse)
		{
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateInsertDQ", "Method Enter");
			CheckFieldsAndPersistenceInfos(fields, fieldsPersistenceInfo);
			ActionQuery toReturn = new ActionQuery(connectionToUse, CreateCommand(connectionToUse));
			CreateSingleTargetInsertDQ(fields, fieldsPersistenceInfo, toReturn, new Dictionary<IEntityFieldCore, DbParameter>());
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateInsertDQ", "Method Exit");
			return toReturn;
		}


		/// <summary>
		/// Creates an UPDATE query which sets the changed fields specified in the rows matching the filter specified. With relations, the rows to
		/// update are determined by joining the target with the relations (UPDATE ... FROM).
		/// </summary>
		/// <param name="fields">The fields; only the changed ones are set.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields.</param>
		/// <param name="updateFilter">The filter. Can be null (all rows).</param>
		/// <param name="relations">The relations. Can be null.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <returns>the query, or null if no field is changed</returns>
		public IActionQuery CreateUpdateDQ(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo, IPredicate updateFilter, IRelationCollection relations, DbConnection connectionToUse)
		{
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateUpdateDQ", "Method Enter");
			CheckFieldsAndPersistenceInfos(fields, fieldsPersistenceInfo);
			ActionQuery toReturn = new ActionQuery(connectionToUse, CreateCommand(connectionToUse));
			QueryFragments setClause = new QueryFragments(", ");
			IFieldPersistenceInfo targetInfo = null;
			for(int i = 0; i < fields.Length; i++)
			{
				IEntityFieldCore field = fields[i];
				IFieldPersistenceInfo info = fieldsPersistenceInfo[i];
				if((field == null) || (info == null))
				{
					continue;
				}
				if(targetInfo == null)
				{
					targetInfo = info;
				}
				if(!field.IsChanged || info.IsIdentity)
				{
					continue;
				}
				string valueText;
				if(field.ExpressionToApply != null)
				{
					List<DbParameter> expressionParameters = new List<DbParameter>();
					valueText = this.Creator.CreateFieldName(field, info, field.Name, string.Empty, false, expressionParameters);
					toReturn.AddParameters(expressionParameters);
				}
				else
				{
					DbParameter parameter = this.Creator.CreateParameter(field, info, ParameterDirection.Input);
					toReturn.AddParameter(parameter);
					valueText = parameter.ParameterName;
				}
				setClause.AddFragment(this.Creator.CreateFieldNameSimple(info, field.Name) + " = " + valueText);
			}
			if(setClause.Count <= 0)
			{
				// no changed fields: nothing to update.
				toReturn.Dispose();
				TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateUpdateDQ: no changed fields", "Method Exit");
				return null;
			}
			QueryFragments queryToFill = new QueryFragments();
			queryToFill.AddFragment("UPDATE");
			bool relationsSpecified = (relations != null) && (relations.Count > 0);
			if(relationsSpecified)
			{
				string targetAlias = DetermineTargetAlias(FirstNonNull(fields), relations);
				queryToFill.AddFragment(targetAlias.Length > 0 ? this.Creator.CreateValidAlias(targetAlias) : this.Creator.CreateObjectName(targetInfo));
			}
			else
			{
				queryToFill.AddFragment(this.Creator.CreateObjectName(targetInfo));
			}
			queryToFill.AddFragment("SET");
			queryToFill.AddExistingQueryFragments(setClause);
			if(relationsSpecified)
			{
				AppendRelations(relations, queryToFill, toReturn);
			}
			AppendWhereClause(updateFilter, queryToFill, toReturn);
			toReturn.SetCommandText(FinalizeInsertOrUpdateCommandText(queryToFill.ToString()));
			TraceHelper.WriteIf(Switch.TraceVerbose, toReturn, "Generated Sql query");
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateUpdateDQ", "Method Exit");
			return toReturn;
		}


		/// <summary>
		/// Creates a DELETE query which deletes the rows matching the filter specified from the object the persistence infos point to. With
		/// relations, the rows to delete are determined by joining the target with the relations (DELETE target FROM ...).
		/// </summary>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields of the target; the first non-null one determines the target.</param>
		/// <param name="deleteFilter">The filter. Can be null (all rows).</param>
		/// <param name="relations">The relations. Can be null.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <returns>the query</returns>
		public IActionQuery CreateDeleteDQ(IFieldPersistenceInfo[] fieldsPersistenceInfo, IPredicate deleteFilter, IRelationCollection relations, DbConnection connectionToUse)
		{
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateDeleteDQ", "Method Enter");
			IFieldPersistenceInfo targetInfo = fieldsPersistenceInfo == null ? null : fieldsPersistenceInfo.FirstOrDefault(p => p != null);
			if(targetInfo == null)
			{
				throw new ORMQueryConstructionException("No persistence info specified for the target of the DELETE query.");
			}
			ActionQuery toReturn = new ActionQuery(connectionToUse, CreateCommand(connectionToUse));
			QueryFragments queryToFill = new QueryFragments();
			queryToFill.AddFragment("DELETE");
			bool relationsSpecified = (relations != null) && (relations.Count > 0);
			if(relationsSpecified)
			{
				string targetAlias = relations.SelectListAlias ?? string.Empty;
				queryToFill.AddFragment(targetAlias.Length > 0 ? this.Creator.CreateValidAlias(targetAlias) : this.Creator.CreateObjectName(targetInfo));
				AppendRelations(relations, queryToFill, toReturn);
			}
			else
			{
				queryToFill.AddFragments("FROM", this.Creator.CreateObjectName(targetInfo));
			}
			AppendWhereClause(deleteFilter, queryToFill, toReturn);
			toReturn.SetCommandText(queryToFill.ToString());
			TraceHelper.WriteIf(Switch.TraceVerbose, toReturn, "Generated Sql query");
			TraceHelper.WriteLineIf(Switch.TraceInfo, "CreateDeleteDQ", "Method Exit");
			return toReturn;
		}


		/// <summary>
		/// Creates a new command for the connection specified, through the creator of this engine.
		/// </summary>
		/// <param name="connectionToUse">The connection to use. Can be null.</param>
		/// <returns>a new command</returns>
		public DbCommand CreateCommand(DbConnection connectionToUse)
		{
			return this.Creator.CreateCommand(connectionToUse);
		}


		/// <summary>
		/// Creates a new command with the command text specified for the connection specified.
		/// </summary>
		/// <param name="commandText">The command text.</param>
		/// <param name="connectionToUse">The connection to use. Can be null.</param>
		/// <returns>a new command</returns>
		public DbCommand CreateCommand(string commandText, DbConnection connectionToUse)
		{
			DbCommand toReturn = CreateCommand(connectionToUse);
			toReturn.CommandText = commandText;
			return toReturn;
		}


		/// <summary>
		/// Gets the catalog name to use for the catalog name specified, according to the catalog name overwrites of this engine.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <returns>the overwrite of currentName, the "*" overwrite, or currentName if there's no overwrite</returns>
		public string GetNewCatalogName(string currentName)
		{
			return GetNewName(this.CatalogNameOverwrites, currentName, false);
		}


		/// <summary>
		/// Gets the schema name to use for the schema name specified, according to the schema name overwrites of this engine.
		/// </summary>
		/// <param name="currentName">The current name.</param>
		/// <returns>the overwrite of currentName, the "*" overwrite, or currentName if there's no overwrite</returns>
		public string GetNewSchemaName(string currentName)
		{
			return GetNewName(this.SchemaNameOverwrites, currentName, false);
		}


		/// <summary>
		/// Prepares a batch of packed action queries before their statements are appended. The base adds nothing.
		/// </summary>
		/// <param name="query">The query the batch is packed into.</param>
		/// <param name="batchText">The batch text built so far.</param>
		public virtual void PrepareQueryForBatchUpdates(IActionQuery query, StringBuilder batchText)
		{
		}


		/// <summary>
		/// Appends the fragments to place after every statement of a batch. The base adds nothing.
		/// </summary>
		/// <param name="batchText">The batch text built so far.</param>
		public virtual void AppendPostUpdateQueryInBatchFragments(StringBuilder batchText)
		{
		}


		/// <summary>
		/// Wraps the batch text in BEGIN ... END; if this engine wraps batches and the batch holds more than one statement or had BEGIN END blocks.
		/// </summary>
		/// <param name="queryText">The batch text.</param>
		/// <param name="foundBeginEnd">if set to <c>true</c> a statement of the batch was a BEGIN END block.</param>
		/// <param name="numberOfStatements">The number of statements in the batch.</param>
		/// <returns>the batch text to run</returns>
		public virtual string WrapQueryInBeginEndIfNecessary(string queryText, bool foundBeginEnd, int numberOfStatements)
		{
			if(!_wrapBatchInBeginEnd || (!foundBeginEnd && (numberOfStatements <= 1)))
			{
				return queryText;
			}
			return "BEGIN " + queryText + " END;";
		}
		#endregion


		#region Overridable parts
		/// <summary>
		/// Creates the database specific creator of this engine.
		/// </summary>
		/// <returns>a new creator</returns>
		protected abstract IDbSpecificCreator CreateDbSpecificCreator();


		/// <summary>
		/// Creates the SELECT query: SELECT [DISTINCT] fields FROM object or relations [WHERE] [GROUP BY] [HAVING] [UNION] [ORDER BY]. The base has
		/// no SQL construct to limit the number of rows, so a row limit is applied on the client.
		/// </summary>
		/// <param name="parameters">The parameters, prepared by CreateSelectDQ.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="emitQueryHints">if set to <c>true</c> the table hints of the creator are emitted.</param>
		/// <returns>the query</returns>
		protected virtual IRetrievalQuery CreateSelectDQImpl(QueryParameters parameters, DbConnection connectionToUse, bool emitQueryHints = true)
		{
			RetrievalQuery toReturn = new RetrievalQuery(connectionToUse, CreateCommand(connectionToUse));
			QueryFragments queryToFill = new QueryFragments();
			queryToFill.AddFragment("SELECT");
			StringPlaceHolder distinctClause = queryToFill.AddPlaceHolder();
			StringPlaceHolder columnsClause = queryToFill.AddPlaceHolder();
			IEntityFieldCore[] selectList = parameters.FieldsForQueryAsArray;
			IFieldPersistenceInfo[] fieldPersistenceInfos = parameters.FieldPersistenceInfosForQuery;
			CheckSelectListAndPersistenceInfoForSelect(selectList, fieldPersistenceInfos);
			bool hasOutputParameters;
			bool someFieldIsAggregate;
			AppendResultsetFieldsToQuery(parameters, queryToFill, selectList, fieldPersistenceInfos, toReturn, columnsClause, true, distinctClause, out hasOutputParameters, out someFieldIsAggregate);
			if(parameters.RowsToTake > 0)
			{
				toReturn.RequiresClientSideLimitation = true;
				toReturn.ManualRowsToTake = parameters.RowsToTake;
				toReturn.MaxNumberOfItemsToReturnClientSide = parameters.RowsToTake;
			}
			AppendFromClause(parameters, queryToFill, selectList, fieldPersistenceInfos, toReturn, emitQueryHints);
			AppendWhereClause(parameters.FilterToUse, queryToFill, toReturn);
			AppendGroupByClause(parameters.GroupByToUse, queryToFill, toReturn);
			AppendUnionedQueries(parameters.UnionedQueries, queryToFill, toReturn);
			AppendOrderByClause(parameters.SorterToUse, queryToFill, toReturn);
			toReturn.SetCommandText(queryToFill.ToString());
			TraceHelper.WriteIf(Switch.TraceVerbose, toReturn, "Generated Sql query");
			return toReturn;
		}


		/// <summary>
		/// Creates the SELECT query for a page of rows: the query without row limit, wrapped in a paging query by WrapCommandInPagingQuery. Queries
		/// which filter duplicates on the client are paged on the client.
		/// </summary>
		/// <param name="parameters">The parameters, prepared by CreateSelectDQ.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <returns>the query</returns>
		protected virtual IRetrievalQuery CreatePagingSelectDQ(QueryParameters parameters, DbConnection connectionToUse)
		{
			if(parameters.RowsToSkip <= 0)
			{
				return CreateSelectDQImpl(parameters, connectionToUse, true);
			}
			int originalRowsToTake = parameters.RowsToTake;
			IRetrievalQuery toReturn;
			parameters.RowsToTake = 0;
			try
			{
				toReturn = CreateSelectDQImpl(parameters, connectionToUse, true);
			}
			finally
			{
				parameters.RowsToTake = originalRowsToTake;
			}
			if(toReturn.RequiresClientSideDistinctFiltering)
			{
				SetClientSidePaging(toReturn, parameters.RowsToSkip, parameters.RowsToTake);
			}
			else
			{
				WrapCommandInPagingQuery(toReturn, parameters.RowsToSkip, parameters.RowsToTake, parameters.WithTies && parameters.SortClauseSpecified);
			}
			return toReturn;
		}


		/// <summary>
		/// Wraps the command of the query specified in a paging query. The base has no SQL paging construct, so the paging is done on the client.
		/// </summary>
		/// <param name="query">The query to wrap.</param>
		/// <param name="offset">The number of rows to skip.</param>
		/// <param name="limit">The number of rows to take; 0 means all.</param>
		/// <param name="withTiesRequired">if set to <c>true</c> WITH TIES semantics are required.</param>
		protected virtual void WrapCommandInPagingQuery(IRetrievalQuery query, int offset, int limit, bool withTiesRequired)
		{
			SetClientSidePaging(query, offset, limit);
		}


		/// <summary>
		/// Fills the query specified for a single target INSERT: INSERT INTO object (columns) VALUES (values). Fields with a sequence get the
		/// expression of DetermineSequenceValueRetrievalExpressionForSequencedField as value (left out if that's empty); the other fields are
		/// inserted as parameters if they need an insert action. Without columns, DEFAULT VALUES is inserted.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields.</param>
		/// <param name="query">The query to fill.</param>
		/// <param name="fieldToParameter">The parameter created per field.</param>
		protected virtual void CreateSingleTargetInsertDQ(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo, IActionQuery query, Dictionary<IEntityFieldCore, DbParameter> fieldToParameter)
		{
			QueryFragments queryToFill = new QueryFragments();
			IFieldPersistenceInfo targetInfo = fieldsPersistenceInfo.First(p => p != null);
			queryToFill.AddFragments("INSERT INTO", this.Creator.CreateObjectName(targetInfo));
			QueryFragments columnNameFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields.Length);
			StringPlaceHolder valuesKeyword = queryToFill.AddPlaceHolder();
			QueryFragments valueFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields.Length);
			for(int i = 0; i < fields.Length; i++)
			{
				IEntityFieldCore field = fields[i];
				IFieldPersistenceInfo fieldInfo = fieldsPersistenceInfo[i];
				if((field == null) || (fieldInfo == null))
				{
					continue;
				}
				if(!string.IsNullOrEmpty(fieldInfo.IdentityValueSequenceName))
				{
					string sequenceExpression = DetermineSequenceValueRetrievalExpressionForSequencedField(fieldInfo);
					if(!string.IsNullOrEmpty(sequenceExpression))
					{
						columnNameFragments.AddFragment(this.Creator.CreateFieldNameSimple(fieldInfo, field.Name));
						valueFragments.AddFragment(sequenceExpression);
					}
					continue;
				}
				if(fieldInfo.IsIdentity || !CheckIfFieldNeedsInsertAction(field))
				{
					continue;
				}
				columnNameFragments.AddFragment(this.Creator.CreateFieldNameSimple(fieldInfo, field.Name));
				AppendFieldToValueFragmentsForInsert(query, fieldToParameter, valueFragments, field, fieldInfo);
			}
			valuesKeyword.Value = columnNameFragments.Count > 0 ? "VALUES" : "DEFAULT VALUES";
			query.SetCommandText(FinalizeInsertOrUpdateCommandText(queryToFill.ToString()));
			TraceHelper.WriteIf(Switch.TraceVerbose, query, "Generated Sql query");
		}


		/// <summary>
		/// Produces the command text to run for an INSERT or UPDATE query from the query text created. The base returns the text as is.
		/// </summary>
		/// <param name="queryText">The query text.</param>
		/// <returns>the command text</returns>
		protected virtual string FinalizeInsertOrUpdateCommandText(string queryText)
		{
			return queryText;
		}


		/// <summary>
		/// Determines the SQL expression which produces the next value of the sequence of the field specified, used as the value to insert. The
		/// base has no sequences and returns an empty string, which leaves the field out of the INSERT.
		/// </summary>
		/// <param name="fieldPersistenceInfo">The field persistence info.</param>
		/// <returns>the expression, or an empty string</returns>
		protected virtual string DetermineSequenceValueRetrievalExpressionForSequencedField(IFieldPersistenceInfo fieldPersistenceInfo)
		{
			return string.Empty;
		}
		#endregion


		#region Helpers for the engines
		/// <summary>
		/// Checks the select list and persistence infos for a SELECT query.
		/// </summary>
		/// <param name="selectList">The select list.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos.</param>
		/// <exception cref="ORMQueryConstructionException">when the select list is empty or the number of persistence infos doesn't match</exception>
		protected static void CheckSelectListAndPersistenceInfoForSelect(IEntityFieldCore[] selectList, IFieldPersistenceInfo[] fieldsPersistenceInfo)
		{
			if((selectList == null) || (selectList.Length <= 0) || selectList.All(f => f == null))
			{
				throw new ORMQueryConstructionException("The select list is empty: a SELECT query needs at least one field.");
			}
			if((fieldsPersistenceInfo != null) && (fieldsPersistenceInfo.Length != selectList.Length))
			{
				throw new ORMQueryConstructionException(string.Format("The select list has {0} fields but {1} persistence infos.", selectList.Length, fieldsPersistenceInfo.Length));
			}
		}


		/// <summary>
		/// Determines whether the field specified has to be inserted: only changed fields are.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <returns>true if the field has to be part of the INSERT</returns>
		protected bool CheckIfFieldNeedsInsertAction(IEntityFieldCore field)
		{
			return (field != null) && field.IsChanged;
		}


		/// <summary>
		/// Adds a parameter with the value of the field specified to the query and its name to the value fragments of an INSERT.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="fieldToParameter">The parameter created per field; the new parameter is added.</param>
		/// <param name="valueFragments">The value fragments.</param>
		/// <param name="field">The field.</param>
		/// <param name="fieldInfo">The persistence info of the field.</param>
		protected void AppendFieldToValueFragmentsForInsert(IActionQuery query, Dictionary<IEntityFieldCore, DbParameter> fieldToParameter, QueryFragments valueFragments, IEntityFieldCore field, IFieldPersistenceInfo fieldInfo)
		{
			DbParameter parameter = this.Creator.CreateParameter(field, fieldInfo, ParameterDirection.Input);
			query.AddParameter(parameter);
			valueFragments.AddFragment(parameter.ParameterName);
			fieldToParameter[field] = parameter;
		}


		/// <summary>
		/// Produces the select list into the columns place holder: per field its name (or expression, with its aggregate) AS its alias. If
		/// duplicates aren't allowed, DISTINCT is emitted into the distinct place holder (or before the columns if that's null), unless DISTINCT
		/// can't be used in SQL (emitDistinct is false, or the sort clauses use fields outside the select list on a database which doesn't support
		/// that): then the query is flagged for distinct filtering on the client.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="selectList">The select list.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields.</param>
		/// <param name="query">The query; receives the parameters of the select list.</param>
		/// <param name="columnsPlaceHolder">The place holder to fill with the select list.</param>
		/// <param name="emitDistinct">if set to <c>true</c> DISTINCT may be emitted in SQL.</param>
		/// <param name="distinctPlaceHolder">The place holder for DISTINCT, or null to emit it before the columns.</param>
		/// <param name="hasOutputParameters">true if the select list holds parameters.</param>
		/// <param name="someFieldIsAggregate">true if a field has an aggregate function applied.</param>
		protected void AppendResultsetFieldsToQuery(QueryParameters parameters, QueryFragments queryToFill, IEntityFieldCore[] selectList, IFieldPersistenceInfo[] fieldsPersistenceInfo,
													IRetrievalQuery query, StringPlaceHolder columnsPlaceHolder, bool emitDistinct, StringPlaceHolder distinctPlaceHolder,
													out bool hasOutputParameters, out bool someFieldIsAggregate)
		{
			hasOutputParameters = false;
			someFieldIsAggregate = false;
			QueryFragments columns = new QueryFragments(", ", selectList.Length);
			List<DbParameter> selectListParameters = new List<DbParameter>();
			for(int i = 0; i < selectList.Length; i++)
			{
				IEntityFieldCore field = selectList[i];
				if(field == null)
				{
					continue;
				}
				IFieldPersistenceInfo fieldInfo = fieldsPersistenceInfo == null ? null : fieldsPersistenceInfo[i];
				string fieldName = this.Creator.CreateFieldName(field, fieldInfo, field.Name, DetermineTargetAlias(field, parameters.RelationsToUse), true, selectListParameters);
				string alias = string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias;
				columns.AddFragment(fieldName + " AS " + this.Creator.CreateValidAlias(alias));
				someFieldIsAggregate |= (field.AggregateFunctionToApply != AggregateFunction.None);
			}
			hasOutputParameters = selectListParameters.Count > 0;
			query.AddParameters(selectListParameters);
			string distinct = string.Empty;
			if(!parameters.AllowDuplicates)
			{
				if(emitDistinct && (_distinctWithUnselectedSortFieldsSupported || AllSortFieldsAreInSelectList(parameters.SorterToUse, selectList)))
				{
					distinct = "DISTINCT";
				}
				else
				{
					query.RequiresClientSideDistinctFiltering = true;
				}
			}
			if((distinctPlaceHolder == null) && (distinct.Length > 0))
			{
				columnsPlaceHolder.Value = distinct + " " + columns.ToString();
			}
			else
			{
				columnsPlaceHolder.Value = columns.ToString();
				if(distinctPlaceHolder != null)
				{
					distinctPlaceHolder.Value = distinct;
				}
			}
		}


		/// <summary>
		/// Determines the alias of the target object of the field specified: its object alias or, if it has none, the select list alias of the
		/// relations.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="relations">The relations. Can be null.</param>
		/// <returns>the alias, or an empty string</returns>
		protected string DetermineTargetAlias(IEntityFieldCore field, IRelationCollection relations)
		{
			if((field != null) && !string.IsNullOrEmpty(field.ObjectAlias))
			{
				return field.ObjectAlias;
			}
			if((relations != null) && !string.IsNullOrEmpty(relations.SelectListAlias))
			{
				return relations.SelectListAlias;
			}
			return string.Empty;
		}


		/// <summary>
		/// Appends the FROM clause: the relations if specified, otherwise the object of the first persistence info with the alias of the first field
		/// or, if no projected field names an object, the object of the first field of the filter which names one, with that field's alias (and the
		/// table hints of the creator if emitQueryHints is set). Without any object (e.g. a select of expressions only) no FROM clause is appended.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="selectList">The select list.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos.</param>
		/// <param name="query">The query; receives the parameters of the FROM clause.</param>
		/// <param name="emitQueryHints">if set to <c>true</c> the table hints of the creator are emitted.</param>
		protected void AppendFromClause(QueryParameters parameters, QueryFragments queryToFill, IEntityFieldCore[] selectList, IFieldPersistenceInfo[] fieldsPersistenceInfo,
										IQuery query, bool emitQueryHints)
		{
			if(parameters.RelationsSpecified)
			{
				queryToFill.AddFragment("FROM");
				AppendRelations(parameters.RelationsToUse, queryToFill, query);
				return;
			}
			IFieldPersistenceInfo persistenceInfoOfEntity = fieldsPersistenceInfo == null ? null : fieldsPersistenceInfo.FirstOrDefault(p => (p != null) && !string.IsNullOrEmpty(p.SourceObjectName));
			IEntityFieldCore fieldOfEntity = FirstNonNull(selectList);
			if(persistenceInfoOfEntity == null)
			{
				// no projected field names an object (e.g. only COUNT(*)): the object is the one a field of the filter names.
				fieldOfEntity = FindFieldOfObject(parameters.FilterToUse);
				persistenceInfoOfEntity = fieldOfEntity as IFieldPersistenceInfo;
				if(persistenceInfoOfEntity == null)
				{
					return;
				}
			}
			queryToFill.AddFragments("FROM", this.Creator.CreateObjectName(persistenceInfoOfEntity));
			string targetAlias = DetermineTargetAlias(fieldOfEntity, parameters.RelationsToUse);
			if(targetAlias.Length > 0)
			{
				if(_emitAsKeywordForObjectAliases)
				{
					queryToFill.AddFragment("AS");
				}
				queryToFill.AddFragment(this.Creator.CreateValidAlias(targetAlias));
			}
			if(emitQueryHints)
			{
				string tableHintFragment;
				string temporalPredicateFragment;
				List<DbParameter> temporalPredicateParameters;
				this.Creator.ProduceFromClauseDirectiveFragments(null, out tableHintFragment, out temporalPredicateFragment, out temporalPredicateParameters);
				queryToFill.AddFragment(temporalPredicateFragment);
				queryToFill.AddFragment(tableHintFragment);
				query.AddParameters(temporalPredicateParameters);
			}
		}


		/// <summary>
		/// Appends the WHERE clause for the filter specified, if the filter produces text.
		/// </summary>
		/// <param name="filter">The filter. Can be null.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="query">The query; receives the parameters of the filter.</param>
		protected void AppendWhereClause(IPredicate filter, QueryFragments queryToFill, IQuery query)
		{
			if(filter == null)
			{
				return;
			}
			filter.DatabaseSpecificCreator = this.Creator;
			string filterText = filter.ToQueryText();
			if(string.IsNullOrEmpty(filterText))
			{
				return;
			}
			queryToFill.AddFragments("WHERE", filterText);
			query.AddParameters(filter.Parameters);
		}


		/// <summary>
		/// Appends the GROUP BY clause for the group by collection specified, with its HAVING clause if that produces text.
		/// </summary>
		/// <param name="groupBy">The group by collection. Can be null.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="query">The query; receives the parameters of the clauses.</param>
		protected void AppendGroupByClause(IGroupByCollection groupBy, QueryFragments queryToFill, IQuery query)
		{
			if((groupBy == null) || (groupBy.Count <= 0))
			{
				return;
			}
			groupBy.DatabaseSpecificCreator = this.Creator;
			queryToFill.AddFragments("GROUP BY", groupBy.ToQueryText());
			query.AddParameters(groupBy.Parameters);
			IPredicateExpression having = groupBy.HavingClause;
			if(having == null)
			{
				return;
			}
			having.DatabaseSpecificCreator = this.Creator;
			string havingText = having.ToQueryText(true);
			if(string.IsNullOrEmpty(havingText))
			{
				return;
			}
			queryToFill.AddFragments("HAVING", havingText);
			query.AddParameters(having.Parameters);
		}


		/// <summary>
		/// Appends the queries to union with: each one is created with this engine (so parameter names stay unique) and appended with UNION ALL if
		/// it allows duplicates, otherwise with UNION.
		/// </summary>
		/// <param name="unionedQueries">The queries to union with. Can be null.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="query">The query; receives the parameters of the unioned queries.</param>
		protected void AppendUnionedQueries(List<QueryParameters> unionedQueries, QueryFragments queryToFill, IQuery query)
		{
			if(unionedQueries == null)
			{
				return;
			}
			foreach(QueryParameters unionedQuery in unionedQueries)
			{
				IRetrievalQuery toUnion = CreateSelectDQ(unionedQuery, null);
				queryToFill.AddFragments(unionedQuery.AllowDuplicates ? "UNION ALL" : "UNION", toUnion.Command.CommandText);
				MoveParameters(toUnion, query);
			}
		}


		/// <summary>
		/// Appends the ORDER BY clause for the sort expression specified.
		/// </summary>
		/// <param name="sorter">The sort expression. Can be null.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="query">The query; receives the parameters of the sort expression.</param>
		protected void AppendOrderByClause(ISortExpression sorter, QueryFragments queryToFill, IQuery query)
		{
			if((sorter == null) || (sorter.Count <= 0))
			{
				return;
			}
			sorter.DatabaseSpecificCreator = this.Creator;
			queryToFill.AddFragments("ORDER BY", sorter.ToQueryText());
			query.AddParameters(sorter.Parameters);
		}


		/// <summary>
		/// Appends the relations (the FROM clause elements with their joins) and their custom filter parameters.
		/// </summary>
		/// <param name="relations">The relations.</param>
		/// <param name="queryToFill">The query fragments.</param>
		/// <param name="query">The query; receives the parameters of the relations.</param>
		protected void AppendRelations(IRelationCollection relations, QueryFragments queryToFill, IQuery query)
		{
			relations.DatabaseSpecificCreator = this.Creator;
			queryToFill.AddFragment(relations.ToQueryText());
			query.AddParameters(relations.CustomFilterParameters);
		}


		/// <summary>
		/// Sets the query specified up for paging on the client.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="rowsToSkip">The rows to skip.</param>
		/// <param name="rowsToTake">The rows to take.</param>
		protected static void SetClientSidePaging(IRetrievalQuery query, int rowsToSkip, int rowsToTake)
		{
			query.RequiresClientSidePaging = true;
			query.ManualRowsToSkip = rowsToSkip;
			query.ManualRowsToTake = rowsToTake;
		}


		/// <summary>
		/// Moves the parameters of the source query to the target query (a parameter can be in one command only).
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		protected static void MoveParameters(IQuery source, IQuery target)
		{
			List<DbParameter> toMove = source.Command.Parameters.Cast<DbParameter>().ToList();
			source.Command.Parameters.Clear();
			target.AddParameters(toMove);
		}


		/// <summary>
		/// Gets the name to use for the name specified according to the overwrites specified: the overwrite of the name, else the "*" overwrite,
		/// else the name itself (or null if returnNullIfNoOverwrite is set).
		/// </summary>
		/// <param name="overwrites">The overwrites. Can be null.</param>
		/// <param name="currentName">The current name.</param>
		/// <param name="returnNullIfNoOverwrite">if set to <c>true</c> null is returned when no overwrite applies.</param>
		/// <returns>the name to use</returns>
		internal static string GetNewName(Dictionary<string, string> overwrites, string currentName, bool returnNullIfNoOverwrite)
		{
			string toReturn;
			if((overwrites != null) && (overwrites.Count > 0) && (currentName != null))
			{
				if(overwrites.TryGetValue(currentName, out toReturn) || overwrites.TryGetValue("*", out toReturn))
				{
					return toReturn;
				}
			}
			return returnNullIfNoOverwrite ? null : currentName;
		}


		/// <summary>
		/// Prepares the parameters for query creation: binds the filter, relations, sort and group by clauses to the creator of this engine, and
		/// checks that every field in the select list with an object alias refers to an alias the relations define.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		private void PrepareParameters(QueryParameters parameters)
		{
			if(parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			if(parameters.FilterToUse != null)
			{
				parameters.FilterToUse.DatabaseSpecificCreator = this.Creator;
			}
			if(parameters.RelationsToUse != null)
			{
				parameters.RelationsToUse.DatabaseSpecificCreator = this.Creator;
			}
			if(parameters.SorterToUse != null)
			{
				parameters.SorterToUse.DatabaseSpecificCreator = this.Creator;
			}
			if(parameters.GroupByToUse != null)
			{
				parameters.GroupByToUse.DatabaseSpecificCreator = this.Creator;
				if(parameters.GroupByToUse.HavingClause != null)
				{
					parameters.GroupByToUse.HavingClause.DatabaseSpecificCreator = this.Creator;
				}
			}
			if(!parameters.RelationsSpecified || (parameters.FieldsForQueryAsArray == null))
			{
				return;
			}
			var entityNamesPerAlias = new MultiValueHashtable<string, string>();
			var artificialAliasPerEntity = new Dictionary<string, string>();
			for(int i = 0; i < parameters.RelationsToUse.Count; i++)
			{
				parameters.RelationsToUse[i].GetUsedEntityTypeNamesAndAliases(entityNamesPerAlias, artificialAliasPerEntity);
			}
			foreach(IEntityFieldCore field in parameters.FieldsForQueryAsArray)
			{
				if((field == null) || string.IsNullOrEmpty(field.ObjectAlias) || entityNamesPerAlias.ContainsKey(field.ObjectAlias))
				{
					continue;
				}
				throw new ORMQueryConstructionException(string.Format("The field '{0}' refers to the alias '{1}', which the relations of the query don't define.", field.Name, field.ObjectAlias));
			}
		}


		/// <summary>
		/// Checks the fields and persistence infos of an INSERT or UPDATE query.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos.</param>
		private static void CheckFieldsAndPersistenceInfos(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo)
		{
			if((fields == null) || (fieldsPersistenceInfo == null) || (fields.Length != fieldsPersistenceInfo.Length) || fieldsPersistenceInfo.All(p => p == null))
			{
				throw new ORMQueryConstructionException("The fields and their persistence infos don't match or are empty.");
			}
		}


		/// <summary>
		/// Returns the first non-null field of the array specified.
		/// </summary>
		/// <param name="fields">The fields. Can be null.</param>
		/// <returns>the first non-null field, or null</returns>
		private static IEntityFieldCore FirstNonNull(IEntityFieldCore[] fields)
		{
			return fields == null ? null : fields.FirstOrDefault(f => f != null);
		}


		/// <summary>
		/// Finds the first field of the filter specified (or of its nested predicates) which names an object.
		/// </summary>
		/// <param name="filter">The filter. Can be null.</param>
		/// <returns>the field, or null if there's none</returns>
		private static IEntityFieldCore FindFieldOfObject(IPredicate filter)
		{
			foreach(object element in (filter == null) ? new List<object>() : filter.GetFrameworkElementsInPredicate())
			{
				IEntityFieldCore toReturn = (element is IPredicate) ? FindFieldOfObject((IPredicate)element) : element as IEntityFieldCore;
				IFieldPersistenceInfo persistenceInfo = toReturn as IFieldPersistenceInfo;
				if((persistenceInfo != null) && !string.IsNullOrEmpty(persistenceInfo.SourceObjectName))
				{
					return toReturn;
				}
			}
			return null;
		}


		/// <summary>
		/// Determines whether every field of the sort expression specified is in the select list (same name, containing object and object alias, or
		/// the same alias as a field in the select list).
		/// </summary>
		/// <param name="sorter">The sort expression. Can be null.</param>
		/// <param name="selectList">The select list.</param>
		/// <returns>true if all sort fields are in the select list</returns>
		private static bool AllSortFieldsAreInSelectList(ISortExpression sorter, IEntityFieldCore[] selectList)
		{
			if(sorter == null)
			{
				return true;
			}
			for(int i = 0; i < sorter.Count; i++)
			{
				IEntityFieldCore sortField = sorter[i].FieldToSortCore;
				if(sortField == null)
				{
					continue;
				}
				bool found = selectList.Any(f => (f != null) &&
												 ((string.Equals(f.Name, sortField.Name) && string.Equals(f.ContainingObjectName, sortField.ContainingObjectName) &&
												   string.Equals(f.ObjectAlias ?? string.Empty, sortField.ObjectAlias ?? string.Empty)) ||
												  (!string.IsNullOrEmpty(sortField.Alias) && string.Equals(f.Alias, sortField.Alias))));
				if(!found)
				{
					return false;
				}
			}
			return true;
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the trace switch of the dynamic query engine. A switch set is registered with TraceHelper, so its level can be set by name.
		/// </summary>
		public static TraceSwitch Switch
		{
			get { return _switch; }
			set { _switch = TraceHelper.RegisterSwitch(value); }
		}


		/// <summary>
		/// Gets or sets the command timeout (in seconds) of the commands created. Default: 30.
		/// </summary>
		public static int CommandTimeOut
		{
			get { return _commandTimeOut; }
			set { _commandTimeOut = value; }
		}


		/// <summary>
		/// Gets the function mappings of this engine (.NET methods to SQL). The base has none.
		/// </summary>
		public virtual FunctionMappingStore FunctionMappings
		{
			get { return null; }
		}


		/// <summary>
		/// Gets or sets the creator of this engine. It's created with CreateDbSpecificCreator on first use; a sub query engine is set to the creator
		/// of the outer query, so parameter names stay unique.
		/// </summary>
		protected internal IDbSpecificCreator Creator
		{
			get
			{
				if(_creator == null)
				{
					_creator = CreateDbSpecificCreator();
				}
				return _creator;
			}
			set { _creator = value; }
		}


		/// <summary>
		/// Gets the catalog name overwrites of this engine (from name to new name). The base has none.
		/// </summary>
		protected virtual Dictionary<string, string> CatalogNameOverwrites
		{
			get { return null; }
		}


		/// <summary>
		/// Gets the schema name overwrites of this engine (from name to new name). The base has none.
		/// </summary>
		protected virtual Dictionary<string, string> SchemaNameOverwrites
		{
			get { return null; }
		}
		#endregion
	}
}
