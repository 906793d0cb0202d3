using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.DB2
{
	/// <summary>
	/// DB2 schema information retriever. Used to retrieve schema information of a DB2 database.
	/// </summary>
	public class DB2SchemaRetriever : DBSchemaRetriever
	{
		/// <summary>CTor</summary>
		/// <param name="catalogRetriever">The catalog retriever for this instance.</param>
		public DB2SchemaRetriever(DB2CatalogRetriever catalogRetriever) : base(catalogRetriever)
		{
		}


		/// <summary>
		/// All sequences which are available in the given schema will be set into schemaToFill.
		/// </summary>
		/// <param name="schemaToFill">Schema instance which should be filled with available sequences. May be a partially filled instance e.g.; only containing tables</param>
		protected override void RetrieveSequences(DBSchema schemaToFill)
		{
			DbConnection connection = base.DriverToUse.CreateConnection();
			try
			{
				DbCommand commandToQuerySequences = base.DriverToUse.CreateCommand(connection, "SELECT SEQNAME FROM SYSIBM.SYSSEQUENCES WHERE SEQSCHEMA=?");
				base.DriverToUse.CreateParameter(commandToQuerySequences, "schemaOwner", DbType.String, 250, schemaToFill.SchemaOwner ?? string.Empty);
				DbDataAdapter adapter = base.DriverToUse.CreateDataAdapter(commandToQuerySequences);
				var dt = new DataTable();
				// The connection is never opened here. Fill opens it for the query and closes it
				// again afterwards.
				adapter.Fill(dt);
				foreach(var row in dt.AsEnumerable())
				{
					var currentSequence = new DBSequence(schemaToFill, row.Value<string>("SEQNAME"));
					schemaToFill.Sequences.Add(currentSequence);
				}
			}
			finally
			{
				// Closing in finally releases the connection even when the query throws.
				connection.SafeClose();
			}
		}


		/// <summary>
		/// Retrieves the meta data for one or more tables, for example fields, keys, bounds, e.g.. The function only retrieves the meta data for the specified list of tables. If the
		/// additional table info list isn't empty, the info is already present as DBTable objects and the meta data should be added to those existing tables objects.
		/// </summary>
		/// <param name="schemaToFill">Schema instance which should be filled with table data</param>
		/// <param name="elementNames">The names of the elements for which meta data is to be retrieved</param>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			string tableFieldsSQL = "SELECT TABSCHEMA, TABNAME, COLNAME, COLNO, TYPENAME, LENGTH, SCALE, IDENTITY, NULLS, DEFAULT, REMARKS FROM SYSCAT.COLUMNS WHERE TABSCHEMA=? AND TABNAME = ? ORDER BY COLNO ASC";

			DbConnection sharedConnection = base.DriverToUse.CreateConnection();
			try
			{
				DbCommand commandToQueryTableFields = base.DriverToUse.CreateCommand(sharedConnection, tableFieldsSQL);
				base.DriverToUse.CreateParameter(commandToQueryTableFields, "schemaOwner", DbType.String, 250, schemaToFill.SchemaOwner ?? string.Empty);
				DbParameter tableNameParameter = base.DriverToUse.CreateParameter(commandToQueryTableFields, "tableName", DbType.String, 250, string.Empty);
				DbDataAdapter tableFieldsAdapter = base.DriverToUse.CreateDataAdapter(commandToQueryTableFields);
				var tablesWithIssues = new List<DBTable>();

				// Opened once so that the prepared command and every Fill in the loop share one
				// connection. Fill leaves an already open connection open.
				sharedConnection.Open();
				commandToQueryTableFields.Prepare();
				var dataTable = new DataTable();

				foreach(var elementName in elementNames)
				{
					var currentTable = new DBTable(schemaToFill, elementName);
					// The table joins the schema before its fields are read. A table whose fields
					// fail stays listed through the primary-key pass and is only removed at the
					// end.
					schemaToFill.Tables.Add(currentTable);

					tableNameParameter.Value = currentTable.Name;
					// One DataTable, adapter and prepared command serve every table. Clearing
					// keeps the previous table's rows out of this one.
					dataTable.Clear();
					// Only cast errors and ApplicationException drop a single table. Any other
					// exception, such as a failing Fill, leaves the loop and aborts the whole
					// retrieval.
					try
					{
						tableFieldsAdapter.Fill(dataTable);
						// The query is deferred, so rows are only read, and CreateTypeDefinition
						// and the casts only run, inside AddRange. AddRange must stay within the
						// try for the catch blocks to see those exceptions. COLNO is shifted by
						// one, so COLNO 0 becomes OrdinalPosition 1, and a null DEFAULT becomes an
						// empty string.
						var tableFieldsQuery = dataTable
								.AsEnumerable()
								.Select(row => new {row, typeDefinition = CreateTypeDefinition(row, currentTable.Name)})
								.Select(tuple => new {tuple.row, tuple.typeDefinition, isIdentity = tuple.row.Value<string>("IDENTITY").ToUpperInvariant() == "Y"})
								.Select(tuple => new DBTableField(tuple.row.Value<string>("COLNAME"), tuple.typeDefinition, tuple.row.Value<string>("REMARKS"))
								{
									OrdinalPosition = tuple.row.Value<int>("COLNO") + 1,
									IsNullable = tuple.row.Value<string>("NULLS").ToUpperInvariant() == "Y",
									IsIdentity = tuple.isIdentity,
									DefaultValue = tuple.row.Value<string>("DEFAULT") ?? string.Empty,
									ParentTable = currentTable
								});

						currentTable.Fields.AddRange(tableFieldsQuery);
					}
					catch(InvalidCastException ex)
					{
						schemaToFill.LogError(ex, "Table '" + currentTable.Name + "' removed from list due to cast exception in Field population.", "DB2SchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesWithIssues.Add(currentTable);
					}
					catch(ApplicationException ex)
					{
						schemaToFill.LogError(ex, "Table '" + currentTable.Name + "' removed from list due to an internal exception in Field population: " + ex.Message, "DB2SchemaRetriever::RetrieveTableAndFieldMetaData");
						tablesWithIssues.Add(currentTable);
					}
				}


				// Reads the primary-key columns of the whole schema in one query instead of per
				// table, ordered by table name and KEY_SEQ. The second branch lists the same key
				// columns under the name of each SYSTABLES row of TYPE 'A' that TABLE_NAME and
				// TABLE_SCHEMA map to the key's table.
				string pkQuery = @"SELECT * FROM (SELECT RTRIM(C.TBCREATOR) AS TABLE_SCHEMA, C.TBNAME AS TABLE_NAME, C.NAME AS COLUMN_NAME, C.KEYSEQ AS KEY_SEQ, T.NAME AS PK_NAME 
  FROM SYSIBM.SYSCOLUMNS C, SYSIBM.SYSTABCONST T 
  WHERE C.KEYSEQ > 0 AND T.CONSTRAINTYP = 'P' AND T.TBCREATOR = C.TBCREATOR AND T.TBNAME = C.TBNAME
UNION 
 SELECT RTRIM(C.TBCREATOR) AS TABLE_SCHEMA, T.NAME AS TABLE_NAME, C.NAME AS COLUMN_NAME, C.KEYSEQ AS KEY_SEQ, TC.NAME 
 AS PK_NAME 
 FROM SYSIBM.SYSCOLUMNS C, SYSIBM.SYSTABLES 
 T, SYSIBM.SYSTABCONST TC 
  WHERE C.KEYSEQ > 0 AND T.TYPE = 'A' AND TABLE_NAME(T.NAME, T.CREATOR) = C.TBNAME AND TABLE_SCHEMA(T.NAME, T.CREATOR) = C.TBCREATOR AND TC.CONSTRAINTYP = 'P' AND TC.TBCREATOR = C.TBCREATOR AND TC.TBNAME = C.TBNAME) PKS WHERE PKS.TABLE_SCHEMA = ? ORDER BY PKS.TABLE_NAME ASC, PKS.KEY_SEQ ASC";
				DbCommand commandToQueryPkFields = base.DriverToUse.CreateCommand(sharedConnection, pkQuery);
				base.DriverToUse.CreateParameter(commandToQueryPkFields, "schemaOwner", DbType.String, 250, schemaToFill.SchemaOwner ?? string.Empty);
				DbDataAdapter pkkFieldsAdapter = base.DriverToUse.CreateDataAdapter(commandToQueryPkFields);
				var pkDataTable = new DataTable();
				pkkFieldsAdapter.Fill(pkDataTable);

				// Names are trimmed so that trailing blanks in catalog values cannot stop the
				// lookups from matching. Groups for tables outside this batch find no table and
				// are skipped.
				var grouping = pkDataTable.AsEnumerable().GroupBy(row => row.Value<string>("TABLE_NAME").Trim()).Select(g => g);
				foreach(var groupedResults in grouping)
				{
					DBTable table = schemaToFill.FindTableByName(groupedResults.Key);
					if(table != null)
					{
						foreach(DataRow pkRow in groupedResults)
						{
							string fieldName = pkRow.Value<string>("COLUMN_NAME").Trim();
							DBTableField field = table.FindFieldByName(fieldName);
							if(field != null)
							{
								field.IsPrimaryKey = true;
								// Each row carries its table's constraint name, so the last
								// matched column sets it. A table with no matching key column
								// keeps its earlier PkConstraintName.
								table.PkConstraintName = pkRow.Value<string>("PK_NAME") ?? string.Empty;
							}
						}
					}
				}
				// Removal waits until after the primary-key pass, so a failed table may still have
				// had key flags set before it is dropped.
				foreach(var table in tablesWithIssues)
				{
					schemaToFill.Tables.Remove(table);
				}
			}
			finally
			{
				sharedConnection.SafeClose();
			}
		}


		/// <summary>
		/// Retrieves the meta data for one or more stored procedures. The function only retrieves the meta data for the specified list of procedures. If the
		/// additional procedure info list isn't empty, the info is already present as DBStoredProcedure objects and the meta data should be added to those existing procedure objects.
		/// </summary>
		/// <param name="schemaToFill">Schema instance which should be filled with data</param>
		/// <param name="elementNames">The names of the elements for which meta data is to be retrieved</param>
		protected override void RetrieveStoredProcedureAndParameterMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			string spParameterSQL = "SELECT PARMNAME, ORDINAL, TYPENAME, LENGTH, SCALE, REMARKS, ROWTYPE FROM SYSIBM.SYSROUTINEPARMS WHERE ROUTINESCHEMA=? AND ROUTINENAME=? ORDER BY ORDINAL ASC";

			DbConnection sharedConnection = base.DriverToUse.CreateConnection();
			try
			{

				DbCommand commandToQueryParameters = base.DriverToUse.CreateCommand(sharedConnection, spParameterSQL);
				base.DriverToUse.CreateParameter(commandToQueryParameters, "schemaOwner", DbType.String, 250, schemaToFill.SchemaOwner ?? string.Empty);
				DbParameter procedureNameParameter = base.DriverToUse.CreateParameter(commandToQueryParameters, "procedureName", DbType.String, 250, string.Empty);
				DbDataAdapter spParameterAdapter = base.DriverToUse.CreateDataAdapter(commandToQueryParameters);
				var spWithIssues = new List<DBStoredProcedure>();
				var dataTable = new DataTable();
				sharedConnection.Open();
				commandToQueryParameters.Prepare();
				var spNamesWithDefinition = new List<string>();

				//Fill all given stored procedures with the meta data
				foreach(var elementName in elementNames)
				{
					//Add SP
					var currentStoredProcedure = new DBStoredProcedure(schemaToFill, elementName);
					schemaToFill.StoredProcedures.Add(currentStoredProcedure);
					spNamesWithDefinition.Add(currentStoredProcedure.Name);

					//Retrieve params
					procedureNameParameter.Value = currentStoredProcedure.Name;
					dataTable.Clear();
					try
					{
						spParameterAdapter.Fill(dataTable);
						// Deferred like the table query, so it runs inside AddRange within the
						// try. ORDINAL is taken unchanged, unlike COLNO for table and view fields.
						var spParamQuery = from dataRow in dataTable.AsEnumerable()
											  let typeDefinition = CreateTypeDefinition(dataRow, currentStoredProcedure.Name)
											  select new DBStoredProcedureParameter(dataRow.Value<string>("PARMNAME"), typeDefinition, dataRow.Value<string>("REMARKS"))
											  {
												  OrdinalPosition = dataRow.Value<int>("ORDINAL"),
												  Direction = DetermineParameterDirection(dataRow.Value<string>("ROWTYPE")),
												  ParentStoredProcedure = currentStoredProcedure
											  };

						currentStoredProcedure.Parameters.AddRange(p => p.OrdinalPosition, spParamQuery);
					}
					catch(ArgumentOutOfRangeException ex)
					{
						schemaToFill.LogError(ex, "Stored procedure '" + currentStoredProcedure.Name + "' removed from list due to a parameter that has an invalid type.", "DB2SchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
						spWithIssues.Add(currentStoredProcedure);
					}
					catch(InvalidCastException ex)
					{
						schemaToFill.LogError(ex, "Stored procedure '" + currentStoredProcedure.Name + "' removed from list due to cast exception in Parameter population.", "DB2SchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
						spWithIssues.Add(currentStoredProcedure);
					}
					catch(ApplicationException ex)
					{
						schemaToFill.LogError(ex, "Stored procedure '" + currentStoredProcedure.Name + "' removed from list due to an internal exception in Parameter population: " + ex.Message, "DB2SchemaRetriever::RetrieveStoredProcedureAndParameterMetaData");
						spWithIssues.Add(currentStoredProcedure);
					}
				}

				// Each handled name is wrapped in a new DBElementName and compared with the
				// requested elements using DBElementName equality. Any requested element that does
				// not match gets a procedure entry with no parameters. elementNames is enumerated
				// a second time here.
				var elementsWithoutDefinition = elementNames.Except(spNamesWithDefinition.Select(s => new DBElementName(s)));

				foreach(var e in elementsWithoutDefinition)
				{
					schemaToFill.StoredProcedures.Add(new DBStoredProcedure(schemaToFill, e));
				}

				//Remove stored procedures with issues
				foreach(var spWithIssue in spWithIssues)
				{
					schemaToFill.StoredProcedures.Remove(spWithIssue);
				}
			}
			finally
			{
				sharedConnection.SafeClose();
			}
		}


		/// <summary>
		/// Retrieves the meta data for one or more views. The function only retrieves the meta data for the specified list of views. If the
		/// additional table info list isn't empty, the info is already present as DBView objects and the meta data should be added to those existing view objects.
		/// </summary>
		/// <param name="schemaToFill">Schema instance which should be filled with table data</param>
		/// <param name="elementNames">The names of the elements for which meta data is to be retrieved</param>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			string viewFieldSQL = "SELECT TABSCHEMA, TABNAME, COLNAME, COLNO, TYPENAME, LENGTH, SCALE, IDENTITY, NULLS, DEFAULT, REMARKS FROM SYSCAT.COLUMNS WHERE TABSCHEMA=? AND TABNAME = ? ORDER BY COLNO ASC";

			DbConnection sharedConnection = base.DriverToUse.CreateConnection();
			try
			{
				DbCommand commandToQueryViewFields = base.DriverToUse.CreateCommand(sharedConnection, viewFieldSQL);
				base.DriverToUse.CreateParameter(commandToQueryViewFields, "schemaOwner", DbType.String, 250, schemaToFill.SchemaOwner ?? string.Empty);
				DbParameter viewNameParameter = base.DriverToUse.CreateParameter(commandToQueryViewFields, "viewName", DbType.String, 250, string.Empty);
				DbDataAdapter viewFieldsAdapter = base.DriverToUse.CreateDataAdapter(commandToQueryViewFields);
				var viewsWithFieldIssues = new List<DBView>();
				sharedConnection.Open();
				commandToQueryViewFields.Prepare();
				var dataTable = new DataTable();

				//Fill all given views with the meta data
				foreach(var elementName in elementNames)
				{
					var currentView = new DBView(schemaToFill, elementName);
					schemaToFill.Views.Add(currentView);

					//Retrieve fields for the view
					viewNameParameter.Value = currentView.Name;
					dataTable.Clear();
					try
					{
						viewFieldsAdapter.Fill(dataTable);

						var viewFieldsQuery = dataTable
								.AsEnumerable()
								.Select(row => new {row, typeDefinition = CreateTypeDefinition(row, currentView.Name)})
								.Select(tuple => new DBViewField(tuple.row.Value<string>("COLNAME"), tuple.typeDefinition, tuple.row.Value<string>("REMARKS"), true)
								{
									OrdinalPosition = tuple.row.Value<int>("COLNO") + 1,
									IsNullable = tuple.row.Value<string>("NULLS").ToUpperInvariant() == "Y",
									IsIdentity = tuple.row.Value<string>("IDENTITY").ToUpperInvariant() == "Y",
									ParentView = currentView
								});

						currentView.Fields.AddRange(viewFieldsQuery);
					}
					catch(InvalidCastException ex)
					{
						schemaToFill.LogError(ex, "View '" + currentView.Name + "' removed from list due to cast exception in Field population.", "DB2SchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsWithFieldIssues.Add(currentView);
					}
					catch(ApplicationException ex)
					{
						schemaToFill.LogError(ex, "View '" + currentView.Name + "' removed from list due to an internal exception in Field population: " + ex.Message, "DB2SchemaRetriever::RetrieveViewAndFieldMetaData");
						viewsWithFieldIssues.Add(currentView);
					}
				}

				foreach(var view in viewsWithFieldIssues)
				{
					schemaToFill.Views.Remove(view);
				}
			}
			finally
			{
				sharedConnection.SafeClose();
			}
		}


		/// <summary>
		/// "P" maps to Input and "O" to Output. Every other ROWTYPE value, including null, maps to
		/// InputOutput.
		/// </summary>
		private static ParameterDirection DetermineParameterDirection(string direction)
		{
			switch(direction)
			{
				case "P":
					return ParameterDirection.Input;

				case "O":
					return ParameterDirection.Output;

				default:
					return ParameterDirection.InputOutput;
			}
		}


		/// <summary>
		/// Gives fixed sizes for some types: 19, 10 and 5 digits for BigInt, Int and SmallInt, and
		/// 24 and 53 bits for Real and DoublePrecision. Date, Time and TimeStamp always give 0 and
		/// Xml gives Int32.MaxValue. Decimal and every other type use lengthValue only when it is
		/// positive, and 0 otherwise.
		/// </summary>
		private static int GetLengthForField(int fieldType, int lengthValue)
		{
			// The cast does not check the value, so a code outside DB2Types falls through to
			// default along with Float and the string types.
			var actualFieldType = (DB2Types)fieldType;
			int length = 0;
			switch(actualFieldType)
			{
				case DB2Types.BigInt:
					length = 19;
					break;

				case DB2Types.Decimal:
					if(lengthValue > 0)
					{
						length = lengthValue;
					}
					break;

				case DB2Types.DoublePrecision:
					length = 53;
					break;

				case DB2Types.Int:
					length = 10;
					break;

				case DB2Types.Real:
					length = 24;
					break;

				case DB2Types.SmallInt:
					length = 5;
				break;
							
				case DB2Types.Xml:
					length = Int32.MaxValue;
					break;

				case DB2Types.Date:
				case DB2Types.Time:
				case DB2Types.Timestamp:
						length = 0;
						break;
				
				default:
					if (lengthValue > 0)
					{
						length = lengthValue;
					}
					break;
			}

			return length;
		}


		private DBTypeDefinition CreateTypeDefinition(DataRow row, string currentContainerName)
		{
			DBTypeDefinition targetTypeDefinition = new DBTypeDefinition();

			// lengthValue holds the type code from ConvertStringToDBType, not a length. It is
			// compared with DB2Types members and passed to SetDBType as the type.
			int lengthValue = base.DriverToUse.ConvertStringToDBType(row.Value<string>("TYPENAME"));
			if(lengthValue == (int)DB2Types.NotSupportedUserDefinedType)
			{
				// The table, view and procedure loops catch this ApplicationException, log it and
				// drop the element.
				throw new ApplicationException("Table " + currentContainerName + " contains a user defined datatype which is not supported by the .NET driver.");
			}
			int scale = row.Value<int?>("SCALE") ?? 0;
			int length=row.Value<int?>("LENGTH") ?? 0;
			int precision=0;
			// When the type counts as numeric, the computed size replaces length and precision
			// stays 0. Otherwise length keeps the catalog LENGTH and the computed size goes into
			// precision. For example, a type that is neither numeric nor special-cased in
			// GetLengthForField, with LENGTH 50, ends with length 50 and precision 50.
			if(base.DriverToUse.DBTypeIsNumeric(lengthValue))
			{
				length=GetLengthForField(lengthValue, length);
			}
			else
			{
				precision=GetLengthForField(lengthValue, length);
			}

			// Set the values as retrieved from the table.
			targetTypeDefinition.SetDBType(lengthValue, base.DriverToUse, precision, length, scale);
 			return targetTypeDefinition;
 		}
	}

	/// <summary>
	/// Enum to specify all available DB2 database types
	/// </summary>
	public enum DB2Types
	{
		/// <summary>BigInt</summary>
		BigInt = 0,
		/// <summary>Blob</summary>
		Blob,
		/// <summary>Char</summary>
		Char,
		/// <summary>CHAR FOR BIT DATA (the provider's Binary)</summary>
		Binary,
		/// <summary>Clob</summary>
		Clob,
		/// <summary>Date</summary>
		Date,
		/// <summary>DbClob</summary>
		DbClob,		
		/// <summary>Decimal</summary>
		Decimal,
		/// <summary>DoublePrecision</summary>
		DoublePrecision,
		/// <summary>Float</summary>
		Float,
		/// <summary>Graphic</summary>
		Graphic,
		/// <summary>Int</summary>
		Int,
		/// <summary>LongVarChar</summary>
		LongVarChar,
		/// <summary>LongVarCharForBitData</summary>
		LongVarCharForBitData,
		/// <summary>LongVarGraphic</summary>
		LongVarGraphic,
		/// <summary>Real</summary>
		Real,
		/// <summary>SmallInt</summary>
		SmallInt,
		/// <summary>Time</summary>
		Time,
		/// <summary>TIMESTAMP (named as the provider's member, which generated code uses)</summary>
		Timestamp,
		/// <summary>VarChar</summary>
		VarChar,
		/// <summary>VARCHAR FOR BIT DATA (the provider's VarBinary)</summary>
		VarBinary,
		/// <summary>VarGraphic</summary>
		VarGraphic,
		/// <summary>Xml</summary>
		Xml,
		/// <summary>Holds the amount of different database types.</summary>
		AmountOfDB2Types,
		/// <summary>Type is user-defined, but not supported by this .NET driver.</summary>
		NotSupportedUserDefinedType,
		// Names the driver uses for members above.
		/// <summary>Alias of NotSupportedUserDefinedType: a type name the driver doesn't know.</summary>
		Undefined = NotSupportedUserDefinedType
	}
}
