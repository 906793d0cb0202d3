using System;
using System.Windows.Forms;
using System.Collections.Generic;
using BRINENOR.Tools.BCLExtensions.SystemRelated; // EventExtensionMethods

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// base class for the the ConnectionDataControls, providing basic functionality. Idea is to use one UserControl for one DBDriverBase derived instance
	/// </summary>
	public class ConnectionDataControlBase : UserControl, IConnectionDataControl
	{
		/// <summary> driver to use for connections and stuff</summary>
		private readonly DBDriverBase _driverToUse;

		#region events

		/// <summary>
		/// Occurs when [test connection clicked].
		/// </summary>
		public event EventHandler TestConnectionClicked;

		/// <summary>
		/// Occurs when [content changed].
		/// </summary>
		public event EventHandler ContentsChanged;

		#endregion

		#region Ctor

		/// <summary>
		/// CTor, Initializes a new instance of the ConnectionDataControlBase class.
		/// </summary>
		public ConnectionDataControlBase() : this(null)
		{
		}

		/// <summary>
		/// CTor, Initializes a new instance of the ConnectionDataControlBase class.
		/// </summary>
		/// <param name="driverToUse">driver to use.</param>
		protected ConnectionDataControlBase(DBDriverBase driverToUse)
		{
			// Null is accepted here; the parameterless constructor passes null, which the designer
			// needs in order to create the control.
			_driverToUse = driverToUse;
		}

		#endregion

		#region Class Property Definitions

		/// <summary>
		/// Gets the connection string elements.
		/// </summary>
		protected Dictionary<ConnectionElement, string> ConnectionElements
		{
			get
			{
				// Without a driver a fresh empty dictionary is returned on each call, so anything
				// written into it is discarded.
				if(_driverToUse == null)
				{
					return new Dictionary<ConnectionElement, string>();
				}
				// This is the driver's own dictionary, so subclasses filling it change what the
				// driver sees.
				return _driverToUse.ConnectionElements;
			}
		}

		/// <summary>
		/// Gets the driver to use.
		/// </summary>
		protected DBDriverBase DriverToUse
		{
			get { return _driverToUse; }
		}
		#endregion

		#region Class Member Methods
		/// <summary>
		/// will fill the controls with the values in the ConnectionStringElements dictionary provided, when available. 
		/// Note: this method won't be called during the test progress
		/// </summary>
		public virtual void FillControls()
		{
		}


		/// <summary>
		/// InitTests the connection, call this when user clicks on the button to test the connection which needs to be supplied by the control. This method fills the _driverToUse.ConnectionStringElements dictionary. and resets the driver. If false is returned, the test will abort.
		/// This method raises the OnTestConnectionClicked event which should send the event up to the parent form to do the actual test
		/// </summary>
		public bool InitTestConnection()
		{
			// A control made through the parameterless constructor has no driver, so a test can't
			// proceed and false is returned.
			if(_driverToUse == null)
			{
				return false;
			}
			// Reset runs before the elements are constructed, so values added by
			// ConstructConnectionElementsList are not lost to the reset.
			_driverToUse.Reset();
			ConstructConnectionElementsList();
			return true;
		}
		/// <summary>
		/// Validates the provided information in the text fields of the control. Should be called before InitTestConnection.
		/// </summary>
		public virtual bool ValidateInformation()
		{
			// default always true
			return true;
		}


		/// <summary>
		/// Subclasses will implement this method, to fill the _driverToUse.ConnectionStringElements dictionary with the keys and values of the connectionstring elements
		/// </summary>
		protected virtual void ConstructConnectionElementsList()
		{
		}


		/// <summary>
		/// Raises the TestConnectionClicked event, by firing it to parent form who should do the timed test
		/// </summary>
		protected virtual void OnTestConnectionClicked()
		{
			// Subscribers are only notified once the driver has been reset and its connection
			// elements rebuilt, so the parent never tests against stale values; with no driver the
			// event is never raised.
			if(!InitTestConnection())
			{
				return;
			}
			// Copying the handler into a local first means a subscriber detaching on another
			// thread between the check and the call can't leave a null delegate to invoke.
			EventHandler toFire = TestConnectionClicked;
			toFire.RaiseEvent(this);
		}


		/// <summary>
		/// Raises the ContentsChanged event, will fire to parent that the content of the textboxes changed
		/// </summary>
		protected virtual void OnContentsChanged()
		{
			EventHandler toFire = ContentsChanged;
			toFire.RaiseEvent(this);
		}
		#endregion
	}
}
