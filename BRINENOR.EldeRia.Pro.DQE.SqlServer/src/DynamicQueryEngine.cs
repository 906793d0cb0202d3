using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;

namespace BRINENOR.EldeRia.Pro.DQE.SqlServer
{
	/// <summary>
	/// Dynamic query engine for SQL Server (2000, 2005, 2012 and up) and SQL Server CE (3.5, 4.0). Produces TOP(n) row limitation, paging with
	/// ROW_NUMBER() (2005) or OFFSET / FETCH (2012, CE 4.0), INSERT queries which read back the identity value, and applies the catalog and schema
	/// name overwrites configured with <see cref="SQLServerDQEConfiguration"/>.
	/// </summary>
	public class DynamicQueryEngine : SqlServerDynamicQueryEngineBase
	{
		#region Class Member Declarations
		private const string RowNumberColumnName = "__rowcnt";
		private const string PagingSetAlias = "_tmpSet";
		private static readonly FunctionMappingStore _functionMappings = new FunctionMappingStore();
		private static Dictionary<string, string> _catalogNameOverwrites = new Dictionary<string, string>();
		private static Dictionary<string, string> _schemaNameOverwrites = new Dictionary<string, string>();
		private SqlServerCompatibilityLevel? _compatibilityLevel;
		#endregion


		#region Class Constructors
		/// <summary>
		/// Static CTor. Sets up the trace switch and the function mappings.
		/// </summary>
		static DynamicQueryEngine()
		{
			DynamicQueryEngineBase.Switch = new TraceSwitch("SqlServerDQE", "Tracer for SQL Server Dynamic Query Engine");
			CreateFunctionMappingStore();
		}


		/// <summary>
		/// CTor
		/// </summary>
		public DynamicQueryEngine()
		{
		}
		#endregion


		#region Class Method Declarations
		/// <summary>
		/// Configures the engine with the configuration specified. Only the settings which have a value are applied; catalog and schema name
		/// overwrites replace the ones configured earlier.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		internal static void Configure(SQLServerDQEConfiguration configuration)
		{
			if(configuration == null)
			{
				return;
			}
			if(configuration.TraceLevel.HasValue)
			{
				DynamicQueryEngineBase.Switch.Level = configuration.TraceLevel.Value;
			}
			if(configuration.ArithAbortOn.HasValue)
			{
				SqlServerDynamicQueryEngineBase.ArithAbortOn = configuration.ArithAbortOn.Value;
			}
			_catalogNameOverwrites = new Dictionary<string, string>(configuration.CatalogNameOverwrites);
			_schemaNameOverwrites = new Dictionary<string, string>(configuration.SchemaNameOverwrites);
			DbProviderFactoryInfo.MergeDbProviderFactories(configuration.DbProviderFactories);
			SqlServerSpecificCreator.RegisterDbProviderFactoryInvariantNames(configuration.DbProviderFactories);
			if(configuration.DefaultCompatibilityLevel.HasValue)
			{
				SqlServerDynamicQueryEngineBase.CompatibilityLevel = configuration.DefaultCompatibilityLevel.Value;
			}
			// creators made outside an engine (e.g. by a generated layer for its connections) use the provider factory just configured.
			SqlServerSpecificCreator.SetDefaultDbProviderFactoryParameterData(SqlServerDynamicQueryEngineBase.CompatibilityLevel);
		}


		/// <summary>
		/// Determines whether the compatibility level specified is a SQL Server CE level.
		/// </summary>
		/// <param name="compatibilityLevel">The compatibility level.</param>
		/// <returns>true for SqlServerCE35 and SqlServerCE40</returns>
		internal static bool IsCe(SqlServerCompatibilityLevel compatibilityLevel)
		{
			return (compatibilityLevel == SqlServerCompatibilityLevel.SqlServerCE35) || (compatibilityLevel == SqlServerCompatibilityLevel.SqlServerCE40);
		}


		/// <summary>
		/// Creates the SELECT query: SELECT [DISTINCT] [TOP(n) [WITH TIES]] fields FROM ... [WHERE] [GROUP BY] [HAVING] [UNION] [ORDER BY].
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="emitQueryHints">if set to <c>true</c> the table hints of the creator are emitted.</param>
		/// <returns>the query</returns>
		protected override IRetrievalQuery CreateSelectDQImpl(QueryParameters parameters, DbConnection connectionToUse, bool emitQueryHints = true)
		{
			return CreateSelectQuery(parameters, connectionToUse, emitQueryHints, null);
		}


