namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	using System;

	/// <summary>
	/// Delegate definition for the SubTaskProgressInit callback. The parameter is the amount of tasks to complete.
	/// </summary>
	/// <param name="amountOfTasksToComplete">Amount of tasks to complete</param>
	public delegate void SubTaskProgressInitCallBack(int amountOfTasksToComplete);
	/// <summary>
	/// Delegate definition for the SubTaskProgressTaskStarted callback. The parameter is a description of the task which is started.
	/// </summary>
	/// <param name="taskDescription">Description of the task which is started.</param>
	public delegate void SubTaskProgressTaskStartCallBack(string taskDescription);
	/// <summary>
	/// Delegate definition for the SubTaskProgressTaskCompleted callback.
	/// </summary>
	public delegate void SubTaskProgressTaskCompletedCallBack();


	/// <summary>
	/// Delegate definition for the TaskProgressInit callback. The parameter is the amount of tasks to complete.
	/// </summary>
	/// <param name="amountOfTasksToComplete">Amount of tasks to complete</param>
	public delegate void TaskProgressInitCallBack(int amountOfTasksToComplete);
	/// <summary>
	/// Delegate definition for the TaskProgressTaskStarted callback. The parameter is a description of the task which is started.
	/// </summary>
	/// <param name="taskDescription">Description of the task which is started.</param>
	public delegate void TaskProgressTaskStartCallBack(string taskDescription);
	/// <summary>
	/// Delegate definition for the TaskProgressTaskCompleted callback.
	/// </summary>
	public delegate void TaskProgressTaskCompletedCallBack();

	
	/// <summary>
	/// delegate required to let a function / procedure being selected so it can be ignored in the sp retrieval procedure.
	/// </summary>
	public delegate void SelectStoredProcsToRetrieveCallBack(string centralUnitName, bool centralUnitNameIsCatalog, System.Collections.ArrayList procsFound, bool showSetResultset, ref System.Collections.Hashtable procsNotToRetrieve);
}
