/*
 * Reads Oracle catalog metadata and adds Oracle's synonyms, constraints and object comments on top
 * of the shared catalog retrieval. After each schema is read, OnSchemaMetaDataRetrieved takes the
 * synonym views from the Oracle schema retriever and adds them to the schema at once. Synonym
 * tables and the links from real table names to their synonyms are held back per schema owner in
 * two dictionaries. AdditionalActionsPerSchema then supplies a fixed sequence of steps: normal
 * unique constraints, synonym unique constraints, normal foreign keys, synonym foreign keys,
 * merging synonym tables into their schemas, and finally table, view and column comments stored as
 * "Description" custom properties. The synonym steps read the held-back dictionaries, and until
 * the merge step runs, synonym tables are not in any schema's Tables list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
    /// <summary>
    /// Catalog retrieval class for Oracle.
    /// </summary>
    public class OracleCatalogRetriever : DBCatalogRetriever
    {
        /// <summary>
        /// Synonym tables per schema owner, filled by OnSchemaMetaDataRetrieved and read by the
        /// synonym constraint steps and MergeTableSynonyms. Entries are only ever added, and
        /// Dictionary.Add throws on a repeated key, so each schema owner can be recorded once per
        /// retriever instance.
        /// </summary>
        private readonly Dictionary<string, List<SynonymDBTable>> _synonymTablesInCatalog;
        /// <summary>
        /// Outer key is the schema owner. The inner keys have the form "OWNER.TABLE" for a real
        /// table, and RetrieveSynonymForeignKeys uses them to find a synonym table that can stand
        /// in for the primary key side of a foreign key.
        /// </summary>
        private readonly Dictionary<string, MultiValueDictionary<string, SynonymDBTable>> _tableNamesToSynonymNames; // link from {schema}.{table name} to list of synonyms created for it

        #region Class Member Methods

        /// <summary>
        /// CTor
        /// </summary>
        public OracleCatalogRetriever(OracleDBDriverBase driverToUse)
            : base(driverToUse)
        {
            // Both start empty and fill up schema by schema as the base class reports each
            // retrieved schema.
            _synonymTablesInCatalog = new Dictionary<string, List<SynonymDBTable>>();
            _tableNamesToSynonymNames = new Dictionary<string, MultiValueDictionary<string, SynonymDBTable>>();
        }

        #endregion Class Member Methods

        #region Base class overrides

        /// <summary>
        /// Creates a driver specific schema retriever class.
        /// </summary>
        /// <returns></returns>
        protected override DBSchemaRetriever CreateSchemaRetriever()
        {
            // The Oracle schema retriever gets this catalog retriever. OnSchemaMetaDataRetrieved
            // later reads its SynonymViews, SynonymTables and TableNameToSynonym, and its cast
            // only succeeds because this factory returns that type.
            return new OracleSchemaRetriever(this);
        }


        /// <summary>
        /// Synonym views are put into the schema immediately. Synonym tables are only stashed here
        /// and added to their schema later by MergeTableSynonyms, once the constraint steps have
        /// run.
        /// </summary>
        protected override void OnSchemaMetaDataRetrieved(DBCatalog catalogMetaData, DBSchema schemaMetaData, DBSchemaRetriever schemaRetrieverUsed)
        {
            // The cast holds because CreateSchemaRetriever returns an OracleSchemaRetriever, and
            // any other retriever type passed in would throw InvalidCastException here.
            OracleSchemaRetriever schemaRetriever = (OracleSchemaRetriever)schemaRetrieverUsed;
            foreach (SynonymDBView view in schemaRetriever.SynonymViews)
            {
                // The owning schema is set before the view joins the schema's view list, so the
                // view object points back to the schema it is listed under.
                view.ViewObject.ContainingSchema = schemaMetaData;
                schemaMetaData.Views.Add(view.ViewObject);
            }
            // save synonym table information
            _synonymTablesInCatalog.Add(schemaMetaData.SchemaOwner, schemaRetriever.SynonymTables.ToList());
            // save table name to synonym link table
            MultiValueDictionary<string, SynonymDBTable> dictionary = new MultiValueDictionary<string, SynonymDBTable>();
            // Each set is copied into a new HashSet, so the stored links do not share set
            // instances with the schema retriever.
            foreach (KeyValuePair<string, HashSet<SynonymDBTable>> entry in schemaRetriever.TableNameToSynonym)
            {
                dictionary.Add(entry.Key, new HashSet<SynonymDBTable>(entry.Value));
            }

            // Dictionary.Add throws ArgumentException if this owner was already recorded and
            // ArgumentNullException if SchemaOwner is null.
            _tableNamesToSynonymNames.Add(schemaMetaData.SchemaOwner, dictionary);
        }

        #endregion Base class overrides

        #region Catalog methods

        /// <summary>
        /// Runs after both synonym constraint steps, which work on the stashed TableObject
        /// instances directly. From here on the synonym tables sit in their schema's Tables list
        /// like any other table.
        /// </summary>
        private void MergeTableSynonyms(DBCatalog catalogMetaData)
        {
            // iterate over the list of collected synonym tables and add them to the respective schema.
            foreach (KeyValuePair<string, List<SynonymDBTable>> toAdd in _synonymTablesInCatalog)
            {
                // The key is the SchemaOwner of a schema reported earlier, so this lookup depends
                // on that owner name matching a schema in this catalog.
                var targetSchemaObject = catalogMetaData.FindSchemaByName(toAdd.Key);
                foreach (SynonymDBTable table in toAdd.Value)
                {
                    // Sets ContainingSchema before adding the table, as is done for synonym views,
                    // so the table points at the schema that lists it.
                    table.TableObject.ContainingSchema = targetSchemaObject;
                    targetSchemaObject.Tables.Add(table.TableObject);
                }
            }
        }


        /// <summary>
        /// Retrieves all unique constraints not defined for a synonym.
        /// </summary>
        private void RetrieveNormalUniqueConstraints(DBCatalog catalogMetaData)
        {
            // Builds the SQL IN list from the catalog's schema owners. Each owner is single-quoted
            // with embedded quotes doubled, and a null owner becomes ''. For example, owners HR
            // and O'NEIL give "'HR', 'O''NEIL'".
            string schemaList = string.Join(", ", catalogMetaData.Schemas.Select(s => string.Format("'{0}'", (s.SchemaOwner ?? string.Empty).Replace("'", "''"))).ToArray());
            // Joins each unique constraint ('U') to its columns on both name and owner. The
            // ordering keeps the rows of one constraint together with their columns in POSITION
            // order, so the fields are added in key order.
            var ucRetrievalSql =
                string.Format(@"SELECT ALL_CONSTRAINTS.*, ALL_CONS_COLUMNS.COLUMN_NAME, ALL_CONS_COLUMNS.POSITION " +
                              "FROM ALL_CONSTRAINTS, ALL_CONS_COLUMNS " +
                              "WHERE ALL_CONSTRAINTS.CONSTRAINT_NAME = ALL_CONS_COLUMNS.CONSTRAINT_NAME AND ALL_CONSTRAINTS.OWNER = ALL_CONS_COLUMNS.OWNER " +
                              "AND ALL_CONSTRAINTS.CONSTRAINT_TYPE='U' AND ALL_CONSTRAINTS.OWNER IN ({0}) " +
                              "ORDER BY ALL_CONSTRAINTS.OWNER ASC, ALL_CONSTRAINTS.TABLE_NAME ASC, ALL_CONSTRAINTS.CONSTRAINT_NAME ASC, ALL_CONS_COLUMNS.POSITION ASC", schemaList);
            // A DbDataAdapter whose connection is closed opens it for Fill and closes it again
            // afterwards, so no explicit connection handling is needed here.
            DbDataAdapter adapter = DriverToUse.CreateDataAdapter(ucRetrievalSql);
            DataTable toFill = new DataTable();
            adapter.Fill(toFill);
            // The strings give the result column names from which the catalog helper reads the
            // owner, table, column and constraint name of each row.
            catalogMetaData.ObtainAndInsertUniqueConstraintObjectsFromMetaData(toFill, "OWNER", "TABLE_NAME", "COLUMN_NAME", "CONSTRAINT_NAME");
        }


        /// <summary>
        /// Retrieves the unique constraints defined for the synonym entries found during retrieval of the tables in a schema.
        /// </summary>
        private void RetrieveSynonymUniqueConstraints(DBCatalog catalogMetaData)
        {
            // One query is run per synonym table, against the real owner and table the synonym
            // points at. Rows are ordered by constraint name and then column position, so each
            // constraint's columns arrive together and in order.
            var ucRetrievalSql =
                    @"SELECT ALL_CONSTRAINTS.*, ALL_CONS_COLUMNS.COLUMN_NAME, ALL_CONS_COLUMNS.POSITION " +
                    "FROM ALL_CONSTRAINTS, ALL_CONS_COLUMNS " +
                    "WHERE ALL_CONSTRAINTS.CONSTRAINT_NAME = ALL_CONS_COLUMNS.CONSTRAINT_NAME AND ALL_CONSTRAINTS.OWNER = ALL_CONS_COLUMNS.OWNER " +
                    "AND ALL_CONSTRAINTS.CONSTRAINT_TYPE='U' AND ALL_CONSTRAINTS.OWNER=:schemaOwner AND ALL_CONSTRAINTS.TABLE_NAME=:tableName " +
                    "ORDER BY ALL_CONSTRAINTS.CONSTRAINT_NAME ASC, ALL_CONS_COLUMNS.POSITION ASC";
            // One connection and one prepared command serve every synonym table in every schema;
            // only the two parameter values change between Fill calls.
            DbConnection conn = DriverToUse.CreateConnection();
            DbCommand cmd = DriverToUse.CreateCommand(conn, ucRetrievalSql);
            DbParameter parameterSchema = DriverToUse.CreateParameter(cmd, "schemaOwner", DbType.String, 250);
            DbParameter parameterTableName = DriverToUse.CreateParameter(cmd, "tableName", DbType.String, 250);
            DbDataAdapter adapter = DriverToUse.CreateDataAdapter(cmd);
            try
            {
                // The connection is opened explicitly, so each adapter Fill reuses it and leaves
                // it open instead of opening and closing it per synonym table.
                conn.Open();
                cmd.Prepare();
                foreach (DBSchema schema in catalogMetaData.Schemas)
                {
                    // A schema with no stashed synonym tables returns null here and is skipped.
                    List<SynonymDBTable> synonymTables = _synonymTablesInCatalog.GetValue(schema.SchemaOwner);
                    if (synonymTables != null)
                    {
                        foreach (var entry in synonymTables)
                        {
                            DBTable synonymTable = entry.TableObject;
                            // The parameters take the real table's owner and name, because Oracle
                            // stores the constraint against the real table and not against the
                            // synonym.
                            parameterTableName.Value = entry.OriginalTableName;
                            parameterSchema.Value = entry.OriginalSchema;
                            DataTable toFill = new DataTable();
                            adapter.Fill(toFill);
                            foreach (DataRow row in toFill.AsEnumerable())
                            {
                                string constraintName = row.Value<string>("CONSTRAINT_NAME");
                                // Columns are matched by name against the synonym table's own
                                // fields. A column the synonym table does not have is dropped, so
                                // a constraint can end up with fewer fields than in the database.
                                DBTableField myField = synonymTable.FindFieldByName(row.Value<string>("COLUMN_NAME"));
                                if (myField == null)
                                {
                                    continue;
                                }
                                // The first row of a constraint creates it and attaches it to the
                                // synonym table, and later rows only add fields. For example, UC_X
                                // over columns A (position 1) and B (position 2) gives a
                                // constraint holding A, then B.
                                DBUniqueConstraint uniqueConstraint = synonymTable.FindUCConstraintByName(constraintName);
                                if (uniqueConstraint == null)
                                {
                                    uniqueConstraint = new DBUniqueConstraint(constraintName);
                                    uniqueConstraint.Fields.Add(myField);
                                    uniqueConstraint.AppliesToTable = synonymTable;
                                    synonymTable.UniqueConstraints.Add(uniqueConstraint);
                                }
                                else
                                {
                                    uniqueConstraint.Fields.Add(myField);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when a query or a lookup throws, so the connection opened above is
                // closed again.
                conn.SafeClose(true);
            }
        }

        /// <summary>
        /// Retrieves all comments defined on objects in all schemas in the catalog passed in.
        /// </summary>
        /// <param name="catalogMetaData"></param>
        private void RetrieveTableViewColumnComments(DBCatalog catalogMetaData)
        {
            // Builds the same quoted, quote-doubled IN list of schema owners as the constraint
            // queries.
            string schemaList = string.Join(", ", catalogMetaData.Schemas.Select(s => string.Format("'{0}'", (s.SchemaOwner ?? string.Empty).Replace("'", "''"))).ToArray());

            // Table and view comments come first. Rows are grouped by OWNER below, so each schema
            // is looked up once per group rather than once per row.
            var commentsRetrievalSql = string.Format(@"SELECT * FROM ALL_TAB_COMMENTS WHERE OWNER IN ({0}) ORDER BY TABLE_TYPE ASC", schemaList);
            DbDataAdapter adapter = DriverToUse.CreateDataAdapter(commentsRetrievalSql);
            DataTable toFill = new DataTable();
            adapter.Fill(toFill);
            var groupedResult = from row in toFill.AsEnumerable()
                                group row by row.Value<string>("OWNER") into g
                                select g;

            foreach (var group in groupedResult)
            {
                // An owner name in the results that matches no schema in the catalog is skipped as
                // a whole group.
                DBSchema dbSchema = catalogMetaData.FindSchemaByName(group.Key);
                if (dbSchema == null)
                {
                    continue;
                }

                foreach (var row in group)
                {
                    // A null comment becomes empty, and a comment holding only whitespace trims to
                    // empty, so neither adds a Description.
                    var description = row.Value<string>("COMMENTS") ?? string.Empty;
                    description = description.Trim();
                    if (string.IsNullOrEmpty(description))
                    {
                        // no comment, skip
                        continue;
                    }

                    Dictionary<string, string> customProperties = null;
                    // Only TABLE and VIEW rows are handled. Any other TABLE_TYPE leaves
                    // customProperties null, so nothing is written for it.
                    switch (row.Value<string>("TABLE_TYPE").Trim())
                    {
                        case "TABLE":
                            var table = dbSchema.FindTableByName(row.Value<string>("TABLE_NAME").Trim());
                            if (table == null)
                            {
                                // A continue inside a switch applies to the enclosing foreach, so
                                // this moves straight on to the next comment row.
                                continue;
                            }

                            customProperties = table.CustomProperties;
                            break;

                        case "VIEW":
                            var view = dbSchema.FindViewByName(row.Value<string>("TABLE_NAME").Trim());
                            if (view == null)
                            {
                                continue;
                            }

                            customProperties = view.CustomProperties;
                            break;
                    }

                    if (customProperties != null)
                    {
                        // Assigning by key adds the Description or overwrites an existing one.
                        customProperties["Description"] = description;
                    }
                }
            }

            // now retrieve the column comments.
            adapter.SelectCommand.CommandText = string.Format(
                                "SELECT  ALL_COL_COMMENTS.*, ALL_TAB_COMMENTS.TABLE_TYPE FROM ALL_COL_COMMENTS, ALL_TAB_COMMENTS " +
                                "WHERE  ALL_COL_COMMENTS.OWNER IN ({0}) AND ALL_COL_COMMENTS.TABLE_NAME=ALL_TAB_COMMENTS.TABLE_NAME AND ALL_COL_COMMENTS.OWNER = ALL_TAB_COMMENTS.OWNER " +
                                "ORDER BY ALL_COL_COMMENTS.OWNER, ALL_COL_COMMENTS.TABLE_NAME ASC", schemaList);
            // A fresh DataTable keeps the column-comment rows apart from the table-comment rows.
            // The same adapter is reused with its SelectCommand text replaced, and that query
            // joins each column comment to ALL_TAB_COMMENTS on owner and table name to get
            // TABLE_TYPE.
            toFill = new DataTable();
            adapter.Fill(toFill);
            groupedResult = from row in toFill.AsEnumerable()
                            group row by row.Value<string>("OWNER") into g
                            select g;
            foreach (var group in groupedResult)
            {
                DBSchema dbSchema = catalogMetaData.FindSchemaByName(group.Key);
                if (dbSchema == null)
                {
                    continue;
                }

                foreach (var row in group)
                {
                    var description = row.Value<string>("COMMENTS") ?? string.Empty;
                    description = description.Trim();
                    if (string.IsNullOrEmpty(description))
                    {
                        // no comment, skip
                        continue;
                    }

                    Dictionary<string, string> customProperties = null;
                    // This uses the same TABLE/VIEW dispatch as above, but the comment goes on the
                    // named column of that table or view, and an unknown table, view or column
                    // skips the row.
                    switch (row.Value<string>("TABLE_TYPE").Trim())
                    {
                        case "TABLE":
                            var table = dbSchema.FindTableByName(row.Value<string>("TABLE_NAME").Trim());
                            if (table == null)
                            {
                                continue;
                            }

                            // Column names are trimmed before lookup, as are the table names, so
                            // padding in the metadata does not prevent a match.
                            string columnName = row.Value<string>("COLUMN_NAME").Trim();
                            var field = table.FindFieldByName(columnName);
                            if (field == null)
                            {
                                continue;
                            }

                            customProperties = field.CustomProperties;
                            break;
                        case "VIEW":
                            var view = dbSchema.FindViewByName(row.Value<string>("TABLE_NAME").Trim());
                            if (view == null)
                            {
                                continue;
                            }
                            var viewColumnName = row.Value<string>("COLUMN_NAME").Trim();
                            var viewField = view.FindFieldByName(viewColumnName);
                            if (viewField == null)
                            {
                                continue;
                            }
                            customProperties = viewField.CustomProperties;
                            break;
                    }

                    if (customProperties != null)
                    {
                        // Sets the column's Description, overwriting any earlier value under that
                        // key.
                        customProperties["Description"] = description;
                    }
                }
            }
        }



        /// <summary>
        /// Retrieves all foreign keys which are not defined for a synonym.
        /// </summary>
        private void RetrieveNormalForeignKeys(DBCatalog catalogMetaData)
        {
            // Only the foreign key's owner is limited to the catalog's schemas, so the referenced
            // table may belong to any owner. Only references to primary keys ('P') are returned.
            string schemaList = string.Join(", ", catalogMetaData.Schemas.Select(s => string.Format("'{0}'", (s.SchemaOwner ?? string.Empty).Replace("'", "''"))).ToArray());
            var fkRetrievalSql =
                    string.Format(@"SELECT CFK.OWNER AS FK_TABLE_SCHEMA, CFK.TABLE_NAME AS FK_TABLE_NAME, CCFK.COLUMN_NAME AS FK_COLUMN, CCFK.POSITION AS FK_POSITION, " +
                         "CPK.OWNER AS PK_TABLE_SCHEMA, CPK.TABLE_NAME AS PK_TABLE_NAME, CCPK.COLUMN_NAME AS PK_COLUMN, CCPK.POSITION AS PK_POSITION, " +
                         "CFK.CONSTRAINT_NAME AS FK_NAME, CFK.DELETE_RULE AS DELETE_RULE " +
                         "FROM ALL_CONSTRAINTS CFK " +
                         "INNER JOIN ALL_CONSTRAINTS CPK ON CFK.OWNER IN ({0}) AND CFK.CONSTRAINT_TYPE='R' AND CPK.CONSTRAINT_TYPE='P' AND CFK.R_CONSTRAINT_NAME = CPK.CONSTRAINT_NAME AND CFK.R_OWNER = CPK.OWNER " +
                         "INNER JOIN ALL_CONS_COLUMNS CCFK ON CFK.OWNER = CCFK.OWNER AND CFK.CONSTRAINT_NAME = CCFK.CONSTRAINT_NAME " +
                         "INNER JOIN ALL_CONS_COLUMNS CCPK ON CPK.CONSTRAINT_NAME = CCPK.CONSTRAINT_NAME AND CPK.OWNER = CCPK.OWNER AND CCPK.POSITION = CCFK.POSITION " +
                         "ORDER BY FK_NAME, FK_TABLE_SCHEMA, FK_TABLE_NAME, FK_POSITION, PK_POSITION", schemaList);

            // Foreign-key columns and primary-key columns are joined on equal POSITION, so the FK
            // column at position n is paired with the PK column at position n on the same row.
            DbDataAdapter fkAdapter = DriverToUse.CreateDataAdapter(fkRetrievalSql);

            DataTable toFill = new DataTable();
            fkAdapter.Fill(toFill);
            // The empty string fills the column-name slot before DELETE_RULE, so no result column
            // is named for it. Delete rule texts are turned into enum values by
            // DetermineActionRuleValue.
            catalogMetaData.ObtainAndInsertFkConstraintObjectsFromMetaData(toFill,
                                                                            "FK_NAME",
                                                                            "FK_TABLE_SCHEMA",
                                                                            "PK_TABLE_SCHEMA",
                                                                            "FK_TABLE_NAME",
                                                                            "PK_TABLE_NAME",
                                                                            "FK_COLUMN",
                                                                            "PK_COLUMN",
                                                                            string.Empty,
                                                                            "DELETE_RULE", s => DetermineActionRuleValue(s));
        }

        /// <summary>
        /// Determines the action rule value enum value based on the value given in the meta-data record
        /// </summary>
        /// <param name="valueFromMetaData"></param>
        /// <returns></returns>
        protected override ForeignKeyRuleAction DetermineActionRuleValue(string valueFromMetaData)
        {
            // Oracle reports the rule as the text "SET NULL", which is mapped here. Any other
            // text, such as "CASCADE", is left to the base class.
            if (valueFromMetaData == "SET NULL")
            {
                return ForeignKeyRuleAction.SetNull;
            }
            // Falls back to the shared mapping for every value other than "SET NULL".
            return base.DetermineActionRuleValue(valueFromMetaData);
        }

        /// <summary>
        /// Retrieves all foreign keys which are defined on tables which are defined as synonyms.
        /// </summary>
        private void RetrieveSynonymForeignKeys(DBCatalog catalogMetaData)
        {
            // The first half of the UNION ALL yields one row per foreign-key column, with the PK
            // columns NULL. The second yields one row per referenced primary-key column, with the
            // FK columns and DELETE_RULE NULL. Oracle sorts NULLs last in ascending order, so for
            // each constraint the FK-side rows come before the PK-side rows. For example,
            // FK_ORD(CUST_ID) referencing CUSTOMERS(ID) gives a CUST_ID row first and then an ID
            // row.
            var fkRetrievalSql =
                   @"SELECT * FROM (SELECT " +
                   "CFK.OWNER AS FK_TABLE_SCHEMA, CFK.TABLE_NAME AS FK_TABLE_NAME, CCFK.COLUMN_NAME AS FK_COLUMN, CCFK.POSITION AS FK_POSITION, " +
                   "CPK.OWNER AS PK_TABLE_SCHEMA, CPK.TABLE_NAME AS PK_TABLE_NAME, NULL AS PK_COLUMN, TO_NUMBER(NULL) AS PK_POSITION, " +
                   "CFK.CONSTRAINT_NAME AS FK_NAME, CFK.DELETE_RULE AS DELETE_RULE " +
                   "FROM ALL_CONSTRAINTS CFK, ALL_CONSTRAINTS CPK, ALL_CONS_COLUMNS CCFK " +
                   "WHERE CFK.CONSTRAINT_TYPE='R' AND CPK.CONSTRAINT_TYPE='P' AND CFK.R_CONSTRAINT_NAME = CPK.CONSTRAINT_NAME AND CFK.R_OWNER = CPK.OWNER " +
                   " AND CFK.OWNER= :realSchema1 AND CFK.TABLE_NAME=:realTable1 AND CFK.OWNER = CCFK.OWNER AND CFK.CONSTRAINT_NAME = CCFK.CONSTRAINT_NAME " +
                   "UNION ALL " +
                   "SELECT CFK.OWNER AS FK_TABLE_SCHEMA, CFK.TABLE_NAME AS FK_TABLE_NAME, NULL AS FK_COLUMN, TO_NUMBER(NULL) AS FK_POSITION, " +
                   "CPK.OWNER AS PK_TABLE_SCHEMA, CPK.TABLE_NAME AS PK_TABLE_NAME, CCPK.COLUMN_NAME AS PK_COLUMN, CCPK.POSITION AS PK_POSITION, " +
                   "CFK.CONSTRAINT_NAME AS FK_NAME, NULL AS DELETE_RULE " +
                   "FROM ALL_CONSTRAINTS CFK, ALL_CONSTRAINTS CPK, ALL_CONS_COLUMNS CCPK " +
                   "WHERE CFK.CONSTRAINT_TYPE='R' AND CPK.CONSTRAINT_TYPE='P' AND CFK.R_CONSTRAINT_NAME = CPK.CONSTRAINT_NAME AND CFK.R_OWNER = CPK.OWNER " +
                   "AND CFK.OWNER= :realSchema2 AND CFK.TABLE_NAME=:realTable2 AND CPK.OWNER = CCPK.OWNER AND CPK.CONSTRAINT_NAME = CCPK.CONSTRAINT_NAME) ORDER BY FK_TABLE_NAME, FK_NAME, FK_POSITION, PK_POSITION";

            DbConnection conn = DriverToUse.CreateConnection();
            DbCommand cmd = DriverToUse.CreateCommand(conn, fkRetrievalSql);
            // Each half of the query has its own pair of placeholders, so both pairs are given the
            // same real owner and table below.
            DbParameter parameterSchema1 = DriverToUse.CreateParameter(cmd, "realSchema1", DbType.String, 250);
            DbParameter parameterTable1 = DriverToUse.CreateParameter(cmd, "realTable1", DbType.String, 250);
            DbParameter parameterSchema2 = DriverToUse.CreateParameter(cmd, "realSchema2", DbType.String, 250);
            DbParameter parameterTable2 = DriverToUse.CreateParameter(cmd, "realTable2", DbType.String, 250);
            DbDataAdapter fkAdapter = DriverToUse.CreateDataAdapter(cmd);

            try
            {
                // The connection is kept open and the command prepared once for all synonym
                // tables.
                conn.Open();
                cmd.Prepare();
                foreach (DBSchema schema in catalogMetaData.Schemas)
                {
                    List<SynonymDBTable> synonymTables = _synonymTablesInCatalog.GetValue(schema.SchemaOwner);
                    if (synonymTables != null)
                    {
                        // A schema is processed only if it has both stashed synonym tables and a
                        // table-name-to-synonym map.
                        MultiValueDictionary<string, SynonymDBTable> tableNamesToSynonyms = _tableNamesToSynonymNames.GetValue(schema.SchemaOwner);
                        if (tableNamesToSynonyms != null)
                        {
                            foreach (SynonymDBTable synonymTable in synonymTables)
                            {
                                // A fresh DataTable is used per synonym table, so rows from the
                                // previous synonym do not carry over.
                                DataTable toFill = new DataTable();
                                parameterTable1.Value = synonymTable.OriginalTableName;
                                parameterSchema1.Value = synonymTable.OriginalSchema;
                                parameterTable2.Value = synonymTable.OriginalTableName;
                                parameterSchema2.Value = synonymTable.OriginalSchema;
                                fkAdapter.Fill(toFill);
                                // Per-synonym-table state. fkName holds the key of the previous
                                // row, fkConstraint the constraint being built, owningSynonymTable
                                // the synonym standing for the referenced table, and skipRecord
                                // whether the current constraint has been given up.
                                string fkName = string.Empty;
                                DBForeignKeyConstraint fkConstraint = null;
                                SynonymDBTable owningSynonymTable = null;
                                bool skipRecord = false;
                                foreach (DataRow row in toFill.AsEnumerable())
                                {
                                    string currentFkName = row.Value<string>("FK_NAME");
                                    string fkSchemaName = row.Value<string>("FK_TABLE_SCHEMA");
                                    string fkTableName = row.Value<string>("FK_TABLE_NAME");
                                    string fkColumn = row.Value<string>("FK_COLUMN") ?? string.Empty;
                                    string pkSchemaName = row.Value<string>("PK_TABLE_SCHEMA");
                                    string pkTableName = row.Value<string>("PK_TABLE_NAME");
                                    string pkColumn = row.Value<string>("PK_COLUMN") ?? string.Empty;
                                    string deleteRule = row.Value<string>("DELETE_RULE") ?? string.Empty;

                                    // True for rows from the first half of the query, which carry
                                    // a FK column. False for PK-side rows, where FK_COLUMN is NULL
                                    // and became empty above.
                                    bool localFK = fkColumn.Trim().Length > 0;
                                    try
                                    {
                                        string lastAddedFkName = fkName;
                                        // The key combines owner, table and constraint name, so
                                        // equal constraint names on different tables are kept
                                        // apart.
                                        fkName = string.Format("{0}.{1}.{2}", fkSchemaName, fkTableName, currentFkName);
                                        // A new key clears skipRecord. Further rows of a
                                        // constraint that was given up are skipped without being
                                        // processed.
                                        if (lastAddedFkName != fkName)
                                        {
                                            skipRecord = false;
                                        }
                                        else if (skipRecord)
                                        {
                                            continue;
                                        }

                                        // PK-side rows must resolve the referenced table through a
                                        // synonym in this schema. For example, a primary key on
                                        // SALES.CUSTOMERS needs the key "SALES.CUSTOMERS" in the
                                        // stashed map.
                                        if (!localFK)
                                        {
                                            // this field defined in another catalog, we have to use the synonym table to refer to this catalog. Therefore we have
                                            // to search through all synonyms to find the right one. The current schema isn't known as a synonym name.
                                            string referencedTable = pkSchemaName + "." + pkTableName;
                                            if (!tableNamesToSynonyms.ContainsKey(referencedTable))
                                            {
                                                // If the referenced table has no synonym here, the
                                                // whole constraint is dropped, including what its
                                                // FK-side rows already built.
                                                skipRecord = true;
                                                synonymTable.TableObject.ForeignKeyConstraints.Remove(fkConstraint);
                                                continue;
                                            }
                                            // When several synonyms point at the same table, one
                                            // of them is taken to supply the primary key fields.
                                            owningSynonymTable = tableNamesToSynonyms[referencedTable].FirstOrDefault();
                                            if (owningSynonymTable == null)
                                            {
                                                skipRecord = true;
                                                continue;
                                            }
                                            if (synonymTable.TableObject.FindFKConstraintByName(fkName) != null)
                                            {
                                                continue;
                                            }
                                        }

                                        // at this moment, owningSynonymTable var is filled with the synonym when the fk connection has to be created against a table
                                        // which is somewhere else than in this schema. The fkSchemaName / fkTableName holds the synonym name.
                                        // fkConstraint var is set when we create a new fk constraint in this method.
                                        if (lastAddedFkName != fkName)
                                        {
                                            // The first row of a constraint creates it and
                                            // attaches it to the synonym table straight away.
                                            // Later failures detach it again with Remove.
                                            fkConstraint = new DBForeignKeyConstraint();
                                            synonymTable.TableObject.ForeignKeyConstraints.Add(fkConstraint);
                                        }

                                        if (fkConstraint == null)
                                        {
                                            continue;
                                        }

                                        // These values are set again on every row of the
                                        // constraint. Oracle reports no update rule, so it is
                                        // always None.
                                        fkConstraint.AppliesToTable = synonymTable.TableObject;
                                        fkConstraint.ConstraintName = currentFkName;
                                        fkConstraint.UpdateRuleAction = ForeignKeyRuleAction.None;

                                        // FK-side rows add the synonym table's own column along
                                        // with the delete rule. PK-side rows add the matching
                                        // column of the synonym table that stands for the
                                        // referenced table.
                                        if (localFK)
                                        {
                                            // it's only defined if this is the fk part of the constraint.
                                            var localFKField = synonymTable.TableObject.FindFieldByName(fkColumn);
                                            // A FK column the synonym table lacks would leave the
                                            // key incomplete, so the constraint is dropped and its
                                            // remaining rows skipped.
                                            if (localFKField == null)
                                            {
                                                skipRecord = true;
                                                synonymTable.TableObject.ForeignKeyConstraints.Remove(fkConstraint);
                                                continue;
                                            }

                                            fkConstraint.ForeignKeyFields.Add(localFKField);
                                            fkConstraint.DeleteRuleAction = DetermineActionRuleValue(deleteRule);
                                        }
                                        else
                                        {
                                            // Looked up on the synonym standing for the referenced
                                            // table, not on the real table. The ORDER BY puts
                                            // these rows in PK_POSITION order.
                                            var pkField = owningSynonymTable.TableObject.FindFieldByName(pkColumn);
                                            if (pkField == null)
                                            {
                                                skipRecord = true;
                                                synonymTable.TableObject.ForeignKeyConstraints.Remove(fkConstraint);
                                                continue;
                                            }

                                            // Primary key fields are appended in position order,
                                            // matching the order in which the FK fields were
                                            // added.
                                            fkConstraint.PrimaryKeyFields.Add(pkField);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception while handling a row is logged on the
                                        // schema. The constraint is then removed and its remaining
                                        // rows are skipped through skipRecord.
                                        schema.LogError(ex, "Synonym FK retrieval: FK constraint '" + currentFkName + "' caused an exception and is skipped.", "OracleCatalogRetriever.RetrieveSynonymForeignKeys()");
                                        skipRecord = true;
                                        synonymTable.TableObject.ForeignKeyConstraints.Remove(fkConstraint);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Closes the shared connection whether or not the loop completed.
                conn.SafeClose(true);
            }
        }

        #endregion Catalog methods

        /// <summary>
        /// Produces a set of actions to perform, per schema in the catalog.
        /// </summary>
        /// <returns></returns>
        private List<CatalogMetaDataRetrievalActionDescription> ProduceAdditionalActionsToPerform()
        {
            // The steps are listed in the order given below. The synonym constraint steps come
            // before the merge and work on the stashed synonym table objects. Comments are read
            // last, after the merge, when synonym tables are already in their schemas' Tables
            // lists.
            var actionsToPerform = new List<CatalogMetaDataRetrievalActionDescription>();
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all normal Unique Constraints", catalog =>
                                                                                                                                {
                                                                                                                                    RetrieveNormalUniqueConstraints(catalog);
                                                                                                                                }, false));
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all synonym Unique Constraints", catalog =>
                                                                                                                                {
                                                                                                                                    RetrieveSynonymUniqueConstraints(catalog);
                                                                                                                                }, false));
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all normal Foreign Key Constraints", catalog =>
                                                                                                                                {
                                                                                                                                    RetrieveNormalForeignKeys(catalog);
                                                                                                                                }, false));
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all synonym Foreign Key Constraints", catalog =>
                                                                                                                                {
                                                                                                                                    RetrieveSynonymForeignKeys(catalog);
                                                                                                                                }, false));
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Merging synonym tables into main table lists", catalog =>
                                                                                                                                {
                                                                                                                                    MergeTableSynonyms(catalog);
                                                                                                                                }, false));
            // Despite the label, this step reads table, view and column comments and stores them
            // as Description custom properties.
            actionsToPerform.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all extended properties", catalog =>
                                                                                                                    {
                                                                                                                        RetrieveTableViewColumnComments(catalog);
                                                                                                                    }, false));
            return actionsToPerform;
        }

        // list of additional actions to perform for each schema
        protected override List<CatalogMetaDataRetrievalActionDescription> AdditionalActionsPerSchema
        {
            // Each read builds a new list, and every action in it calls back into this instance
            // and its stashed synonym dictionaries.
            get
            {
                return ProduceAdditionalActionsToPerform();
            }
        }
    }
}
