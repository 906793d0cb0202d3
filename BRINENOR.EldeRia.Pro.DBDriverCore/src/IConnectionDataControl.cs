namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface which defines the external connection data UI class behavior each dbdriver needs to implement in their
	/// ReadableName property to define which UI class to use to read the connection details for the DBDriver. As the driver is expected to
	/// handle the IConnectionDataControlContainer.Load() and IConnectionDataControlContainer.Save() calls, any storage mechanism, from simple in-memory behavior
	/// till complex database storages. An IConnectionDataControlContainer object can be defined by the dbdriver.
	/// </summary>
	public interface IConnectionDataControl
	{
        /// <summary>
        /// Subscribe to this event. Is raised when the user presses 'Test connection'
        /// </summary>
        event System.EventHandler TestConnectionClicked;

        /// <summary>
        /// Subscribe to this event. Is raised when the contents in the control change
        /// </summary>
        event System.EventHandler ContentsChanged;

        /// <summary>
        /// Inits the test connection.
        /// </summary>
        /// <returns>Bool signalling success in starting a test.</returns>
        bool InitTestConnection();

        /// <summary>
        /// Fills the controls
        /// </summary>
        void FillControls();

        /// <summary>
        /// Validates the entered connection information
        /// </summary>
        /// <returns>True if entered connection info is valid, false otherwise.</returns>
        bool ValidateInformation();
	}
}
