using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of the connection data objects of the drivers. A connection data object holds, as properties a property grid can
	/// show, the values a user enters to connect to a database, and converts them to the connection elements of its driver
	/// (ConstructConnectionElementsList) and back (FillProperties).
	/// </summary>
	public abstract class ConnectionDataBase : INotifyPropertyChanged
	{
		#region Class Member Declarations
		private readonly DBDriverBase _driverToUse;
		private string _customConnectionStringFragments;
		#endregion


		#region Events
		/// <summary>
		/// Raised when a property value changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when the contents changed, after PropertyChanged.
		/// </summary>
		public event EventHandler ContentsChanged;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">The driver whose connection elements this object fills.</param>
		protected ConnectionDataBase(DBDriverBase driverToUse)
		{
			if(driverToUse == null)
			{
				throw new ArgumentNullException("driverToUse");
			}
			_driverToUse = driverToUse;
			_customConnectionStringFragments = string.Empty;
		}


		#region Class Method Declarations
		/// <summary>
		/// Fills the properties from the connection elements of the driver, e.g. the ones of a connection made earlier. The base fills
		/// CustomConnectionStringFragments.
		/// </summary>
		public virtual void FillProperties()
		{
			_customConnectionStringFragments = this.ConnectionElements.GetValueOrEmpty(ConnectionElement.CustomFragments);
		}


		/// <summary>
		/// Validates the information entered. The base accepts everything.
		/// </summary>
		/// <returns>true if the information is complete and valid, false otherwise</returns>
		public virtual bool ValidateInformation()
		{
			return true;
		}


		/// <summary>
		/// Prepares the driver for a (test) connection with the information entered: resets the driver and fills its connection elements
		/// from the properties.
		/// </summary>
		/// <returns>false if the information entered isn't valid (nothing is changed then), true otherwise</returns>
		public bool InitTestConnection()
		{
			if(!this.ValidateInformation())
			{
				return false;
			}
			_driverToUse.Reset();
			this.ConstructConnectionElementsList();
			return true;
		}


		/// <summary>
		/// Fills the connection elements of the driver from the properties. Derived classes add their elements and call the base, which
		/// adds the custom connection string fragments, if any.
		/// </summary>
		protected virtual void ConstructConnectionElementsList()
		{
			if(!string.IsNullOrWhiteSpace(_customConnectionStringFragments))
			{
				this.ConnectionElements[ConnectionElement.CustomFragments] = _customConnectionStringFragments;
			}
		}


		/// <summary>
		/// Gets the names of the properties whose values are to be saved in the user's property bag.
		/// </summary>
		protected virtual HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>() { "CustomConnectionStringFragments" };
		}


		/// <summary>
		/// Raises PropertyChanged and ContentsChanged for the property specified, if the new value differs from the old value.
		/// </summary>
		/// <typeparam name="T">The type of the property.</typeparam>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="propertyName">Name of the property.</param>
		protected void RaiseOnChange<T>(T oldValue, T newValue, string propertyName)
		{
			if(EqualityComparer<T>.Default.Equals(oldValue, newValue))
			{
				return;
			}
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			this.ContentsChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the driver whose connection elements this object fills.
		/// </summary>
		[Browsable(false)]
		public DBDriverBase DriverToUse
		{
			get { return _driverToUse; }
		}


		/// <summary>
		/// Gets the connection elements of the driver.
		/// </summary>
		protected Dictionary<ConnectionElement, string> ConnectionElements
		{
			get { return _driverToUse.ConnectionElements; }
		}


		/// <summary>
		/// Gets or sets the custom fragments appended to the connection string, e.g. "Timeout=30;Pooling=false".
		/// </summary>
		[Description("(Optional) Custom fragments to append to the connection string, e.g. 'Timeout=30;Pooling=false'.")]
		[Category("Advanced")]
		public string CustomConnectionStringFragments
		{
			get { return _customConnectionStringFragments; }
			set
			{
				var oldValue = _customConnectionStringFragments;
				_customConnectionStringFragments = value ?? string.Empty;
				this.RaiseOnChange(oldValue, _customConnectionStringFragments, "CustomConnectionStringFragments");
			}
		}
		#endregion
	}
}
