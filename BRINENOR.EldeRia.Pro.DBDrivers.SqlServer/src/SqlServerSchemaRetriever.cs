using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// Schema retriever for Microsoft SQL Server and SQL Azure.
	/// </summary>
	public class SqlServerSchemaRetriever : DBSchemaRetriever
	{
		#region Members

		private readonly Dictionary<string, UserDefinedType> _userDefinedTypes;
		private Dictionary<string, SynonymDBTable> _synonymTables;
		private Dictionary<string, SynonymDBView> _synonymViews;
		private readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> _synonymsPerTargetCatalog;

		#endregion


		/// <summary>CTor</summary>
		/// <param name="catalogRetriever">The catalog retriever to use when the schema retriever needs synonym targets from different catalogs.</param>
		/// <param name="userDefinedTypes">The user defined types retrieved for the current assembly list.</param>
		public SqlServerSchemaRetriever(DBCatalogRetriever catalogRetriever, Dictionary<string, UserDefinedType> userDefinedTypes)
			: base(catalogRetriever)
		{
			_synonymsPerTargetCatalog = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
			_synonymTables = new Dictionary<string, SynonymDBTable>();
			_synonymViews = new Dictionary<string, SynonymDBView>();
			_userDefinedTypes = userDefinedTypes;
		}


		/// <summary>
		/// retrieves the schema.
		/// </summary>
		/// <param name="catalog">The catalog.</param>
		/// <param name="nameContainer">The name container.</param>
		public override DBSchema RetrieveSchema(DBCatalog catalog, DBSchemaElementNameContainer nameContainer)
		{
			_synonymsPerTargetCatalog.Clear();
			_synonymTables.Clear();
			_synonymViews.Clear();
			return base.RetrieveSchema(catalog, nameContainer);
		}


		/// <summary>
		/// Retrieves the synonym and field meta data, per target catalog of the synonyms.
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">The element names to retrieve.</param>
		protected override void RetrieveSynonymAndFieldMetaData(DBSchema schemaToFill, IEnumerable<SynonymElementName> elementNames)
		{
			// synonyms were introduced in 2005, no 2000 support for this.
			if(DriverToUse.MajorServerVersionNumber < 9)
			{
				return;
			}
			
			ProduceSynonymLookupStores(elementNames);
			DbConnection conn = DriverToUse.CreateConnection();
			try
			{
				conn.Open();

				foreach(var catalogSynonyms in _synonymsPerTargetCatalog)
				{
					var toExecute = CreateSynonymFieldRetrievalQuery(catalogSynonyms);
					DbDataAdapter fieldRetrievalAdapter = DriverToUse.CreateDataAdapter(conn, toExecute);
					DataTable fieldsInSynonym = new DataTable();
					DriverToUse.ExecuteWithActiveRecoveryStrategy(() => fieldRetrievalAdapter.Fill(fieldsInSynonym));
					string objName = string.Empty;
					string fullName = string.Empty;
					bool currentObjectIsATable = true;
					bool currentRowInvalid = false;
					Dictionary<string, object> currentKeyFields = new Dictionary<string, object>();

					foreach(DataRow row in fieldsInSynonym.Rows)
					{
						try
						{
							string prevFullName = fullName;
							fullName = string.Format("{0}.{1}", row.Value<string>("schema_name"), row.Value<string>("object_name"));
							// Rows for an object that is not a synonym target in its schema are skipped.
							if(!catalogSynonyms.Value.TryGetValue(row.Value<string>("schema_name"), out var targetsInSchema) || !targetsInSchema.ContainsKey(row.Value<string>("object_name")))
							{
								continue;
							}
							// The query returns rows ordered by schema, object and column_id, so
							// every column of one object comes in a single run. When one column
							// fails, the rest of that run is skipped, and the object was already
							// removed in the catch block.
							if(currentRowInvalid && prevFullName == fullName)
							{
								continue;
							}
							// A change in the schema.object name marks the first row of the next
							// target object. All per-object state (kind, key columns, invalid
							// flag) is reset here.
							if(prevFullName != fullName)
							{
								// new object
								currentRowInvalid = false;
								// sys.objects.type is a padded char column, so it is trimmed
								// before the compare. Only 'U' (user table) is handled as a table;
								// every other object type becomes a view synonym.
								currentObjectIsATable = row.Value<string>("object_type").Trim() == "U";
								if(currentObjectIsATable)
								{
									CreateTableSynonym(catalogSynonyms.Key, row.Value<string>("schema_name"), row.Value<string>("object_name"));
									DataTable keyConstraintTable = new DataTable();
									currentKeyFields = new Dictionary<string, object>();
									StringBuilder keyQuery = new StringBuilder();
									keyQuery.AppendFormat("SELECT '{0}' AS TABLE_CATALOG, s.name AS TABLE_SCHEMA, t.name AS TABLE_NAME, c.name as COLUMN_NAME, k.name as CONSTRAINT_NAME ", catalogSynonyms.Key);
									keyQuery.AppendFormat("FROM [{0}].sys.key_constraints k inner join [{0}].sys.tables t on k.parent_object_id = t.object_id inner join [{0}].sys.schemas s on t.schema_id = s.schema_id inner join [{0}].sys.index_columns i on t.object_id = i.object_id and k.unique_index_id = i.index_id inner join [{0}].sys.columns c on i.column_id = c.column_id AND t.object_id = c.object_id ", catalogSynonyms.Key);
									// Schema and object names are embedded as literals, so any
									// single quote is doubled to keep the statement valid. The
									// catalog name goes in brackets without escaping.
									keyQuery.AppendFormat("WHERE k.type='PK' AND s.name = '{0}' AND t.name = '{1}'", row.Value<string>("schema_name").Replace("'", "''"), row.Value<string>("object_name").Replace("'", "''"));
									fieldRetrievalAdapter = DriverToUse.CreateDataAdapter(conn, keyQuery.ToString());
									fieldRetrievalAdapter.Fill(keyConstraintTable);
									foreach(DataRow keyRow in keyConstraintTable.Rows)
									{
										currentKeyFields.Add(keyRow.Value<string>("COLUMN_NAME"), keyRow.Value<string>("CONSTRAINT_NAME"));
									}
								}
								else
								{
									CreateViewSynonym(catalogSynonyms.Key, row.Value<string>("schema_name"), row.Value<string>("object_name"));
								}
							}

							bool isIdentity = row.Value<int>("is_identity") == 1;
							bool isNullable = row.Value<int>("is_nullable") == 1;

							if(currentObjectIsATable)
							{
								// CreateTableSynonym returns the existing entry when one exists,
								// so calling it for every row adds each field to the same table
								// object.
								SynonymDBTable syn = CreateTableSynonym(catalogSynonyms.Key, row.Value<string>("schema_name"), row.Value<string>("object_name"));
								objName = syn.Name;
								DBTableField tableField = new DBTableField();
								FillSynonymFieldTypeInfo(tableField, row, objName);
								tableField.IsComputed = row.Value<int>("is_computed") == 1;
								tableField.IsIdentity = isIdentity;
								tableField.IsRowGUID = row.Value<int>("is_rowguidcol") == 1;
								tableField.IsNullable = isNullable;
								tableField.DefaultValue = PostProcessDefaultValue(row.Value<string>("default_value"));
								tableField.ParentTable = syn.TableObject;
								tableField.IsTimeStamp = tableField.TypeDefinition.DBType == (int)SqlDbTypes.Timestamp;
								syn.TableObject.Fields.Add(tableField);
								if(currentKeyFields.ContainsKey(tableField.FieldName))
								{
									tableField.IsPrimaryKey = true;
									// The constraint name comes from the key query's row, kept per key
									// field; the '?? string.Empty' keeps the property from ever being null.
									syn.TableObject.PkConstraintName = (currentKeyFields[tableField.FieldName] as string) ?? string.Empty;
								}
							}
							else
							{
								SynonymDBView syn = CreateViewSynonym(catalogSynonyms.Key, row["schema_name"].ToString(), row["object_name"].ToString());
								objName = syn.Name;
								DBViewField viewField = new DBViewField();
								FillSynonymFieldTypeInfo(viewField, row, objName);
								viewField.IsIdentity = isIdentity;
								viewField.IsNullable = isNullable;
								viewField.ParentView = syn.ViewObject;
								syn.ViewObject.Fields.Add(viewField);
							}
						}
						catch(ApplicationException exc)
						{
							// remove it, it means an error ocurred within an error, e.g. when a udt isn't available
							currentRowInvalid = true;
							// objName still holds the synonym name from the last row that got that
							// far. If the very first row of an object throws before objName is
							// set, the name from the previous object (or empty) is used for the
							// removal and the log.
							if(currentObjectIsATable)
							{
								_synonymTables.Remove(objName);
							}
							else
							{
								_synonymViews.Remove(objName);
							}
							schemaToFill.LogError(exc, string.Format("Synonym '{0}' for '{1}.{2}' removed from list due to an internal exception in Field population: {3}", objName, catalogSynonyms.Key, fullName, exc.Message), "SqlServerSchemaRetriever::RetrieveAllTablesViewsSynonymsAndFields");
						}
					}
				}
			}
			finally
			{
				// Runs on both success and failure so the connection is never left open, even when
				// a fill throws out of the loop.
				conn.SafeClose(true);
			}
		}


		/// <summary>
		/// Retrieves the meta data for the tables and fields contained in the catalog and schema set in this proxy driver. Retrieves all meta data in batches using BatchSize as size of the batch, on a per table basis. 
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">Iterator for the tables to retrieve</param>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// The schema owner goes into the SQL as an escaped literal, while the table names go
			// in as parameters. That way one prepared command serves every table in the schema.
			string toExecute = @"SELECT INFORMATION_SCHEMA.COLUMNS.*,
							(SELECT COLUMNPROPERTY(OBJECT_ID(@sFullTableName),
							INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME, 'IsComputed')) AS IsComputed,
							(SELECT COLUMNPROPERTY(OBJECT_ID(@sFullTableName),
							INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME, 'IsIdentity')) AS IsIdentity,
							(SELECT COLUMNPROPERTY(OBJECT_ID(@sFullTableName),
							INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME, 'IsRowGuidCol')) AS IsRowGuidColumn,
							(SELECT COLUMNPROPERTY(OBJECT_ID(@sFullTableName), 
							INFORMATION_SCHEMA.COLUMNS.COLUMN_NAME, 'GeneratedAlwaysType')) AS GeneratedAlwaysType
							FROM INFORMATION_SCHEMA.COLUMNS
							WHERE INFORMATION_SCHEMA.COLUMNS.TABLE_NAME=@sTableName 
							AND INFORMATION_SCHEMA.COLUMNS.TABLE_SCHEMA='" + schemaToFill.SchemaOwner.Replace("'", "''") + "' ORDER BY INFORMATION_SCHEMA.COLUMNS.ORDINAL_POSITION ASC";

			DbConnection conn = DriverToUse.CreateConnection();
			DbCommand cmd = DriverToUse.CreateCommand(conn, toExecute);
			DbParameter fullTableNameParam = DriverToUse.CreateParameter(cmd, "@sFullTableName", DbType.String, 500);
			DbParameter tableNameParam = DriverToUse.CreateParameter(cmd, "@sTableName", DbType.String, 250);
			DbDataAdapter fieldRetrievalAdapter = DriverToUse.CreateDataAdapter(cmd);

			string pkQueryToExecute = string.Empty;
			// Major version 8 has no sys.* catalog views, so the primary key is read from the
			// older system tables. Each key ordinal from spt_values (type 'P', 1..keycnt) is
			// turned into a column name through index_col.
			if(this.DriverToUse.MajorServerVersionNumber == 8)
			{
				pkQueryToExecute = @"SELECT 
								db_name() as TABLE_CATALOG, 
								user_name(t_obj.uid) as TABLE_SCHEMA, 
								t_obj.name as TABLE_NAME, col.name as COLUMN_NAME,
								i.name AS CONSTRAINT_NAME
								FROM
									sysobjects  c_obj,
									sysobjects t_obj,
									syscolumns col,
									master.dbo.spt_values v,
									sysindexes i
								WHERE
									permissions(t_obj.id) != 0
									and c_obj.xtype in ('PK')
									and t_obj.id = c_obj.parent_obj
									and t_obj.xtype  = 'U'
									and t_obj.id = col.id
									and col.name = index_col('[' + user_name(t_obj.uid) + '].[' + t_obj.name + ']', i.indid, v.number)
									and t_obj.id = i.id
									and c_obj.name  = i.name
									and v.number > 0 and v.number <= i.keycnt and v.type = 'P'
									and user_name(t_obj.uid) = @sSchemaName and t_obj.name = @sTableName";
			}
			else
			{
				pkQueryToExecute = @"SELECT db_name() 
					AS TABLE_CATALOG,
					s.name AS TABLE_SCHEMA,
					t.name AS TABLE_NAME,
					c.name as COLUMN_NAME,
					k.name as CONSTRAINT_NAME	
					FROM
						sys.key_constraints k
						inner join
						sys.tables t
						on k.parent_object_id = t.object_id
						inner join
						sys.schemas s
						on t.schema_id = s.schema_id
						inner join
						sys.index_columns i
						on t.object_id = i.object_id and k.unique_index_id = i.index_id
						inner join 
						sys.columns c
						on i.column_id = c.column_id AND t.object_id = c.object_id
					WHERE k.type='PK' AND s.name = @sSchemaName AND t.name = @sTableName";
			}

			DbCommand cmd2 = DriverToUse.CreateCommand(conn, pkQueryToExecute);
			DbParameter schemaNameParam1 = DriverToUse.CreateParameter(cmd2, "@sSchemaName", DbType.String, 250);
			DbParameter tableNameParam1 = DriverToUse.CreateParameter(cmd2, "@sTableName", DbType.String, 250);
			DbDataAdapter pkRetrievalAdapter = DriverToUse.CreateDataAdapter(cmd2);

			DataTable fieldsInTable = new DataTable();
			DataTable pkFieldsInTable = new DataTable();
			List<DBTable> invalidTables = new List<DBTable>();
			try
			{
				conn.Open();
				cmd.Prepare();
				cmd2.Prepare();

				foreach(DBElementName tableName in elementNames)
				{
					if(tableName != null)
					{
						DBTable currentTable = new DBTable(schemaToFill, tableName);
						// The table is added before its fields are read so that the fields can
						// point to it. On failure it is collected and removed only after the loop,
						// because the collection can't be changed while elementNames may still be
						// enumerating it.
						schemaToFill.Tables.Add(currentTable);
						// OBJECT_ID needs the bracketed two-part name, e.g. [dbo].[Order]. A name
						// that itself contains ']' is not escaped here.
						fullTableNameParam.Value = string.Format("[{0}].[{1}]", schemaToFill.SchemaOwner, tableName.Name);
						tableNameParam.Value = tableName.Name;
						fieldsInTable.Clear();
						// fieldsInTable is reused for every table, so it is cleared first. Without
						// the Clear, Fill would append the rows to those of the previous table.
						DriverToUse.ExecuteWithActiveRecoveryStrategy(() => fieldRetrievalAdapter.Fill(fieldsInTable));

						try
						{
							// This query runs lazily inside AddRange. That keeps cast and type
							// exceptions inside the try block that follows.
							var fields = from row in fieldsInTable.AsEnumerable()
										 let typeDef = CreateTypeDefinition(row, tableName.Name, "DOMAIN_NAME")
										 let isIdentity = row.Value<int>("IsIdentity") == 1
										 let generatedAlwaysType = row.Value<int?>("GeneratedAlwaysType")
										 select new DBTableField(row.Value<string>("COLUMN_NAME"), typeDef)
										 {
											 OrdinalPosition = row.Value<int>("ORDINAL_POSITION"),
											 IsComputed = (row.Value<int>("IsComputed") == 1 || (generatedAlwaysType.HasValue && generatedAlwaysType.Value > 0)),
											 IsIdentity = isIdentity,
											 IsRowGUID = row.Value<int>("IsRowGuidColumn") == 1,
											 IsNullable = row.Value<string>("IS_NULLABLE") == "YES",
											 DefaultValue = PostProcessDefaultValue(row.Value<string>("COLUMN_DEFAULT")),
											 IsTimeStamp = typeDef.DBType == (int)SqlDbTypes.Timestamp,
											 ParentTable = currentTable,
											 IsTemporalPeriodStart = generatedAlwaysType.GetValueOrDefault() == 1,
											 IsTemporalPeriodEnd = generatedAlwaysType.GetValueOrDefault() == 2
										 };
							currentTable.Fields.AddRange(fields);

							// now retrieve the primary key for this table
							schemaNameParam1.Value = schemaToFill.SchemaOwner;
							tableNameParam1.Value = tableName.Name;
							pkFieldsInTable.Clear();
							DriverToUse.ExecuteWithActiveRecoveryStrategy(()=>pkRetrievalAdapter.Fill(pkFieldsInTable));
							foreach(DataRow keyRow in pkFieldsInTable.AsEnumerable())
							{
								// Key columns missing from the field list are skipped rather than
								// failing the table.
								DBTableField currentField = currentTable.FindFieldByName(keyRow.Value<string>("COLUMN_NAME"));
								if(currentField != null)
								{
									currentField.IsPrimaryKey = true;
									currentTable.PkConstraintName = keyRow.Value<string>("CONSTRAINT_NAME") ?? string.Empty;
								}
							}
						}
						catch(ApplicationException exc)
						{
							schemaToFill.LogError(exc, "Table '" + currentTable.Name + "' removed from list due to an internal exception in Field population: " + exc.Message, "SqlServerSchemaRetriever::RetrieveTableAndFieldMetaData");
							invalidTables.Add(currentTable);
						}
						catch(InvalidCastException exc)
						{
							schemaToFill.LogError(exc, "Table '" + currentTable.Name + "' removed from list due to cast exception in Field population.", "SqlServerSchemaRetriever::RetrieveTableAndFieldMetaData");
							invalidTables.Add(currentTable);
						}
					}
				}
			}
			finally
			{
				conn.SafeClose(true);
			}

			// Removal is deferred until after the loop and after the connection is closed; see the
			// Add above.
			foreach(DBTable table in invalidTables)
			{
				schemaToFill.Tables.Remove(table);
			}
		}


		/// <summary>
		/// Retrieves the meta data for the views and fields contained in the catalog and schema set in this proxy driver. Retrieves all meta data in batches using BatchSize as size of the batch, on a per view basis. 
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">Iterator for the views to retrieve</param>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// Commandstring for retrieving Fields
			string executeString = @"SELECT INFORMATION_SCHEMA.COLUMNS.* FROM INFORMATION_SCHEMA.COLUMNS 
									WHERE INFORMATION_SCHEMA.COLUMNS.TABLE_NAME=@sViewName AND INFORMATION_SCHEMA.COLUMNS.TABLE_SCHEMA='" + schemaToFill.SchemaOwner.Replace("'", "''") + "' ORDER BY INFORMATION_SCHEMA.COLUMNS.ORDINAL_POSITION ASC";

			DbConnection conn = DriverToUse.CreateConnection();
			DbCommand cmd = DriverToUse.CreateCommand(conn, executeString);
			DbParameter param = DriverToUse.CreateParameter(cmd, "@sViewName", DbType.String, 250);
			DbDataAdapter fieldRetrievalAdapter = DriverToUse.CreateDataAdapter(cmd);

			DataTable fieldsInView = new DataTable();
			List<DBView> invalidViews = new List<DBView>();
			try
			{
				conn.Open();
				cmd.Prepare();
				foreach(DBElementName viewName in elementNames)
				{
					if(viewName != null)
					{
						DBView currentView = new DBView(schemaToFill, viewName);
						schemaToFill.Views.Add(currentView);
						param.Value = viewName.Name;
						fieldsInView.Clear();
						DriverToUse.ExecuteWithActiveRecoveryStrategy(() => fieldRetrievalAdapter.Fill(fieldsInView));

						try
						{
							var fields = from row in fieldsInView.AsEnumerable()
										 let typeDef = CreateTypeDefinition(row, viewName.Name, "DOMAIN_NAME")
										 select new DBViewField(row.Value<string>("COLUMN_NAME"), typeDef)
										 {
											 OrdinalPosition = row.Value<int>("ORDINAL_POSITION"),
											 IsNullable = row.Value<string>("IS_NULLABLE") == "YES",
											 IsTimeStamp = typeDef.DBType == (int)SqlDbTypes.Timestamp,
											 ParentView = currentView
										 };
							currentView.Fields.AddRange(fields);
						}
						catch(ApplicationException exc)
						{
							schemaToFill.LogError(exc, "View '" + currentView.Name + "' removed from list due to an internal exception in Field population: " + exc.Message, "SqlServerSchemaRetriever::RetrieveViewAndFieldMetaData");
							invalidViews.Add(currentView);
						}
						catch(InvalidCastException exc)
						{
							schemaToFill.LogError(exc, "View '" + currentView.Name + "' removed from list due to cast exception in Field population.", "SqlServerSchemaRetriever::RetrieveViewAndFieldMetaData");
							invalidViews.Add(currentView);
						}
					}
				}
			}
			finally
			{
				conn.SafeClose(true);
			}
			// Removal is deferred in the same way as for tables.
			foreach(DBView invalidView in invalidViews)
			{
				schemaToFill.Views.Remove(invalidView);
			}
		}


		/// <summary>
		/// Retrieves the meta data for the sequences contained in the catalog and schema set in this proxy driver.
		/// Fills the Sequences collection of the DBSchemaElements created by RetrieveSchemaItems
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		protected override void RetrieveSequences(DBSchema schemaToFill)
		{
			// sequences are supported since SQL Azure V12 AKA version 11
			if(this.DriverToUse.MajorServerVersionNumber < 11)
			{
				return;
			}

			var conn = this.DriverToUse.CreateConnection();

			var normalSequencesAdapter = this.DriverToUse.CreateDataAdapter(conn,
				$"SELECT sq.name AS SequenceName FROM sys.sequences sq INNER JOIN sys.schemas s ON sq.schema_id = s.schema_id WHERE s.name='{schemaToFill.SchemaOwner.Replace("'", "''")}'");
			DataTable normalSequenceRows = new DataTable();
			try
			{
				conn.Open();

				this.DriverToUse.ExecuteWithActiveRecoveryStrategy(() => normalSequencesAdapter.Fill(normalSequenceRows));
				foreach(var sequenceRow in normalSequenceRows.AsEnumerable())
				{
					DBSequence seq = new DBSequence(schemaToFill, sequenceRow.Value<string>("SequenceName"));
					schemaToFill.Sequences.Add(seq);
				}
			}
			finally
			{
				conn.SafeClose(true);
			}
		}


		/// <summary>
		/// Retrieves the meta data for the stored procedures and their parameters, contained in the catalog and schema set in this proxy driver.
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">names of the stored procedures to retrieve the parameters for</param>
		protected override void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			this.RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (s, name) => new DBStoredProcedure(s, name),
															 schemaToFill.StoredProcedures, "Stored procedure");
		}


		/// <summary>
		/// Retrieves table valued functions and their parameters. 
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">Iterator for the table valued functions to retrieve the parameters of.</param>
		protected override void RetrieveTableValuedFunctionAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			this.RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (s,name) => new DBTableValuedFunction(s, name),
															 schemaToFill.TableValuedFunctions, "Table valued function");
		}


		/// <summary>
		/// Retrieves the actual procedure and their parameters and places these details into the specified destination. 
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">Element names to look for.</param>
		/// <param name="elementCreatorFunc">Func to create instances of these elements.</param>
		/// <param name="destination">the list to add the elements to.</param>
		/// <param name="elementTypeName">Name of the element type, to report results.</param>
		private void RetrieveStoredProcedureAndParameterMetaData<T>(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames, Func<DBSchema, string, T> elementCreatorFunc, IList<T> destination, string elementTypeName)
			where T : DBStoredProcedure
		{
			List<T> invalidProcedures = new List<T>();
			// One batched query serves all names. If elementNames is empty this yields "IN ()",
			// which SQL Server rejects.
			string procedureNamesIn = string.Join(", ", elementNames.Select(n => string.Format("'{0}'", n.Name.Replace("'", "''"))).ToArray());
			string paramQueryText = "SELECT * FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_SCHEMA='" + schemaToFill.SchemaOwner.Replace("'", "''") + "' AND SPECIFIC_NAME IN (" + procedureNamesIn + ") ORDER BY SPECIFIC_NAME ASC, ORDINAL_POSITION ASC";
			// CaseSensitive is set so that grouping and lookups on names in this table follow
			// exact case.
			var parameters = new DataTable() { CaseSensitive = true };
			using(var parameterAdapter = this.DriverToUse.CreateDataAdapter(paramQueryText))
			{
				DriverToUse.ExecuteWithActiveRecoveryStrategy(() => parameterAdapter.Fill(parameters));
			}
			// Only routines that have at least one parameter return rows. Routines without
			// parameters are added afterwards by the not-found pass.
			var spNames = from row in parameters.AsEnumerable()
						  group row by row.Value<string>("SPECIFIC_NAME")
						  into g
						  select g;
			List<string> retrievedSpNames = new List<string>();
			foreach(var spName in spNames)
			{
				var currentProcedure = elementCreatorFunc(schemaToFill, spName.Key);
				destination.Add(currentProcedure);
				retrievedSpNames.Add(currentProcedure.Name);
				try
				{
					var parameterInfo = from row in spName
										let typeDef = CreateTypeDefinition(row, currentProcedure.Name, "USER_DEFINED_TYPE_NAME")
										select new DBStoredProcedureParameter(row.Value<string>("PARAMETER_NAME"), typeDef)
										{
											OrdinalPosition = row.Value<int>("ORDINAL_POSITION"),
											Direction = DetermineParameterDirection(row.Value<string>("PARAMETER_MODE")),
											ParentStoredProcedure = currentProcedure
										};
					// Parameters are sorted by ordinal first, because AddRange is given the
					// ordinal as its key.
					currentProcedure.Parameters.AddRange(p => p.OrdinalPosition, parameterInfo.OrderBy(p => p.OrdinalPosition));
				}
				catch(InvalidCastException exc)
				{
					schemaToFill.LogError(exc, string.Format("{0} '{1}' was removed from the list due to cast exception in Parameter population.", elementTypeName, currentProcedure.Name), "SqlServerSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					invalidProcedures.Add(currentProcedure);
				}
				catch(ApplicationException exc)
				{
					schemaToFill.LogError(exc, string.Format("{0} '{1}' was removed from the list due to an internal exception in Field population: {2}", elementTypeName, currentProcedure.Name, exc.Message), "SqlServerSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					invalidProcedures.Add(currentProcedure);
				}
			}
			// also add the elements not found as an empty element
			var notFound = elementNames.Except(retrievedSpNames.Select(s => new DBElementName(s)));
			foreach(var notFoundElement in notFound)
			{
				destination.Add(elementCreatorFunc(schemaToFill, notFoundElement.Name));
			}
			// Invalid routines are removed only after the not-found pass. A failed name is still
			// in retrievedSpNames, so it is not re-added as an empty element.
			foreach(T toRemove in invalidProcedures)
			{
				destination.Remove(toRemove);
			}
		}


		#region Utilities

		/// <summary>
		/// Determines the parameter direction of the parameter passed in.
		/// </summary>
		/// <param name="direction">Direction.</param>
		private static ParameterDirection DetermineParameterDirection(string direction)
		{
			// Any mode other than IN, OUT or INOUT (including null) falls back to InputOutput.
			ParameterDirection toReturn = ParameterDirection.InputOutput;
			switch(direction)
			{
				case "IN": toReturn = ParameterDirection.Input; break;
				case "OUT": toReturn = ParameterDirection.Output; break;
				case "INOUT": toReturn = ParameterDirection.InputOutput; break;
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the synonym field retrieval query.
		/// </summary>
		/// <param name="catalogSynonyms">The synonyms per schema of a target catalog.</param>
		private static string CreateSynonymFieldRetrievalQuery(KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> catalogSynonyms)
		{
			const string commonSelectClause = @"SELECT S.name AS schema_name, O.name AS object_name, O.type AS object_type, C.*, TY.name AS data_type_name, TY.is_user_defined, TY.is_assembly_type, DC.definition as default_value";

			StringBuilder queryBuilder = new StringBuilder(1024);
			queryBuilder.Append(commonSelectClause);
			queryBuilder.AppendFormat(" FROM [{0}].sys.objects O INNER JOIN [{0}].sys.columns C ON O.object_id = C.object_id INNER JOIN [{0}].sys.schemas S ON O.schema_id = S.schema_id INNER JOIN [{0}].sys.types TY ON C.system_type_id = TY.system_type_id AND C.user_type_id = TY.user_type_id LEFT JOIN [{0}].sys.default_constraints DC ON C.object_id = DC.parent_object_id AND C.column_id = DC.parent_column_id", catalogSynonyms.Key);

			StringBuilder schemaList = new StringBuilder();
			StringBuilder objectList = new StringBuilder();
			bool usedSchemaFlag = true;
			bool usedObjectFlag = true;
			foreach(var schemaAndSynonyms in catalogSynonyms.Value)
			{
				if(!usedSchemaFlag)
				{
					schemaList.Append(",");
				}
				schemaList.AppendFormat("'{0}'", schemaAndSynonyms.Key.Replace("'", "''"));
				usedSchemaFlag = false;
				foreach(var synonym in schemaAndSynonyms.Value)
				{
					if(!usedObjectFlag)
					{
						objectList.Append(",");
					}
					objectList.AppendFormat("'{0}'", synonym.Key.Replace("'", "''"));
					usedObjectFlag = false;
				}
			}

			// The schema list and the object list are matched independently. A same-named object
			// in a different listed schema is therefore also returned; the caller skips such rows
			// as they are not in the lookup.
			queryBuilder.AppendFormat(" WHERE S.name IN ({0}) AND O.name IN ({1}) ORDER BY schema_name, object_name, C.column_id", schemaList, objectList);

			return queryBuilder.ToString();
		}


		/// <summary>
		/// Fills a DBField object with type information of a field projected as a synonym.
		/// </summary>
		/// <param name="field">The field to fill.</param>
		/// <param name="row">The row with the field info returned by the query.</param>
		/// <param name="currentSynonymName">Name of the current synonym.</param>
		private void FillSynonymFieldTypeInfo(DBField field, DataRow row, string currentSynonymName)
		{
			field.FieldName = row.Value<string>("name");
			// The length from sys.columns is in bytes. It is corrected for the type in the
			// lengthInBytes overload, so it is reset here.
			field.OrdinalPosition = row.Value<int>("column_id");
			field.TypeDefinition.Length = 0;
			string datatype = row.Value<string>("data_type_name");

			// data_type_name for a UDT is the name of the UDT. We have to check the list of UDTs so first check is_assembly_type.
			if(row.Value<int>("is_assembly_type") == 1)
			{
				// The UDT is matched by its bare type name only; a miss aborts the whole synonym
				// through the ApplicationException.
				if(!_userDefinedTypes.TryGetValue(datatype, out UserDefinedType foundUdt))
				{
					throw new ApplicationException("Synonym " + currentSynonymName + " contains a user defined datatype which is isn't found in the assembly list. '" + datatype + "'");
				}
				FillDBTypeDefinitionFromUdt(field.TypeDefinition, foundUdt, string.Empty, string.Empty, string.Empty);
				return;
			}
			FillDBTypeDefinitionFromNormalData(field.TypeDefinition, datatype, row.Value<int>("max_length"), row.Value<short>("precision"), row.Value<int>("scale"), true);
		}


		/// <summary>
		/// Produces the synonym lookup stores.
		/// </summary>
		/// <param name="elementNames">The names of the synonyms we're dealing with.</param>
		private void ProduceSynonymLookupStores(IEnumerable<SynonymElementName> elementNames)
		{
			_synonymsPerTargetCatalog.Clear();
			foreach(var elementName in elementNames)
			{
				// Entries with an empty target name have nothing to resolve and are skipped.
				if(elementName.TargetName.Length <= 0)
				{
					continue;
				}
				if(!_synonymsPerTargetCatalog.ContainsKey(elementName.TargetCatalog))
				{
					// no catalog for these synonyms
					var schemaToAdd = new Dictionary<string, Dictionary<string, string>>();
					_synonymsPerTargetCatalog.Add(elementName.TargetCatalog, schemaToAdd);
				}
				var schema = _synonymsPerTargetCatalog[elementName.TargetCatalog];
				if(!schema.ContainsKey(elementName.TargetSchema))
				{
					// no schema for these synonyms
					var objectSynonymMapToAdd = new Dictionary<string, string>();
					schema.Add(elementName.TargetSchema, objectSynonymMapToAdd);
				}
				var synonymMap = schema[elementName.TargetSchema];
				// When two synonyms point to the same target object, the first one seen wins.
				if(!synonymMap.ContainsKey(elementName.TargetName))
				{
					synonymMap.Add(elementName.TargetName, elementName.Name);
				}
			}
		}


		/// <summary>
		/// Creates a synonym for a table or returns an already created synonym for a table.
		/// </summary>
		/// <param name="catalogName">Name of the synonym's target catalog.</param>
		/// <param name="schemaName">Name of the synonym's target schema.</param>
		/// <param name="tableName">Name of the table referenced by the synonym.</param>
		private SynonymDBTable CreateTableSynonym(string catalogName, string schemaName, string tableName)
		{
			// Throws KeyNotFoundException if the catalog, schema or name is not in the lookup.
			// That is not an ApplicationException, so it is not caught per row.
			string synonym = _synonymsPerTargetCatalog[catalogName][schemaName][tableName];
			if(!_synonymTables.ContainsKey(synonym))
			{
				// create it.
				var toReturn = new SynonymDBTable
				{
					OriginalCatalogName = catalogName,
					OriginalSchema = schemaName,
					OriginalTableName = tableName,
					TableObject = new DBTable(null, synonym),
					Name = synonym
				};
				_synonymTables.Add(synonym, toReturn);
				return toReturn;
			}
			return _synonymTables[synonym];
		}


		/// <summary>
		/// Creates a synonym for a view or returns an already created synonym for a view.
		/// </summary>
		/// <param name="catalogName">Name of the synonym's target catalog.</param>
		/// <param name="schemaName">Name of the synonym's target schema.</param>
		/// <param name="viewName">Name of the view referenced by the synonym.</param>
		private SynonymDBView CreateViewSynonym(string catalogName, string schemaName, string viewName)
		{
			string synonym = _synonymsPerTargetCatalog[catalogName][schemaName][viewName];
			if(!_synonymViews.ContainsKey(synonym))
			{
				// create it.
				var toReturn = new SynonymDBView
				{
					OriginalCatalogName = catalogName,
					OriginalSchema = schemaName,
					OriginalViewName = viewName,
					ViewObject = new DBView(null, synonym),
					Name = synonym
				};
				_synonymViews.Add(synonym, toReturn);
				return toReturn;
			}
			return _synonymViews[synonym];
		}


		/// <summary>
		/// Creates the type definition of a database element, taking into account the database driver in use, where appropriate.
		/// </summary>
		/// <param name="row">The row returned from the DB with the type information.</param>
		/// <param name="currentContainerName">Name of the current container.</param>
		/// <param name="udtTypeColumnName">Name of the column containing the UDT info</param>
		private DBTypeDefinition CreateTypeDefinition(DataRow row, string currentContainerName, string udtTypeColumnName)
		{
			DBTypeDefinition typeDef = new DBTypeDefinition();
			string dataTypeName = row.Value<string>("DATA_TYPE") ?? string.Empty;
			string udtTypeName = row.Value<string>(udtTypeColumnName);

			bool typeDefFilled = false;
			// UDT mapping is only attempted from major version 9 onward.
			if((this.CatalogRetriever.DriverToUse.MajorServerVersionNumber > 8) && (udtTypeName != null) &&
				(_userDefinedTypes.TryGetValue(udtTypeName, out var udt)))
			{
				// is a UDT.
				string udtCatalogName = string.Empty;
				string udtOwner = string.Empty;
				string udtTypeSchemaName = string.Empty;
				if(row.Table.Columns["DOMAIN_CATALOG"] != null)
				{
					udtCatalogName = row.Value<string>("DOMAIN_CATALOG") ?? string.Empty;
					udtOwner = row.Value<string>("DOMAIN_SCHEMA") ?? string.Empty;
					udtTypeSchemaName = row.Value<string>("DOMAIN_NAME") ?? string.Empty;
				}
				else if(row.Table.Columns["USER_DEFINED_TYPE_CATALOG"] != null)
				{
					udtCatalogName = row.Value<string>("USER_DEFINED_TYPE_CATALOG") ?? string.Empty;
					udtOwner = row.Value<string>("USER_DEFINED_TYPE_SCHEMA") ?? string.Empty;
					udtTypeSchemaName = row.Value<string>("USER_DEFINED_TYPE_NAME") ?? string.Empty;
				}
				// Empty parts fall back to "master", "dbo" and the data type name.
				FillDBTypeDefinitionFromUdt(typeDef, udt, string.IsNullOrEmpty(udtCatalogName) ? "master" : udtCatalogName,
											string.IsNullOrEmpty(udtOwner) ? "dbo" : udtOwner,
											string.IsNullOrEmpty(udtTypeSchemaName) ? dataTypeName : udtTypeSchemaName);
				typeDefFilled = true;
			}
			if(!typeDefFilled)
			{
				// not a UDT.
				int length = row.Value<int?>("CHARACTER_MAXIMUM_LENGTH") ?? 0;
				// Temporal types report their precision in DATETIME_PRECISION instead of
				// NUMERIC_PRECISION.
				byte? precision = row.Value<byte?>("NUMERIC_PRECISION") ?? row.Value<byte?>("DATETIME_PRECISION");
				FillDBTypeDefinitionFromNormalData(typeDef, dataTypeName, length, precision, row.Value<int?>("NUMERIC_SCALE"));
			}
			return typeDef;
		}


		/// <summary>
		/// Fills the DB type definition from UDT.
		/// </summary>
		/// <param name="toFill">The definition to fill.</param>
		/// <param name="udt">The UDT.</param>
		/// <param name="udtCatalog">The UDT catalog.</param>
		/// <param name="udtOwner">Owner of the UDT.</param>
		/// <param name="udtName">Name of the UDT.</param>
		private void FillDBTypeDefinitionFromUdt(DBTypeDefinition toFill, UserDefinedType udt, string udtCatalog, string udtOwner, string udtName)
		{
			toFill.SetDBType((int)SqlDbTypes.Udt, base.DriverToUse, udtCatalog, udtOwner, udtName, udt.TypeInstance, udt.MaxLength, udt.Precision, udt.Scale);
		}


		/// <summary>
		/// Fills the DB type definition from a normal datasource.
		/// </summary>
		/// <param name="toFill">The definition to fill.</param>
		/// <param name="datatype">The datatype.</param>
		/// <param name="maxLength">The max length.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		private void FillDBTypeDefinitionFromNormalData(DBTypeDefinition toFill, string datatype, int maxLength, short? precision, int? scale)
		{
			FillDBTypeDefinitionFromNormalData(toFill, datatype, maxLength, precision, scale, false);
		}


		/// <summary>
		/// Fills the DB type definition from a normal datasource.
		/// </summary>
		/// <param name="toFill">The definition to fill.</param>
		/// <param name="datatype">The datatype.</param>
		/// <param name="maxLength">The max length.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="lengthInBytes">if set to <c>true</c> [length in bytes].</param>
		private void FillDBTypeDefinitionFromNormalData(DBTypeDefinition toFill, string datatype, int maxLength, short? precision, int? scale, bool lengthInBytes)
		{
			int length = maxLength;
			int datatypeInt = base.DriverToUse.ConvertStringToDBType(datatype);
			if(lengthInBytes)
			{
				// compensate length
				switch((SqlDbTypes)datatypeInt)
				{
					case SqlDbTypes.NText:
						// sys.columns reports 16 for the ntext/text/image pointer. For ntext this
						// is mapped to 1073741824 characters; for text and image it is mapped to
						// -1, which becomes int.MaxValue below.
						length = (length <= 16) ? 1073741824 : length;
						break;
					case SqlDbTypes.NChar:
					case SqlDbTypes.NVarChar:
						// nchar/nvarchar store two bytes per character, e.g. max_length 100 gives
						// 50. A value of -1 (max) is kept as -1.
						length = (length < 0) ? length : length / 2;
						break;
					case SqlDbTypes.Image:
					case SqlDbTypes.Text:
						length = (length <= 16) ? -1 : length;
						break;
				}
			}

			// clear length in case of primitive types
			switch((SqlDbTypes)datatypeInt)
			{
				case SqlDbTypes.BigInt:
				case SqlDbTypes.Bit:
				case SqlDbTypes.DateTime:
				case SqlDbTypes.Decimal:
				case SqlDbTypes.Float:
				case SqlDbTypes.Int:
				case SqlDbTypes.Money:
				case SqlDbTypes.Numeric:
				case SqlDbTypes.Real:
				case SqlDbTypes.SmallDateTime:
				case SqlDbTypes.SmallInt:
				case SqlDbTypes.SmallMoney:
				case SqlDbTypes.TinyInt:
				case SqlDbTypes.UniqueIdentifier:
				case SqlDbTypes.Date:
				case SqlDbTypes.DateTime2:
				case SqlDbTypes.DateTimeOffset:
				case SqlDbTypes.Time:
					length = 0;
					break;
			}

			// A negative length (-1 for max types) means unbounded and is stored as int.MaxValue.
			length = (length < 0) ? int.MaxValue : length;
			toFill.SetDBType(datatypeInt, base.DriverToUse, length, (int)(precision ?? 0), scale ?? 0);
		}


		/// <summary>
		/// Post processes the default value. Is used to clean up the value as quoted values are delivered as a string starting with (' and ending with ').
		/// </summary>
		/// <param name="toProcess">To process.</param>
		private string PostProcessDefaultValue(string toProcess)
		{
			if(string.IsNullOrEmpty(toProcess))
			{
				return string.Empty;
			}
			string toReturn = toProcess;
			// SQL Server wraps defaults in parentheses: numeric defaults come as ((0)) and become
			// 0, while string defaults come as ('x') and become 'x'.
			if(toReturn.StartsWith("((") && toReturn.EndsWith("))"))
			{
				toReturn = toReturn.Substring(2, toReturn.Length - 4);
			}
			else if(toReturn.StartsWith("(") && toReturn.EndsWith(")"))
			{
				toReturn = toReturn.Substring(1, toReturn.Length - 2);
			}
			return toReturn;
		}
		#endregion

		/// <summary>
		/// Gets the batch size
		/// </summary>
		public override int BatchSize
		{
			get { return 250; }
		}

		/// <summary>
		/// Gets the synonym tables.
		/// </summary>
		public Dictionary<string, SynonymDBTable> SynonymTables
		{
			// The fields are set in the constructor, so this lazy create only matters if they are
			// reassigned to null.
			get { return _synonymTables ?? (_synonymTables = new Dictionary<string, SynonymDBTable>()); }
		}

		/// <summary>
		/// Gets the synonym views.
		/// </summary>
		public Dictionary<string, SynonymDBView> SynonymViews
		{
			get { return _synonymViews ?? (_synonymViews = new Dictionary<string, SynonymDBView>()); }
		}
	}
}
