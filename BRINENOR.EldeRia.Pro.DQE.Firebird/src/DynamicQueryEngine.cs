using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

using BRINENOR.EldeRia.Pro.ORMSupportClasses;
using BRINENOR.EldeRia.Pro.QuerySpec;

namespace BRINENOR.EldeRia.Pro.DQE.Firebird
{
    /// <summary>
    /// Dynamic query engine for Firebird.
    /// </summary>
    public class DynamicQueryEngine : DynamicQueryEngineBase
    {
        #region Class Member Declarations

        /// <summary>
        /// These are static, so every DynamicQueryEngine instance in the process shares them, and a
        /// change affects all queries built afterwards.
        /// </summary>
        private static bool _triggerSequences;
        private static readonly FunctionMappingStore _functionMappings = new FunctionMappingStore();
        private static bool _caseInsensitiveNames;
        /// <summary>
        /// The Firebird databasecompatibility level. The DQE uses this level to determine how 
        /// to translate an EldeRia Pro query to a Firebird query. By default the DQE is configured
        /// with the Version20 compatibility level, however a version 1.x level can also be set.
        /// </summary>
        public static FirebirdCompatibilityLevel CompatibilityLevel = FirebirdCompatibilityLevel.Version20;

        #endregion

        /// <summary>
        /// CTor
        /// </summary>
        public DynamicQueryEngine() : base(false, false, false)
        {
        }


        /// <summary>
        /// Static CTor. Used to initialize the DQE.
        /// </summary>
        static DynamicQueryEngine()
        {
            // The trace switch is static and shared by all instances. Configure can change its
            // level later.
            DynamicQueryEngineBase.Switch = new TraceSwitch("FirebirdDQE", "Tracer for Firebird Dynamic Query Engine");

            _triggerSequences = false;
            // This is set again in Configure, after provider factories are merged.
            FirebirdSpecificCreator.SetDbProviderFactoryParameterData("FirebirdSql.Data.FirebirdClient", "FirebirdSql.Data.FirebirdClient.FbDbType", "FbDbType");

            // appSettings values override the defaults set above. Convert.ToBoolean accepts only
            // "true" or "false", ignoring case. Any other text throws inside the static
            // constructor, which surfaces as a TypeInitializationException and leaves the type
            // unusable.
            object whatever = ConfigurationManager.AppSettings["FirebirdTriggerSequences"];
            if (whatever != null)
            {
                _triggerSequences = Convert.ToBoolean(whatever);
            }
            whatever = ConfigurationManager.AppSettings["FirebirdDQECompatibilityLevel"];
            if (whatever != null)
            {
                // The setting must be a number that Convert.ToInt32 accepts. It is cast straight
                // to the enum without a range check.
                CompatibilityLevel = (FirebirdCompatibilityLevel)Convert.ToInt32(whatever);
            }
            whatever = ConfigurationManager.AppSettings["FirebirdCaseInsensitiveNames"];
            if (whatever != null)
            {
                _caseInsensitiveNames = Convert.ToBoolean(whatever);
            }

            CreateFunctionMappingStore();
        }


        /// <summary>
        /// Configures the DQE with the specified <see cref="FirebirdDQEConfiguration"/>. This method is called
        /// during initialization of the adapter framework.
        /// </summary>
        /// <param name="configuration">The configuration to use for the DQE.</param>
        internal static void Configure(FirebirdDQEConfiguration configuration)
        {
            // A null configuration changes nothing. Otherwise only settings that have a value
            // override what the static constructor set.
            if(configuration == null)
            {
                return;
            }
            // The static constructor always runs before this static method, so values set here win
            // over the appSettings values.
            if(configuration.DefaultCompatibilityLevel.HasValue)
            {
                CompatibilityLevel = configuration.DefaultCompatibilityLevel.Value;
            }
            if(configuration.CaseInsensitiveNames.HasValue)
            {
                _caseInsensitiveNames = configuration.CaseInsensitiveNames.Value;
            }
            if(configuration.TriggerSequences.HasValue)
            {
                _triggerSequences = configuration.TriggerSequences.Value;
            }
            if(configuration.TraceLevel.HasValue)
            {
                Switch.Level = configuration.TraceLevel.Value;
            }

            DbProviderFactoryInfo.MergeDbProviderFactories(configuration.DbProviderFactories);
            // in case one of the adapter-specific technologies was present with a different provider factory.
            FirebirdSpecificCreator.SetDbProviderFactoryParameterData("FirebirdSql.Data.FirebirdClient", "FirebirdSql.Data.FirebirdClient.FbDbType", "FbDbType");
        }


