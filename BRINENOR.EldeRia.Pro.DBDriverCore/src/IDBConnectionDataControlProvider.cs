namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface to a connection data control provider, which provides a visual UI control to be used to specify connection data.
	/// </summary>
	public interface IDBConnectionDataControlProvider
	{
		/// <summary>
		/// Creates a control to be used in the connect dialog, an UI element to specify connection data. The core will embed the create control
		/// into a tabpage in the db connect dialog.
		/// </summary>
		/// <param name="isForRefresh">Flag supplied by the core, which states that the caller connect dialog runs in refresh sprocs mode. The provider
		/// can use this to disable UI elements, not relevant to refresh a catalogs sproc set.</param>
		/// <returns>The new control instance to use.</returns>
		IConnectionDataControl CreateConnectionDataControl(bool isForRefresh);
	}
}
