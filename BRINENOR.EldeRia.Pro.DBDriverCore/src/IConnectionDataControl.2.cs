using System;
using Microsoft.Win32;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface which describes requirements on isolated connection controls for databasedrivers.
	/// </summary>
	public interface IConnectionDataControl
	{
		/// <summary>
		/// will fill the controls with the values in the ConnectionStringElements dictionary provided, when available. 
		/// Note: this method won't be called during the test progress
		/// </summary>
		void FillControls();

		/// <summary>
		/// Initializes the test connection. Call this function when user clicks the button to start the test. This method must fill the _connectionStringElements hashtable and reset the drivers ConnectionInfoHolder so a new build attempt is done.
		/// </summary>
		/// <returns>true if the test can proceed, false otherwise</returns>
		bool InitTestConnection();

                /// <summary>
		/// Validates the provided information in the text fields of the control. Should be called before InitTestConnection.
		/// </summary>
		/// <returns>true if everything is validated, false otherwise</returns>
		bool ValidateInformation();

		/// <summary>
		/// Will be called when user clicks the button to start the test
		/// </summary>
		event EventHandler TestConnectionClicked;

		/// <summary>
		/// Will be called when the contents of a textbox changed
		/// </summary>
		event EventHandler ContentsChanged;
	}
}
