using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Collections.Generic;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.Tools.BCLExtensions.DataRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Access
{
	/// <summary>
	/// Connection data for Microsoft Access.
	/// </summary>
	public class AccessConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		private string _userName;
		private string _userPassword;
		private string _databasePassword;
		private string _securityFilename;
		private string _databaseFilename;
		private int _currencyScale;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public AccessConnectionData(AccessDBDriver driverToUse)
			: base(driverToUse)
		{
			// A new instance starts at the preset scale until FillProperties or the setter changes
			// it.
			_currencyScale = AccessPresets.DefaultCurrencyScale;
		}

		/// <summary>
		/// Fills the driver specific properties with the retrieved connection string contents
		/// </summary>
		public override void FillProperties()
		{
			// Without elements, every field keeps its current value and the base fill is skipped
			// too.
			if(base.ConnectionElements.Count <= 0)
			{
				return;
			}

			// Missing elements become empty strings, so these fields are not null after a fill.
			_userName = base.ConnectionElements.GetValue(ConnectionElement.DatabaseUserName) ?? string.Empty;
			_userPassword = base.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			_securityFilename = base.ConnectionElements.GetValue(ConnectionElement.SecurityFilename) ?? string.Empty;
			_databaseFilename = base.ConnectionElements.GetValue(ConnectionElement.DatabaseFilename) ?? string.Empty;
			// Reset before reading the optional element, so an absent element gives the default
			// rather than the previous value.
			_currencyScale = AccessPresets.DefaultCurrencyScale;

			// additional element. 
			if(base.ConnectionElements.ContainsKey(ConnectionElement.CurrencyScale))
			{
				// On failure TryParse writes 0 to the out field, so the default is restored
				// explicitly.
				if(!Int32.TryParse(base.ConnectionElements.GetValue(ConnectionElement.CurrencyScale), out _currencyScale))
				{
					_currencyScale = AccessPresets.DefaultCurrencyScale;
				}
				// The clamp only runs when the element was present. Otherwise the preset default
				// stays as is.
				ClampCurrencyScale();
			}

			// Access DB password is persisted, however we don't save it. This prevents the password being saved in the config
			// file / project file.
			_databasePassword = String.Empty;
			// Base fill runs after the Access fields are set.
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object. All the required data has to be set here before this method is called.
		/// </summary>
		/// <returns>true if the information is valid, false otherwise.</returns>
		public override bool ValidateInformation()
		{
			// Only the database file is required. User, passwords and security file are optional.
			return !String.IsNullOrWhiteSpace(_databaseFilename);
		}


		/// <summary>
		/// Constructs the connection elements list. The list will contain the right items prefixed with the right
		/// enum value in the enum ConnectionElement. This list is then transformed into a connection string.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			// Cleared first, so a rebuild starts from an empty list instead of adding to the old
			// one.
			base.ConnectionElements.Clear();

			// We cannot use the default persist password property here. So we use our own one. We do it this way
			// BEFORE calling the base method, so we have the elements right in the list.
			base.ConnectionElements.Add(ConnectionElement.DatabaseFilename, _databaseFilename);
			base.ConnectionElements.Add(ConnectionElement.DatabaseUserName, _userName);
			base.ConnectionElements.Add(ConnectionElement.Password, _userPassword);
			base.ConnectionElements.Add(ConnectionElement.SecurityFilename, _securityFilename);
			base.ConnectionElements.Add(ConnectionElement.AccessDBPassword, _databasePassword);
			// additional element.
			base.ConnectionElements.Add(ConnectionElement.CurrencyScale, _currencyScale.ToString());

			// The following code is not using the default code present in the ConnectionDataBase. We need to for MS Access
			// have a different catalog name than the default one provided there, as one can open multiple databases on the same server
			// which would then set the same catalog in all cases. To minimize requests for an instance name this should be unique, therefore
			// we use the name without extension of the filename of the DB to open here.
			// create the catalogname by stripping the extension from the database filename.
			var generatedCatalogName = Path.GetFileNameWithoutExtension(_databaseFilename);
			// The catalog name is the file name without folder or extension, e.g.
			// "C:\Data\Orders.accdb" gives "Orders".
			base.ConnectionElements.Add(ConnectionElement.DatabaseName, generatedCatalogName);
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag. 
		/// </summary>
		/// <returns>list with the names of the properties of this connection data object which should be saved.</returns>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			// Starts from the base names and adds the Access ones. Being a set, repeated names are
			// stored once.
			var toReturn = new HashSet<string>(base.GetPropertyNamesForBag())
			   {
					"DatabaseFilename",
					"UserName",
					"UserPassword",
					"SecurityFilename",
					"DatabasePassword",
					"CurrencyScale"
			   };
			return toReturn;
		}


		/// <summary>
		/// Clamps the currency scale value to values Access supports, namely those between 0 and 32. Out-of-bound values are clamped.
		/// </summary>
		private void ClampCurrencyScale()
		{
			// Access supports currency scale values between 0 and 32
			if(_currencyScale < 0)
			{
				// Negative values go to the default, not to 0. For example -3 becomes the default
				// scale, while 40 becomes 32.
				_currencyScale = AccessPresets.DefaultCurrencyScale;
			}
			if(_currencyScale > 32)
			{
				_currencyScale = 32;
			}
		}

		/// <summary>
		/// The username to use in the connection with the MS Access database.
		/// </summary>
		[Description("The username to use in the connection to the database")]
		[Category("Authentication")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				var oldValue = _userName;
				_userName = value;
				// The old value is read before the overwrite, so the change notification carries
				// both values.
				base.RaiseOnChange(oldValue, _userName, "UserName");
			}
		}
				
		/// <summary>
		/// The password to use in combination with the username set to UserName.
		/// </summary>
		[Description("The password to use in combination with 'User name' in the connection to the database")]
		[Category("Authentication")]
		[PasswordPropertyText(true)]
		public string UserPassword
		{
			get { return _userPassword; }
			set
			{
				var oldValue = _userPassword;
				_userPassword = value;
				base.RaiseOnChange(oldValue, _userPassword, "UserPassword");
			}
		}


		/// <summary>
		/// The password of the database to use in the connection with the MS Access database.
		/// </summary>
		[Description("(Optional) The database password to use for opening MS Access database file. Leave blank if your MS Access database doesn't use a general password.")]
		[Category("Authentication")]
		[PasswordPropertyText(true)]
		public string DatabasePassword
		{
			get { return _databasePassword; }
			set
			{
				var oldValue = _databasePassword;
				_databasePassword = value;
				base.RaiseOnChange(oldValue, _databasePassword, "DatabasePassword");
			}
		}


		/// <summary>
		/// The name of the MS Access security file database to use in the connection with the MS Access database.
		/// </summary>
		[Description("(Optional) The name of the MS Access security file to use with the Database Filename to connect to. Leave blank if your MS Access database doesn't use a security file.")]
		[Category("General")]
		[Editor(typeof(SecurityFileNameEditor), typeof(UITypeEditor))]
		public string SecurityFilename
		{
			get { return _securityFilename; }
			set
			{
				var oldValue = _securityFilename;
				_securityFilename = value;
				base.RaiseOnChange(oldValue, _securityFilename, "SecurityFilename");
			}
		}


		/// <summary>
		/// The name of the database file to use in the connection with the MS Access database.
		/// </summary>
		[Description("The name of the MS Access database file to connect to")]
		[Category("General")]
		[Editor(typeof(DatabaseFileNameEditor), typeof(UITypeEditor))]
		public string DatabaseFilename
		{
			get { return _databaseFilename; }
			set
			{
				var oldValue = _databaseFilename;
				_databaseFilename = value;
				base.RaiseOnChange(oldValue, _databaseFilename, "DatabaseFilename");
			}
		}


		/// <summary>
		/// The default scale to use for currency fields which are defined without explict scale. This value can range from 0 to 32, values outside this bound are
		/// clamped to this range.
		/// </summary>
		[Description("The default scale to use for currency fields. Default is 2.")]
		[Category("General")]
		[DefaultValue(AccessPresets.DefaultCurrencyScale)]
		public int CurrencyScale
		{
			get { return _currencyScale; }
			set
			{
				var oldValue = _currencyScale;
				_currencyScale = value;
				// Clamp before raising the change, so listeners get the clamped value. The old
				// value was captured before the assignment.
				this.ClampCurrencyScale();
				base.RaiseOnChange(oldValue, _currencyScale, "CurrencyScale");
			}
		}
	}
}
