using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// Schema retriever for MS Access. An Access database has one schema, holding tables and views (queries); their fields and the primary
	/// keys of the tables are read from the OLE DB schema rowsets Columns and Primary_Keys.
	/// </summary>
	public class AccessSchemaRetriever : DBSchemaRetriever
	{
		#region Class Member Declarations
		// DBCOLUMNFLAGS_ISLONG: the column is a long (Memo / OLE Object) column.
		private const int ColumnFlagIsLong = 0x80;
		// The COLUMN_FLAGS an AutoNumber column reports (a Long Integer which isn't writable and has a fixed length).
		private const int AutoNumberColumnFlags = 0x5A;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="catalogRetriever">The catalog retriever this schema retriever is used by.</param>
		public AccessSchemaRetriever(AccessCatalogRetriever catalogRetriever)
			: base(catalogRetriever)
		{
		}


		/// <summary>
		/// Retrieves the tables specified with their fields and primary key fields.
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">The tables to retrieve.</param>
		protected override void RetrieveTableAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			DataTable columns, primaryKeys;
			this.ReadSchemaRowsets(true, out columns, out primaryKeys);
			foreach(var tableName in elementNames)
			{
				var currentTable = new DBTable(schemaToFill, tableName);
				try
				{
					var fields = from row in ColumnsOf(columns, tableName.Name)
								 let typeDefinition = this.CreateTypeDefinition(row)
								 select new DBTableField(row.Value<string>("COLUMN_NAME"), typeDefinition)
								 {
									 OrdinalPosition = row.Value<int>("ORDINAL_POSITION"),
									 IsNullable = row.Value<bool>("IS_NULLABLE"),
									 DefaultValue = row.Value<string>("COLUMN_DEFAULT") ?? string.Empty,
									 IsIdentity = (typeDefinition.DBType == (int)AccessDbTypes.LongInteger) && (row.Value<long>("COLUMN_FLAGS") == AutoNumberColumnFlags),
									 ParentTable = currentTable
								 };
					currentTable.Fields.AddRange(fields.ToList());
					foreach(var keyRow in primaryKeys.AsEnumerable().Where(r => r.Value<string>("TABLE_NAME") == tableName.Name).OrderBy(r => r.Value<int>("ORDINAL")))
					{
						var keyField = currentTable.FindFieldByName(keyRow.Value<string>("COLUMN_NAME"));
						if(keyField != null)
						{
							keyField.IsPrimaryKey = true;
							currentTable.PkConstraintName = keyRow.Value<string>("PK_NAME") ?? string.Empty;
						}
					}
					schemaToFill.Tables.Add(currentTable);
				}
				catch(InvalidCastException exc)
				{
					schemaToFill.LogError(exc, "Table '" + tableName.Name + "' removed from list due to cast exception in Field population.", "AccessSchemaRetriever::RetrieveTableAndFieldMetaData");
				}
			}
		}


		/// <summary>
		/// Retrieves the views (queries) specified with their fields.
		/// </summary>
		/// <param name="schemaToFill">Schema to fill.</param>
		/// <param name="elementNames">The views to retrieve.</param>
		protected override void RetrieveViewAndFieldMetaData(DBSchema schemaToFill, IEnumerable<DBElementName> elementNames)
		{
			DataTable columns, primaryKeys;
			this.ReadSchemaRowsets(false, out columns, out primaryKeys);
			foreach(var viewName in elementNames)
			{
				var currentView = new DBView(schemaToFill, viewName);
				try
				{
					var fields = from row in ColumnsOf(columns, viewName.Name)
								 select new DBViewField(row.Value<string>("COLUMN_NAME"), this.CreateTypeDefinition(row))
								 {
									 OrdinalPosition = row.Value<int>("ORDINAL_POSITION"),
									 IsNullable = row.Value<bool>("IS_NULLABLE"),
									 ParentView = currentView
								 };
					currentView.Fields.AddRange(fields.ToList());
					schemaToFill.Views.Add(currentView);
				}
				catch(InvalidCastException exc)
				{
					schemaToFill.LogError(exc, "View '" + viewName.Name + "' removed from list due to cast exception in Field population.", "AccessSchemaRetriever::RetrieveViewAndFieldMetaData");
				}
			}
		}


		/// <summary>
		/// Creates the type definition of the column in the Columns rowset row specified: a long text column is a Memo, a Currency gets the
		/// currency scale of the connection data.
		/// </summary>
		private DBTypeDefinition CreateTypeDefinition(DataRow row)
		{
			var isLong = (row.Value<long>("COLUMN_FLAGS") & ColumnFlagIsLong) != 0;
			var length = isLong ? 0 : (int)row.Value<long>("CHARACTER_MAXIMUM_LENGTH");
			var dbType = AccessDBDriver.AccessOleDBToNativeDBType(row.Value<int>("DATA_TYPE"), length);
			var precision = row.Value<int>("NUMERIC_PRECISION");
			var scale = row.Value<int>("NUMERIC_SCALE");
			switch((AccessDbTypes)dbType)
			{
				case AccessDbTypes.Memo:
				case AccessDbTypes.OleObject:
					length = int.MaxValue;
					break;
				case AccessDbTypes.Currency:
					int currencyScale;
					scale = int.TryParse(this.DriverToUse.ConnectionElements.GetValue(ConnectionElement.CurrencyScale), out currencyScale) ? currencyScale : AccessPresets.DefaultCurrencyScale;
					break;
			}
			var toReturn = new DBTypeDefinition();
			toReturn.SetDBType(dbType, this.DriverToUse, length, precision, scale);
			return toReturn;
		}


		/// <summary>
		/// Reads the Columns rowset (and, for tables, the Primary_Keys rowset) of the database.
		/// </summary>
		private void ReadSchemaRowsets(bool readPrimaryKeys, out DataTable columns, out DataTable primaryKeys)
		{
			var conn = (OleDbConnection)this.DriverToUse.CreateConnection();
			try
			{
				conn.Open();
				columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);
				primaryKeys = readPrimaryKeys ? conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, null) : new DataTable();
			}
			finally
			{
				conn.SafeClose(true);
			}
		}


		/// <summary>
		/// Gets the rows of the Columns rowset of the table or view specified, in ordinal order.
		/// </summary>
		private static IEnumerable<DataRow> ColumnsOf(DataTable columns, string elementName)
		{
			return columns.AsEnumerable().Where(r => r.Value<string>("TABLE_NAME") == elementName).OrderBy(r => r.Value<int>("ORDINAL_POSITION"));
		}
	}
}
