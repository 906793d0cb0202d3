using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SqlServer
{
	/// <summary>
	/// Connection data for SQL Server: the server (with instance), the authentication (Windows or user and password), encryption and an
	/// optional catalog, turned into the connection elements the SqlServerDBDriver builds its connection string from.
	/// </summary>
	public class SqlServerConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		private string _serverName;
		private string _catalogName;
		private bool _useWindowsAuthentication;
		private string _userID;
		private string _password;
		private bool _useEncryption;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public SqlServerConnectionData(SqlServerDBDriver driverToUse)
			: base(driverToUse)
		{
		}


		/// <summary>
		/// Fills the driver specific properties with the retrieved connection string contents
		/// </summary>
		public override void FillProperties()
		{
			if(this.ConnectionElements.Count <= 0)
			{
				return;
			}
			this._serverName = this.ConnectionElements.GetValue(ConnectionElement.ServerName) ?? string.Empty;
			this._catalogName = this.ConnectionElements.GetValue(ConnectionElement.CatalogName) ?? string.Empty;
			this._useWindowsAuthentication = this.ConnectionElements.GetValue(ConnectionElement.UseWindowsAuthentication) == "true";
			this._userID = this.ConnectionElements.GetValue(ConnectionElement.UserID) ?? string.Empty;
			this._password = this.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			this._useEncryption = this.ConnectionElements.GetValue(ConnectionElement.UseEncryption) == "true";
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object.
		/// </summary>
		/// <returns>true if the server is given and, without Windows authentication, the user; false otherwise.</returns>
		public override bool ValidateInformation()
		{
			return !String.IsNullOrWhiteSpace(this._serverName) && (this._useWindowsAuthentication || !String.IsNullOrWhiteSpace(this._userID));
		}


		/// <summary>
		/// Constructs the connection elements list: the elements SqlServerDBDriver.ConstructConnectionString and GetTargetDescription read.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			this.ConnectionElements.Clear();
			this.ConnectionElements.Add(ConnectionElement.ServerName, this._serverName ?? string.Empty);
			if(!String.IsNullOrWhiteSpace(this._catalogName))
			{
				this.ConnectionElements.Add(ConnectionElement.CatalogName, this._catalogName);
			}
			this.ConnectionElements.Add(ConnectionElement.UseWindowsAuthentication, this._useWindowsAuthentication ? "true" : "false");
			if(!this._useWindowsAuthentication)
			{
				this.ConnectionElements.Add(ConnectionElement.UserID, this._userID ?? string.Empty);
				this.ConnectionElements.Add(ConnectionElement.Password, this._password ?? string.Empty);
			}
			this.ConnectionElements.Add(ConnectionElement.UseEncryption, this._useEncryption ? "true" : "false");
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag.
		/// </summary>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>(base.GetPropertyNamesForBag()) { "ServerName", "CatalogName", "UseWindowsAuthentication", "UserID", "UseEncryption" };
		}


		#region Class Property Declarations
		/// <summary>
		/// The server to connect to, with its instance if any, e.g. myserver\SQLEXPRESS.
		/// </summary>
		[Description("The SQL Server to connect to, with the instance name if it isn't the default instance, e.g. 'myserver\\SQLEXPRESS'")]
		[Category("General")]
		public string ServerName
		{
			get { return this._serverName; }
			set
			{
				var oldValue = this._serverName;
				this._serverName = value;
				this.RaiseOnChange(oldValue, this._serverName, "ServerName");
			}
		}


		/// <summary>
		/// The catalog (database) to connect to; empty for the user's default catalog.
		/// </summary>
		[Description("(Optional) The catalog (database) to connect to. Empty for the user's default database.")]
		[Category("General")]
		public string CatalogName
		{
			get { return this._catalogName; }
			set
			{
				var oldValue = this._catalogName;
				this._catalogName = value;
				this.RaiseOnChange(oldValue, this._catalogName, "CatalogName");
			}
		}


		/// <summary>
		/// Whether to log in with the Windows account of the current user instead of a user and password.
		/// </summary>
		[Description("Log in with the Windows account of the current user (true) or with the user and password below (false)")]
		[Category("Authentication")]
		[DefaultValue(false)]
		public bool UseWindowsAuthentication
		{
			get { return this._useWindowsAuthentication; }
			set
			{
				var oldValue = this._useWindowsAuthentication;
				this._useWindowsAuthentication = value;
				this.RaiseOnChange(oldValue, this._useWindowsAuthentication, "UseWindowsAuthentication");
			}
		}


		/// <summary>
		/// The SQL Server login to use.
		/// </summary>
		[Description("The SQL Server login to use when Windows authentication is off")]
		[Category("Authentication")]
		public string UserID
		{
			get { return this._userID; }
			set
			{
				var oldValue = this._userID;
				this._userID = value;
				this.RaiseOnChange(oldValue, this._userID, "UserID");
			}
		}


		/// <summary>
		/// The password of the login set to UserID.
		/// </summary>
		[Description("The password of the login")]
		[Category("Authentication")]
		[PasswordPropertyText(true)]
		public string Password
		{
			get { return this._password; }
			set
			{
				var oldValue = this._password;
				this._password = value;
				this.RaiseOnChange(oldValue, this._password, "Password");
			}
		}


		/// <summary>
		/// Whether the connection is encrypted.
		/// </summary>
		[Description("Encrypt the connection (required by SQL Azure)")]
		[Category("General")]
		[DefaultValue(false)]
		public bool UseEncryption
		{
			get { return this._useEncryption; }
			set
			{
				var oldValue = this._useEncryption;
				this._useEncryption = value;
				this.RaiseOnChange(oldValue, this._useEncryption, "UseEncryption");
			}
		}
		#endregion
	}
}
