using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Firebird
{
	/// <summary>
	/// Connection data for Firebird: the server, port, database file, user, password and character set, turned into the connection elements
	/// the FirebirdDBDriver builds its connection string from.
	/// </summary>
	public class FirebirdConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		/// <summary>The port a Firebird server listens on unless it is told otherwise.</summary>
		public const int DefaultPort = 3050;

		private string _dataSource;
		private int _port;
		private string _databaseFile;
		private string _userName;
		private string _password;
		private CharSetType _charSet;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public FirebirdConnectionData(FirebirdDBDriver driverToUse)
			: base(driverToUse)
		{
			this._port = DefaultPort;
			this._charSet = CharSetType.UTF8;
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
			this._dataSource = this.ConnectionElements.GetValue(ConnectionElement.DataSource) ?? string.Empty;
			this._databaseFile = this.ConnectionElements.GetValue(ConnectionElement.Database) ?? string.Empty;
			this._userName = this.ConnectionElements.GetValue(ConnectionElement.UserName) ?? string.Empty;
			this._password = this.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			if(!Int32.TryParse(this.ConnectionElements.GetValue(ConnectionElement.Port), out this._port))
			{
				this._port = DefaultPort;
			}
			if(!Enum.TryParse(this.ConnectionElements.GetValue(ConnectionElement.CharSet), true, out this._charSet))
			{
				this._charSet = CharSetType.UTF8;
			}
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object.
		/// </summary>
		/// <returns>true if server, database file and user are given and the port is a TCP port number, false otherwise.</returns>
		public override bool ValidateInformation()
		{
			return !String.IsNullOrWhiteSpace(this._dataSource) && !String.IsNullOrWhiteSpace(this._databaseFile) && !String.IsNullOrWhiteSpace(this._userName) &&
				   (this._port > 0) && (this._port <= 65535);
		}


		/// <summary>
		/// Constructs the connection elements list: the elements FirebirdDBDriver.ConstructConnectionString and GetTargetDescription read.
		/// The catalog name is the database file's name without folder and extension, as a server holds many database files.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			this.ConnectionElements.Clear();
			this.ConnectionElements.Add(ConnectionElement.DataSource, this._dataSource ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Port, this._port.ToString());
			this.ConnectionElements.Add(ConnectionElement.Database, this._databaseFile ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.UserName, this._userName ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Password, this._password ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.CharSet, this._charSet.ToString());
			this.ConnectionElements.Add(ConnectionElement.CatalogName, Path.GetFileNameWithoutExtension(this._databaseFile ?? string.Empty));
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag.
		/// </summary>
		/// <returns>list with the names of the properties of this connection data object which should be saved.</returns>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>(base.GetPropertyNamesForBag()) { "DataSource", "Port", "DatabaseFile", "UserName", "CharSet" };
		}


		#region Class Property Declarations
		/// <summary>
		/// The name or address of the server to connect to.
		/// </summary>
		[Description("The name or IP address of the Firebird server to connect to")]
		[Category("General")]
		public string DataSource
		{
			get { return this._dataSource; }
			set
			{
				var oldValue = this._dataSource;
				this._dataSource = value;
				this.RaiseOnChange(oldValue, this._dataSource, "DataSource");
			}
		}


		/// <summary>
		/// The TCP port the server listens on.
		/// </summary>
		[Description("The TCP port the Firebird server listens on. Default is 3050.")]
		[Category("General")]
		[DefaultValue(DefaultPort)]
		public int Port
		{
			get { return this._port; }
			set
			{
				var oldValue = this._port;
				this._port = value;
				this.RaiseOnChange(oldValue, this._port, "Port");
			}
		}


		/// <summary>
		/// The database file (or alias) on the server, which is the catalog the designer reads.
		/// </summary>
		[Description("The database file on the server, with its full path, or its alias")]
		[Category("General")]
		public string DatabaseFile
		{
			get { return this._databaseFile; }
			set
			{
				var oldValue = this._databaseFile;
				this._databaseFile = value;
				this.RaiseOnChange(oldValue, this._databaseFile, "DatabaseFile");
			}
		}


		/// <summary>
		/// The user to log in as.
		/// </summary>
		[Description("The user name to use in the connection to the database")]
		[Category("Authentication")]
		public string UserName
		{
			get { return this._userName; }
			set
			{
				var oldValue = this._userName;
				this._userName = value;
				this.RaiseOnChange(oldValue, this._userName, "UserName");
			}
		}


		/// <summary>
		/// The password of the user set to UserName.
		/// </summary>
		[Description("The password to use in combination with 'User name' in the connection to the database")]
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
		/// The character set of the connection.
		/// </summary>
		[Description("The character set to use for the connection. Default is UTF8.")]
		[Category("General")]
		[DefaultValue(CharSetType.UTF8)]
		public CharSetType CharSet
		{
			get { return this._charSet; }
			set
			{
				var oldValue = this._charSet;
				this._charSet = value;
				this.RaiseOnChange(oldValue, this._charSet, "CharSet");
			}
		}
		#endregion
	}
}
