using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.DB2
{
	/// <summary>
	/// Catalog retriever for DB2. The DB2SchemaRetriever fills each schema; the unique constraints and foreign key constraints of all schemas
	/// are read from the SYSCAT views once the schemas are in.
	/// </summary>
	public class DB2CatalogRetriever : DBCatalogRetriever
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use by this retriever for connections</param>
		public DB2CatalogRetriever(DB2DBDriver driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Creates the schema retriever to use
		/// </summary>
		/// <returns>An instantiated DB2SchemaRetriever instance</returns>
		protected override DBSchemaRetriever CreateSchemaRetriever()
		{
			return new DB2SchemaRetriever(this);
		}


		/// <summary>
		/// Retrieves the unique constraints of the tables in all schemas of the catalog.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveUniqueConstraints(DBCatalog catalogMetaData)
		{
			var sql = @"SELECT TC.TABSCHEMA, TC.TABNAME, KC.COLNAME, TC.CONSTNAME 
						FROM SYSCAT.TABCONST TC INNER JOIN SYSCAT.KEYCOLUSE KC 
							ON KC.CONSTNAME = TC.CONSTNAME AND KC.TABSCHEMA = TC.TABSCHEMA AND KC.TABNAME = TC.TABNAME 
						WHERE TC.TYPE = 'U' 
						ORDER BY TC.TABSCHEMA ASC, TC.TABNAME ASC, TC.CONSTNAME ASC, KC.COLSEQ ASC";
			var resultTable = new DataTable();
			this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable);
			catalogMetaData.ObtainAndInsertUniqueConstraintObjectsFromMetaData(resultTable, "TABSCHEMA", "TABNAME", "COLNAME", "CONSTNAME");
		}


		/// <summary>
		/// Retrieves the foreign key constraints of the tables in all schemas of the catalog. Each row pairs a foreign key field with the
		/// field at the same position in the referenced key; the one-letter rules of the catalog are given as their SQL words.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveForeignKeys(DBCatalog catalogMetaData)
		{
			var sql = @"SELECT R.CONSTNAME AS FK_NAME, R.TABSCHEMA AS FK_SCHEMA, R.TABNAME AS FK_TABLE_NAME, FK.COLNAME AS FK_COLUMN_NAME, 
							R.REFTABSCHEMA AS PK_SCHEMA, R.REFTABNAME AS PK_TABLE_NAME, PK.COLNAME AS PK_COLUMN_NAME, 
							CASE R.UPDATERULE WHEN 'R' THEN 'RESTRICT' ELSE 'NO ACTION' END AS UPDATE_RULE, 
							CASE R.DELETERULE WHEN 'C' THEN 'CASCADE' WHEN 'N' THEN 'SET NULL' WHEN 'R' THEN 'RESTRICT' ELSE 'NO ACTION' END AS DELETE_RULE 
						FROM SYSCAT.REFERENCES R 
							INNER JOIN SYSCAT.KEYCOLUSE FK ON FK.CONSTNAME = R.CONSTNAME AND FK.TABSCHEMA = R.TABSCHEMA AND FK.TABNAME = R.TABNAME 
							INNER JOIN SYSCAT.KEYCOLUSE PK ON PK.CONSTNAME = R.REFKEYNAME AND PK.TABSCHEMA = R.REFTABSCHEMA AND PK.TABNAME = R.REFTABNAME 
								AND PK.COLSEQ = FK.COLSEQ 
						ORDER BY R.TABSCHEMA ASC, R.CONSTNAME ASC, FK.COLSEQ ASC";
			var resultTable = new DataTable();
			this.DriverToUse.CreateDataAdapter(sql).Fill(resultTable);
			catalogMetaData.ObtainAndInsertFkConstraintObjectsFromMetaData(resultTable, "FK_NAME", "FK_SCHEMA", "PK_SCHEMA", "FK_TABLE_NAME", "PK_TABLE_NAME",
																		   "FK_COLUMN_NAME", "PK_COLUMN_NAME", "UPDATE_RULE", "DELETE_RULE", s => this.DetermineActionRuleValue(s));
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
