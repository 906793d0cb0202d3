namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;
	/// <summary>
	/// This enumeration is used to specify which type of ProgressCallBack handler needs to be set. Depending especially on this type, the callback handler method needs
	/// a specific set of parameters. See for the parameter specification of the callback methods further below.
	/// </summary>
	public enum ProgressCallBack
	{
		/// <summary>Progress info for main task, the task which initial task count is known</summary>
		TaskProgressInitCallBack,
		/// <summary>Progress info for main task, the task which is started..</summary>
		TaskProgressTaskStartCallBack,
		/// <summary>Progress info for main task, the task which is completed</summary>
		TaskProgressTaskCompletedCallBack,
		/// <summary>Progress info for sub tasks , the initial task count is known</summary>
		SubTaskProgressInitCallBack,
		/// <summary>Progress info for sub tasks, the task which is started..</summary>
		SubTaskProgressTaskStartCallBack,
		/// <summary>Progress info for sub tasks, the task which is completed</summary>
		SubTaskProgressTaskCompletedCallBack,
		/// <summary>callback made to query an entity/procedure list to be able to handle entities/procedures within the frontend, shown in an external dialog.</summary>
		SelectStoredProcsToRetrieveCallBack,
		/// <summary>Log to Application Output window</summary>
		LogLineToApplicationOutputCallBack,
		// Other spellings used by callers for the values above.
		/// <summary>Alias of TaskProgressInitCallBack.</summary>
		TaskProgressInit = TaskProgressInitCallBack,
		/// <summary>Alias of TaskProgressTaskStartCallBack.</summary>
		TaskProgressTaskStart = TaskProgressTaskStartCallBack,
		/// <summary>Alias of TaskProgressTaskCompletedCallBack.</summary>
		TaskProgressTaskCompleted = TaskProgressTaskCompletedCallBack,
		/// <summary>Alias of SubTaskProgressInitCallBack.</summary>
		SubTaskProgressInit = SubTaskProgressInitCallBack,
		/// <summary>Alias of SubTaskProgressTaskStartCallBack.</summary>
		SubTaskProgressTaskStart = SubTaskProgressTaskStartCallBack,
		/// <summary>Alias of SubTaskProgressTaskCompletedCallBack.</summary>
		SubTaskProgressTaskCompleted = SubTaskProgressTaskCompletedCallBack,
		/// <summary>Alias of TaskProgressInitCallBack.</summary>
		TaskProgressInitHandler = TaskProgressInitCallBack,
		/// <summary>Alias of TaskProgressTaskStartCallBack.</summary>
		TaskProgressTaskStartHandler = TaskProgressTaskStartCallBack,
		/// <summary>Alias of TaskProgressTaskCompletedCallBack.</summary>
		TaskProgressTaskCompletedHandler = TaskProgressTaskCompletedCallBack,
		/// <summary>Alias of SubTaskProgressInitCallBack.</summary>
		SubTaskProgressInitHandler = SubTaskProgressInitCallBack,
		/// <summary>Alias of SubTaskProgressTaskStartCallBack.</summary>
		SubTaskProgressTaskStartHandler = SubTaskProgressTaskStartCallBack,
		/// <summary>Alias of SubTaskProgressTaskCompletedCallBack.</summary>
		SubTaskProgressTaskCompletedHandler = SubTaskProgressTaskCompletedCallBack
	}



	/// <summary>
	/// Enum holds the options for the stored procedure retrieval algorithm.
	/// </summary>
	public enum CatalogElementRetrievalOption
	{
		/// <summary>
		/// Stored procedure retrieval algorithm: use the SQL Server specific extended properties to get the type of the SP. If that fails, 
		/// parse the SP to get it's type. This is the default mode
		/// </summary>
		SqlServerAutoDetermineSProcType = 0,

		/// <summary>
		/// Stored procedure retrieval algorithm: show a dialog and let the user select the SP's he/she wants to retrieve with this active connection object.
		/// </summary>
		ManualSelectSProcsFromSchema,

		/// <summary>
		/// Stored procedure retrieval algorithm: don't query for SP's while connecting. This option is usefull if you want a fast connection, just to see
		/// which entities are available in the db, or if you select this option you can select your SP's/entities yourself.
		/// </summary>
		UnattendedRetrieval
	}

	
	
	/// <summary>
	/// This enumeration is used to define the direction of the parameter within a StoredProcedure
	/// </summary>
	public enum StoredProcedureParameterDirection
	{
		/// <summary>Input parameter</summary>
		In=0,
		/// <summary>Output parameter</summary>
		Out,
		/// <summary>Input - Output parameter</summary>
		InOut,
		/// <summary>Sp's return value</summary>
		ReturnValue
	}


	/// <summary>
	/// This type is used to define the possible RDBMS actions. When a rule is set, MS SQL Server for example will automatically execute the specified
	/// action when an update or delete action on the given table occurs.
	/// </summary>
	public enum ForeignKeyRuleAction
	{
		/// <summary>
		/// Dont act, use 'regular' manual deletes / updates.
		/// </summary>
		None,
		/// <summary>
		/// Cascade deletes / updates to related members of data.
		/// </summary>
		Cascade,
		/// <summary>
		/// Set child field's value to the default value of that field definition
		/// </summary>
		SetToDefault,
		/// <summary>
		/// Set child field's value to null.
		/// </summary>
		SetToNULL,
		/// <summary>
		/// Refuse the delete / update of the related data.
		/// </summary>
		Restrict,
		/// <summary>
		/// Alias of None: no action.
		/// </summary>
		NoAction = None,
		/// <summary>
		/// Alias of SetToDefault.
		/// </summary>
		SetDefault = SetToDefault,
		/// <summary>
		/// Alias of SetToNULL.
		/// </summary>
		SetNull = SetToNULL
	}


	/// <summary>
	/// This enum is used to describe the different kinds of relations which can be found in ANSI SQL's data modeling
	/// techniques. The RelationType is used in the DBRelation class.
	/// </summary>
	public enum RelationType
	{
		/// <summary>One to One</summary>
		OneToOne,
		/// <summary>One to many</summary>
		OneToMany,
		/// <summary>many to many</summary>
		ManyToMany
	};


	/// <summary>
	/// EntityMapTargetElementType describes the target element type, which element a given entity is mapped on
	/// when the mapmode is database driven
	/// </summary>
	public enum EntityMapTargetElementType
	{
		/// <summary>
		/// the target element type is a table
		/// </summary>
		Table=0,
		/// <summary>
		/// the target element type is a view
		/// </summary>
		View,
		/// <summary>
		/// the current target element type is none, the mapping target is not initialized yet
		/// </summary>
		None
	}
}