		/// <summary>
		/// Creates the SELECT query for a page of rows: with OFFSET / FETCH on 2012 and CE 4.0; with ROW_NUMBER() on 2005 (if the query has no
		/// DISTINCT and no UNION); otherwise the first RowsToSkip + RowsToTake rows are fetched with TOP and paged on the client.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <returns>the query</returns>
		protected override IRetrievalQuery CreatePagingSelectDQ(QueryParameters parameters, DbConnection connectionToUse)
		{
			int rowsToSkip = parameters.RowsToSkip;
			int rowsToTake = parameters.RowsToTake;
			if(rowsToSkip <= 0)
			{
				return CreateSelectDQImpl(parameters, connectionToUse, true);
			}
			SqlServerCompatibilityLevel level = this.CompatibilityLevel;
			RetrievalQuery toReturn;
			try
			{
				if((level == SqlServerCompatibilityLevel.SqlServer2012) || (level == SqlServerCompatibilityLevel.SqlServerCE40))
				{
					parameters.RowsToTake = 0;
					toReturn = CreateSelectQuery(parameters, connectionToUse, true, null);
					if(toReturn.RequiresClientSideDistinctFiltering)
					{
						SetClientSidePaging(toReturn, rowsToSkip, rowsToTake);
					}
					else
					{
						string pagingQuery = toReturn.Command.CommandText + (parameters.SortClauseSpecified ? string.Empty : " ORDER BY (SELECT NULL)") +
											 string.Format(" OFFSET {0} ROWS", rowsToSkip) + (rowsToTake > 0 ? string.Format(" FETCH NEXT {0} ROWS ONLY", rowsToTake) : string.Empty);
						toReturn.SetCommandText(pagingQuery);
					}
				}
				else if((level == SqlServerCompatibilityLevel.SqlServer2005) && parameters.AllowDuplicates && (parameters.UnionedQueries.Count == 0))
				{
					parameters.RowsToTake = 0;
					string rowNumberOrderBy = "(SELECT NULL)";
					List<DbParameter> sorterParameters = null;
					if(parameters.SortClauseSpecified)
					{
						parameters.SorterToUse.DatabaseSpecificCreator = this.Creator;
						rowNumberOrderBy = parameters.SorterToUse.ToQueryText();
						sorterParameters = parameters.SorterToUse.Parameters;
					}
					toReturn = CreateSelectQuery(parameters, connectionToUse, true, rowNumberOrderBy);
					toReturn.AddParameters(sorterParameters);
					string rowNumberColumn = this.Creator.CreateValidAlias(PagingSetAlias) + "." + this.Creator.CreateValidAlias(RowNumberColumnName);
					string pagingQuery = string.Format("SELECT * FROM ({0}) {1} WHERE {2} > {3}", toReturn.Command.CommandText, this.Creator.CreateValidAlias(PagingSetAlias),
													   rowNumberColumn, rowsToSkip);
					if(rowsToTake > 0)
					{
						pagingQuery += string.Format(" AND {0} <= {1}", rowNumberColumn, rowsToSkip + rowsToTake);
					}
					toReturn.SetCommandText(pagingQuery + " ORDER BY " + rowNumberColumn + " ASC");
				}
				else
				{
					parameters.RowsToTake = rowsToTake > 0 ? rowsToSkip + rowsToTake : 0;
					toReturn = CreateSelectQuery(parameters, connectionToUse, true, null);
					SetClientSidePaging(toReturn, rowsToSkip, rowsToTake);
				}
			}
			finally
			{
				parameters.RowsToTake = rowsToTake;
			}
			TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose, toReturn, "Generated Sql query");
			return toReturn;
		}


