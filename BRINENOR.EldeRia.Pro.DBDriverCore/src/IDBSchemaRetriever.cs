namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System.Collections;
	/// <summary>
	/// Interface which has to be implemented by a schemaretriever class.
	/// </summary>
	public interface IDBSchemaRetriever
	{
		/// <summary>
		/// The subclass which implements this method must use the supplied parameters to connect to the database
		/// and retrieve all neccessary information. If the object schemaToRetrieve is null, the method returns false, it's considered an error.
		/// </summary>
		/// <param name="connectionString">Connectionstring to use to connect with database</param>
		/// <param name="schemaToRetrieve">Schema object to fill with the information being retrieved.</param>
		/// <param name="fetchFlags">SchemaFetchFlags flags, controlling behavior for this method</param>
		/// <returns>True if successful, false otherwise.</returns>
		bool RetrieveSchema(string connectionString, IDBSchema schemaToRetrieve, SchemaFetchFlags fetchFlags);


		/// <summary>Write access to the progress handler for SubTaskProgressInit task. Set it to null to disable callback</summary>
		SubTaskProgressInitCallBack SubTaskProgressInitHandler { set; }
		/// <summary>Write access to the progress handler for SubTaskProgressTaskStarted task. Set it to null to disable callback</summary>
		SubTaskProgressTaskStartCallBack SubTaskProgressTaskStartHandler { set; }
		/// <summary>Write access to the progress handler for SubTaskProgressTaskCompleted task. Set it to null to disable callback</summary>
		SubTaskProgressTaskCompletedCallBack SubTaskProgressTaskCompletedHandler { set; }


		/// <summary>Write access to the callback handler which should be called when all stored procedures have to be selected.
		/// If the frontend supports this callback properly, it should show a dialog listing all sprocs/entities with the option to check which entities/procedures should be taken
		/// into the catalog (these are returned with the out param).</summary>
		SelectStoredProcsToRetrieveCallBack SelectStoredProcsToRetrieveHandler { set; }

		/// <summary>Read/Write access to a named properties hashtable which contains both input and output values. Input values (named params for this property retrieval process)
		/// can control behavior, such as with SQL server, if extended properties are present, use them.</summary>
		Hashtable Properties { get; set; }
	}
}
