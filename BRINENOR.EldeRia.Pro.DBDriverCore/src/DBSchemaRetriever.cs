using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of the schema retrievers of the drivers. A schema retriever retrieves the meta-data of one schema: RetrieveSchema runs
	/// the retrieval steps in a fixed order (sequences first, as table fields refer to them), each step for the element names in the
	/// name container, in batches of BatchSize names. Derived classes override the steps their database supports. The base itself
	/// discovers the resultsets of stored procedures and table valued functions by executing them in schema-only mode inside a transaction
	/// which is rolled back.
	/// </summary>
	public abstract class DBSchemaRetriever
	{
		#region Class Member Declarations
		private readonly DBCatalogRetriever _catalogRetriever;
		private const int NumberOfRetrievalSteps = 8;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="catalogRetriever">The catalog retriever this schema retriever works for.</param>
		protected DBSchemaRetriever(DBCatalogRetriever catalogRetriever)
		{
			ArgumentVerifier.CantBeNull(catalogRetriever, "catalogRetriever");
			_catalogRetriever = catalogRetriever;
		}


		#region Class Method Declarations
		/// <summary>
		/// Retrieves the meta-data of the schema named in the name container specified, for the elements named in it: sequences, tables,
		/// views, stored procedures (with, for the procedures flagged with PerformPostProcessing, their resultsets), table valued functions
		/// (with their resultset) and synonyms.
		/// </summary>
		/// <param name="catalog">The catalog the schema belongs to. The schema isn't added to it.</param>
		/// <param name="nameContainer">The schema name and the names of the elements to retrieve.</param>
		/// <returns>the schema retrieved</returns>
		public virtual DBSchema RetrieveSchema(DBCatalog catalog, DBSchemaElementNameContainer nameContainer)
		{
			ArgumentVerifier.CantBeNull(catalog, "catalog");
			ArgumentVerifier.CantBeNull(nameContainer, "nameContainer");

			var schemaToFill = new DBSchema(catalog, nameContainer.SchemaName);
			schemaToFill.SyncSource = nameContainer.SchemaSyncSourceType;
			schemaToFill.LastSyncWithDatabaseUTC = DateTime.UtcNow;

			this.SubTaskProgressInit(NumberOfRetrievalSteps);
			this.PerformStep("Retrieving sequences", () => this.RetrieveSequences(schemaToFill));
			this.PerformStep("Retrieving tables and their fields", () => this.PerformInBatches(nameContainer.TableNames, b => this.RetrieveTableAndFieldMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving views and their fields", () => this.PerformInBatches(nameContainer.ViewNames, b => this.RetrieveViewAndFieldMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving stored procedures and their parameters",
							 () => this.PerformInBatches(nameContainer.StoredProcedureNames, b => this.RetrieveStoredProcedureAndParameterMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving stored procedure resultsets",
							 () => this.PerformInBatches(nameContainer.StoredProcedureNames?.Where(n => n.PerformPostProcessing),
														 b => this.RetrieveStoredProcedureResultsetMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving table valued functions and their parameters",
							 () => this.PerformInBatches(nameContainer.TableValuedFunctionNames, b => this.RetrieveTableValuedFunctionAndParameterMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving table valued function resultsets",
							 () => this.PerformInBatches(nameContainer.TableValuedFunctionNames, b => this.RetrieveTableValuedFunctionResultsetMetaData(schemaToFill, b)));
			this.PerformStep("Retrieving synonyms and their fields", () =>
							 {
								 var synonymNames = (nameContainer.SynonymNames ?? new List<SynonymElementName>()).ToList();
								 if(synonymNames.Count > 0)
								 {
									 this.RetrieveSynonymAndFieldMetaData(schemaToFill, synonymNames);
								 }
							 });
			return schemaToFill;
		}


		/// <summary>
		/// Retrieves the sequences of the schema specified and adds them to its Sequences. The base retrieves nothing (no sequences).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		protected virtual void RetrieveSequences(DBSchema schemaToFill)
		{
		}


		/// <summary>
		/// Retrieves the tables with the names specified, with their fields and primary keys, and adds them to the schema specified. The
		/// base retrieves nothing (no tables).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the tables; never empty.</param>
		protected virtual void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
		}


		/// <summary>
		/// Retrieves the views with the names specified, with their fields, and adds them to the schema specified. The base retrieves nothing
		/// (no views).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the views; never empty.</param>
		protected virtual void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
		}


		/// <summary>
		/// Retrieves the stored procedures with the names specified, with their parameters, and adds them to the schema specified. The base
		/// retrieves nothing (no stored procedures).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the stored procedures; never empty.</param>
		protected virtual void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
		}


		/// <summary>
		/// Retrieves the table valued functions with the names specified, with their parameters, and adds them to the schema specified. The
		/// base retrieves nothing (no table valued functions).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the table valued functions; never empty.</param>
		protected virtual void RetrieveTableValuedFunctionAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
		}


		/// <summary>
		/// Retrieves the synonyms specified, with the fields of their targets, and adds them to the schema specified. The base retrieves
		/// nothing (no synonyms).
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The synonyms; never empty.</param>
		protected virtual void RetrieveSynonymAndFieldMetaData(DBSchema schemaToFill, IEnumerable<SynonymElementName> elementNames)
		{
		}


		/// <summary>
		/// Retrieves the resultsets of the stored procedures with the names specified, which are already in the schema specified: each
		/// procedure is executed with its parameters (input parameters get a default value) in schema-only mode, inside a transaction which
		/// is rolled back, and every resultset returned becomes a DBStoredProcedureResultset (Resultset1, Resultset2, ...) with a field per
		/// column. This sets NumberOfResultsets. A procedure which fails to execute keeps no resultsets; the error is logged on the schema.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the stored procedures; never empty.</param>
		protected virtual void RetrieveStoredProcedureResultsetMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var procedures = elementNames.Select(n => schemaToFill.FindStoredProcedureByName(n.Name)).Where(p => p != null).ToList();
			this.RetrieveResultsets(schemaToFill, procedures, p => this.DriverToUse.ProduceFullNameForCommandExecution(p), CommandType.StoredProcedure, true,
									"RetrieveStoredProcedureResultsetMetaData");
		}


		/// <summary>
		/// Gets the pattern of the query which calls a table valued function: {0} is the full name of the function, {1} the argument list.
		/// </summary>
		protected virtual string GetTableValuedFunctionCallPattern()
		{
			return "SELECT * FROM {0}({1})";
		}


		/// <summary>
		/// Retrieves the resultset of the table valued functions with the names specified, which are already in the schema specified: each
		/// function is called through GetTableValuedFunctionCallPattern with NULL for every input parameter, in schema-only mode, inside a
		/// transaction which is rolled back.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The names of the table valued functions; never empty.</param>
		private void RetrieveTableValuedFunctionResultsetMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var functions = elementNames.Select(n => (DBStoredProcedure)schemaToFill.FindTableValuedFunctionByName(n.Name)).Where(f => f != null).ToList();
			this.RetrieveResultsets(schemaToFill, functions,
									f => string.Format(this.GetTableValuedFunctionCallPattern(), this.DriverToUse.ProduceFullNameForCommandExecution(f),
													   string.Join(", ", GetInputParameters(f).Select(p => "NULL"))),
									CommandType.Text, false, "RetrieveTableValuedFunctionResultsetMetaData");
		}


		/// <summary>
		/// Retrieves the resultsets of the procedures specified over one connection.
		/// </summary>
		/// <param name="schemaToFill">The schema the procedures are in, to log errors on.</param>
		/// <param name="procedures">The procedures.</param>
		/// <param name="commandTextProducer">Produces the command text per procedure.</param>
		/// <param name="commandType">The command type to execute the command text with.</param>
		/// <param name="addParameters">If true, the parameters of the procedure are added to the command.</param>
		/// <param name="source">The name of the step, for the error log.</param>
		private void RetrieveResultsets(DBSchema schemaToFill, List<DBStoredProcedure> procedures, Func<DBStoredProcedure, string> commandTextProducer, CommandType commandType,
										bool addParameters, string source)
		{
			if(procedures.Count <= 0)
			{
				return;
			}
			var connection = this.DriverToUse.CreateConnection();
			try
			{
				connection.Open();
				foreach(var procedure in procedures)
				{
					try
					{
						var resultsetSchemas = this.DiscoverResultsetSchemas(connection, procedure, commandTextProducer(procedure), commandType, addParameters);
						procedure.ClearResultsets();
						for(int i = 0; i < resultsetSchemas.Count; i++)
						{
							procedure.AddResultset(this.CreateResultset(schemaToFill, procedure, "Resultset" + (i + 1), resultsetSchemas[i]));
						}
					}
					catch(Exception ex)
					{
						schemaToFill.LogError(ex, string.Format("The resultsets of '{0}' couldn't be retrieved: {1}", procedure.FullName, ex.Message),
											  "DBSchemaRetriever::" + source);
					}
				}
			}
			finally
			{
				connection.Close();
				connection.Dispose();
			}
		}


		/// <summary>
		/// Executes the command text specified in schema-only mode inside a transaction which is rolled back afterwards, and returns the
		/// schema table of every resultset with at least one column.
		/// </summary>
		private List<DataTable> DiscoverResultsetSchemas(DbConnection connection, DBStoredProcedure procedure, string commandText, CommandType commandType, bool addParameters)
		{
			var toReturn = new List<DataTable>();
			var transaction = connection.BeginTransaction();
			try
			{
				using(var command = this.DriverToUse.CreateCommand(connection, commandText))
				{
					command.CommandType = commandType;
					command.Transaction = transaction;
					if(addParameters)
					{
						foreach(var parameter in procedure.Parameters.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value))
						{
							var toAdd = this.DriverToUse.CreateParameter(command, parameter);
							if((parameter.Direction == ParameterDirection.Input) || (parameter.Direction == ParameterDirection.InputOutput))
							{
								toAdd.Value = ProduceDefaultValue(parameter.TypeDefinition == null ? null : parameter.TypeDefinition.DBTypeAsNETType);
							}
						}
					}
					using(var reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
					{
						do
						{
							var schemaTable = reader.GetSchemaTable();
							if((schemaTable != null) && (schemaTable.Rows.Count > 0))
							{
								toReturn.Add(schemaTable);
							}
						}
						while(reader.NextResult());
					}
				}
			}
			finally
			{
				transaction.Rollback();
				transaction.Dispose();
			}
			return toReturn;
		}


		/// <summary>
		/// Creates a resultset of the procedure specified with a field per row of the schema table specified. Columns whose type can't be
		/// determined are skipped with a warning on the schema.
		/// </summary>
		private DBStoredProcedureResultset CreateResultset(DBSchema schemaToFill, DBStoredProcedure procedure, string resultsetName, DataTable schemaTable)
		{
			var toReturn = new DBStoredProcedureResultset(procedure, resultsetName);
			var hasDataTypeName = schemaTable.Columns.Contains("DataTypeName");
			var ordinal = 0;
			foreach(DataRow row in schemaTable.Rows)
			{
				var columnName = GetColumnValue<string>(row, "ColumnName") ?? string.Empty;
				if(columnName.Length <= 0)
				{
					columnName = "Column" + (ordinal + 1);
				}
				var length = Math.Max(0, GetIntColumnValue(row, "ColumnSize"));
				var precision = Math.Max(0, GetIntColumnValue(row, "NumericPrecision"));
				var scale = Math.Max(0, GetIntColumnValue(row, "NumericScale"));
				var typeDefinition = this.CreateTypeDefinition(hasDataTypeName ? GetColumnValue<string>(row, "DataTypeName") : null, GetColumnValue<Type>(row, "DataType"),
															   length, precision, scale);
				if(typeDefinition == null)
				{
					schemaToFill.LogWarning(string.Format("Column '{0}' of {1} of '{2}' was skipped: its type couldn't be determined.", columnName, resultsetName, procedure.FullName),
											"DBSchemaRetriever::CreateResultset");
					continue;
				}
				var allowDBNull = GetColumnValue<object>(row, "AllowDBNull");
				var field = new DBViewField(columnName, typeDefinition)
							{
								OrdinalPosition = ordinal,
								IsNullable = !(allowDBNull is bool) || (bool)allowDBNull,
								ParentView = toReturn
							};
				toReturn.Fields.Add(field);
				ordinal++;
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the type definition of a resultset column: from the type name the provider reports, if the driver knows it, otherwise
		/// from the .NET type through the driver's .NET to DB type rules.
		/// </summary>
		/// <returns>the type definition, or null if neither gives a DB type</returns>
		private DBTypeDefinition CreateTypeDefinition(string dataTypeName, Type netType, int length, int precision, int scale)
		{
			var driver = this.DriverToUse;
			if(!string.IsNullOrEmpty(dataTypeName))
			{
				var dbType = driver.ConvertStringToDBType(dataTypeName);
				if((dbType >= 0) && (dbType < driver.AmountOfDBTypes))
				{
					return DBTypeDefinition.Create(dbType, driver, length, precision, scale);
				}
			}
			return driver.GetCompatibleDBTypeDefinitionsForNetType(netType, precision, scale, length).FirstOrDefault();
		}


		/// <summary>
		/// Calls the action specified for the names specified in batches of at most BatchSize names. Nothing is called for no names.
		/// </summary>
		private void PerformInBatches(IEnumerable<DBElementName> names, Action<List<DBElementName>> action)
		{
			var allNames = (names ?? new List<DBElementName>()).Where(n => n != null).ToList();
			var batchSize = this.BatchSize > 0 ? this.BatchSize : int.MaxValue;
			for(int i = 0; i < allNames.Count; i += batchSize)
			{
				action(allNames.Skip(i).Take(batchSize).ToList());
			}
		}


		/// <summary>
		/// Performs one retrieval step, reporting it as a sub task.
		/// </summary>
		private void PerformStep(string description, Action step)
		{
			this._catalogRetriever.SubTaskProgressTaskStartHandler?.Invoke(description);
			try
			{
				step();
			}
			finally
			{
				this._catalogRetriever.SubTaskProgressTaskCompletedHandler?.Invoke();
			}
		}


		/// <summary>
		/// Reports the number of sub tasks.
		/// </summary>
		private void SubTaskProgressInit(int numberOfSubTasks)
		{
			this._catalogRetriever.SubTaskProgressInitHandler?.Invoke(numberOfSubTasks);
		}


		/// <summary>
		/// Gets the input (and input/output) parameters of the procedure specified, in ordinal order.
		/// </summary>
		private static IEnumerable<DBStoredProcedureParameter> GetInputParameters(DBStoredProcedure procedure)
		{
			return procedure.Parameters.OrderBy(kvp => kvp.Key)
									   .Select(kvp => kvp.Value)
									   .Where(p => (p.Direction == ParameterDirection.Input) || (p.Direction == ParameterDirection.InputOutput));
		}


		/// <summary>
		/// Produces the value passed for an input parameter of the .NET type specified during resultset discovery: 0 / false / empty Guid
		/// for primitive types, an empty string for strings, an empty array for arrays, DBNull for everything else.
		/// </summary>
		private static object ProduceDefaultValue(Type netType)
		{
			if(netType == null)
			{
				return DBNull.Value;
			}
			if(netType == typeof(string))
			{
				return string.Empty;
			}
			if(netType.IsArray)
			{
				return Array.CreateInstance(netType.GetElementType(), 0);
			}
			if(netType.IsPrimitive || (netType == typeof(decimal)) || (netType == typeof(Guid)))
			{
				return Activator.CreateInstance(netType);
			}
			return DBNull.Value;
		}


		/// <summary>
		/// Gets the value of the column specified of the row specified, or the default of T if the column isn't there, is DBNull or isn't
		/// a T.
		/// </summary>
		private static T GetColumnValue<T>(DataRow row, string columnName)
		{
			if(!row.Table.Columns.Contains(columnName))
			{
				return default(T);
			}
			var value = row[columnName];
			return value is T ? (T)value : default(T);
		}


		/// <summary>
		/// Gets the value of the column specified of the row specified as an int, or 0 if the column isn't there or isn't numeric.
		/// </summary>
		private static int GetIntColumnValue(DataRow row, string columnName)
		{
			var value = GetColumnValue<object>(row, columnName);
			if((value == null) || (value == DBNull.Value))
			{
				return 0;
			}
			try
			{
				var asLong = Convert.ToInt64(value);
				return asLong > int.MaxValue ? int.MaxValue : (asLong < int.MinValue ? int.MinValue : (int)asLong);
			}
			catch(FormatException)
			{
				return 0;
			}
			catch(InvalidCastException)
			{
				return 0;
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the catalog retriever this schema retriever works for.
		/// </summary>
		public DBCatalogRetriever CatalogRetriever
		{
			get { return _catalogRetriever; }
		}


		/// <summary>
		/// Gets the driver to use.
		/// </summary>
		public DBDriverBase DriverToUse
		{
			get { return _catalogRetriever.DriverToUse; }
		}


		/// <summary>
		/// Gets the maximum number of element names passed to one call of a retrieval step. The base returns 500.
		/// </summary>
		public virtual int BatchSize
		{
			get { return 500; }
		}
		#endregion
	}
}
