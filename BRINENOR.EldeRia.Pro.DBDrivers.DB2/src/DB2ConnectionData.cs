using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.DB2
{
	/// <summary>
	/// Connection data for DB2: the server, port, database, user and password, turned into the connection elements the DB2DBDriver builds its
	/// connection string from.
	/// </summary>
	public class DB2ConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		/// <summary>The port a DB2 server listens on unless it is told otherwise.</summary>
		public const int DefaultPort = 50000;

		private string _server;
		private int _port;
		private string _database;
		private string _userName;
		private string _password;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public DB2ConnectionData(DB2DBDriver driverToUse)
			: base(driverToUse)
		{
			this._port = DefaultPort;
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
			this._server = this.ConnectionElements.GetValue(ConnectionElement.Server) ?? string.Empty;
			this._database = this.ConnectionElements.GetValue(ConnectionElement.Database) ?? string.Empty;
			this._userName = this.ConnectionElements.GetValue(ConnectionElement.Username) ?? string.Empty;
			this._password = this.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			if(!Int32.TryParse(this.ConnectionElements.GetValue(ConnectionElement.Port), out this._port))
			{
				this._port = DefaultPort;
			}
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object.
		/// </summary>
		/// <returns>true if server, database and user are given and the port is a TCP port number, false otherwise.</returns>
		public override bool ValidateInformation()
		{
			return !String.IsNullOrWhiteSpace(this._server) && !String.IsNullOrWhiteSpace(this._database) && !String.IsNullOrWhiteSpace(this._userName) &&
				   (this._port > 0) && (this._port <= 65535);
		}


		/// <summary>
		/// Constructs the connection elements list: the elements DB2DBDriver.ConstructConnectionString and GetTargetDescription read.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			this.ConnectionElements.Clear();
			this.ConnectionElements.Add(ConnectionElement.Server, this._server ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Port, this._port.ToString());
			this.ConnectionElements.Add(ConnectionElement.Database, this._database ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Username, this._userName ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Password, this._password ?? string.Empty);
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag.
		/// </summary>
		/// <returns>list with the names of the properties of this connection data object which should be saved.</returns>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>(base.GetPropertyNamesForBag()) { "Server", "Port", "Database", "UserName" };
		}


		#region Class Property Declarations
		/// <summary>
		/// The name or address of the server to connect to.
		/// </summary>
		[Description("The name or IP address of the DB2 server to connect to")]
		[Category("General")]
		public string Server
		{
			get { return this._server; }
			set
			{
				var oldValue = this._server;
				this._server = value;
				this.RaiseOnChange(oldValue, this._server, "Server");
			}
		}


		/// <summary>
		/// The TCP port the server listens on.
		/// </summary>
		[Description("The TCP port the DB2 server listens on. Default is 50000.")]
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
		/// The database on the server, which is the catalog the designer reads.
		/// </summary>
		[Description("The database (catalog) on the server to connect to")]
		[Category("General")]
		public string Database
		{
			get { return this._database; }
			set
			{
				var oldValue = this._database;
				this._database = value;
				this.RaiseOnChange(oldValue, this._database, "Database");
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
		#endregion
	}
}
