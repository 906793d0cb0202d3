using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>
	/// Catalog retriever for Firebird. A Firebird database has no schemas, so the catalog holds the one schema the host asks for; the
	/// FirebirdSchemaRetriever fills it, and the unique constraints and foreign key constraints are read once it is in.
	/// </summary>
	public class FirebirdCatalogRetriever : DBCatalogRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use by this retriever for connections</param>
		public FirebirdCatalogRetriever(FirebirdDBDriver driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Creates the schema retriever to use
		/// </summary>
		/// <returns>An instantiated FirebirdSchemaRetriever instance</returns>
		protected override DBSchemaRetriever CreateSchemaRetriever()
		{
			return new FirebirdSchemaRetriever(this);
		}


		/// <summary>
		/// Retrieves the unique constraints of the tables in the (only) schema of the catalog specified.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveUniqueConstraints(DBCatalog catalogMetaData)
		{
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}
			// One row per constraint field, in key order. The system tables' keys come along too; their tables aren't in the schema, so
			// they are skipped when inserted.
			var sql = @"SELECT TRIM(rc.RDB$CONSTRAINT_NAME) AS CONSTRAINT_NAME, TRIM(rc.RDB$RELATION_NAME) AS TABLE_NAME, TRIM(s.RDB$FIELD_NAME) AS COLUMN_NAME 
						FROM RDB$RELATION_CONSTRAINTS rc INNER JOIN RDB$INDEX_SEGMENTS s ON s.RDB$INDEX_NAME = rc.RDB$INDEX_NAME 
						WHERE rc.RDB$CONSTRAINT_TYPE = 'UNIQUE' 
						ORDER BY rc.RDB$CONSTRAINT_NAME ASC, s.RDB$FIELD_POSITION ASC";
			var resultTable = new DataTable();
			this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable);
			var fieldsPerConstraint = resultTable.AsEnumerable().GroupBy(row => row.Value<string>("CONSTRAINT_NAME"));
			catalogMetaData.Schemas[0].ObtainAndInsertUniqueConstraintObjectsFromMetaData(fieldsPerConstraint, "TABLE_NAME", "COLUMN_NAME");
		}


		/// <summary>
		/// Retrieves the foreign key constraints of the tables in the (only) schema of the catalog specified. Each row pairs a foreign key
		/// field with the field at the same position in the referenced primary key or unique constraint.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveForeignKeys(DBCatalog catalogMetaData)
		{
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}
			// The rules are stored as padded CHAR values ('RESTRICT', 'NO ACTION', 'CASCADE', 'SET NULL', 'SET DEFAULT'), hence the TRIMs.
			var sql = @"SELECT TRIM(rc.RDB$CONSTRAINT_NAME) AS FK_NAME, TRIM(rc.RDB$RELATION_NAME) AS FK_TABLE_NAME, TRIM(fs.RDB$FIELD_NAME) AS FK_COLUMN_NAME, 
							TRIM(pk.RDB$RELATION_NAME) AS PK_TABLE_NAME, TRIM(ps.RDB$FIELD_NAME) AS PK_COLUMN_NAME, 
							TRIM(refc.RDB$UPDATE_RULE) AS UPDATE_RULE, TRIM(refc.RDB$DELETE_RULE) AS DELETE_RULE 
						FROM RDB$RELATION_CONSTRAINTS rc 
							INNER JOIN RDB$REF_CONSTRAINTS refc ON refc.RDB$CONSTRAINT_NAME = rc.RDB$CONSTRAINT_NAME 
							INNER JOIN RDB$RELATION_CONSTRAINTS pk ON pk.RDB$CONSTRAINT_NAME = refc.RDB$CONST_NAME_UQ 
							INNER JOIN RDB$INDEX_SEGMENTS fs ON fs.RDB$INDEX_NAME = rc.RDB$INDEX_NAME 
							INNER JOIN RDB$INDEX_SEGMENTS ps ON ps.RDB$INDEX_NAME = pk.RDB$INDEX_NAME AND ps.RDB$FIELD_POSITION = fs.RDB$FIELD_POSITION 
						WHERE rc.RDB$CONSTRAINT_TYPE = 'FOREIGN KEY' 
						ORDER BY rc.RDB$CONSTRAINT_NAME ASC, fs.RDB$FIELD_POSITION ASC";
			var resultTable = new DataTable();
			this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable);
			catalogMetaData.Schemas[0].ObtainAndInsertFkConstraintObjectsFromMetaData(resultTable, "FK_NAME", "FK_TABLE_NAME", "PK_TABLE_NAME", "FK_COLUMN_NAME",
																					  "PK_COLUMN_NAME", false, "UPDATE_RULE", "DELETE_RULE", s => this.DetermineActionRuleValue(s));
		}


		/// <summary>
		/// Produces the list of actions to run after the schema has been retrieved.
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
