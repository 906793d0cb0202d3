using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.BCLExtensions.DataRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// Access database type catalog retriever. 
	/// </summary>
	public class AccessCatalogRetriever : DBCatalogRetriever
	{
		#region Class Member Declarations
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use by this retriever for connections</param>
		public AccessCatalogRetriever(DBDriverBase driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Creates the schema retriever to use
		/// </summary>
		/// <returns>An instantiated AccessSchemaRetriever instance</returns>
		protected override DBSchemaRetriever CreateSchemaRetriever()
		{
			return new AccessSchemaRetriever(this);
		}


		/// <summary>
		/// Retrieves the unique constraints for the particular catalog.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveUniqueConstraints(DBCatalog catalogMetaData)
		{
			// With no schema there is nothing to populate, and no connection is opened.
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}

			var conn = (OleDbConnection)base.DriverToUse.CreateConnection();
			try
			{
				conn.Open();
				// The seventh restriction filters on CONSTRAINT_TYPE, so only UNIQUE constraints
				// come back. The other restrictions are null, so they match anything.
				var constraintCollectionTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Table_Constraints,
																		 new object[] { null, null, null, null, null, null, "UNIQUE" });

				// With every restriction null, the column usage of all constraints comes back,
				// including keys that are not unique constraints.
				var constraintUsageTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Constraint_Column_Usage, new object[7]);
				// A set gives fast lookups for the filter below, and duplicate names collapse into
				// one entry.
				var uniqueConstraintNames = new HashSet<string>(constraintCollectionTable.AsEnumerable().Select(row => row.Value<string>("CONSTRAINT_NAME")));
				// This keeps only usage rows whose constraint is a unique constraint. It then
				// groups them by constraint name, so each group holds all columns of one
				// constraint.
				var uniqueConstraintColumnUsage = (constraintUsageTable.AsEnumerable().Select(row => new { row, ucName = row.Value<string>("CONSTRAINT_NAME") })
													.Where(g => uniqueConstraintNames.Contains(g.ucName))
													.GroupBy(g => g.ucName, g => g.row));
				// The catalog has a single schema, so all constraints go into Schemas[0].
				catalogMetaData.Schemas[0].ObtainAndInsertUniqueConstraintObjectsFromMetaData(uniqueConstraintColumnUsage, "TABLE_NAME", "COLUMN_NAME");
			}
			finally
			{
				// This runs even when Open or a schema query throws, so the connection is closed
				// either way.
				conn.SafeClose(true);
			}
		}


		/// <summary>
		/// Retrieves the foreign key constraints for the particular database schema.
		/// </summary>
		/// <param name="catalogMetaData">actual metadata to populate</param>
		private void RetrieveForeignKeys(DBCatalog catalogMetaData)
		{
			// there's only one schema.
			if(catalogMetaData.Schemas.Count <= 0)
			{
				return;
			}
			var conn = (OleDbConnection)base.DriverToUse.CreateConnection();
			try
			{
				conn.Open();
				// Six null restrictions return every foreign key in the file.
				var foreignKeyCollection = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new object[6]);
				// The update and delete rule texts are mapped to action values by
				// DetermineActionRuleValue.
				catalogMetaData.Schemas[0].ObtainAndInsertFkConstraintObjectsFromMetaData(foreignKeyCollection,
																						  "FK_NAME",
																						  "FK_TABLE_NAME", "PK_TABLE_NAME",
																						  "FK_COLUMN_NAME",
																						  "PK_COLUMN_NAME", true,
																						  "UPDATE_RULE",
																						  "DELETE_RULE", s => DetermineActionRuleValue(s));
			}
			finally
			{
				conn.SafeClose(true);
			}
		}



		/// <summary>
		/// Produces the list of actions to run after the Table catalog retrieval action.
		/// </summary>
		/// <returns>List with entries to execute</returns>
		private List<CatalogMetaDataRetrievalActionDescription> ProduceAdditionalActionsToPerform()
		{
			var toReturn = new List<CatalogMetaDataRetrievalActionDescription>();
			// Unique constraints are retrieved before foreign keys, in list order.
			toReturn.Add(new CatalogMetaDataRetrievalActionDescription("Retrieving all Unique Constraint definitions", d =>
				{
					this.RetrieveUniqueConstraints(d);
				}, false));
			toReturn.Add(new CatalogMetaDataRetrievalActionDescription("Retrieve all Foreign Key Constraints", d =>
				{
					this.RetrieveForeignKeys(d);
				}, false));
			return toReturn;
		}

		/// <summary>
		/// Gets the additional actions to perform per schema
		/// </summary>
		protected override List<CatalogMetaDataRetrievalActionDescription> AdditionalActionsPerSchema
		{
			get
			{
				// A new list is built on every get.
				return this.ProduceAdditionalActionsToPerform();
			}
		}
	}
}