        /// <summary>
        /// Creates a SqlQuery instance for an InsertDQ with a single target, which is different
        /// than other INSERT queries as it includes sequence retrieval, if required by the entity type. This method doesn't do anything else.
        /// </summary>
        /// <param name="fields">The fields which contain field values to create the query for</param>
        /// <param name="fieldsPersistenceInfo">the persistence info objects for the fields, which will point to a target persistence object</param>
        /// <param name="query">The query object which has to be populated by this method.</param>
        /// <param name="fieldToParameter">The field to parameter dictionary, with the mappings of field to parameters made so far</param>
        protected override void CreateSingleTargetInsertDQ(IEntityFieldCore[] fields, IFieldPersistenceInfo[] fieldsPersistenceInfo, IActionQuery query, Dictionary<IEntityFieldCore, DbParameter> fieldToParameter)
        {
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSingleTargetInsertDQ", "Method Enter");
            QueryFragments queryToFill = new QueryFragments();
            queryToFill.AddFragments("INSERT INTO", Creator.CreateObjectName(fieldsPersistenceInfo[0]));
            QueryFragments columnNameFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields == null ? 0 : fields.Length);
            queryToFill.AddFragment("VALUES");
            QueryFragments valueFragments = queryToFill.AddCommaDelimitedQueryFragments(true, fields == null ? 0 : fields.Length);

            // append 'returning' clause
            QueryFragments returningFragments = new QueryFragments();
            returningFragments.AddFragment("RETURNING");
            QueryFragments returningArguments = returningFragments.AddCommaDelimitedQueryFragments(false, 4);

