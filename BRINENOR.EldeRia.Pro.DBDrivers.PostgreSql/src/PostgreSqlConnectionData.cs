using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Connection data for PostgreSQL: the server, port, database, user, password and SSL mode, turned into the connection elements
	/// the PostgreSqlDBDriver builds its connection string from.
	/// </summary>
	public class PostgreSqlConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		/// <summary>The port a PostgreSQL server listens on unless it is told otherwise.</summary>
		public const int DefaultPort = 5432;

		private string _serverName;
		private int _port;
		private string _databaseName;
		private string _userName;
		private string _password;
		private SSLModeType _sslMode;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public PostgreSqlConnectionData(PostgreSqlDBDriver driverToUse)
			: base(driverToUse)
		{
			this._port = DefaultPort;
			this._sslMode = SSLModeType.Disable;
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
			this._serverName = this.ConnectionElements.GetValue(ConnectionElement.Server) ?? string.Empty;
			this._databaseName = this.ConnectionElements.GetValue(ConnectionElement.CatalogName) ?? string.Empty;
			this._userName = this.ConnectionElements.GetValue(ConnectionElement.Username) ?? string.Empty;
			this._password = this.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			if(!Int32.TryParse(this.ConnectionElements.GetValue(ConnectionElement.Port), out this._port))
			{
				this._port = DefaultPort;
			}
			if(!Enum.TryParse(this.ConnectionElements.GetValue(ConnectionElement.SslModePostgreSql), true, out this._sslMode))
			{
				this._sslMode = SSLModeType.Disable;
			}
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object. 
		/// </summary>
		/// <returns>true if server, database and user are given and the port is a TCP port number, false otherwise.</returns>
		public override bool ValidateInformation()
		{
			return !String.IsNullOrWhiteSpace(this._serverName) && !String.IsNullOrWhiteSpace(this._databaseName) && !String.IsNullOrWhiteSpace(this._userName) &&
				   (this._port > 0) && (this._port <= 65535);
		}


		/// <summary>
		/// Constructs the connection elements list: the elements PostgreSqlDBDriver.ConstructConnectionString reads.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			this.ConnectionElements.Clear();
			this.ConnectionElements.Add(ConnectionElement.Server, this._serverName ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Port, this._port.ToString());
			this.ConnectionElements.Add(ConnectionElement.CatalogName, this._databaseName ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Username, this._userName ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Password, this._password ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.SslModePostgreSql, this._sslMode.ToString());
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag. 
		/// </summary>
		/// <returns>list with the names of the properties of this connection data object which should be saved.</returns>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>(base.GetPropertyNamesForBag()) { "ServerName", "Port", "DatabaseName", "UserName", "SslMode" };
		}


		#region Class Property Declarations
		/// <summary>
		/// The name or address of the server to connect to.
		/// </summary>
		[Description("The name or IP address of the PostgreSQL server to connect to")]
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
		/// The TCP port the server listens on.
		/// </summary>
		[Description("The TCP port the PostgreSQL server listens on. Default is 5432.")]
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
		/// The database to connect to, which is the catalog the designer reads.
		/// </summary>
		[Description("The name of the database to connect to")]
		[Category("General")]
		public string DatabaseName
		{
			get { return this._databaseName; }
			set
			{
				var oldValue = this._databaseName;
				this._databaseName = value;
				this.RaiseOnChange(oldValue, this._databaseName, "DatabaseName");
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
		/// Whether the connection uses SSL.
		/// </summary>
		[Description("Whether to use SSL for the connection: Disable, Prefer or Require. Default is Disable.")]
		[Category("General")]
		[DefaultValue(SSLModeType.Disable)]
		public SSLModeType SslMode
		{
			get { return this._sslMode; }
			set
			{
				var oldValue = this._sslMode;
				this._sslMode = value;
				this.RaiseOnChange(oldValue, this._sslMode, "SslMode");
			}
		}
		#endregion
	}
}
