using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// Oracle specific schema retriever class. Inherits from DBSchemaRetriever and implements the actual Schema retrieval work
	/// for Oracle.
	/// </summary>
	public class OracleSchemaRetriever : DBSchemaRetriever
	{
		/// <summary>
		/// This is per-retrieval state, filled by the synonym routines and exposed through the
		/// properties below.
		/// </summary>
		private readonly List<SynonymDBTable> _synonymTables;
		private readonly List<SynonymDBView> _synonymViews;
		/// <summary>
		/// The key is "targetSchema.targetName". It maps one target table to every synonym pointing
		/// at it.
		/// </summary>
		private readonly MultiValueDictionary<string, SynonymDBTable> _tableNameToSynonym;
		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="catalogRetriever">catalog retriever to use</param>
		public OracleSchemaRetriever(OracleCatalogRetriever catalogRetriever)
			: base(catalogRetriever)
		{
			_synonymTables = new List<SynonymDBTable>();
			_synonymViews = new List<SynonymDBView>();
			_tableNameToSynonym = new MultiValueDictionary<string, SynonymDBTable>();
		}


		/// <summary>
		/// Retrieves the schema of the database represented by the passed in catalog
		/// </summary>
		/// <param name="catalog">catalog structure containing the target schema</param>
		/// <param name="nameContainer">element name container</param>
		/// <returns>filled DBSchema instance</returns>
		public override DBSchema RetrieveSchema(DBCatalog catalog, DBSchemaElementNameContainer nameContainer)
		{
			// clear synomyms
			_synonymTables.Clear();
			// These lists live on the instance and are only appended to during retrieval. They are
			// emptied before each run so a second call does not keep the synonyms of an earlier
			// schema.
			_synonymViews.Clear();
			_tableNameToSynonym.Clear();
			return base.RetrieveSchema(catalog, nameContainer);
		}


		/// <summary>
		/// Retrieves meta-data for sequences in the schema passed in. The provided schema object doesn't have to be
		/// empty. All found sequences should be added to the sequence collection in the schema passed in.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		protected override void RetrieveSequences(DBSchema schemaToFill)
		{
			var conn = this.DriverToUse.CreateConnection();
			// The schema owner goes into a quoted literal, so single quotes are doubled first.
			var adapter = this.DriverToUse.CreateDataAdapter(conn, string.Format("SELECT * FROM ALL_SEQUENCES WHERE SEQUENCE_OWNER='{0}'", EscapeForSqlLiteral(schemaToFill.SchemaOwner)));
			var sequenceTable = new DataTable();
			var synonymTable = new DataTable();
			try
			{
				conn.Open();
				adapter.Fill(sequenceTable);
				// Only synonyms owned by this schema that point at an existing sequence of the
				// synonym's target owner are returned. Each one is added as a sequence under the
				// synonym name.
				adapter.SelectCommand.CommandText = string.Format("SELECT * FROM ALL_SYNONYMS WHERE TABLE_NAME IN (SELECT SEQUENCE_NAME FROM ALL_SEQUENCES WHERE SEQUENCE_OWNER = ALL_SYNONYMS.TABLE_OWNER AND SEQUENCE_NAME=ALL_SYNONYMS.TABLE_NAME) AND OWNER='{0}'", EscapeForSqlLiteral(schemaToFill.SchemaOwner));
				adapter.Fill(synonymTable);
				foreach(var r in sequenceTable.AsEnumerable())
				{
					var newSequence = new DBSequence(schemaToFill, r.Value<string>("SEQUENCE_NAME"));
					schemaToFill.Sequences.Add(newSequence);
				}
				foreach(var r in synonymTable.AsEnumerable())
				{
					var newSequence = new DBSequence(schemaToFill, r.Value<string>("SYNONYM_NAME"));
					schemaToFill.Sequences.Add(newSequence);
				}
			}
			finally
			{
				// The connection is closed even when a Fill throws.
				conn.SafeClose(true);
			}
		}
		

		/// <summary>
		/// Utility routine which retrieves table names and fields for tables and and adds them to the DBTable objects found
		/// or creates new DBTable objects and fills them with fields. This routine assumes an empty list of tables, that 
		/// will be filled with all tables found. 
		/// </summary>
		/// <param name="schemaToFill">schema object to fill</param>
		/// <param name="elementNames">The element names of the tables; the tables don't have to exists already</param>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var tableNamesToLook = String.Join(", ", elementNames.Select(n => string.Format("'{0}'", EscapeForSqlLiteral(n.Name))).ToArray());
			string infoQuery = string.Format("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT, CHAR_LENGTH FROM ALL_TAB_COLUMNS WHERE OWNER='{0}' AND TABLE_NAME IN ({1}) ORDER BY TABLE_NAME ASC, COLUMN_ID ASC", EscapeForSqlLiteral(schemaToFill.SchemaOwner), tableNamesToLook);
			var conn = this.DriverToUse.CreateConnection();
			var metaData = new DataTable();
			var adapter = this.DriverToUse.CreateDataAdapter(conn, infoQuery);
			// DATA_DEFAULT is a LONG column. The fetch size is set on this command before the
			// first Fill, and the command is then reused for the primary key query.
			SetInitialLongFetchSize(adapter.SelectCommand, -1);

			try
			{
				conn.Open();
				adapter.Fill(metaData);

				var tablesWithProblems = new List<DBTable>();
				var rowGroups = from row in metaData.AsEnumerable()
								group row by row.Value<string>("TABLE_NAME") into g
								select g;
				foreach (var group in rowGroups)
				{
					var currentTable = new DBTable(schemaToFill, group.Key);
					// The table is added before its fields are read. On failure it is taken out
					// again in the loop below, after all groups are done.
					schemaToFill.Tables.Add(currentTable);
					try
					{
						int ordinalPosition = 1;
						// The query is deferred. CreateTypeDefinition, GetDefaultSequence and
						// ordinalPosition++ only run when AddRange enumerates it inside the try,
						// so type exceptions are caught below. Positions count from 1 in COLUMN_ID
						// order.
						var fields = from g in (from row in @group
												let typeDefinition = CreateTypeDefinition(row, currentTable.Name)
												select new { row, typeDefinition })
									 let defaultSequence = GetDefaultSequence(schemaToFill, g.row.Value<string>("DATA_DEFAULT"))
									 select new DBTableField(g.row.Value<string>("COLUMN_NAME"), g.typeDefinition)
									 {
										 OrdinalPosition = ordinalPosition++,
										 IsNullable = (g.row.Value<string>("NULLABLE") ?? string.Empty).ToUpperInvariant() == "Y",
										 DefaultValue = (g.row.Value<string>("DATA_DEFAULT") ?? string.Empty).Replace("\0", string.Empty),
										 ParentTable = currentTable,
										 DefaultSequence = defaultSequence,
										 IsIdentity = defaultSequence != null
									 };
						currentTable.Fields.AddRange(fields);
					}
					catch (InvalidCastException castExceptionLive)
					{
						// problem with the false/true issue in dotConnect. This fix doesn't work for procedures though
						schemaToFill.LogError(castExceptionLive, "Table '" + currentTable.Name + "' removed from list due to cast exception in Field population.", "OracleSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesWithProblems.Add(currentTable);
					}
					catch (ApplicationException appExceptionLive)
					{
						schemaToFill.LogError(appExceptionLive, "Table '" + currentTable.Name + "' removed from list due to an exception in Field population: " + appExceptionLive.Message, "OracleSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesWithProblems.Add(currentTable);
					}
				}

				// remove failed tables
				foreach (DBTable table in tablesWithProblems)
				{
					schemaToFill.Tables.Remove(table);
				}

				var primaryKeyTable = new DataTable();

				// slightly ugly reuse of the adapter, but it will work fine. Replaces the PK selectcommand with 
				// the new code. 
				adapter.SelectCommand.CommandText =
					string.Format(@"SELECT ALL_CONS_COLUMNS.TABLE_NAME, ALL_CONS_COLUMNS.COLUMN_NAME, ALL_CONS_COLUMNS.POSITION, ALL_CONSTRAINTS.CONSTRAINT_NAME FROM 
 				ALL_CONS_COLUMNS, ALL_CONSTRAINTS WHERE ALL_CONS_COLUMNS.CONSTRAINT_NAME = ALL_CONSTRAINTS.CONSTRAINT_NAME AND 
 				ALL_CONS_COLUMNS.OWNER = ALL_CONSTRAINTS.OWNER AND ALL_CONSTRAINTS.CONSTRAINT_TYPE='P' AND ALL_CONSTRAINTS.OWNER='{0}' AND ALL_CONS_COLUMNS.TABLE_NAME IN ({1}) ORDER BY ALL_CONS_COLUMNS.TABLE_NAME, ALL_CONS_COLUMNS.COLUMN_NAME, ALL_CONS_COLUMNS.POSITION", EscapeForSqlLiteral(schemaToFill.SchemaOwner), tableNamesToLook);
				adapter.Fill(primaryKeyTable);

				var primaryKeyRowGroups = from row in primaryKeyTable.AsEnumerable()
										  group row by row.Value<string>("TABLE_NAME") into g
										  select g;
				foreach (var group in primaryKeyRowGroups)
				{
					// Tables dropped above are not found here, so their primary key rows are
					// skipped. tableNamesToLook still holds every requested name.
					DBTable tableToMatch = schemaToFill.FindTableByName(group.Key);
					if (tableToMatch != null)
					{
						foreach (var pkrow in group)
						{
							DBTableField field = tableToMatch.FindFieldByName(pkrow.Value<string>("COLUMN_NAME"));
							if (field != null)
							{
								field.IsPrimaryKey = true;
								// get constraint and index names, which is the same
								tableToMatch.PkConstraintName = pkrow.Value<string>("CONSTRAINT_NAME") ?? string.Empty;
							}
						}
					}
				}			
            }
			finally
			{
				conn.SafeClose(true);
			}
		}
		
		
		/// <summary>
		/// Oracle's dotConnect 11 releases don't work well with not specific initial size for LONG fields.
		/// They only work in the first call. Other calls fail. So
		/// we have to reset the InitialLongFetchSize to a desired value every time we make a call. The parameter
		/// size sets the value we need.
		/// /// </summary>
		/// <param name="dbCommand">The DB Command.</param>
		/// <param name="size">The size.</param>
		private void SetInitialLongFetchSize(DbCommand dbCommand, int size)
		{						
			// The property is looked up by reflection. A command type without a public
			// InitialLONGFetchSize property is left unchanged.
			PropertyInfo p = dbCommand.GetType().GetProperty("InitialLONGFetchSize", BindingFlags.Instance | BindingFlags.Public);
			if (p == null)
			{
				return;
			}

			p.SetValue(dbCommand, size, null);
		}


		/// <summary>
		/// Populates the synonym table and field meta data. This routine assumes
		/// an empty list of synonyms and is supposed to fill that list with all synonyms found.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names of the synonyms; the synonyms don't have to exists already</param>
		protected override void RetrieveSynonymAndFieldMetaData(DBSchema schemaToFill, IEnumerable<SynonymElementName> elementNames)
		{
			// Synonyms are split by target type. Those pointing at anything other than a table or
			// view are not retrieved here.
			RetrieveTableSynonymAndFieldMetaData(schemaToFill, elementNames.Where(sen => sen.TypeOfTarget == SynonymTargetType.Table));
			RetrieveViewSynonymAndFieldMetaData(schemaToFill, elementNames.Where(sen => sen.TypeOfTarget == SynonymTargetType.View));
		}


		/// <summary>
		/// Creates the list of Tables within a schema which are based upon synonyms
		/// </summary>
		/// <param name="schemaToFill">DBSchema Instance to Fill.</param>
		/// <param name="elementNames">The element names of the synonyms which target tables</param>
		private void RetrieveTableSynonymAndFieldMetaData(DBSchema schemaToFill, IEnumerable<SynonymElementName> elementNames)
		{
			// With no synonyms, no connection is opened.
			if(!elementNames.Any())
			{
				return;
			}
			var conn = this.DriverToUse.CreateConnection();
			var fieldCommand = this.DriverToUse.CreateCommand(conn, @"SELECT COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT, CHAR_LENGTH FROM ALL_TAB_COLUMNS WHERE OWNER=:schemaOwner AND TABLE_NAME=:tableName ORDER BY COLUMN_ID ASC");
			var parameterForSchemaOwner = this.DriverToUse.CreateParameter(fieldCommand, "schemaOwner", DbType.String, 250);
			var parameterForTableName = this.DriverToUse.CreateParameter(fieldCommand, "tableName", DbType.String, 250);
			var fieldTable = new DataTable();
			var fieldAdapter = this.DriverToUse.CreateDataAdapter(fieldCommand);

			try
			{
				conn.Open();
				fieldCommand.Prepare();

				var tablesWithProblems = new List<SynonymDBTable>();
				foreach(var elementName in elementNames)
				{
					// The key has the form "schema.name", for example "HR.EMPLOYEES". Several
					// synonyms can target the same table, so one key can hold several synonyms.
					string mappingKey = string.Format("{0}.{1}", elementName.TargetSchema, elementName.TargetName);
					// The target's field data hangs off the synonym. This DBTable has no schema
					// and is never added to schemaToFill.Tables.
					var currentTable = new DBTable(null, elementName.Name);
					var newSynonymTable = new SynonymDBTable
					{
						Name = elementName.Name,
						OriginalCatalogName = elementName.TargetCatalog,
						OriginalSchema = elementName.TargetSchema,
						OriginalTableName = elementName.TargetName,
						TableObject = currentTable
					};
					_synonymTables.Add(newSynonymTable);
					_tableNameToSynonym.Add(mappingKey, newSynonymTable);
					// Find fields
					parameterForTableName.Value = newSynonymTable.OriginalTableName;
					parameterForSchemaOwner.Value = newSynonymTable.OriginalSchema;
					// The same DataTable is refilled for each synonym. Clearing it keeps the
					// columns of the previous target out of this one.
					fieldTable.Clear();
					try
					{
						fieldAdapter.Fill(fieldTable);
						// create DBTableField objects.
						int ordinalPosition = 1;
						var fields = from row in fieldTable.AsEnumerable()
									 let typeDefinition = CreateTypeDefinition(row, currentTable.Name)
									 select new DBTableField(row.Value<string>("COLUMN_NAME"), typeDefinition)
									 {
										 OrdinalPosition = ordinalPosition++,
										 IsNullable = (row.Value<string>("NULLABLE") ?? string.Empty).ToUpperInvariant() == "Y",
										 DefaultValue = row.Value<string>("DATA_DEFAULT") ?? string.Empty,
										 ParentTable = currentTable
									 };
						// set the values in the table
						currentTable.Fields.AddRange(fields);
                    }
					catch (InvalidCastException castExceptionLive)
					{
						// problem with the false/true issue in dotConnect. This fix doesn't work for procedures though
						schemaToFill.LogError(castExceptionLive, "Synonym '" + newSynonymTable.TableObject.Name + "' removed from list due to cast exception in Field population.", "OracleSchemaRetriever::PopulateAllSynonymTableFields");
						tablesWithProblems.Add(newSynonymTable);
					}
					catch (ApplicationException appExceptionLive)
					{
						schemaToFill.LogError(appExceptionLive, "Table '" + newSynonymTable.TableObject.Name + "' removed from list due to an internal exception in Field population: " + appExceptionLive.Message, "OracleSchemaRetriever::PopulateAllSynonymTableFields");
						tablesWithProblems.Add(newSynonymTable);
					}
				}
				// remove all synonyms of failed tables
				foreach(var st in tablesWithProblems)
				{
					_synonymTables.Remove(st);
					// The key is rebuilt in the same "schema.name" form used when the synonym was
					// added.
					_tableNameToSynonym.Remove(string.Format("{0}.{1}", st.OriginalSchema, st.OriginalTableName));
				}
				// elementNames is known to be non-empty here, so the IN list always has at least
				// one entry.
				string tableNamesToLook = string.Join(", ", elementNames.Select(n => string.Format("'{0}'", EscapeForSqlLiteral(n.TargetName))).ToArray());

				// The primary key query uses literals only. The prepared parameters are dropped
				// before the command is reused.
				fieldCommand.Parameters.Clear();
				fieldCommand.CommandText = string.Format(@" SELECT CC.OWNER, CC.TABLE_NAME, CC.COLUMN_NAME, CC.POSITION, C.CONSTRAINT_NAME FROM
 				ALL_CONS_COLUMNS CC, ALL_CONSTRAINTS C WHERE CC.CONSTRAINT_NAME = C.CONSTRAINT_NAME AND 
 				CC.OWNER = C.OWNER AND C.CONSTRAINT_TYPE='P' AND CC.TABLE_NAME IN ({0}) 
 				AND EXISTS (SELECT * FROM ALL_SYNONYMS S WHERE OWNER = '{1}' AND CC.TABLE_NAME=S.TABLE_NAME 
 											AND CC.OWNER = S.TABLE_OWNER) 
 				ORDER BY CC.TABLE_NAME, CC.COLUMN_NAME", tableNamesToLook, EscapeForSqlLiteral(schemaToFill.SchemaOwner));
				// A fresh DataTable is used because the previous one still carries the column
				// layout of the field query.
				fieldTable = new DataTable();
				fieldAdapter.Fill(fieldTable);
				// match those fields to tables using the pk table.
				foreach (DataRow row in fieldTable.AsEnumerable())
				{
					// Matching on owner and table name means a same-named table of another owner
					// does not mark fields of a synonym target.
					string mappingKey = string.Format("{0}.{1}", row.Value<string>("OWNER"), row.Value<String>("TABLE_NAME"));
					var rowsMatchingSynonym = _tableNameToSynonym.GetValue(mappingKey);
					if (rowsMatchingSynonym != null)
					{
						foreach (SynonymDBTable st in rowsMatchingSynonym)
						{
							var table = st.TableObject;
							// The column name is trimmed before lookup, so surrounding blanks in
							// the dictionary value do not prevent a match.
							string columnName = row.Value<string>("COLUMN_NAME").Trim();
							DBTableField field = table.FindFieldByName(columnName);
							if (field != null)
							{
								field.IsPrimaryKey = true;
								// get constraint and index names, which is the same
								table.PkConstraintName = row.Value<string>("CONSTRAINT_NAME") ?? string.Empty;
							}
						}
					}
				}
			}
			finally
			{
				conn.SafeClose(true);
			}
		}


		/// <summary>
		/// Retrieves the view names in the schema passed in into the view metadata path and its fields.This routine 
		/// assumes an empty list of views, that will be filled with all views found. 
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names of the views; the views don't have to exists already</param>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var viewNamesToLook = String.Join(", ", elementNames.Select(n => string.Format("'{0}'", EscapeForSqlLiteral(n.Name))).ToArray());
			string infoQuery = string.Format("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT, CHAR_LENGTH FROM ALL_TAB_COLUMNS WHERE OWNER='{0}' AND TABLE_NAME IN ({1}) ORDER BY TABLE_NAME ASC, COLUMN_ID ASC", EscapeForSqlLiteral(schemaToFill.SchemaOwner), viewNamesToLook);
			var metaData = new DataTable();
			var adapter = this.DriverToUse.CreateDataAdapter(infoQuery);
			adapter.Fill(metaData);
			var viewsWithProblems = new List<DBView>();
			foreach (var group in from row in metaData.AsEnumerable()
								  group row by row.Value<string>("TABLE_NAME") into g
								  select g)
			{
				var currentView = new DBView(schemaToFill, group.Key);
				schemaToFill.Views.Add(currentView);
				try
				{
					int ordinalPosition = 1;
					// Deferred like the table query. Exceptions from CreateTypeDefinition surface
					// during AddRange inside the try.
					var fields = from row in @group
								 let typeDefinition = CreateTypeDefinition(row, currentView.Name)
								 select new DBViewField(row.Value<string>("COLUMN_NAME"), typeDefinition)
								 {
									 OrdinalPosition = ordinalPosition++,
									 IsNullable = (row.Value<string>("NULLABLE") ?? string.Empty).ToUpperInvariant() == "Y",
									 ParentView = currentView
								 };
					currentView.Fields.AddRange(fields);
				}
				catch (InvalidCastException castExceptionLive)
				{
					schemaToFill.LogError(castExceptionLive, "View '" + currentView.Name + "' removed from list due to cast exception in Field population.", "OracleSchemaRetriever::RetrieveViewAndFieldMetaData");
					viewsWithProblems.Add(currentView);
				}
				catch (ApplicationException appExceptionLive)
				{
					schemaToFill.LogError(appExceptionLive, "View '" + currentView.Name + "' removed from list due to an internal exception in Field population: " + appExceptionLive.Message, "OracleSchemaRetriever::RetrieveViewAndFieldMetaData");
					viewsWithProblems.Add(currentView);
				}
			}

			// remove failed view
			foreach (var view in viewsWithProblems)
			{
				schemaToFill.Views.Remove(view);
			}
		}


		/// <summary>
		/// Populates the names of view in the schema passed in the synonym view metadata CDbSchema instance. This routine 
		/// assumes an empty list of synonyms, that will be filled with all synonyms found. 
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">targetobject element names to look up</param>
		private void RetrieveViewSynonymAndFieldMetaData(DBSchema schemaToFill, IEnumerable<SynonymElementName> elementNames)
		{
			if (!elementNames.Any())
			{
				return;
			}
			var conn = this.DriverToUse.CreateConnection();
			var fieldCommand = this.DriverToUse.CreateCommand(conn, "SELECT COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, NULLABLE, DATA_DEFAULT, CHAR_LENGTH FROM ALL_TAB_COLUMNS WHERE OWNER=:schemaOwner AND TABLE_NAME=:tableName ORDER BY COLUMN_ID ASC");
			var parameterForSchemaOwner = this.DriverToUse.CreateParameter(fieldCommand, "schemaOwner", DbType.String, 250);
			var parameterForTableName = this.DriverToUse.CreateParameter(fieldCommand, "tableName", DbType.String, 250);
			var fieldTable = new DataTable();
			var fieldAdapter = this.DriverToUse.CreateDataAdapter(fieldCommand);

			try
			{
				conn.Open();
				fieldCommand.Prepare();

				var viewsWithProblems = new List<SynonymDBView>();
				foreach (SynonymElementName elementName in elementNames)
				{
					// Unlike table synonyms, the view object is named after the target view, not
					// after the synonym.
					var currentView = new DBView(null, elementName.TargetName);
					var newSynonymView = new SynonymDBView
					{
						Name = elementName.Name,
						OriginalCatalogName = elementName.TargetCatalog,
						OriginalSchema = elementName.TargetSchema,
						OriginalViewName = elementName.TargetName,
						ViewObject = currentView
					};
					_synonymViews.Add(newSynonymView);

					// Find fields
					parameterForTableName.Value = newSynonymView.OriginalViewName;
					parameterForSchemaOwner.Value = newSynonymView.OriginalSchema;
					fieldTable.Clear();
					try
					{
						// The prepared command is reused with new parameter values for each
						// synonym.
						fieldAdapter.Fill(fieldTable);
						// create DBViewField objects.
						int ordinalPosition = 1;
						var fields = from row in fieldTable.AsEnumerable()
									 let typeDefinition = CreateTypeDefinition(row, currentView.Name)
									 select new DBViewField(row.Value<string>("COLUMN_NAME"), typeDefinition)
									 {
										 OrdinalPosition = ordinalPosition++,
										 IsNullable = (row.Value<string>("NULLABLE") ?? string.Empty).ToUpperInvariant() == "Y",
										 ParentView = currentView
									 };
						// set the values in the table
						currentView.Fields.AddRange(fields);
					}
					catch (InvalidCastException castExceptionLive)
					{
						// problem with the false/true issue in dotConnect. This fix doesn't work for procedures though
						schemaToFill.LogError(castExceptionLive, "View '" + newSynonymView.ViewObject.Name + "' removed from list due to cast exception in Field population.", "OracleSchemaRetriever::RetrieveViewSynonymAndFieldMetaData");
						viewsWithProblems.Add(newSynonymView);
					}
					catch (ApplicationException appExceptionLive)
					{
						schemaToFill.LogError(appExceptionLive, "View '" + newSynonymView.ViewObject.Name + "' removed from list due to an internal exception in Field population: " + appExceptionLive.Message, "OracleSchemaRetriever::RetrieveViewSynonymAndFieldMetaData");
						viewsWithProblems.Add(newSynonymView);
					}
				}
				// remove all synonyms of failed tables
				foreach (var st in viewsWithProblems)
				{
					_synonymViews.Remove(st);
				}
			}
			finally
			{
				conn.SafeClose(true);
			}
		}
		

		/// <summary>
		/// Gets the table-valued function call pattern.
		/// </summary>
		/// <returns></returns>
		protected override string GetTableValuedFunctionCallPattern()
		{
			// {0} is the function name and {1} the argument list. The result is wrapped in TABLE()
			// so the function can be selected from.
			return "SELECT * FROM TABLE({0}({1}))";
		}


		/// <summary>
		/// Retrieves the stored procedures and parameter metadata.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names of the stored procedures; the stored procedures don't have to exists already</param>
		protected override void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			this.RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (DBSchema s, string name) => new DBStoredProcedure(s, name),
				schemaToFill.StoredProcedures, "Stored procedure", false);
		}


		/// <summary>
		/// Retrieves the table-valued function and parameter metadata.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names of the table valued functions; the table valued functions don't have to exists already</param>
		protected override void RetrieveTableValuedFunctionAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			this.RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (DBSchema s, string name) => new DBTableValuedFunction(s, name),
				schemaToFill.TableValuedFunctions, "Table valued function", true);
		}


		/// <summary>
		/// Retrieves the stored procedures and parameter metadata into the procedure list and
		/// procedure metadata paths specified
		/// </summary>
		/// <param name="schemaToFill">schema object to fill</param>
		/// <param name="elementNames">The element names of the stored procedures or table valued functions; the elements don't have to exists already</param>
		/// <param name="elementCreatorFunc">Creator func. it will create an instance of the necessary type.</param>
		/// <param name="destination">collection to fill</param>
		/// <param name="elementTypeName">Name of the type of stored procedure which will be logged.</param>
		/// <param name="excludeTableParams">If true, parameters with the character 'TABLE' as type will be excluded. Used for Table Valued Functions</param>
		private void RetrieveStoredProcedureAndParameterMetaData<T>(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames, Func<DBSchema, string, T> elementCreatorFunc, IList<T> destination, string elementTypeName, bool excludeTableParams) 
			where T : DBStoredProcedure
		{
			var proceduresWithProblems = new List<T>();
			var objectNamesToLook = string.Join(", ", elementNames.Select(n => string.Format("'{0}'", EscapeForSqlLiteral(n.Name))).ToArray());
			// Table valued functions skip arguments of type TABLE.
			var excludeTableParamsClause = excludeTableParams ? " AND DATA_TYPE!='TABLE' " : string.Empty;
			// PROC_NAME is "PACKAGE.OBJECT" for packaged routines and "OBJECT" otherwise. Element
			// names must use the same form to match. DATA_LEVEL = 0 keeps only top-level
			// arguments, not the attributes nested inside composite types.
			string infoQuery = string.Format("SELECT CASE WHEN PACKAGE_NAME IS NULL THEN OBJECT_NAME ELSE PACKAGE_NAME || '.' || OBJECT_NAME END AS PROC_NAME, ARGUMENT_NAME, POSITION, DATA_TYPE, IN_OUT, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, SEQUENCE FROM ALL_ARGUMENTS WHERE OWNER='{0}' AND DATA_LEVEL =0 AND (CASE WHEN PACKAGE_NAME IS NULL THEN OBJECT_NAME ELSE PACKAGE_NAME || '.' || OBJECT_NAME END) IN ({1}){2} ORDER BY PROC_NAME, POSITION", EscapeForSqlLiteral(schemaToFill.SchemaOwner), objectNamesToLook, excludeTableParamsClause);
			var adapter = this.DriverToUse.CreateDataAdapter(infoQuery);
			var infoTable = new DataTable();
			adapter.Fill(infoTable);
			var rowGroups = from row in infoTable.AsEnumerable()
							group row by row.Value<string>("PROC_NAME") into g
							select g;
			List<string> foundStoredProcedureNames = new List<string>();
			foreach (var group in rowGroups)
			{
				// instantiate a new Stored Procedure or Table Valued Function
				var currentProcedure = elementCreatorFunc(schemaToFill, group.Key);
				destination.Add(currentProcedure);
				// The name is recorded before the try. A procedure that fails here is therefore
				// not re-added by the not-found loop below, and is only removed at the end.
				foundStoredProcedureNames.Add(currentProcedure.Name);
				try
				{
					// filter the result set on argument_name is not Null or argument_name is null and sequence > 0.
					var customParameters = from row in @group
											where !string.IsNullOrEmpty(row.Value<string>("ARGUMENT_NAME")) ||
													(string.IsNullOrEmpty(row.Value<string>("ARGUMENT_NAME")) && row.Value<int>("SEQUENCE") > 0)
											let typeDefinition = CreateTypeDefinition(row, currentProcedure.Name, true)
											select new { row, typeDefinition };

					var parameters = from g in customParameters
									 let ordinalPosition = g.row.Value<int>("POSITION")
									 select new DBStoredProcedureParameter(g.row.Value<string>("ARGUMENT_NAME") ?? "RETURN_VALUE", g.typeDefinition)
									 {
										 OrdinalPosition = ordinalPosition,
										 Direction = DetermineParameterDirection(g.row.Value<string>("IN_OUT"), ordinalPosition),
										 IsResultsetParameter = g.typeDefinition.DBType == (int)OracleDbTypes.RefCursor,
										 ParentStoredProcedure = currentProcedure
									 };
					// The deferred parameter query runs here, so CreateTypeDefinition exceptions
					// surface inside the try.
					currentProcedure.Parameters.AddRange(p => p.OrdinalPosition, parameters);
				}
				catch (ApplicationException appExceptionLive)
				{
					schemaToFill.LogError(appExceptionLive, "Stored procedure '" + currentProcedure.Name + "' removed from list due to a parameter that has an invalid type: " + appExceptionLive.Message, "OracleSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					proceduresWithProblems.Add(currentProcedure);
				}
				catch (InvalidCastException castExceptionLive)
				{
					// problem with the false/true issue in dotConnect. This fix doesn't work for procedures though
					schemaToFill.LogError(castExceptionLive, "Stored procedure '" + currentProcedure.Name + "' removed from list due to cast exception in Parameter population.", "OracleSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					proceduresWithProblems.Add(currentProcedure);
				}
			}

			// A requested name that produced no rows still gets an element, without parameters.
			// Such elements never enter proceduresWithProblems.
			foreach(DBElementName elementNameNotFound in elementNames.Except(foundStoredProcedureNames.Select(s => new DBElementName(s))))
			{
				destination.Add(elementCreatorFunc(schemaToFill, elementNameNotFound.Name));
			}

			// remove procedures with problems from the collection. Although the type of procedure isn't 'Table Valued Function',
			// the naming is better this way then using a type name.
			foreach (var proc in proceduresWithProblems)
			{
				// Failed elements are removed only after the not-found elements have been added.
				destination.Remove(proc);
			}
		}
		

		/// <summary>
		/// Determines the present metadata on the OracleTypeDefinition instance passed in and fixes the values in it
		/// if a rule is violated (overflow). The properties are the out parameters. The procedure checks the current value
		/// in the properties passed in and will correct it according to the rules set to keep the given type.
		/// Example: if the supplied precision is above the max, the new precision will be set to the maximum and the scale will
		/// be correctly adjusted.
		/// </summary>
		/// <param name="dbType">generic OleDb type</param>
		/// <param name="length">The OracleDB type's length to fix. This can be a negative value</param>
		/// <param name="precision">The OracleDB type's precision to fix.</param>
		/// <param name="scale">The OracleDB type's scale to fix.</param>
		/// <param name="isForProcParameter">If true, the conversion is done for a stored procedure parameter type, otherwise it's done for a table field type.</param>
		/// <param name="newLength">out var: fixed length</param>
		/// <param name="newPrecision">out var: fixed precision</param>
		/// <param name="newScale">out var: fixed scale</param>
		private static void FixFloatPrecisionScale(int dbType, int length, int precision, int scale, bool isForProcParameter, out int newLength, out int newPrecision, out int newScale)
		{
			newLength = length;
			newPrecision = precision;
			newScale = scale;

			if (isForProcParameter)
			{
				// These fixes apply only to procedure parameters. A parameter with no reported
				// length gets the listed maximum, and a DATE parameter without precision gets 19.
				switch((OracleDbTypes)dbType)
				{
					case OracleDbTypes.Number:
						if(precision == 0)
						{
							newPrecision = 38;
							newScale = 38;
						}
						break;
					case OracleDbTypes.NVarChar2:
					case OracleDbTypes.VarChar:
					case OracleDbTypes.VarChar2:
						if(length <=0)
						{
							newLength = 4000;
						}
						break;
					case OracleDbTypes.Char:
						if(length <= 0)
						{
							newLength = 2000;
						}
						break;
					case OracleDbTypes.NChar:
						if(length <= 0)
						{
							newLength = 4000;
						}
						break;
					case OracleDbTypes.Date:
						if(precision <= 0)
						{
							newPrecision = 19;
						}
						break;
				}
			}
			
			// This runs for table fields and procedure parameters alike, after the parameter fixes
			// above. Example: a NUMBER table column without precision becomes FLOAT with precision
			// 126 in CreateTypeDefinition. 126 * 0.30103 = 37.93, which rounds to 38, so precision
			// and scale both end at 38. A binary precision below 50 yields 0/0.
			if((dbType == (int)OracleDbTypes.Float) || (dbType == (int)OracleDbTypes.Float4))
			{
				if(precision >= 50)
				{
					// convert precision from binary digits to decimal digits
					newPrecision = Convert.ToInt32(precision * 0.30103f);
					newScale = newPrecision;
				}
				else
				{
					newPrecision = 0;
					newScale = 0;
				}
			}
		}
		

		/// <summary>
		/// Sets the real length of the instance. Types with unlimited length get the maximum length, numeric and
		/// date/time types get a length of 0. Other types keep their length.
		/// </summary>
		/// <param name="typeDefinition">Type definition instance to set the real length fo.</param>
		private static void SetRealFieldLength(DBTypeDefinition typeDefinition)
		{
			switch((OracleDbTypes)typeDefinition.DBType)
			{
				case OracleDbTypes.Blob:
				case OracleDbTypes.Clob:
				case OracleDbTypes.Long:
				case OracleDbTypes.LongRaw:
				case OracleDbTypes.NClob:
				case OracleDbTypes.XmlType:
					// Large-object and LONG types have no fixed size, so they report
					// Int32.MaxValue.
					typeDefinition.Length = Int32.MaxValue;
					break;
				case OracleDbTypes.BinaryInteger:
				case OracleDbTypes.Boolean:
				case OracleDbTypes.Date:
				case OracleDbTypes.Dec:
				case OracleDbTypes.Decimal:
				case OracleDbTypes.DoublePrecision:
				case OracleDbTypes.Float:
				case OracleDbTypes.Int:
				case OracleDbTypes.Integer:
				case OracleDbTypes.IntervalDayToSecond:
				case OracleDbTypes.IntervalYearToMonth:
				case OracleDbTypes.Natural:
				case OracleDbTypes.NaturalN:
				case OracleDbTypes.Number:
				case OracleDbTypes.Numeric:
				case OracleDbTypes.PlsInteger:
				case OracleDbTypes.Positive:
				case OracleDbTypes.PositiveN:
				case OracleDbTypes.Real:
				case OracleDbTypes.SmallInt:
				case OracleDbTypes.TimeStamp:
				case OracleDbTypes.TimeStampWithLocalTimeZone:
				case OracleDbTypes.TimeStampWithTimeZone:
				case OracleDbTypes.Float4:
				case OracleDbTypes.BinaryDouble:
				case OracleDbTypes.BinaryFloat:
					typeDefinition.Length = 0;
					break;
			}
		}


		/// <summary>
		/// Creates the type definition.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="currentContainerName">Name of the current parent container which uses this type.</param>
		/// <returns></returns>
		private DBTypeDefinition CreateTypeDefinition(DataRow row, string currentContainerName)
		{
			return CreateTypeDefinition(row, currentContainerName, false);
		}
		
		
		/// <summary>
		/// Creates the type definition
		/// </summary>
		/// <param name="row">DataRow containing raw type metadata</param>
		/// <param name="currentContainerName">Name of the current parent container which uses this type.</param>
		/// <param name="isForProcParameter">Marks if the type to create is used for a stored procedure parameter. 
		/// This is because a ref cursor can be used in a parameter only. If it's not used as a parameter,
		/// an exception is thrown, otherwise it's converted into a ref cursor</param>
		/// <returns>the created DBTypeDefinition instance</returns>
		private DBTypeDefinition CreateTypeDefinition(DataRow row, string currentContainerName, bool isForProcParameter)
		{
			var td = new DBTypeDefinition();
			int scale = row.Value<int?>("DATA_SCALE") ?? 0;
			int precision = row.Value<int?>("DATA_PRECISION") ?? 0;
			// A missing DATA_TYPE is treated as VARCHAR.
			string oracleDataType = row.Value<string>("DATA_TYPE") ?? "VARCHAR";
			int dbType = OracleDBDriverBase.ConvertStringToDBType(oracleDataType, precision);
			switch ((OracleDbTypes)dbType)
			{
				// Only table and view fields are turned into FLOAT here. A procedure parameter
				// stays NUMBER and gets precision 38 below.
				case OracleDbTypes.Number:
					// a number without precision used as a table field type is a float.
					if(!isForProcParameter && (precision == 0))
					{
						dbType = (int)OracleDbTypes.Float;
					}
					break;
				case OracleDbTypes.Boolean:
					if(isForProcParameter)
					{
						// ApplicationException is what the callers catch to log the element and
						// drop it from the schema. Any other exception type would abort the whole
						// retrieval.
						throw new ApplicationException("Element " + currentContainerName + " contains a parameter of type BOOLEAN which isn't supported by the ADO.NET provider");
					}
					break;
				case OracleDbTypes.AbstractUdt:
					if(!((OracleDBDriverBase)this.DriverToUse).SupportsUserDefinedTypes())
					{
						throw new ApplicationException("Element " + currentContainerName + " contains a field of a type user defined type which isn't supported by the ADO.NET provider");
					}
					break;
			}

			int length = row.Value<int>("DATA_LENGTH");
			int charLength = row.Value<int?>("CHAR_LENGTH") ?? 0;
			
			// If length reported by DATA_LENGTH doesn't match the actual length as specified by CHAR_LENGTH,
			// then let's use CHAR_LENGTH instead. See bug report 1.1-002450 in TrackPoint.
			if(charLength > 0)
			{
				length = charLength;
			}
			
			// floats and numbers without a precision get the maximum precision.
			if(precision == 0)
			{
				switch(dbType)
				{
					case (int)OracleDbTypes.Float:
						precision = 126;
						break;
					case (int)OracleDbTypes.Number:
						// maximum.
						precision = 38;
						// A scale reported by the dictionary is kept; otherwise scale becomes 38
						// as well. Example: a parameter with precision 0 and scale 0 becomes
						// 38/38.
						scale = scale > 0 ? scale : 38;
						break;
				}
			}

			// fix precision and scale, if out of range.
			int newLength, newPrecision, newScale;
			FixFloatPrecisionScale(dbType, length, precision, scale, isForProcParameter, out newLength, out newPrecision, out newScale);
			td.SetDBType(dbType, this.DriverToUse, newLength, newPrecision, newScale);

			// fix real max length
			SetRealFieldLength(td);
			return td;
		}


		/// <summary>
		/// Determines the direction of a parameter
		/// </summary>
		/// <param name="direction">raw string containing the direction of the parameter</param>
		/// <param name="ordinalPosition">ordinal position, 0 signals a return value parameter</param>
		/// <returns>correct IDataParameter direction</returns>
		private static ParameterDirection DetermineParameterDirection(string direction, int ordinalPosition)
		{
			switch(direction)
			{
				// Only the exact strings IN, IN/OUT and OUT are recognised.
				case "IN":
					return ParameterDirection.Input;
				case "IN/OUT":
					return ParameterDirection.InputOutput;
				case "OUT":
					// An OUT argument at position 0 is the function result.
					if(ordinalPosition == 0)
					{
						return ParameterDirection.ReturnValue;
					}
					return ParameterDirection.Output;
				// Any other value, including null, is treated as InputOutput.
				default:
					// must be a r_param
					return ParameterDirection.InputOutput;
			}
		}


		/// <summary>
		/// Returns the sequence object specified by the defaultValue string. The string is expected to represent the ORACLE way of calling a sequence
		/// in its 'database' table, namely \"Catalog name\".\"Schema name\".\"Sequence name\".NEXTVAL. If an invalid identifier is passed in, null is returned
		/// </summary>
		/// <param name="containingSchema">The containing schema.</param>
		/// <param name="defaultValue">default value string</param>
		/// <returns>The matching DBSequence instance or null if defaultValue was an invalid string.</returns>
		private DBSequence GetDefaultSequence(DBSchema containingSchema, string defaultValue)
		{
			if(string.IsNullOrEmpty(defaultValue))
			{
				return null;
			}

			// remove all quotes. These isn't necessary for the extraction.
			string unquotedValue = defaultValue.Replace("\"", "");
			string[] splits = unquotedValue.Split('.');
			if(splits.Length != 3)
			{
				return null;
			}
			if(splits[2].ToLowerInvariant() != "nextval")
			{
				return null;
			}
			return containingSchema.FindSequenceByName(splits[1]);
		}


		/// <summary>
		/// Escapes a value so it can be placed inside a single quoted SQL string literal.
		/// </summary>
		/// <param name="value">The value to escape.</param>
		/// <returns>the escaped value, or null if value was null</returns>
		private static string EscapeForSqlLiteral(string value)
		{
			// Quotes are doubled, so O'BRIEN becomes O''BRIEN. A null value stays null and formats
			// as an empty literal.
			return value == null ? null : value.Replace("'", "''");
		}


		/// <summary>
		/// Gets the table synonyms.
		/// </summary>
		public List<SynonymDBTable> SynonymTables
		{
			// This returns the live list, not a copy, so callers see later changes made by
			// RetrieveSchema.
			get { return _synonymTables; }
		}


		/// <summary>
		/// Gets the view synonyms.
		/// </summary>
		public List<SynonymDBView> SynonymViews
		{
			get { return _synonymViews; }
		}


		/// <summary>
		/// Gets the table names and present synonyms
		/// </summary>
		public MultiValueDictionary<string, SynonymDBTable> TableNameToSynonym
		{
			get { return _tableNameToSynonym; }
		}
	}
}
