/*
 * Reads PostgreSQL catalog metadata into a DBSchema: sequences, tables with their fields and
 * primary keys, plain and materialized views, stored procedures and table valued functions with
 * their parameters. Each retrieval builds parameterized commands through DriverToUse, fills a
 * DataTable, and turns each row into model objects, with CreateTypeDefinition turning the type
 * columns of a row into a DBTypeDefinition. Elements whose field or parameter population throws an
 * ApplicationException or InvalidCastException are logged on the schema, kept in a list, and
 * removed after the loop. Default-sequence detection for table columns looks sequences up in the
 * schema, so a column only gets a DefaultSequence for sequences RetrieveSequences has already
 * added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// SchemaRetriever for PostgreSQL
	/// </summary>
	public class PostgreSqlSchemaRetriever : DBSchemaRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="catalogRetriever">Catalog retriever instance to collaborate with</param>
		public PostgreSqlSchemaRetriever(PostgreSqlCatalogRetriever catalogRetriever)
			: base(catalogRetriever)
		{
		}


		/// <summary>
		/// Retrieves sequences found in the specified schema
		/// </summary>
		protected override void RetrieveSequences(DBSchema schemaToFill)
		{
			// relkind 'S' limits pg_class to sequence relations, and the namespace join keeps only
			// those in the schema whose name equals SchemaOwner.
			string sql = "SELECT c.relname AS sequence_name FROM pg_class c INNER JOIN pg_namespace n ON c.relnamespace = n.oid WHERE c.relkind='S' AND n.nspname=:schemaName";
			DbConnection connectionForSequenceFetch = DriverToUse.CreateConnection();
			DbCommand commandForSequenceFetch = DriverToUse.CreateCommand(connectionForSequenceFetch, sql);
			DbParameter schemaParam = DriverToUse.CreateParameter(commandForSequenceFetch, "schemaName", DbType.String, 250);
			schemaParam.Value = schemaToFill.SchemaOwner;
			DbDataAdapter sqlAdapter = DriverToUse.CreateDataAdapter(commandForSequenceFetch);
			var resultTable = new DataTable();
			// The connection is never opened here; DbDataAdapter.Fill opens a closed connection
			// itself and closes it again afterwards.
			sqlAdapter.Fill(resultTable);
			foreach (var currentRow in resultTable.AsEnumerable())
			{
				var currentSequence = new DBSequence(schemaToFill, currentRow.Value<string>("sequence_name"));
				schemaToFill.Sequences.Add(currentSequence);
			}
		}


		/// <summary>
		/// Retrieves Table metadata and Table field metadata stored in the database, found in the schema specified
		/// </summary>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// Pulls the sequence out of a nextval default. For example,
			// nextval('orders_id_seq'::regclass) gives an empty schemaName and sequenceName
			// orders_id_seq, while nextval('sales."orders_id_seq"'::regclass) also gives
			// schemaName sales, with the optional double quotes skipped.
			var sequenceMatcher = new Regex(@"nextval\('""?((?<schemaName>[\w_]+)""?\.""?)?(?<sequenceName>[\w_]+)""?'", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
			// pg_class is joined by name and namespace so col_description can fetch each column's
			// comment by its ordinal position; rows come back in column order.
			string sql = @"SELECT c.*, col_description(t.oid, c.ordinal_position) as column_comment FROM INFORMATION_SCHEMA.COLUMNS c INNER JOIN pg_class t ON c.table_name = t.relname INNER JOIN pg_namespace s ON c.table_schema = s.nspname AND s.oid = t.relnamespace WHERE table_schema=:schemaName AND table_name = :tableName ORDER BY ordinal_position asc";
			// Returns one row per primary key column of the table, with the constraint name taken
			// from table_constraints.
			string pkSql = "SELECT * FROM information_schema.key_column_usage k INNER JOIN information_schema.table_constraints tc ON k.constraint_schema = tc.constraint_schema AND k.constraint_name=tc.constraint_name AND tc.constraint_type='PRIMARY KEY' WHERE k.table_schema=:schemaName AND k.table_name=:tableName ORDER BY k.ordinal_position ASC";
			DataTable resultTableFields = new DataTable(), resultPkTableFields = new DataTable();
			DbConnection connectionForFieldFetch = DriverToUse.CreateConnection();
			DbCommand commandForFieldFetch = DriverToUse.CreateCommand(connectionForFieldFetch, sql);
			// Both commands share one connection, which is opened once below and reused for every
			// table.
			DbCommand commandForPkFetch = DriverToUse.CreateCommand(connectionForFieldFetch, pkSql);
			DbDataAdapter fieldsAdapter = DriverToUse.CreateDataAdapter(commandForFieldFetch);
			DbDataAdapter pkFieldsAdapter = DriverToUse.CreateDataAdapter(commandForPkFetch);
			// Each command gets its own parameter objects; the schema values are set once, while
			// the table name values change on each iteration.
			DbParameter param = DriverToUse.CreateParameter(commandForFieldFetch, "tableName", DbType.String, 250);
			DbParameter param2 = DriverToUse.CreateParameter(commandForPkFetch, "tableName", DbType.String, 250);
			DbParameter schemaParam = DriverToUse.CreateParameter(commandForFieldFetch, "schemaName", DbType.String, 250);
			DbParameter schemaParam2 = DriverToUse.CreateParameter(commandForPkFetch, "schemaName", DbType.String, 250);
			schemaParam.Value = schemaToFill.SchemaOwner;
			schemaParam2.Value = schemaToFill.SchemaOwner;
			var tablesToRemove = new List<DBTable>();
			try
			{
				// Opening the connection before the loop stops each Fill from opening and closing
				// it again, and Prepare needs an open connection.
				connectionForFieldFetch.Open();
				commandForFieldFetch.Prepare();
				commandForPkFetch.Prepare();
				foreach (var name in elementNames)
				{
					var currentTable = new DBTable(schemaToFill, name);
					// The table is added before its fields are read; if population fails it is
					// only marked here and removed after the loop.
					schemaToFill.Tables.Add(currentTable);
					param.Value = currentTable.Name;
					// The DataTable is reused for every table and Fill appends rows, so it must be
					// cleared first.
					resultTableFields.Clear();
					fieldsAdapter.Fill(resultTableFields);

					try
					{
						// For each column row this builds the type definition, the default
						// sequence and the field. IsIdentity is true when the default names a
						// sequence found in the schema or is_identity is "YES". The query is lazy,
						// so it runs inside AddRange below, which keeps its exceptions within this
						// try.
						var currentFields = from row in resultTableFields.AsEnumerable()
											let typeDefinition = CreateTypeDefinition(row)
											select new { row, typeDefinition }
												into g
												let defaultSequence = DetermineDefaultSequence(g.row.Value<string>("column_default"), sequenceMatcher, schemaToFill)
												select new { g, defaultSequence }
													into tuple
													let field = new DBTableField(tuple.g.row.Value<string>("column_name"), tuple.g.typeDefinition, tuple.g.row.Value<string>("column_comment") ?? string.Empty)
													{
														OrdinalPosition = tuple.g.row.Value<int>("ordinal_position"),
														IsIdentity = tuple.defaultSequence != null || (tuple.g.row.Value<string>("is_identity") ?? string.Empty) == "YES",
														IsNullable = tuple.g.row.Value<string>("is_nullable").ToLowerInvariant() == "yes",
														DefaultValue = tuple.g.row.Value<string>("column_default") ?? string.Empty,
														ParentTable = currentTable,
														DefaultSequence = tuple.defaultSequence
													}
												select field;
						// Enumerating the query here creates all fields, so a cast failure on any
						// column row lands in the catch blocks below.
						currentTable.Fields.AddRange(currentFields);
						param2.Value = currentTable.Name;
						resultPkTableFields.Clear();
						pkFieldsAdapter.Fill(resultPkTableFields);
						// Each primary key row flags its field; rows naming a column not found in
						// the table are skipped. For a composite key every row writes the same
						// constraint name.
						foreach (var pkRow in resultPkTableFields.AsEnumerable())
						{
							string columnName = pkRow.Value<string>("column_name");
							DBTableField currentField = currentTable.FindFieldByName(columnName);
							if (currentField != null)
							{
								currentField.IsPrimaryKey = true;
								currentTable.PkConstraintName = pkRow.Value<string>("constraint_name") ?? string.Empty;
							}
						}
					}
					catch (ApplicationException exceptionToLog)
					{
						// Only ApplicationException and InvalidCastException drop just this table;
						// any other exception leaves the loop and ends the whole method after the
						// finally block.
						schemaToFill.LogError(exceptionToLog, "Table '" + currentTable.Name + "' removed from list due to an internal exception " +
																"in Field population: " + exceptionToLog.Message, "PostgreSqlSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesToRemove.Add(currentTable);
					}
					catch (InvalidCastException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "Table '" + currentTable.Name + "' removed from list due to cast exception " +
																"in Field population.", "PostgreSqlSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesToRemove.Add(currentTable);
					}
				}
			}
			finally
			{
				// Placed in finally so it runs both after the loop completes and when a query
				// throws.
				connectionForFieldFetch.SafeClose(true);
			}
			// Tables are removed only after the loop, once every element name has been processed.
			foreach (var tableToRemove in tablesToRemove)
			{
				schemaToFill.Tables.Remove(tableToRemove);
			}
		}


		/// <summary>
		/// Retrieves View metadata and field metadata stored in the database, found in the schema specified
		/// </summary>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			string viewSql = @"SELECT c.*, col_description(t.oid, c.ordinal_position) as column_comment FROM INFORMATION_SCHEMA.COLUMNS c INNER JOIN pg_class t ON c.table_name = t.relname INNER JOIN pg_namespace s ON c.table_schema = s.nspname AND s.oid = t.relnamespace WHERE table_schema=:schemaName AND table_name = :tableName ORDER BY ordinal_position asc";
			// Reads materialized view columns from pg_attribute instead of
			// information_schema.columns. The information_schema helper functions produce the
			// length, precision, radix and scale columns under the same names as the view query,
			// so CreateTypeDefinition can read both. For schema public and view mv_sales the
			// regclass input is 'public.mv_sales'; attnum > 0 drops system columns and
			// attisdropped drops deleted ones.
			string matViewSql = @"SELECT attname as column_name, attnum as ordinal_position, atttypid::regtype::text as data_type, information_schema._pg_char_max_length(atttypid, atttypmod) as character_maximum_length, information_schema._pg_char_octet_length(atttypid, atttypmod) as character_octet_length, information_schema._pg_numeric_precision(atttypid, atttypmod) as numeric_precision, information_schema._pg_numeric_precision_radix(atttypid, atttypmod) as numeric_precision_radix, information_schema._pg_numeric_scale(atttypid, atttypmod) as numeric_scale FROM pg_attribute WHERE attrelid = (:schemaName||'.'||:tableName)::regclass AND attnum > 0 AND NOT attisdropped";
			DbConnection connectionForFieldFetch = DriverToUse.CreateConnection();
			DbCommand commandForFieldFetch = DriverToUse.CreateCommand(connectionForFieldFetch, viewSql);
			DbCommand commandForMatViewFetch = DriverToUse.CreateCommand(connectionForFieldFetch, matViewSql);
			DbDataAdapter fieldsAdapter = DriverToUse.CreateDataAdapter(commandForFieldFetch);
			DbDataAdapter materializedViewFieldsAdapter = DriverToUse.CreateDataAdapter(commandForMatViewFetch);
			DbParameter param = DriverToUse.CreateParameter(commandForFieldFetch, "tableName", DbType.String, 250);
			DbParameter paramMatViewFetch = DriverToUse.CreateParameter(commandForMatViewFetch, "tableName", DbType.String, 250);
			DbParameter schemaParam = DriverToUse.CreateParameter(commandForFieldFetch, "schemaName", DbType.String, 250);
			DbParameter schemaParamMatViewFetch = DriverToUse.CreateParameter(commandForMatViewFetch, "schemaName", DbType.String, 250);
			schemaParam.Value = schemaToFill.SchemaOwner;
			schemaParamMatViewFetch.Value = schemaToFill.SchemaOwner;
			DataTable resultTableFields = new DataTable();
			var viewsToRemove = new List<DBView>();
			try
			{
				connectionForFieldFetch.Open();
				// Only the information_schema command is prepared; the materialized view command
				// runs unprepared.
				commandForFieldFetch.Prepare();

				foreach (var name in elementNames)
				{
					var currentView = new DBView(schemaToFill, name);
					schemaToFill.Views.Add(currentView);
					resultTableFields.Clear();
					// The element name decides which query fills the shared DataTable; both
					// produce column_name, ordinal_position and the type columns.
					if (name.IsMaterializedView)
					{
						paramMatViewFetch.Value = currentView.Name;
						materializedViewFieldsAdapter.Fill(resultTableFields);
					}
					else
					{
						param.Value = currentView.Name;
						fieldsAdapter.Fill(resultTableFields);
					}
					try
					{
						// View fields only get a name, type and position; there are no identity,
						// nullability, default or primary key values for views.
						var currentFields = from row in resultTableFields.AsEnumerable()
												let typeDefinition = CreateTypeDefinition(row)
											select new {row, typeDefinition}
												into g
												let field = new DBViewField(g.row.Value<string>("column_name"), g.typeDefinition)
												{
													OrdinalPosition = g.row.Value<int>("ordinal_position"),
													ParentView = currentView,
												}
												select field;
						currentView.Fields.AddRange(currentFields);
					}
					catch (ApplicationException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "View '" + currentView.Name + "' removed from list due to an internal exception " +
																"in Field population: " + exceptionToLog.Message, "PostgreSqlSchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsToRemove.Add(currentView);
					}
					catch (InvalidCastException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "View '" + currentView.Name + "' removed from list due to cast exception " +
																"in Field population.", "PostgreSqlSchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsToRemove.Add(currentView);
					}
				}
			}
			finally
			{
				connectionForFieldFetch.SafeClose(true);
			}

			foreach (var viewToRemove in viewsToRemove)
			{
				schemaToFill.Views.Remove(viewToRemove);
			}
		}


		/// <summary>
		/// Retrieves stored procedure metadata and parameter metadata stored in the database, found in the schema specified
		/// </summary>
		protected override void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// Stored procedures keep OUT parameters, passing false so the helper adds no
			// parameter_mode filter.
			RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (s, name) => new DBStoredProcedure(s, name), schemaToFill.StoredProcedures, "Stored procedure", false);
		}

		/// <summary>
		/// Retrieves table valued function metadata and parameter metadata stored in the database, found in the schema specified
		/// </summary>
		protected override void RetrieveTableValuedFunctionAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// Passing true makes the helper add a filter that drops OUT mode parameter rows for
			// table valued functions.
			RetrieveStoredProcedureAndParameterMetaData(schemaToFill, elementNames, (s, name) => new DBTableValuedFunction(s, name), schemaToFill.TableValuedFunctions, "Table valued function", true);
		}

		/// <summary>
		/// Retrieves resultset definition metadata for stored procedures / table valued functions. This method removes any out parameters from the parameter collection which are resultset fields.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names to fetch.</param>
		protected override void RetrieveStoredProcedureResultsetMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// The base retrieval runs first, so NumberOfResultsets is known before parameters are
			// trimmed below. Only StoredProcedures are trimmed, not TableValuedFunctions.
			base.RetrieveStoredProcedureResultsetMetaData(schemaToFill, elementNames);
			// remove all parameters which are also included in the resultsets, the resultsets aren't returned as parameters.
			foreach (var procedure in schemaToFill.StoredProcedures.Where(p => p.NumberOfResultsets > 0))
			{
				// Output and ReturnValue parameters are removed, InputOutput ones are kept. The
				// keys are copied into a list first so the collection isn't changed while it is
				// being enumerated.
				var indexesToRemove = procedure.Parameters.Where(kvp => kvp.Value.Direction == ParameterDirection.Output || kvp.Value.Direction == ParameterDirection.ReturnValue).Select(kvp => kvp.Key).ToList();
				foreach (var indexToRemove in indexesToRemove)
				{
					procedure.Parameters.Remove(indexToRemove);
				}
			}
		}

		/// <summary>
		/// Retrieves stored procedure or table valued function metadata and parameter metadata stored in the database, found in the schema specified
		/// </summary>
		private void RetrieveStoredProcedureAndParameterMetaData<T>(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames, Func<DBSchema, DBElementName, T> elementCreatorFunc, IList<T> destination, string elementTypeName, bool excludeOutParams) where T : DBStoredProcedure
		{
			// Builds one placeholder per name; three names give ":name0, :name1, :name2".
			var uniqueNames = string.Join(", ", elementNames.Select((n, i) => ":name" + i).ToArray());
			var sql = $"select p.*, r.routine_name from information_schema.parameters p inner join information_schema.routines r " +
						"on p.specific_catalog = r.specific_catalog and p.specific_schema=r.specific_schema and p.specific_name = r.specific_name " +
						"where " +
						$"\tp.specific_schema=:schemaName and r.routine_name in ({uniqueNames})";
			if (excludeOutParams)
			{
				sql += @" and p.parameter_mode!='OUT'";
			}
			DbConnection connectionForParameterFetch = DriverToUse.CreateConnection();
			DbCommand commandForParameterFetch = DriverToUse.CreateCommand(connectionForParameterFetch, sql);
			DbParameter schemaParam = DriverToUse.CreateParameter(commandForParameterFetch, "schemaName", DbType.String, 250);
			schemaParam.Value = schemaToFill.SchemaOwner;
			// Parameter names are numbered in the same enumeration order as the placeholders
			// above, so elementNames has to yield the same order both times.
			int nameIndex = 0;
			foreach (var elementName in elementNames)
			{
				DbParameter nameParam = DriverToUse.CreateParameter(commandForParameterFetch, "name" + nameIndex, DbType.String, 250);
				nameParam.Value = elementName.Name;
				nameIndex++;
			}
			DbDataAdapter sqlAdapter = DriverToUse.CreateDataAdapter(commandForParameterFetch);
			var resultTable = new DataTable();
			// One query fetches parameters for all requested routines at once; Fill opens and
			// closes the connection.
			sqlAdapter.Fill(resultTable);
			// Rows are grouped on routine_name only, so overloads sharing a name end up in one
			// group and one element.
			var groupedResultset = from row in resultTable.AsEnumerable()
									group row by row.Value<string>("routine_name") into g
									select g;
			// get for a name the DBElementName object.
			var nameLookups = elementNames.ToDictionary(n => n.Name);
			var tablesToRemove = new List<DBStoredProcedure>();
			// Names of routines that had parameter rows, used later to add the routines that had
			// none.
			var identifiedProceduresWithName = new List<string>();

			foreach (var group in groupedResultset)
			{
				var currentProcedure = elementCreatorFunc(schemaToFill, nameLookups[group.Key]);
				destination.Add(currentProcedure);
				identifiedProceduresWithName.Add(currentProcedure.Name);
				try
				{
					// Numbers parameters without a name: the first unnamed one becomes param1, the
					// next param2. The counter advances while AddRange enumerates the lazy query.
					int artificialParameterCounter = 1;
					var fields = from row in @group
								let typeDefinition = CreateTypeDefinition(row)
								select new { row, typeDefinition }
									into g
									let field = new DBStoredProcedureParameter(g.row.Value<string>("parameter_name") ?? ("param" + artificialParameterCounter++), g.typeDefinition)
									{
										OrdinalPosition = g.row.Value<int>("ordinal_position"),
										Direction = DetermineParameterDirection(g.row.Value<string>("parameter_mode")),
										IsResultsetParameter = (g.typeDefinition.DBType == (int)PgSqlDbTypes.Refcursor),
										ParentStoredProcedure = currentProcedure
									}
									select field;
					// Parameters are added keyed by their OrdinalPosition, the same keys that are
					// later removed from procedure.Parameters.
					currentProcedure.Parameters.AddRange(p => p.OrdinalPosition, fields);
				}
				catch (InvalidCastException exceptionToLog)
				{
					schemaToFill.LogError(exceptionToLog, $"Stored procedure '{currentProcedure.Name}' removed from list due to cast exception in Parameter population.", "PostgreSqlSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					tablesToRemove.Add(currentProcedure);
				}
				catch (ApplicationException exceptionToLog)
				{
					schemaToFill.LogError(exceptionToLog, $"Stored procedure '{currentProcedure.Name}' removed from list due to an internal exception in Field population: {exceptionToLog.Message}", "PostgreSqlSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
					tablesToRemove.Add(currentProcedure);
				}
			}

			// process the ones for which no metadata was found. Those need to be added as well
			var sprocsNotToRemove = elementNames.Except(identifiedProceduresWithName.Select(s => new DBElementName(s)));
			foreach (var currentSprocName in sprocsNotToRemove)
			{
				destination.Add(elementCreatorFunc(schemaToFill, currentSprocName));
			}
			
			// Failed elements are removed only after all elements, including those without
			// parameters, have been added.
			foreach (var tableToRemove in tablesToRemove)
			{
				// The removal list holds DBStoredProcedure, so each item is cast back to T for the
				// typed destination list.
				var toRemove = (T)tableToRemove;
				destination.Remove(toRemove);
			}
		}

		/// <summary>
		/// Creates the type definition specified by the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns></returns>
		private DBTypeDefinition CreateTypeDefinition(DataRow row)
		{
			var typeDefinition = new DBTypeDefinition();
			// For user-defined and array types data_type only holds a category name; the actual
			// type name is in udt_name.
			string pgType = row.Value<string>("data_type");
			var postgreSqlUserDefinedType = row.Value<string>("udt_name") ?? string.Empty;
			Type netType = null;
			// check if the type is a user-defined type or an array of a system type.
			if (!string.IsNullOrWhiteSpace(postgreSqlUserDefinedType))
			{
				switch (pgType.ToLowerInvariant())
				{
					case "user-defined":
						// A user-defined type is resolved by its udt_name instead of the literal
						// "USER-DEFINED".
						pgType = postgreSqlUserDefinedType;
						break;
					case "array":
						// array. Determine underlying type
						string typeToCheck = postgreSqlUserDefinedType;
						// if the data type name starts with '_', strip that as that's an array symbol
						if (typeToCheck.StartsWith("_"))
						{
							// Array element type names carry a leading underscore, so "_int4"
							// becomes "int4" before the driver maps it.
							typeToCheck = typeToCheck.TrimStart('_');
						}
						int postgreSqlType = DriverToUse.ConvertStringToDBType(typeToCheck);
						Type baseNetType = DriverToUse.ConvertDBTypeToNETType(postgreSqlType, 0, 0);
						if (baseNetType != null)
						{
							// A zero-length array is created only to get its Type: if the driver
							// maps int4 to Int32, netType becomes Int32[]. When no mapping exists
							// netType stays null and the plain path is used.
							netType = Array.CreateInstance(baseNetType, 0).GetType();
						}
						break;
				}
			}
			// Null metadata columns become 0, so the checks below treat them as absent.
			int characterMaximumLength = row.Value<int?>("character_maximum_length") ?? 0;
			int characterOctetLength = row.Value<int?>("character_octet_length") ?? 0;
			int numericPrecision = row.Value<int?>("numeric_precision") ?? 0;
			int numericPrecisionRadix = row.Value<int?>("numeric_precision_radix") ?? 0;
			int numericScale = row.Value<int?>("numeric_scale") ?? 0;

			// determine length and precision for the various types
			int postgreSqlDbType = DriverToUse.ConvertStringToDBType(pgType);
			int length = characterMaximumLength;
			int precision = numericPrecision;
			int scale = numericScale;
			// Length is only derived from other columns when no character maximum length was
			// reported.
			if (characterMaximumLength <= 0)
			{
				switch (postgreSqlDbType)
				{
					// Text uses the octet length, capped at 10485760; an octet length of
					// 1073741824 becomes 10485760, and a missing one gives 10485760 as well.
					case (int)PgSqlDbTypes.Text:
						if (characterOctetLength > 0)
						{
							length = characterOctetLength;
							if (length > 10485760)
							{
								// max length of The PostgreSQL ODBC driver, which we use to infer character maximum octet length.
								length = 10485760;
							}
						}
						else
						{
							length = 10485760;
						}
						break;
					// char, bytea and varchar without a maximum length use the octet length, or
					// 1073741824 when it isn't positive.
					case (int)PgSqlDbTypes.Char:
					case (int)PgSqlDbTypes.Bytea:
					case (int)PgSqlDbTypes.Varchar:
						length = characterOctetLength;
						if (characterOctetLength <= 0)
						{
							// negative number set (MaxValue)
							length = 1073741824;
						}
						break;
				}
			}

			int radix = numericPrecisionRadix;
			// Real and double get fixed decimal precisions of 24 and 38; other numeric types have
			// their reported precision converted from radix 2 where needed.
			if (numericPrecision > 0)
			{
				switch ((PgSqlDbTypes)postgreSqlDbType)
				{
					case PgSqlDbTypes.Real:
						precision = 24;
						break;
					case PgSqlDbTypes.Double:
						precision = 38;
						break;
					default:
						precision = ConvertToProperRadix(numericPrecision, radix);
						break;
				}
			}
			if (numericScale > 0)
			{
				scale = ConvertToProperRadix(numericScale, radix);
			}

			// netType is only set for arrays whose element type the driver could map, so every
			// other column takes the plain overload.
			if (netType == null)
			{
				typeDefinition.SetDBType(postgreSqlDbType, DriverToUse, length, precision, scale);
			}
			else
			{
				// user-defined array: find .NET type which represents the array.
				typeDefinition.SetDBType(postgreSqlDbType, DriverToUse, row.Value<string>("udt_catalog") ?? string.Empty, row.Value<string>("udt_schema") ?? string.Empty, postgreSqlUserDefinedType, netType, 0, 0, 0);
			}

			return typeDefinition;
		}


		/// <summary>
		/// Converts the value specified to the proper radix, for PostgreSQL radix = 10. If radix is 2 it tries to convert to radix 10
		/// </summary>
		/// <param name="valueToConvert">The value to convert.</param>
		/// <param name="radix">The radix.</param>
		/// <returns></returns>
		private static int ConvertToProperRadix(int valueToConvert, int radix)
		{
			// Radix 2 values are bit counts turned into decimal digits via ceil(log10(2^n)): 16
			// gives 5 (65536), 32 gives 10 (4294967296), 64 gives 20. A value of 53 maps straight
			// to 38, and values in any other radix are returned unchanged.
			if (radix == 2)
			{
				if (valueToConvert == 53)
				{
					return 38;
				}
				return Convert.ToInt32(Math.Ceiling(Math.Log10(Math.Pow(2, Convert.ToDouble(valueToConvert)))));
			}
			return valueToConvert;
		}

	
		/// <summary>
		/// Determines the default sequence by examining the loaded sequences in the schema specified for what's mentioned in the columnDefaultValue. Returns null if
		/// it can't find a proper match.
		/// </summary>
		private static DBSequence DetermineDefaultSequence(string columnDefaultValue, Regex sequenceMatcher, DBSchema schemaToFill)
		{
			DBSequence toReturn = null;
			// A null or empty default can't name a sequence, so the result stays null.
			if (!string.IsNullOrEmpty(columnDefaultValue))
			{
				var matches = sequenceMatcher.Matches(columnDefaultValue);
				if (matches.Count > 0)
				{
					// Only the first nextval match in the default is used.
					var match = matches[0];
					var schema = schemaToFill;
					if (!string.IsNullOrEmpty(match.Groups["schemaName"].Value))
					{
						var schemaName = match.Groups["schemaName"].Value;
						// A schema prefix equal to the current owner, ignoring case, keeps the
						// current schema; any other schema is looked up in the parent catalog.
						schema = (schemaToFill.SchemaOwner.ToLowerInvariant() == schemaName.ToLowerInvariant()) ? schemaToFill : schemaToFill.ParentCatalog.FindSchemaByName(schemaName, true);
						if (schema == null)
						{
							// A named schema that can't be found yields null instead of falling
							// back to the current schema.
							return null;
						}
					}
					var sequenceName = match.Groups["sequenceName"].Value;
					toReturn = schema.FindSequenceByName(sequenceName);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Maps parameter_mode to a direction: "IN" gives Input and "OUT" gives Output, while any
		/// other value, including "INOUT", "VARIADIC" or null, falls to InputOutput.
		/// </summary>
		private static ParameterDirection DetermineParameterDirection(string direction)
		{
			switch (direction)
			{
				case "IN":
					return ParameterDirection.Input;
				case "OUT":
					return ParameterDirection.Output;
				default:
					return ParameterDirection.InputOutput;
			}
		}
	}
}
