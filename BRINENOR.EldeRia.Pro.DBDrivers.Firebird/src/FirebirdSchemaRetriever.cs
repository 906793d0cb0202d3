using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>
	/// Schema retriever for Firebird. It reads the metadata through the provider's schema collections (GetSchema), whose type names
	/// FirebirdDBDriver.ConvertFbTypeToDBType maps. The provider restricts each collection on the element name with a parameter.
	/// </summary>
	public class FirebirdSchemaRetriever : DBSchemaRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="catalogRetriever">Catalog retriever instance to collaborate with</param>
		public FirebirdSchemaRetriever(FirebirdCatalogRetriever catalogRetriever)
			: base(catalogRetriever)
		{
		}


		/// <summary>
		/// Retrieves the sequences (generators) of the database. The generators of identity columns are system generators and are left out.
		/// </summary>
		protected override void RetrieveSequences(DBSchema schemaToFill)
		{
			var connection = this.DriverToUse.CreateConnection();
			try
			{
				connection.Open();
				var generators = connection.GetSchema("Generators");
				foreach(var row in generators.AsEnumerable().Where(r => r.Value<int>("IS_SYSTEM_GENERATOR") == 0))
				{
					schemaToFill.Sequences.Add(new DBSequence(schemaToFill, row.Value<string>("GENERATOR_NAME").Trim()));
				}
			}
			finally
			{
				connection.SafeClose(true);
			}
		}


		/// <summary>
		/// Retrieves Table metadata and Table field metadata stored in the database, for the tables specified
		/// </summary>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var tablesToRemove = new List<DBTable>();
			var connection = this.DriverToUse.CreateConnection();
			try
			{
				connection.Open();
				foreach(var name in elementNames)
				{
					var currentTable = new DBTable(schemaToFill, name);
					schemaToFill.Tables.Add(currentTable);
					try
					{
						var fieldRows = connection.GetSchema("Columns", new string[] { null, null, currentTable.Name });
						// The provider numbers the columns from 0; the model, like the SQL standard's catalog views, from 1.
						var fields = from row in fieldRows.AsEnumerable()
									 orderby row.Value<int>("ORDINAL_POSITION")
									 select new DBTableField(row.Value<string>("COLUMN_NAME"), this.CreateTypeDefinition(row, "COLUMN_DATA_TYPE", "COLUMN_SIZE"),
															 row.Value<string>("DESCRIPTION") ?? string.Empty)
									 {
										 OrdinalPosition = row.Value<int>("ORDINAL_POSITION") + 1,
										 IsNullable = row.Value<bool>("IS_NULLABLE"),
										 IsIdentity = row.Value<bool>("IS_IDENTITY"),
										 IsComputed = !string.IsNullOrEmpty(row.Value<string>("COMPUTED_SOURCE")),
										 DefaultValue = StripDefaultKeyword(row.Value<string>("COLUMN_DEFAULT")),
										 ParentTable = currentTable
									 };
						currentTable.Fields.AddRange(fields.ToList());
						var pkRows = connection.GetSchema("PrimaryKeys", new string[] { null, null, currentTable.Name });
						foreach(var pkRow in pkRows.AsEnumerable())
						{
							var currentField = currentTable.FindFieldByName(pkRow.Value<string>("COLUMN_NAME"));
							if(currentField != null)
							{
								currentField.IsPrimaryKey = true;
								currentTable.PkConstraintName = pkRow.Value<string>("PK_NAME") ?? string.Empty;
							}
						}
					}
					catch(ApplicationException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "Table '" + currentTable.Name + "' removed from list due to an internal exception " +
																"in Field population: " + exceptionToLog.Message, "FirebirdSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesToRemove.Add(currentTable);
					}
					catch(InvalidCastException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "Table '" + currentTable.Name + "' removed from list due to cast exception " +
																"in Field population.", "FirebirdSchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesToRemove.Add(currentTable);
					}
				}
			}
			finally
			{
				connection.SafeClose(true);
			}
			foreach(var tableToRemove in tablesToRemove)
			{
				schemaToFill.Tables.Remove(tableToRemove);
			}
		}


		/// <summary>
		/// Retrieves View metadata and field metadata stored in the database, for the views specified
		/// </summary>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var viewsToRemove = new List<DBView>();
			var connection = this.DriverToUse.CreateConnection();
			try
			{
				connection.Open();
				foreach(var name in elementNames)
				{
					var currentView = new DBView(schemaToFill, name);
					schemaToFill.Views.Add(currentView);
					try
					{
						var fieldRows = connection.GetSchema("ViewColumns", new string[] { null, null, currentView.Name });
						var fields = from row in fieldRows.AsEnumerable()
									 orderby row.Value<int>("ORDINAL_POSITION")
									 select new DBViewField(row.Value<string>("COLUMN_NAME"), this.CreateTypeDefinition(row, "COLUMN_DATA_TYPE", "COLUMN_SIZE"))
									 {
										 OrdinalPosition = row.Value<int>("ORDINAL_POSITION") + 1,
										 IsNullable = row.Value<bool>("IS_NULLABLE"),
										 ParentView = currentView
									 };
						currentView.Fields.AddRange(fields.ToList());
					}
					catch(ApplicationException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "View '" + currentView.Name + "' removed from list due to an internal exception " +
																"in Field population: " + exceptionToLog.Message, "FirebirdSchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsToRemove.Add(currentView);
					}
					catch(InvalidCastException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "View '" + currentView.Name + "' removed from list due to cast exception " +
																"in Field population.", "FirebirdSchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsToRemove.Add(currentView);
					}
				}
			}
			finally
			{
				connection.SafeClose(true);
			}
			foreach(var viewToRemove in viewsToRemove)
			{
				schemaToFill.Views.Remove(viewToRemove);
			}
		}


		/// <summary>
		/// Retrieves stored procedure metadata and parameter metadata stored in the database, for the procedures specified. A procedure in a
		/// package is named 'PACKAGE.PROCEDURE'. Input parameters come first, then the output parameters, numbered from 1 on.
		/// </summary>
		protected override void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			var proceduresToRemove = new List<DBStoredProcedure>();
			var connection = this.DriverToUse.CreateConnection();
			try
			{
				connection.Open();
				foreach(var name in elementNames)
				{
					var currentProcedure = new DBStoredProcedure(schemaToFill, name);
					schemaToFill.StoredProcedures.Add(currentProcedure);
					try
					{
						var packageName = string.Empty;
						var procedureName = currentProcedure.Name;
						var dotIndex = procedureName.IndexOf('.');
						if(dotIndex > 0)
						{
							packageName = procedureName.Substring(0, dotIndex);
							procedureName = procedureName.Substring(dotIndex + 1);
						}
						var parameterRows = connection.GetSchema("ProcedureParameters", new string[] { null, null, procedureName }).AsEnumerable()
													  .Where(r => (r.Value<string>("PACKAGE_NAME") ?? string.Empty).Trim() == packageName)
													  .OrderBy(r => r.Value<int>("PARAMETER_DIRECTION"))
													  .ThenBy(r => r.Value<int>("ORDINAL_POSITION"))
													  .ToList();
						int ordinalPosition = 1;
						var parameters = parameterRows.Select(row => new DBStoredProcedureParameter(row.Value<string>("PARAMETER_NAME"),
																									this.CreateTypeDefinition(row, "PARAMETER_DATA_TYPE", "PARAMETER_SIZE"),
																									row.Value<string>("DESCRIPTION") ?? string.Empty)
																	 {
																		 OrdinalPosition = ordinalPosition++,
																		 // the provider reports 1 for input and 2 for output, as ParameterDirection does.
																		 Direction = row.Value<int>("PARAMETER_DIRECTION") == (int)ParameterDirection.Output ? ParameterDirection.Output : ParameterDirection.Input,
																		 ParentStoredProcedure = currentProcedure
																	 }).ToList();
						currentProcedure.Parameters.AddRange(p => p.OrdinalPosition, parameters);
					}
					catch(ApplicationException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "Stored procedure '" + currentProcedure.Name + "' removed from list due to an internal exception " +
																"in Parameter population: " + exceptionToLog.Message, "FirebirdSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
						proceduresToRemove.Add(currentProcedure);
					}
					catch(InvalidCastException exceptionToLog)
					{
						schemaToFill.LogError(exceptionToLog, "Stored procedure '" + currentProcedure.Name + "' removed from list due to cast exception " +
																"in Parameter population.", "FirebirdSchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
						proceduresToRemove.Add(currentProcedure);
					}
				}
			}
			finally
			{
				connection.SafeClose(true);
			}
			foreach(var procedureToRemove in proceduresToRemove)
			{
				schemaToFill.StoredProcedures.Remove(procedureToRemove);
			}
		}


		/// <summary>
		/// Retrieves the resultset of the selectable procedures (the ones which return rows through SUSPEND) among the procedures specified:
		/// their output parameters are the columns of the rows they return, so these become the fields of the procedure's one resultset and
		/// are removed from its parameters. Executable procedures return their output parameters as one row of values and keep them as
		/// output parameters, without a resultset. No procedure is executed.
		/// </summary>
		/// <param name="schemaToFill">The schema to fill.</param>
		/// <param name="elementNames">The element names to fetch.</param>
		protected override void RetrieveStoredProcedureResultsetMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			// RDB$PROCEDURE_TYPE is 1 for selectable and 2 for executable procedures; packages exist from version 3 on.
			var packageNameField = this.DriverToUse.MajorServerVersionNumber >= 3 ? "TRIM(RDB$PACKAGE_NAME)" : "NULL";
			var resultTable = new DataTable();
			this.DriverToUse.CreateDataAdapter($"SELECT TRIM(RDB$PROCEDURE_NAME) AS PROCEDURE_NAME, {packageNameField} AS PACKAGE_NAME FROM RDB$PROCEDURES WHERE RDB$PROCEDURE_TYPE = 1")
							.Fill(resultTable);
			var selectableProcedureNames = new HashSet<string>(resultTable.AsEnumerable().Select(row => string.IsNullOrEmpty(row.Value<string>("PACKAGE_NAME"))
																								? row.Value<string>("PROCEDURE_NAME")
																								: row.Value<string>("PACKAGE_NAME") + "." + row.Value<string>("PROCEDURE_NAME")));
			foreach(var procedure in elementNames.Where(n => selectableProcedureNames.Contains(n.Name)).Select(n => schemaToFill.FindStoredProcedureByName(n.Name)).Where(p => p != null))
			{
				var outputParameters = procedure.Parameters.Where(kvp => kvp.Value.Direction == ParameterDirection.Output).OrderBy(kvp => kvp.Key).ToList();
				procedure.ClearResultsets();
				if(outputParameters.Count <= 0)
				{
					continue;
				}
				var resultset = new DBStoredProcedureResultset(procedure, "Resultset1");
				int ordinalPosition = 0;
				// any output value of a row can be NULL, whatever the parameter's type says.
				foreach(var parameter in outputParameters.Select(kvp => kvp.Value))
				{
					var typeDefinition = DBTypeDefinition.Create(parameter.TypeDefinition.DBType, this.DriverToUse, parameter.Length, parameter.Precision, parameter.Scale);
					resultset.Fields.Add(new DBViewField(parameter.ParameterName, typeDefinition) { OrdinalPosition = ordinalPosition++, IsNullable = true, ParentView = resultset });
				}
				procedure.AddResultset(resultset);
				foreach(var kvp in outputParameters)
				{
					procedure.Parameters.Remove(kvp.Key);
				}
			}
		}


		/// <summary>
		/// Creates the type definition of the column or parameter in the row specified.
		/// </summary>
		/// <param name="row">The row of a Columns, ViewColumns or ProcedureParameters schema collection.</param>
		/// <param name="typeNameColumn">The name of the column holding the type name, e.g. 'varchar' or 'blob sub_type 1'.</param>
		/// <param name="sizeColumn">The name of the column holding the size: the length in characters for character types.</param>
		/// <returns>the type definition, with length for the character and binary types and precision and scale for the numeric types</returns>
		private DBTypeDefinition CreateTypeDefinition(DataRow row, string typeNameColumn, string sizeColumn)
		{
			var size = row.Value<int>(sizeColumn);
			var dbType = FirebirdDBDriver.ConvertFbTypeToDBType(row.Value<string>(typeNameColumn), size, row.Value<string>("CHARACTER_SET_NAME") ?? string.Empty);
			int length = 0;
			switch((FirebirdDbTypes)dbType)
			{
				case FirebirdDbTypes.Char:
				case FirebirdDbTypes.VarChar:
				case FirebirdDbTypes.Text:
				case FirebirdDbTypes.Binary:
				case FirebirdDbTypes.Guid:
					length = size;
					break;
			}
			return DBTypeDefinition.Create(dbType, this.DriverToUse, length, row.Value<int>("NUMERIC_PRECISION"), row.Value<int>("NUMERIC_SCALE"));
		}


		/// <summary>
		/// Strips the DEFAULT keyword the provider leaves in front of a column's default, so 'DEFAULT 0' gives '0'.
		/// </summary>
		/// <param name="columnDefault">The default as read, e.g. 'DEFAULT TRUE'. Can be null.</param>
		/// <returns>the default's expression, or the empty string if there is no default</returns>
		private static string StripDefaultKeyword(string columnDefault)
		{
			var toReturn = (columnDefault ?? string.Empty).Trim();
			if(toReturn.StartsWith("DEFAULT", StringComparison.OrdinalIgnoreCase))
			{
				toReturn = toReturn.Substring(7).Trim();
			}
			return toReturn;
		}
	}
}