		/// <summary>
		/// Fills the query specified for a single target INSERT. The identity field (persistence info IsIdentity or an identity sequence name) isn't
		/// inserted; its value is read back into an output parameter with SELECT @p=SCOPE_IDENTITY() (or the sequence name specified, e.g. @@IDENTITY),
		/// which is related to the field so ReflectOutputValuesInRelatedFields writes it into the field. On SQL Server CE the identity value is read
		/// by a sequence query run after the INSERT. Without columns to insert, DEFAULT VALUES is inserted.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="fieldsPersistenceInfo">The persistence infos of the fields.</param>
		/// <param name="query">The query to fill.</param>
		/// <param name="fieldToParameter">The parameter created per field.</param>
		protected override void CreateSingleTargetInsertDQ(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo, IActionQuery query, Dictionary<IEntityFieldCore, DbParameter> fieldToParameter)
		{
			TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSingleTargetInsertDQ", "Method Enter");
			QueryFragments queryToFill = new QueryFragments();
			queryToFill.AddFragments("INSERT INTO", this.Creator.CreateObjectName(fieldsPersistenceInfo.First(p => p != null)));
			QueryFragments columnNameFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields.Length);
			StringPlaceHolder valuesKeyword = queryToFill.AddPlaceHolder();
			QueryFragments valueFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields.Length);
			bool isCe = IsCe(this.CompatibilityLevel);
			DbParameter identityParameter = null;
			string identityRetrieval = string.Empty;
			for(int i = 0; i < fields.Length; i++)
			{
				IEntityFieldCore field = fields[i];
				IFieldPersistenceInfo fieldInfo = fieldsPersistenceInfo[i];
				if((field == null) || (fieldInfo == null))
				{
					continue;
				}
				if(fieldInfo.IsIdentity || !string.IsNullOrEmpty(fieldInfo.IdentityValueSequenceName))
				{
					identityParameter = this.Creator.CreateParameter(field, fieldInfo, ParameterDirection.Output);
					if(!isCe)
					{
						query.AddParameter(identityParameter);
					}
					query.AddParameterFieldRelation(field, identityParameter, fieldInfo.TypeConverterToUse, false);
					fieldToParameter[field] = identityParameter;
					identityRetrieval = string.IsNullOrEmpty(fieldInfo.IdentityValueSequenceName) ? "SCOPE_IDENTITY()" : fieldInfo.IdentityValueSequenceName;
					continue;
				}
				if(!CheckIfFieldNeedsInsertAction(field))
				{
					continue;
				}
				columnNameFragments.AddFragment(this.Creator.CreateFieldNameSimple(fieldInfo, field.Name));
				AppendFieldToValueFragmentsForInsert(query, fieldToParameter, valueFragments, field, fieldInfo);
			}
			valuesKeyword.Value = columnNameFragments.Count > 0 ? "VALUES" : "DEFAULT VALUES";
			string queryText = queryToFill.ToString();
			if(identityParameter != null)
			{
				if(isCe)
				{
					// SQL Server CE runs one statement per command: the identity value is read after the INSERT on the same connection.
					query.AddSequenceRetrievalQuery(CreateCommand("SELECT " + identityRetrieval, query.Connection), false).AddSequenceParameter(identityParameter);
				}
				else
				{
					queryText += ";SELECT " + identityParameter.ParameterName + "=" + identityRetrieval;
				}
			}
			query.SetCommandText(FinalizeInsertOrUpdateCommandText(queryText));
			TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose, query, "Generated Sql query");
			TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSingleTargetInsertDQ", "Method Exit");
		}


		/// <summary>
		/// Prefixes the INSERT or UPDATE text with SET ARITHABORT ON if ArithAbortOn is set (not on SQL Server CE).
		/// </summary>
		/// <param name="queryText">The query text.</param>
		/// <returns>the command text</returns>
		protected override string FinalizeInsertOrUpdateCommandText(string queryText)
		{
			if(SqlServerDynamicQueryEngineBase.ArithAbortOn && !IsCe(this.CompatibilityLevel))
			{
				return "SET ARITHABORT ON;" + queryText;
			}
			return queryText;
		}


		/// <summary>
		/// Creates the SQL Server creator for the compatibility level of this engine: the SQL Server CE creator for the CE levels.
		/// </summary>
		/// <returns>a new creator</returns>
		/// <exception cref="ORMGeneralOperationException">when the provider factory of the compatibility level isn't registered.</exception>
		protected override IDbSpecificCreator CreateDbSpecificCreator()
		{
			SqlServerCompatibilityLevel level = this.CompatibilityLevel;
			SqlServerSpecificCreator toReturn = IsCe(level) ? new SqlServerCeSpecificCreator() : new SqlServerSpecificCreator();
			toReturn.ActiveCompatibilityLevel = level;
			toReturn.SetDbProviderFactoryParameterData(level);
			return toReturn;
		}


		/// <summary>
		/// Creates the SELECT query; if rowNumberOrderBy is specified, a ROW_NUMBER() OVER(ORDER BY rowNumberOrderBy) column is added to the select
		/// list and the ORDER BY clause is left out (the paging query orders on the row number).
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="connectionToUse">The connection to use.</param>
		/// <param name="emitQueryHints">if set to <c>true</c> the table hints of the creator are emitted.</param>
		/// <param name="rowNumberOrderBy">The ORDER BY text of the row number column, or null.</param>
		/// <returns>the query</returns>
		private RetrievalQuery CreateSelectQuery(QueryParameters parameters, DbConnection connectionToUse, bool emitQueryHints, string rowNumberOrderBy)
		{
			TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSelectDQ", "Method Enter");
			RetrievalQuery toReturn = new RetrievalQuery(connectionToUse, CreateCommand(connectionToUse));
			QueryFragments queryToFill = new QueryFragments();
			queryToFill.AddFragment("SELECT");
			StringPlaceHolder distinctClause = queryToFill.AddPlaceHolder();
			StringPlaceHolder rowsToTakeClause = queryToFill.AddPlaceHolder();
			StringPlaceHolder columnsClause = queryToFill.AddPlaceHolder();

			IEntityFieldCore[] selectList = parameters.FieldsForQueryAsArray;
			IFieldPersistenceInfo[] fieldPersistenceInfos = parameters.FieldPersistenceInfosForQuery;
			CheckSelectListAndPersistenceInfoForSelect(selectList, fieldPersistenceInfos);
			bool hasOutputParameters;
			bool someFieldIsAggregate;
			AppendResultsetFieldsToQuery(parameters, queryToFill, selectList, fieldPersistenceInfos, toReturn, columnsClause, true, distinctClause, out hasOutputParameters, out someFieldIsAggregate);
			if(rowNumberOrderBy != null)
			{
				columnsClause.Value += string.Format(", ROW_NUMBER() OVER(ORDER BY {0}) AS {1}", rowNumberOrderBy, this.Creator.CreateValidAlias(RowNumberColumnName));
			}
			if(parameters.RowsToTake > 0)
			{
				if(toReturn.RequiresClientSideDistinctFiltering)
				{
					// the duplicates are filtered on the client, so the rows can't be limited in the query
					toReturn.RequiresClientSideLimitation = true;
					toReturn.ManualRowsToTake = parameters.RowsToTake;
					toReturn.MaxNumberOfItemsToReturnClientSide = parameters.RowsToTake;
				}
				else
				{
					string top = this.CompatibilityLevel == SqlServerCompatibilityLevel.SqlServer2000 ? "TOP " + parameters.RowsToTake : "TOP(" + parameters.RowsToTake + ")";
					rowsToTakeClause.Value = (parameters.WithTies && parameters.SortClauseSpecified) ? top + " WITH TIES" : top;
				}
			}
			AppendFromClause(parameters, queryToFill, selectList, fieldPersistenceInfos, toReturn, emitQueryHints);
			AppendWhereClause(parameters.FilterToUse, queryToFill, toReturn);
			AppendGroupByClause(parameters.GroupByToUse, queryToFill, toReturn);
			AppendUnionedQueries(parameters.UnionedQueries, queryToFill, toReturn);
			if(rowNumberOrderBy == null)
			{
				AppendOrderByClause(parameters.SorterToUse, queryToFill, toReturn);
			}
			toReturn.SetCommandText(queryToFill.ToString());
			TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose, toReturn, "Generated Sql query");
			TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSelectDQ", "Method Exit");
			return toReturn;
		}


		/// <summary>
		/// Creates the function mappings of .NET methods to T-SQL.
		/// </summary>
		private static void CreateFunctionMappingStore()
		{
			_functionMappings.Add(new FunctionMapping(typeof(Array), "get_Length", 0, "DATALENGTH({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(bool), "Negate", 1, "NOT ({0}=1)"));
			_functionMappings.Add(new FunctionMapping(typeof(bool), "ToString", 0, "CASE WHEN ({0})=1 THEN 'True' ELSE 'False' END"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToBoolean", 1, "CONVERT(BIT, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToChar", 1, "CONVERT(NCHAR(1), {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDateTime", 1, "CONVERT(DATETIME, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDecimal", 1, "CONVERT(DECIMAL(38, 10), {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDouble", 1, "CONVERT(FLOAT, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt16", 1, "CONVERT(SMALLINT, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt32", 1, "CONVERT(INT, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt64", 1, "CONVERT(BIGINT, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToSingle", 1, "CONVERT(REAL, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Convert), "ToString", 1, "CONVERT(NVARCHAR(4000), {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddDays", 1, "DATEADD(day, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddHours", 1, "DATEADD(hour, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMilliseconds", 1, "DATEADD(millisecond, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMinutes", 1, "DATEADD(minute, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMonths", 1, "DATEADD(month, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddSeconds", 1, "DATEADD(second, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddYears", 1, "DATEADD(year, {1}, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "Compare", 2, "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Date", 0, "DATEADD(dd, DATEDIFF(dd, 0, {0}), 0)"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Day", 0, "DAY({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_DayOfWeek", 0, "(DATEPART(dw, {0}) - 1)"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_DayOfYear", 0, "DATEPART(dy, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Hour", 0, "DATEPART(hh, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Millisecond", 0, "DATEPART(ms, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Minute", 0, "DATEPART(mi, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Month", 0, "MONTH({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Second", 0, "DATEPART(ss, {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Year", 0, "YEAR({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Add", 2, "({0} + {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Compare", 2, "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Divide", 2, "({0} / {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Multiply", 2, "({0} * {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Negate", 1, "(-1 * {0})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Remainder", 2, "({0} % {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(decimal), "Subtract", 2, "({0} - {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Abs", 1, "ABS({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Acos", 1, "ACOS({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Asin", 1, "ASIN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Atan", 1, "ATAN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Atan2", 2, "ATN2({0}, {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Ceiling", 1, "CEILING({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Cos", 1, "COS({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Exp", 1, "EXP({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Floor", 1, "FLOOR({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Log", 1, "LOG({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Log10", 1, "LOG10({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Pow", 2, "POWER({0}, {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Round", 1, "ROUND({0}, 0)"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Round", 2, "ROUND({0}, {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Sign", 1, "SIGN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Sin", 1, "SIN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Sqrt", 1, "SQRT({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Tan", 1, "TAN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(Math), "Truncate", 1, "ROUND({0}, 0, 1)"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Compare", 2, "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Concat", 2, "({0} + {1})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "IndexOf", 1, "(CHARINDEX({1}, {0}) - 1)"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Replace", 2, "REPLACE({0}, {1}, {2})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Substring", 1, "SUBSTRING({0}, {1} + 1, LEN({0}))"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Substring", 2, "SUBSTRING({0}, {1} + 1, {2})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "ToLower", 0, "LOWER({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "ToUpper", 0, "UPPER({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "Trim", 0, "LTRIM(RTRIM({0}))"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "TrimEnd", 0, "RTRIM({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "TrimStart", 0, "LTRIM({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(string), "get_Length", 0, "LEN({0})"));
			_functionMappings.Add(new FunctionMapping(typeof(object), "IIF", 3, "CASE WHEN {0}=1 THEN {1} ELSE {2} END"));
			_functionMappings.Add(new FunctionMapping(typeof(object), "IIF_Bool", 3, "(CASE WHEN {0}=1 THEN {1} ELSE {2} END)=1"));
			_functionMappings.Add(new FunctionMapping(typeof(object), "BooleanInProjectionWrapper", 1, "CASE WHEN {0} THEN 1 ELSE 0 END"));
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the compatibility level of this engine. If not set, the static default (SqlServerDynamicQueryEngineBase.CompatibilityLevel)
		/// is used. Setting it makes the engine create a new creator for the level on next use.
		/// </summary>
		internal new SqlServerCompatibilityLevel CompatibilityLevel
		{
			get { return _compatibilityLevel ?? SqlServerDynamicQueryEngineBase.CompatibilityLevel; }
			set
			{
				_compatibilityLevel = value;
				this.Creator = null;
			}
		}


		/// <summary>
		/// Gets the function mappings of .NET methods to T-SQL.
		/// </summary>
		public override FunctionMappingStore FunctionMappings
		{
			get { return _functionMappings; }
		}


		/// <summary>
		/// Gets the catalog name overwrites configured.
		/// </summary>
		protected override Dictionary<string, string> CatalogNameOverwrites
		{
			get { return _catalogNameOverwrites; }
		}


		/// <summary>
		/// Gets the schema name overwrites configured.
		/// </summary>
		protected override Dictionary<string, string> SchemaNameOverwrites
		{
			get { return _schemaNameOverwrites; }
		}
		#endregion
	}
}
