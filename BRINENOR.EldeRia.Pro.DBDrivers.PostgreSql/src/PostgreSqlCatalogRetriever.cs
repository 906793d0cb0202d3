using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Catalog retriever for PostgreSQL. Schemas are read by the PostgreSqlSchemaRetriever; unique constraints and foreign key constraints
	/// are read for the whole catalog once all schemas are in, so foreign keys between schemas are found too.
	/// </summary>
	public class PostgreSqlCatalogRetriever : DBCatalogRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use by this retriever for connections</param>
		public PostgreSqlCatalogRetriever(PostgreSqlDBDriver driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Creates the schema retriever to use
		/// </summary>
		/// <returns>An instantiated PostgreSqlSchemaRetriever instance</returns>
		protected override DBSchemaRetriever CreateSchemaRetriever()
		{
			return new PostgreSqlSchemaRetriever(this);
		}


		/// <summary>
		/// Retrieves the unique constraints of the tables in the schemas of the catalog specified.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveUniqueConstraints(DBCatalog catalogMetaData)
		{
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}
			// Rows come per schema, per constraint, in key column order, as the catalog's insert method expects.
			var sql = @"SELECT tc.table_schema, tc.table_name, k.column_name, tc.constraint_name 
						FROM information_schema.table_constraints tc 
							INNER JOIN information_schema.key_column_usage k ON k.constraint_schema = tc.constraint_schema AND k.constraint_name = tc.constraint_name 
									AND k.table_schema = tc.table_schema AND k.table_name = tc.table_name 
						WHERE tc.constraint_type = 'UNIQUE' AND tc.table_schema IN ({0}) 
						ORDER BY tc.table_schema ASC, tc.table_name ASC, tc.constraint_name ASC, k.ordinal_position ASC";
			var resultTable = this.FetchForSchemas(sql, catalogMetaData);
			catalogMetaData.ObtainAndInsertUniqueConstraintObjectsFromMetaData(resultTable, "table_schema", "table_name", "column_name", "constraint_name");
		}


		/// <summary>
		/// Retrieves the foreign key constraints of the tables in the schemas of the catalog specified. Each row pairs a foreign key field
		/// with the field at the same position in the referenced primary key or unique constraint.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveForeignKeys(DBCatalog catalogMetaData)
		{
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}
			var sql = @"SELECT fk.constraint_name AS fk_name, fk.table_schema AS fk_table_schema, fk.table_name AS fk_table_name, fk.column_name AS fk_column, 
								pk.table_schema AS pk_table_schema, pk.table_name AS pk_table_name, pk.column_name AS pk_column, rc.update_rule, rc.delete_rule 
						FROM information_schema.referential_constraints rc 
							INNER JOIN information_schema.key_column_usage fk ON fk.constraint_schema = rc.constraint_schema AND fk.constraint_name = rc.constraint_name 
							INNER JOIN information_schema.key_column_usage pk ON pk.constraint_schema = rc.unique_constraint_schema AND pk.constraint_name = rc.unique_constraint_name 
									AND pk.ordinal_position = fk.position_in_unique_constraint 
						WHERE fk.table_schema IN ({0}) 
						ORDER BY fk.table_schema ASC, fk.constraint_name ASC, fk.ordinal_position ASC";
			var resultTable = this.FetchForSchemas(sql, catalogMetaData);
			catalogMetaData.ObtainAndInsertFkConstraintObjectsFromMetaData(resultTable, "fk_name", "fk_table_schema", "pk_table_schema", "fk_table_name", "pk_table_name",
																		   "fk_column", "pk_column", "update_rule", "delete_rule", s => this.DetermineActionRuleValue(s));
		}


		/// <summary>
		/// Runs the query specified, whose {0} is replaced by one parameter per schema of the catalog, holding the schema's name.
		/// </summary>
		/// <param name="sqlWithSchemaList">query with a {0} placeholder for the list of schema name parameters</param>
		/// <param name="catalogMetaData">catalog whose schemas are passed</param>
		/// <returns>the rows the query returned</returns>
		private DataTable FetchForSchemas(string sqlWithSchemaList, DBCatalog catalogMetaData)
		{
			var schemaNames = catalogMetaData.Schemas.Select(s => s.SchemaOwner).ToList();
			var sql = string.Format(sqlWithSchemaList, string.Join(", ", schemaNames.Select((n, i) => ":schemaName" + i).ToArray()));
			DbConnection connection = this.DriverToUse.CreateConnection();
			DbCommand command = this.DriverToUse.CreateCommand(connection, sql);
			for(int i = 0; i < schemaNames.Count; i++)
			{
				this.DriverToUse.CreateParameter(command, "schemaName" + i, DbType.String, 250).Value = schemaNames[i];
			}
			var toReturn = new DataTable();
			this.DriverToUse.CreateDataAdapter(command).Fill(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Produces the list of actions to run after the schemas have been retrieved.
		/// </summary>
		/// <returns>List with entries to execute</returns>
		private List<CatalogMetaDataRetrievalActionDescription> ProduceAdditionalActionsToPerform()
		{
			var toReturn = new List<CatalogMetaDataRetrievalActionDescription>();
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