            // put parameters in place of field value fragments.
            DbParameter txidParameter = null;
            for(int i = 0; i < fields.Length; i++)
            {
                IEntityFieldCore field = fields[i];
                IFieldPersistenceInfo fieldInfo = fieldsPersistenceInfo[i];
                // A field with a sequence is always part of the INSERT, even if it was not
                // changed. Other fields are skipped unless they need an insert action.
                bool hasSequence = !string.IsNullOrEmpty(fieldInfo.IdentityValueSequenceName);
                if(!hasSequence && !CheckIfFieldNeedsInsertAction(field))
                {
                    continue;
                }

                // add the field name to the columns to insert into, unless it's the sequence which isn't  
                // required and there's already another sequence targeted. In that case, the database itself
                // will provide the default value for the field, thus it doesn't have to be inserted. It 
                // has to be returned, however.
                string fieldName = Creator.CreateFieldNameSimple(fieldInfo, field.Name);
                bool appendFieldToColumnFragments = true;
                if(hasSequence)
                {
                    // a field with a sequence for its default value. Make the field a parameter with 
                    // output direction, so it can be fetched without running another query.
                    DbParameter sequenceParameter = Creator.CreateParameter(field, fieldInfo, ParameterDirection.Output);
                    query.AddParameter(sequenceParameter);
                    query.AddParameterFieldRelation(field, sequenceParameter, fieldInfo.TypeConverterToUse, false);

                    string sequenceName = Creator.CreateValidAlias(fieldInfo.IdentityValueSequenceName);

                    if(DynamicQueryEngine.CompatibilityLevel == FirebirdCompatibilityLevel.Version1_5)
                    {
                        // Version 1.5. 
                        // 
                        // The sequence value is obtained by a separate sequence retrieval query, which runs on the
                        // same connection as the query executing connection. The value is passed into the
                        // INSERT query through an input parameter and also returned through the sequence parameter.

                        txidParameter = Creator.CreateParameter(field, fieldInfo, ParameterDirection.Input);
                        query.AddParameter(txidParameter);
                        // In 1.5 mode the sequence column is inserted through an input parameter,
                        // and no RETURNING argument is added for it.
                        valueFragments.AddFragment(txidParameter.ParameterName);
                        query.AddSequenceRetrievalQuery(
                            CreateCommand(
                                string.Format("SELECT GEN_ID({0}, {1}) FROM RDB$DATABASE;", sequenceName,
                                              _triggerSequences ? "0" : "1"), query.Connection),
                            !_triggerSequences).
                            AddSequenceParameter(txidParameter).AddSequenceParameter(sequenceParameter);
                    }
                    else
                    {
                        // Version 2.0 or higher. The field will be returned to us in the RETURNING clause of the INSERT query instead of executing inline SQL
                        // as done in Version 1.5

                        // if the default value is set to SQL$DEFAULT, we don't add a value, thus the default
                        // for the column is set by the RDBMS.
                        if(fieldInfo.IdentityValueSequenceName.Equals("SQL$DEFAULT", StringComparison.OrdinalIgnoreCase))
                        {
                            returningArguments.AddFragment(fieldName);
                            // SQL$DEFAULT adds no value fragment, so the column must stay out of
                            // the column list too. Otherwise the column and VALUES lists would
                            // differ in length. The column is only read back through RETURNING.
                            appendFieldToColumnFragments = false;
                        }
                        else
                        {
                            // the NULL will be ignored. The GEN_ID(sequencename, 1) sets the field value to the next 
                            // value from the seqeunce.
                            valueFragments.AddFragment(_triggerSequences ? "NULL" : string.Format("GEN_ID({0}, 1)", sequenceName));
                            returningArguments.AddFragment(fieldName);
                        }

                        // important that this is set to that the dataobjectcore signals that the contents of the 
                        // query results needs to be inspected and put back into the fields. 
                        query.ForcedReturnValue = 1;
                    }

                    // Dictionary.Add throws if the same field object already has a parameter
                    // mapped.
                    fieldToParameter.Add(field, sequenceParameter);
                }
                else
                {
                    // regular field, no default.
                    // Append the field to the value fragments. This will be done as a parameter if required 
                    base.AppendFieldToValueFragmentsForInsert(query, fieldToParameter, valueFragments, field, fieldInfo);
                }

                if(appendFieldToColumnFragments)
                {
                    columnNameFragments.AddFragment(fieldName);
                }
            }

            // check if there are returningarguments. If so, add them to the query.
            if(returningArguments.Count > 0)
            {
                queryToFill.AddExistingQueryFragments(returningFragments);
            }

            query.SetCommandText(queryToFill.ToString());

            TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose, query, "Generated Sql query");
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSingleTargetInsertDQ", "Method Exit");
        }


        /// <summary>
        /// Creates the select DQ, internal implementation, which emits a query (hints) or not
        /// based on the boolean value specified. 
        /// </summary>
        /// <param name="parameters">A partially filled QueryParameters container, containing all DQE parameters excluding factories and other DQE specific objects.</param>
        /// <param name="connectionToUse">The connection to use for the query.</param>
        /// <param name="emitQueryHints">if set to <c>true</c>, the query returned will include query hints.</param>
        /// <returns>Preperated IRetrievalQuery instance</returns>
        protected override IRetrievalQuery CreateSelectDQImpl(QueryParameters parameters, DbConnection connectionToUse, bool emitQueryHints=true)
        {
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSelectDQ", "Method Enter");
            ArgumentVerifier.CantBeNull(parameters, "parameters");

            // create a target specific query object
            RetrievalQuery toReturn = new RetrievalQuery(connectionToUse, CreateCommand(connectionToUse));

            QueryFragments queryToFill = new QueryFragments();
            queryToFill.AddFragment("SELECT");
            // These placeholders keep fixed spots right after SELECT. The FIRST n and the column
            // list can then be filled in later, after the field list is known.
            StringPlaceHolder rowsToTakeValue = queryToFill.AddPlaceHolder();
            StringPlaceHolder columnsClause = queryToFill.AddPlaceHolder();

            // Construct the query to execute. First get the fieldlist for the 
            // query's element list.
            IEntityFieldCore[] selectList = parameters.FieldsForQueryAsArray;
            IFieldPersistenceInfo[] fieldPersistenceInfos = parameters.FieldPersistenceInfosForQuery;
            DynamicQueryEngineBase.CheckSelectListAndPersistenceInfoForSelect(selectList, fieldPersistenceInfos);

            // append the fields with aliases to the query and to the query columns
            bool hasOutputParameters;
            bool someFieldIsAggregate;
            AppendResultsetFieldsToQuery(parameters, queryToFill, selectList, 
                fieldPersistenceInfos, toReturn, columnsClause, true, null, out hasOutputParameters, out someFieldIsAggregate);

            queryToFill.AddFragment("FROM");

            // This runs after the resultset fields are appended, because it depends on the
            // output-parameter and aggregate flags that call produces.
            if(parameters.RowsToTake > 0)
            {
                // FIRST n goes into the SQL unless the select holds an aggregate, has no output
                // parameters, no GROUP BY and no duplicates allowed. In that one case the row
                // limit is applied on the client instead.
                if(hasOutputParameters || !someFieldIsAggregate || parameters.GroupBySpecified || parameters.AllowDuplicates)
                {
                    rowsToTakeValue.Value = "FIRST " + parameters.RowsToTake;
                }
                else
                {
                    // manual handling
                    toReturn.RequiresClientSideLimitation = true;
                    toReturn.ManualRowsToTake = parameters.RowsToTake;
                }
            }

            // FROM: construct the FROM clause. First check if relations are specified, if not create a from clause based
            // on the entity targeted.
            if(parameters.RelationsSpecified)
            {
                // relations are specified
                queryToFill.AddFragment(parameters.RelationsToUse.ToQueryText());
                // add parameters in the related custom filters.
                toReturn.AddParameters(((RelationCollection)parameters.RelationsToUse).CustomFilterParameters);
            }
            else
            {
                // Create the FROM clause with a regular object : not view.
                // Grab the persistence info of the entity for which to create the query
                // First collapse the IFieldPersistenceInfo
                IFieldPersistenceInfo persistenceInfoOfEntity = fieldPersistenceInfos.FirstOrDefault(p => p != null);
                // The first non-null persistence info decides the source object. An empty source
                // name falls back to RDB$DATABASE.
                if((persistenceInfoOfEntity != null) && (persistenceInfoOfEntity.SourceObjectName.Length > 0))
                {
                    queryToFill.AddFragment(Creator.CreateObjectName(persistenceInfoOfEntity));
                    // if the entity has an alias and it's not a view, add it too.
                    string targetAlias = DetermineTargetAlias(selectList[0], parameters.RelationsToUse   );
                    if(targetAlias.Length > 0)
                    {
                        queryToFill.AddFragment(Creator.CreateValidAlias(targetAlias));
                    }
                }
                else
                {
                    // With no source object, the select runs against RDB$DATABASE. This Firebird
                    // system table holds one row, so selecting constant expressions returns a
                    // single row.
                    queryToFill.AddFragment("RDB$DATABASE");
                }
            }
            // WHERE: append the filter clause: WHERE [built up string as passed in to the filter object]
            AppendWhereClause(parameters.FilterToUse, queryToFill, toReturn);

            // GROUP BY: append any GROUP BY clause if available, otherwise do nothing.
            AppendGroupByClause(parameters.GroupByToUse, queryToFill, toReturn);

            // UNION: append optional unioned queries
            AppendUnionedQueries(parameters.UnionedQueries, queryToFill, toReturn);

            // ORDER BY [sortExpression]: append any ORDER BY clause if available, otherwise do nothing.
            AppendOrderByClause(parameters.SorterToUse, queryToFill, toReturn);

            toReturn.SetCommandText(queryToFill.ToString());

            TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose, toReturn, "Generated Sql query");
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreateSelectDQ", "Method Exit");
            return toReturn;
        }


        /// <summary>
        /// Creates an IRetrievalQuery instance suited for execution on the target datasource to create resultsets for paging, based
        /// on the QueryParameters object specified. This method expects the filter, sorter expression and relations specified in the
        /// QueryParameters object to be ready to use, therefore place holders aren't resolved with this method. 
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="connectionToUse">The connection to use.</param>
        /// <returns></returns>
        protected override IRetrievalQuery CreatePagingSelectDQ(QueryParameters parameters, DbConnection connectionToUse)
        {
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreatePagingSelectDQ", "Method Enter");

            // If no rows have to be skipped, no paging is needed and the rows to take are used as-is.
            int rowsToTake = 0;

            bool trivialPagingUsed = true;

	        // With no rows to skip, the flag becomes false and the plain select, with its FIRST n,
	        // is returned as is. Despite its name, the flag is true only when rows have to be
	        // skipped.
	        if (parameters.RowsToSkip <= 0)
	        {
		        rowsToTake = parameters.RowsToTake;
		        trivialPagingUsed = false;
	        }

            int originalRowsToTake = parameters.RowsToTake;
            // Create the query
            parameters.RowsToTake = rowsToTake;
            IRetrievalQuery toReturn = CreateSelectDQImpl(parameters, connectionToUse, true);
            // Reset rows to fetch value
            parameters.RowsToTake = originalRowsToTake;

            if(!trivialPagingUsed)
            {
                TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreatePagingSelectDQ: no paging.", "Method Exit");
                return toReturn;
            }

            // Firebird doesn't have a with ties mechanism. Handle it 100% client side if the query is a distinct query.
            // Otherwise, use FIRST / SKIP

            bool pagingQueryWasCreated = false;
            // When distinct filtering happens on the client, skip and take are not put into the
            // SQL. They are handed to the query object instead, so they apply to the rows left
            // after client-side filtering.
            if(toReturn.RequiresClientSideDistinctFiltering)
            {
                // This is always true here, because the method already returned when no rows had
                // to be skipped.
                toReturn.RequiresClientSidePaging = trivialPagingUsed;
                toReturn.ManualRowsToSkip = parameters.RowsToSkip;
                toReturn.ManualRowsToTake = parameters.RowsToTake;
            }
            else
            {
                // With-ties semantics are asked for only when a sort clause exists, since ties are
                // defined by the ordering.
                WrapCommandInPagingQuery(toReturn, parameters.RowsToSkip, parameters.RowsToTake, (parameters.WithTies && parameters.SortClauseSpecified));
                pagingQueryWasCreated = true;
            }

            // The SQL is traced only when it was rewritten here. Otherwise CreateSelectDQImpl has
            // already traced the same text.
            TraceHelper.WriteIf(DynamicQueryEngineBase.Switch.TraceVerbose && pagingQueryWasCreated, toReturn, "Generated Sql query");
            TraceHelper.WriteLineIf(DynamicQueryEngineBase.Switch.TraceInfo, "CreatePagingSelectDQ", "Method Exit");
            return toReturn;
        }


        /// <summary>
        /// Creates the expression in sql to retrieve the value of the sequence linked with the field specified in its corresponding field 
        /// persistence information.
        /// </summary>
        /// <param name="fieldPersistenceInfo">The field persistence info.</param>
        /// <returns></returns>
        protected override string DetermineSequenceValueRetrievalExpressionForSequencedField(IFieldPersistenceInfo fieldPersistenceInfo)
        {
            if(DynamicQueryEngine.CompatibilityLevel == FirebirdCompatibilityLevel.Version1_5)
            {
                return string.Empty;
            }
            else
            {
                // These choices mirror the INSERT values: nothing for 1.5 mode or SQL$DEFAULT,
                // NULL for trigger sequences, and an inline GEN_ID otherwise.
                if(fieldPersistenceInfo.IdentityValueSequenceName.Equals("SQL$DEFAULT", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Empty;
                }
                else
                {
                    return _triggerSequences ? "NULL" : "GEN_ID(" + Creator.CreateValidAlias(fieldPersistenceInfo.IdentityValueSequenceName) + ", 1)";
                }
            }
        }


        /// <summary>
        /// Creates an IRetrievalQuery instance suited to retrieve the row count for the entitysourcequery passed in, using the Filter passed in.
        /// The parameters object has to contain all DQE parameters required. The resulting IRetrievalQuery instance should be executed using the
        /// 'GetScalar' routine.
        /// </summary>
        /// <param name="parameters">The QueryParameters instance containing the filter to apply and the query source.</param>
        /// <param name="connection">The connection to create the query with. Also used to create the command to fill with its SqlCommand and connection</param>
        /// <returns></returns>
        public override IRetrievalQuery CreateRowCountDQ(QueryParameters parameters, DbConnection connection)
        {
            // In 1.5 mode a row count throws instead of building SQL, because the base
            // implementation wraps the select in a derived table.
            if(DynamicQueryEngine.CompatibilityLevel == FirebirdCompatibilityLevel.Version1_5)
            {
                throw new NotSupportedException(
                    @"Not supported on Firebird 1.x, because Firebird 1.x doesn't support SELECT COUNT(*) AS NumberOfRows FROM (select query). Please use GetScalar. ");
            }

            return base.CreateRowCountDQ(parameters, connection);
        }


        /// <summary>
        /// Wraps the command in the query specified into a paging select query, using the offset and max. limit specified.
        /// </summary>
        /// <param name="query">The query to wrap</param>
        /// <param name="offset">The offset.</param>
        /// <param name="limit">The limit.</param>
        /// <param name="withTiesRequired">if set to <c>true</c> is withties semantics is required.</param>
        protected override void WrapCommandInPagingQuery(IRetrievalQuery query, int offset, int limit, bool withTiesRequired)
        {
            // If there is nothing to skip and nothing to limit, the command is left untouched. An
            // offset of 0 with a positive limit still gets wrapped, with "SKIP 0".
            if(offset <= 0 && limit <= 0)
            {
                return;
            }
            string first = limit > 0 ? " FIRST " + limit : string.Empty;
            // Substring(6) drops the leading "SELECT" of the already built command, and a new
            // "SELECT" with FIRST/SKIP is put in its place. This needs the inner command text to
            // start with exactly those six characters. Example: offset 20, limit 10 on "SELECT a
            // FROM t" gives "SELECT FIRST 10 SKIP 20  a FROM t". With limit 0 the FIRST part is
            // left out, so only rows are skipped.
            query.Command.CommandText = "SELECT" + first + " SKIP " + offset + " " + query.Command.CommandText.Substring(6);
        }


        /// <summary>
        /// Creates a new instance of a DbSpecificCreator object specific for this DQE.
        /// </summary>
        /// <returns>An object fully set up for the specific DQE it's created for</returns>
        protected override IDbSpecificCreator CreateDbSpecificCreator()
        {
            return new FirebirdSpecificCreator();
        }


        /// <summary>
        /// Creates the function mapping store currently in use, for Firebird
        /// </summary>
        private static void CreateFunctionMappingStore()
        {
            #region shared by microsoft and systemtype mappings

            // Only the two operands are used. The third argument of CompareString does not appear
            // in the SQL.
            _functionMappings.Add(new FunctionMapping("Microsoft.VisualBasic.CompilerServices.Operators", "CompareString", 3,
                                                      "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
            _functionMappings.Add(new FunctionMapping("Microsoft.VisualBasic.CompilerServices.EmbeddedOperators", "CompareString", 3,
                                                      "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
            // OCTET_LENGTH counts bytes, so an array length maps to the byte size of the stored
            // value.
            _functionMappings.Add(new FunctionMapping(typeof(Array), "get_Length", 0,
                                                      "OCTET_LENGTH({0})"));
            // Booleans are stored as 1/0 here, so negation compares with 1 before applying NOT.
            _functionMappings.Add(new FunctionMapping(typeof(bool), "Negate", 1,
                                                      "NOT ({0}=1)"));
            _functionMappings.Add(new FunctionMapping(typeof(bool), "ToString", 0,
                                                      "CASE WHEN ({0})=1 THEN 'True' ELSE 'False' END"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToBoolean", 1,
                                                      "(CAST({0} AS SMALLINT)=1)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToChar", 1,
                                                      "CAST({0} AS CHAR(1))"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDateTime", 1,
                                                      "CAST({0} AS DATE)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDecimal", 1,
                                                      "CAST({0} AS DECIMAL)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToDouble", 1,
                                                      "CAST({0} AS DOUBLE)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt16", 1,
                                                      "CAST({0} AS SMALLINT)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt32", 1,
                                                      "CAST({0} AS INTEGER)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToInt64", 1,
                                                      "CAST({0} AS BIGINT)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToSingle", 1,
                                                      "CAST({0} AS FLOAT)"));
            _functionMappings.Add(new FunctionMapping(typeof(Convert), "ToString", 1,
                                                      "CAST({0} AS NVARCHAR(2000))"));
            _functionMappings.Add(new FunctionMapping(typeof(byte), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(4))"));
            _functionMappings.Add(new FunctionMapping(typeof(sbyte), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(4))"));
            _functionMappings.Add(new FunctionMapping(typeof(short), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(5))"));
            _functionMappings.Add(new FunctionMapping(typeof(ushort), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(5))"));
            _functionMappings.Add(new FunctionMapping(typeof(int), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(10))"));
            _functionMappings.Add(new FunctionMapping(typeof(uint), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(10))"));
            _functionMappings.Add(new FunctionMapping(typeof(long), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(32))"));
            _functionMappings.Add(new FunctionMapping(typeof(ulong), "ToString", 0,
                                                      "CAST({0} AS NVARCHAR(32))"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddDays", 1,
                                                      "DATEADD(DAY, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddHours", 1,
                                                      "DATEADD(HOUR, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMilliseconds", 1,
                                                      "DATEADD(MILLISECOND, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMinutes", 1,
                                                      "DATEADD(MINUTE, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddMonths", 1,
                                                      "DATEADD(MONTH, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddSeconds", 1,
                                                      "DATEADD(SECOND, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "AddYears", 1,
                                                      "DATEADD(YEAR, {1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "Compare", 2,
                                                      "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Date", 0,
                                                      "CAST(CAST({0} AS DATE) AS TIMESTAMP)"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Day", 0,
                                                      "EXTRACT(DAY FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_DayOfWeek", 0,
                                                      "EXTRACT(WEEKDAY FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_DayOfYear", 0,
                                                      "EXTRACT(YEARDAY FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Hour", 0,
                                                      "EXTRACT(HOUR FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Millisecond", 0,
                                                      "EXTRACT(MILLISECOND FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Minute", 0,
                                                      "EXTRACT(MINUTE FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Month", 0,
                                                      "EXTRACT(MONTH FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Second", 0,
                                                      "EXTRACT(SECOND FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(DateTime), "get_Year", 0,
                                                      "EXTRACT(YEAR FROM {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Add", 2,
                                                      "({0} + {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Compare", 2,
                                                      "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Divide", 2,
                                                      "({0} / {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Multiply", 2,
                                                      "({0} * {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Negate", 1,
                                                      "(-1 * {0})"));
            // Remainder is built from division. Example: 7 and 3 give 7 - (CAST(7 / 3 AS INTEGER)
            // * 3) = 7 - 6 = 1.
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Remainder", 2,
                                                      "({0} - (CAST(({0} / {1}) AS INTEGER) * {1}))"));
            _functionMappings.Add(new FunctionMapping(typeof(decimal), "Subtract", 2,
                                                      "({0} - {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Pow", 2,
                                                      "POWER({0}, {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Abs", 1,
                                                      "ABS({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Acos", 1,
                                                      "ACOS({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Asin", 1,
                                                      "ASIN({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Atan", 1,
                                                      "ATAN({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Atan2", 1,
                                                      "ATN2({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Ceiling", 1,
                                                      "CEILING({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Cos", 1,
                                                      "COS({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Exp", 1,
                                                      "EXP({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Floor", 1,
                                                      "FLOOR({0})"));
            // The two arguments swap places. Math.Log(value, base) becomes LOG(base, value), which
            // takes the base first.
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Log", 2,
                                                      "LOG({1}, {0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Log10", 1,
                                                      "LOG10({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Round", 1,
                                                      "ROUND({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Round", 2,
                                                      "ROUND({0}, {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Sign", 1,
                                                      "SIGN({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Sin", 1,
                                                      "SIN({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Sqrt", 1,
                                                      "SQRT({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Tan", 1,
                                                      "TAN({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(Math), "Truncate", 1,
                                                      "TRUNCATE({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(String), "Compare", 2,
                                                      "CASE WHEN {0} < {1} THEN -1 WHEN {0} = {1} THEN 0 ELSE 1 END"));
            _functionMappings.Add(new FunctionMapping(typeof(String), "Concat", 2,
                                                      "({0} || {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(String), "ToLower", 0,
                                                      "LOWER({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(String), "ToUpper", 0,
                                                      "UPPER({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(String), "Trim", 0,
                                                      "TRIM({0})"));
            // CHAR_LENGTH counts characters, unlike OCTET_LENGTH above, which counts bytes.
            _functionMappings.Add(new FunctionMapping(typeof(String), "get_Length", 0,
                                                      "CHAR_LENGTH({0})"));
            #endregion

            #region Microsoft Pseudo functions

            // Both branches are cast to Integer, so the result of the IIF is always an integer.
            _functionMappings.Add(new FunctionMapping(typeof(object), "IIF", 3, "CASE WHEN {0}=1 THEN CAST({1} AS Integer) ELSE CAST({2} AS Integer) END"));
            // Comparing the integer CASE result with 1 turns IIF into a predicate that can be used
            // in a filter.
            _functionMappings.Add(new FunctionMapping(typeof(object), "IIF_Bool", 3, "(CASE WHEN {0}=1 THEN CAST({1} AS Integer) ELSE CAST({2} AS Integer) END)=1"));
            // This turns a predicate into 1 or 0, so it can appear as a value in the select list.
            _functionMappings.Add(new FunctionMapping(typeof(object), "BooleanInProjectionWrapper", 1, "CASE WHEN {0} THEN 1 ELSE 0 END"));

            #endregion

            #region WindowFunctions mappings

            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "CumeDist", 0, "CUME_DIST"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "DenseRank", 0, "DENSE_RANK"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "FirstValue", 1, "FIRST_VALUE({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lag", 1, "LAG({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lag", 2, "LAG({0}, {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lag", 3, "LAG({0}, {1}, {2})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "LastValue", 1, "LAST_VALUE({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lead", 1, "LEAD({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lead", 2, "LEAD({0}, {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Lead", 3, "LEAD({0}, {1}, {2})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "NthValue", 2, "NTH_VALUE({0}, {1})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Ntile", 1, "NTILE({0})"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "PercentRank", 0, "PERCENT_RANK"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "Rank", 0, "RANK"));
            _functionMappings.Add(new FunctionMapping(typeof(WindowFunctions), "RowNumber", 0, "ROW_NUMBER"));

            #endregion
        }


        /// <summary>
        /// Gets the function mapping store to use for mapping functions to a target execution environment. For the
        /// default DQE, this is just a reference.
        /// </summary>
        /// <value>The function mappings.</value>
        public override FunctionMappingStore FunctionMappings
        {
            // This always returns the single static store, so mappings added to it apply to every
            // instance.
            get { return _functionMappings; }
        }

        internal static bool CaseInsensitiveNames
        {
            get { return _caseInsensitiveNames; }
        }
    }
}
