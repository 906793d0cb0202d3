using System;
using System.Collections.Generic;
using System.Linq;
using BRINENOR.EldeRia.Pro.Core;
using BRINENOR.Tools.Algorithmia.UtilityClasses;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class for all database catalog driver classes which can be used by the designer to retrieve the relational metadata for a given catalog
	/// </summary>
	public abstract class DBCatalogRetriever : DBElementBase
	{
		#region Class Member Declarations
		private Action<int> _taskProgressInitHandler;
		private Action<string> _taskProgressTaskStartHandler;
		private Action _taskProgressTaskCompletedHandler;
		private Action<int> _subTaskProgressInitHandler;
		private Action<string> _subTaskProgressTaskStartHandler;
		private Action _subTaskProgressTaskCompletedHandler;
		private readonly DBDriverBase _driverToUse;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">Driver to use.</param>
		protected DBCatalogRetriever(DBDriverBase driverToUse)
		{
			this._driverToUse = driverToUse;
		}


		#region Class Method Declarations
		/// <summary>
		/// Sets the call backs.
		/// </summary>
		/// <param name="callBacks">The call backs.</param>
		internal void SetCallBacks(Dictionary<ProgressCallBack, object> callBacks)
		{
			// Every key must be present and hold a delegate of exactly the cast type, otherwise
			// the indexer throws KeyNotFoundException or the cast throws InvalidCastException.
			this._taskProgressInitHandler = (Action<int>)callBacks[ProgressCallBack.TaskProgressInit];
			this._taskProgressTaskCompletedHandler = (Action)callBacks[ProgressCallBack.TaskProgressTaskCompleted];
			this._taskProgressTaskStartHandler = (Action<string>)callBacks[ProgressCallBack.TaskProgressTaskStart];
			this._subTaskProgressInitHandler = (Action<int>)callBacks[ProgressCallBack.SubTaskProgressInit];
			this._subTaskProgressTaskCompletedHandler = (Action)callBacks[ProgressCallBack.SubTaskProgressTaskCompleted];
			this._subTaskProgressTaskStartHandler = (Action<string>)callBacks[ProgressCallBack.SubTaskProgressTaskStart];
		}


		/// <summary>
		/// Retrieves the catalog with the name specified, for the schemas given in elementsToRetrieve.
		/// </summary>
		/// <param name="catalogName">The catalog name.</param>
		/// <param name="elementsToRetrieve">The elements to retrieve.</param>
		/// <returns></returns>
		internal DBCatalog RetrieveCatalog(string catalogName, List<DBSchemaElementNameContainer> elementsToRetrieve)
		{
			ArgumentVerifier.CantBeNull(elementsToRetrieve, "elementsToRetrieve");
			ArgumentVerifier.ShouldBeTrue(s => s.Length > 0, catalogName, "catalogName is empty");

			DBCatalog toReturn = new DBCatalog(this._driverToUse.DBDriverID, catalogName);
			// DBCatalog may alter the name it was given; a difference means illegal characters
			// were replaced, and only a warning is logged so retrieval continues under the altered
			// name.
			if (toReturn.CatalogName != catalogName)
			{
				toReturn.LogWarning(string.Format("The catalog name '{0}' was renamed to '{1}' because it contained an illegal character, like ':'. Please rename the catalog in the database's management system.",
											 catalogName, toReturn.CatalogName), "RetrieveCatalog");
			}

			// retrieve values from the database. First retrieve any additional metadata
			var additionalActions = this.AdditionalActionsPerSchema;
			// Where is lazy, so AdditionalActionsPerSchema is filtered only when
			// PerformAdditionalActions enumerates it; each action lands in exactly one of the two
			// sets, so before plus after always equals additionalActions.Count used for progress.
			var additionalActionsToExecuteBeforeSchemaMetaDataRetrieval = additionalActions.Where(ad => ad.ExecuteBeforeSchemaMetaDataRetrieval);
			var additionalActionsToExecuteAfterSchemaMetaDataRetrieval = additionalActions.Where(ad => !ad.ExecuteBeforeSchemaMetaDataRetrieval);

			// add one task for every schema and every additional action
			this.TaskProgressInitHandler(elementsToRetrieve.Count + additionalActions.Count);
			// Pre-actions run before any schema exists in the catalog, so they can only prepare
			// catalog-level data, not inspect schemas.
			PerformAdditionalActions(catalogName, toReturn, additionalActionsToExecuteBeforeSchemaMetaDataRetrieval);

			// per schema, retrieve the data.
			DBSchemaRetriever dbschemaRetriever = CreateSchemaRetriever();
			// The whole retrieval is synchronous and one schema retriever instance is shared
			// across all schemas, so per-schema state in the retriever carries over between
			// iterations.
			foreach(var currentSchema in elementsToRetrieve)
			{
				try
				{
					this.TaskProgressTaskStartHandler(string.Format("Retrieving relational model data for schema '{0}' in catalog '{1}'", currentSchema.SchemaName, catalogName));

					// trigger pre-action
					OnSchemaMetaDataRetrieving(toReturn, currentSchema.SchemaName, dbschemaRetriever);
					// The returned schema is added to the catalog only after the post-action hook,
					// so the hook sees it before it is part of toReturn.Schemas.
					DBSchema newSchema = dbschemaRetriever.RetrieveSchema(toReturn, currentSchema);
					// trigger post-action
					OnSchemaMetaDataRetrieved(toReturn, newSchema, dbschemaRetriever);
					toReturn.Schemas.Add(newSchema);
				}
				finally
				{
					// Completion is reported in finally so the progress count started with
					// elementsToRetrieve.Count plus the action count stays balanced even when a
					// schema retrieval throws; the exception still propagates and the partially
					// filled catalog is discarded.
					this.TaskProgressTaskCompletedHandler();
				}
			}
			// now, perform any actions which have to be done after the schemas have been retrieved.
			PerformAdditionalActions(catalogName, toReturn, additionalActionsToExecuteAfterSchemaMetaDataRetrieval);

			// Change tracking is reset after everything is added so the freshly read catalog
			// starts without pending changes; verification runs last so it sees the post-actions'
			// results too.
			toReturn.ResetChangeTrackers();
			toReturn.VerifyElements();
			return toReturn;
		}


		/// <summary>
		/// Determines the action rule value based on the value read from the database
		/// </summary>
		/// <returns></returns>
		protected virtual ForeignKeyRuleAction DetermineActionRuleValue(string valueFromMetaData)
		{
			ForeignKeyRuleAction actionRule = ForeignKeyRuleAction.None;
			// Null is treated as empty and matching is case-insensitive, so "CASCADE" and
			// "Cascade" map alike; any unrecognised text, including "no action", falls to None.
			switch((valueFromMetaData ?? string.Empty).ToLowerInvariant())
			{
				case "cascade":
					actionRule = ForeignKeyRuleAction.Cascade;
					break;
				// Several spellings are accepted because databases report these rules differently.
				case "settonull":
				case "set null":
				case "set_null":
				case "set to null":
					actionRule = ForeignKeyRuleAction.SetNull;
					break;
				case "set default":
				case "set_default":
				case "settodefault":
				case "set to default":
					actionRule = ForeignKeyRuleAction.SetDefault;
					break;
				case "restrict":
					actionRule = ForeignKeyRuleAction.Restrict;
					break;
				default:
					actionRule = ForeignKeyRuleAction.None;
					break;
			}

			return actionRule;
		}


		/// <summary>
		/// Called right before the schema metadata will be retrieved. Inheriting classes can override this method to add custom logic
		/// </summary>
		/// <param name="catalogMetaData">The catalog meta data.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="schemaRetrieverUsed">The schema retriever used.</param>
		protected virtual void OnSchemaMetaDataRetrieving(DBCatalog catalogMetaData, string schemaName, DBSchemaRetriever schemaRetrieverUsed)
		{
		}


		/// <summary>
		/// Called right after the schema metadata was retrieved. Inheriting classes can override this method to add custom logic
		/// </summary>
		/// <param name="catalogMetaData">The catalog meta data.</param>
		/// <param name="schemaMetaData">The schema meta data retrieved.</param>
		/// <param name="schemaRetrieverUsed">The schema retriever used.</param>
		protected virtual void OnSchemaMetaDataRetrieved(DBCatalog catalogMetaData, DBSchema schemaMetaData, DBSchemaRetriever schemaRetrieverUsed)
		{
		}


		/// <summary>
		/// Performs the additional actions passed in, for the catalog meta data given.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="catalogMetaData">The catalog meta data.</param>
		/// <param name="actionsToPerform">The actions to perform.</param>
		private void PerformAdditionalActions(string catalogName, DBCatalog catalogMetaData, IEnumerable<CatalogMetaDataRetrievalActionDescription> actionsToPerform)
		{
			foreach(var currentAction in actionsToPerform)
			{
				try
				{
					this.TaskProgressTaskStartHandler(string.Format("{0} on catalog '{1}'", currentAction.Description, catalogName));
					currentAction.ActionFunc(catalogMetaData);
				}
				finally
				{
					// Reported in finally for the same reason as the schema loop: every started
					// task must be completed so the progress total set up front is reached.
					this.TaskProgressTaskCompletedHandler();
				}
			}
		}
		#endregion


		#region Class Property Declarations
		public DBDriverBase DriverToUse
		{
			get { return _driverToUse; }
		}


		public Action<int> TaskProgressInitHandler
		{
			get { return _taskProgressInitHandler; }
		}


		public Action<string> TaskProgressTaskStartHandler
		{
			get { return _taskProgressTaskStartHandler; }
		}


		public Action TaskProgressTaskCompletedHandler
		{
			get { return _taskProgressTaskCompletedHandler; }
		}


		public Action<int> SubTaskProgressInitHandler
		{
			get { return _subTaskProgressInitHandler; }
		}


		public Action<string> SubTaskProgressTaskStartHandler
		{
			get { return _subTaskProgressTaskStartHandler; }
		}


		public Action SubTaskProgressTaskCompletedHandler
		{
			get { return _subTaskProgressTaskCompletedHandler; }
		}


		/// <summary>
		/// Gets the additional actions. These actions will be executed once for the catalog, either before or after the schema metadata retrieval.
		/// </summary>
		protected abstract List<CatalogMetaDataRetrievalActionDescription> AdditionalActionsPerSchema { get; }

		#endregion


		#region Abstract Method Declarations
		/// <summary>
		/// Creates a driver class for retrieving a schema, suited for the database driver implementation we have.
		/// </summary>
		/// <returns></returns>
		protected abstract DBSchemaRetriever CreateSchemaRetriever();
		#endregion


		#region Base Class Property Overrides
		/// <summary>
		/// Gets the type of the DB element.
		/// </summary>
		protected internal override ContainedElementType TypeOfDBElement
		{
			get { return ContainedElementType.Custom; }
		}
		#endregion
	}
}
