using System;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Describes an action a catalog retriever performs once on the catalog, before or after the meta-data of the schemas has been
	/// retrieved, e.g. the retrieval of the foreign key constraints.
	/// </summary>
	public class CatalogMetaDataRetrievalActionDescription
	{
		#region Class Member Declarations
		private readonly string _description;
		private readonly Action<DBCatalog> _actionFunc;
		private readonly bool _executeBeforeSchemaMetaDataRetrieval;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description of the action, reported as progress.</param>
		/// <param name="actionFunc">The action to perform on the catalog.</param>
		/// <param name="executeBeforeSchemaMetaDataRetrieval">If true, the action is performed before the schemas are retrieved, otherwise
		/// after.</param>
		public CatalogMetaDataRetrievalActionDescription(string description, Action<DBCatalog> actionFunc, bool executeBeforeSchemaMetaDataRetrieval)
		{
			if(actionFunc == null)
			{
				throw new ArgumentNullException("actionFunc");
			}
			_description = description ?? string.Empty;
			_actionFunc = actionFunc;
			_executeBeforeSchemaMetaDataRetrieval = executeBeforeSchemaMetaDataRetrieval;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the description of the action.
		/// </summary>
		public string Description
		{
			get { return _description; }
		}


		/// <summary>
		/// Gets the action to perform on the catalog.
		/// </summary>
		public Action<DBCatalog> ActionFunc
		{
			get { return _actionFunc; }
		}


		/// <summary>
		/// Gets whether the action is performed before the schemas are retrieved (true) or after (false).
		/// </summary>
		public bool ExecuteBeforeSchemaMetaDataRetrieval
		{
			get { return _executeBeforeSchemaMetaDataRetrieval; }
		}
		#endregion
	}
}
