using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// Catalog retriever for SQL Server. It points the driver's connections at the catalog to retrieve, reads the CLR user defined types of
	/// the catalog for the SqlServerSchemaRetriever, adds the synonyms each schema retriever found to their schema, and reads the unique
	/// and foreign key constraints of all schemas once they are in.
	/// </summary>
	public class SqlServerCatalogRetriever : DBCatalogRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use by this retriever for connections</param>
		public SqlServerCatalogRetriever(SqlServerDBDriver driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Creates the schema retriever to use, with the user defined types of the catalog.
		/// </summary>
		/// <returns>An instantiated SqlServerSchemaRetriever instance</returns>
		protected override DBSchemaRetriever CreateSchemaRetriever()
		{
			return new SqlServerSchemaRetriever(this, this.RetrieveUserDefinedTypes());
		}


		/// <summary>
		/// Adds the synonyms the schema retriever found for the schema just retrieved to that schema, as tables and views.
		/// </summary>
		protected override void OnSchemaMetaDataRetrieved(DBCatalog catalogMetaData, DBSchema schemaMetaData, DBSchemaRetriever schemaRetrieverUsed)
		{
			var schemaRetriever = (SqlServerSchemaRetriever)schemaRetrieverUsed;
			foreach(var synonymTable in schemaRetriever.SynonymTables.Values)
			{
				synonymTable.TableObject.ContainingSchema = schemaMetaData;
				schemaMetaData.Tables.Add(synonymTable.TableObject);
			}
			foreach(var synonymView in schemaRetriever.SynonymViews.Values)
			{
				synonymView.ViewObject.ContainingSchema = schemaMetaData;
				schemaMetaData.Views.Add(synonymView.ViewObject);
			}
		}


		/// <summary>
		/// Reads the CLR user defined types of the catalog (SQL Server 2005 and up), per type name. A type whose assembly can't be loaded
		/// here gets System.Object as .NET type.
		/// </summary>
		private Dictionary<string, UserDefinedType> RetrieveUserDefinedTypes()
		{
			var toReturn = new Dictionary<string, UserDefinedType>();
			if(this.DriverToUse.MajorServerVersionNumber < 9)
			{
				return toReturn;
			}
			var typesTable = new DataTable();
			this.DriverToUse.CreateDataAdapter("SELECT name, max_length, precision, scale, assembly_qualified_name FROM sys.assembly_types").Fill(typesTable);
			foreach(DataRow row in typesTable.Rows)
			{
				toReturn[row.Value<string>("name")] = new UserDefinedType()
													  {
														  TypeInstance = Type.GetType(row.Value<string>("assembly_qualified_name") ?? string.Empty, false) ?? typeof(object),
														  MaxLength = row.Value<int>("max_length"),
														  Precision = row.Value<int>("precision"),
														  Scale = row.Value<int>("scale")
													  };
			}
			return toReturn;
		}


		/// <summary>
		/// Makes the driver's connections connect to the catalog being retrieved.
		/// </summary>
		/// <param name="catalogMetaData">the catalog being retrieved</param>
		private void SwitchToCatalog(DBCatalog catalogMetaData)
		{
			this.DriverToUse.ConnectionElements[ConnectionElement.CatalogName] = catalogMetaData.CatalogName;
		}


		/// <summary>
		/// Retrieves the unique constraints of the tables in all schemas of the catalog.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveUniqueConstraints(DBCatalog catalogMetaData)
		{
			var sql = @"SELECT tc.TABLE_SCHEMA, tc.TABLE_NAME, kcu.COLUMN_NAME, tc.CONSTRAINT_NAME 
						FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu 
							ON kcu.CONSTRAINT_SCHEMA = tc.CONSTRAINT_SCHEMA AND kcu.CONSTRAINT_NAME = tc.CONSTRAINT_NAME 
						WHERE tc.CONSTRAINT_TYPE = 'UNIQUE' 
						ORDER BY tc.TABLE_SCHEMA ASC, tc.TABLE_NAME ASC, tc.CONSTRAINT_NAME ASC, kcu.ORDINAL_POSITION ASC";
			var resultTable = new DataTable();
			this.DriverToUse.ExecuteWithActiveRecoveryStrategy(() => this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable));
			catalogMetaData.ObtainAndInsertUniqueConstraintObjectsFromMetaData(resultTable, "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "CONSTRAINT_NAME");
		}


		/// <summary>
		/// Retrieves the foreign key constraints of the tables in all schemas of the catalog. Each row pairs a foreign key field with the
		/// field at the same position in the referenced primary key or unique constraint.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveForeignKeys(DBCatalog catalogMetaData)
		{
			var sql = @"SELECT rc.CONSTRAINT_NAME AS FK_NAME, fk.TABLE_SCHEMA AS FK_SCHEMA, fk.TABLE_NAME AS FK_TABLE_NAME, fk.COLUMN_NAME AS FK_COLUMN_NAME, 
							pk.TABLE_SCHEMA AS PK_SCHEMA, pk.TABLE_NAME AS PK_TABLE_NAME, pk.COLUMN_NAME AS PK_COLUMN_NAME, rc.UPDATE_RULE, rc.DELETE_RULE 
						FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS rc 
							INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE fk ON fk.CONSTRAINT_SCHEMA = rc.CONSTRAINT_SCHEMA AND fk.CONSTRAINT_NAME = rc.CONSTRAINT_NAME 
							INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE pk ON pk.CONSTRAINT_SCHEMA = rc.UNIQUE_CONSTRAINT_SCHEMA 
								AND pk.CONSTRAINT_NAME = rc.UNIQUE_CONSTRAINT_NAME AND pk.ORDINAL_POSITION = fk.ORDINAL_POSITION 
						ORDER BY fk.TABLE_SCHEMA ASC, rc.CONSTRAINT_NAME ASC, fk.ORDINAL_POSITION ASC";
			var resultTable = new DataTable();
			this.DriverToUse.ExecuteWithActiveRecoveryStrategy(() => this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable));
			catalogMetaData.ObtainAndInsertFkConstraintObjectsFromMetaData(resultTable, "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE_NAME", "PK_TABLE_NAME",
																		   "FK_COLUMN_NAME", "PK_COLUMN_NAME", "UPDATE_RULE", "DELETE_RULE", s => this.DetermineActionRuleValue(s));
		}


		/// <summary>
		/// Produces the list of actions to run before and after the schemas have been retrieved.
		/// </summary>
		/// <returns>List with entries to execute</returns>
		private List<CatalogMetaDataRetrievalActionDescription> ProduceAdditionalActionsToPerform()
		{
			var toReturn = new List<CatalogMetaDataRetrievalActionDescription>();
			toReturn.Add(new CatalogMetaDataRetrievalActionDescription("Connecting to the catalog", d => this.SwitchToCatalog(d), true));
			toReturn.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all Unique Constraint definitions", d => this.RetrieveUniqueConstraints(d), false));
			toReturn.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all Foreign Key Constraint definitions", d => this.RetrieveForeignKeys(d), false));
			return toReturn;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the additional actions to perform per schema
		/// </summary>
		protected override List<CatalogMetaDataRetrievalActionDescription> AdditionalActionsPerSchema
		{
			get { return this.ProduceAdditionalActionsToPerform(); }
		}
		#endregion
	}
}
