using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using BRINENOR.EldeRia.Pro.DBDriverCore;

namespace BRINENOR.EldeRia.Pro.DBDrivers.Oracle
{
	/// <summary>
	/// Connection data for Oracle: how the server is found (a TNS name of the client's tnsnames.ora, or server, port and service name without
	/// client configuration), the user and the password, turned into the connection elements the Oracle drivers build their connection
	/// string from.
	/// </summary>
	public class OracleConnectionData : ConnectionDataBase
	{
		#region Class Member Declarations
		private ConnectionDataConfigType _configType;
		private string _serviceName;
		private string _serverName;
		private int _port;
		private string _userID;
		private string _password;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">the driver to use for this connection data instance</param>
		public OracleConnectionData(OracleDBDriverBase driverToUse)
			: base(driverToUse)
		{
			this._configType = ConnectionDataConfigType.TNSNamesOra;
			this._port = OracleDBDriverBase.DefaultPort;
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
			if(!Enum.TryParse(this.ConnectionElements.GetValue(ConnectionElement.ConnectionDataConfigType), true, out this._configType))
			{
				this._configType = ConnectionDataConfigType.TNSNamesOra;
			}
			this._serviceName = this.ConnectionElements.GetValue(ConnectionElement.ServiceName) ?? string.Empty;
			this._serverName = this.ConnectionElements.GetValue(ConnectionElement.ServerName) ?? string.Empty;
			if(!Int32.TryParse(this.ConnectionElements.GetValue(ConnectionElement.PortNumber), out this._port))
			{
				this._port = OracleDBDriverBase.DefaultPort;
			}
			this._userID = this.ConnectionElements.GetValue(ConnectionElement.UserID) ?? string.Empty;
			this._password = this.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
			base.FillProperties();
		}


		/// <summary>
		/// Validates the information currently present in the object.
		/// </summary>
		/// <returns>true if the service (TNS) name and the user are given, and without client configuration the server and a TCP port too.</returns>
		public override bool ValidateInformation()
		{
			return !String.IsNullOrWhiteSpace(this._serviceName) && !String.IsNullOrWhiteSpace(this._userID) &&
				   ((this._configType == ConnectionDataConfigType.TNSNamesOra) || (!String.IsNullOrWhiteSpace(this._serverName) && (this._port > 0) && (this._port <= 65535)));
		}


		/// <summary>
		/// Constructs the connection elements list: the elements OracleDBDriverBase.ConstructConnectionString and GetTargetDescription read.
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			this.ConnectionElements.Clear();
			this.ConnectionElements.Add(ConnectionElement.ConnectionDataConfigType, this._configType.ToString());
			this.ConnectionElements.Add(ConnectionElement.ServiceName, this._serviceName ?? string.Empty);
			if(this._configType == ConnectionDataConfigType.CliLess)
			{
				this.ConnectionElements.Add(ConnectionElement.ServerName, this._serverName ?? string.Empty);
				this.ConnectionElements.Add(ConnectionElement.PortNumber, this._port.ToString());
			}
			this.ConnectionElements.Add(ConnectionElement.UserID, this._userID ?? string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Password, this._password ?? string.Empty);
			base.ConstructConnectionElementsList();
		}


		/// <summary>
		/// Gets the names of the properties which should be saved in the solution file user bag.
		/// </summary>
		protected override HashSet<string> GetPropertyNamesForBag()
		{
			return new HashSet<string>(base.GetPropertyNamesForBag()) { "ConfigType", "ServiceName", "ServerName", "Port", "UserID" };
		}


		#region Class Property Declarations
		/// <summary>
		/// How the server is found: through a TNS name of the client's tnsnames.ora, or through server, port and service name.
		/// </summary>
		[Description("TNSNamesOra: the service name is a name in the Oracle client's tnsnames.ora. CliLess: connect to the server and port below, without client configuration.")]
		[Category("General")]
		[DefaultValue(ConnectionDataConfigType.TNSNamesOra)]
		public ConnectionDataConfigType ConfigType
		{
			get { return this._configType; }
			set
			{
				var oldValue = this._configType;
				this._configType = value;
				this.RaiseOnChange(oldValue, this._configType, "ConfigType");
			}
		}


		/// <summary>
		/// The TNS name, or without client configuration the service name of the database on the server.
		/// </summary>
		[Description("The TNS name (TNSNamesOra) or the service name of the database on the server (CliLess)")]
		[Category("General")]
		public string ServiceName
		{
			get { return this._serviceName; }
			set
			{
				var oldValue = this._serviceName;
				this._serviceName = value;
				this.RaiseOnChange(oldValue, this._serviceName, "ServiceName");
			}
		}


		/// <summary>
		/// The server to connect to, without client configuration.
		/// </summary>
		[Description("The name or IP address of the Oracle server (CliLess only)")]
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
		/// The TCP port the listener listens on, without client configuration.
		/// </summary>
		[Description("The TCP port the Oracle listener listens on (CliLess only). Default is 1521.")]
		[Category("General")]
		[DefaultValue(OracleDBDriverBase.DefaultPort)]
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
		/// The user to log in as.
		/// </summary>
		[Description("The user name to use in the connection to the database")]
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
		/// The password of the user set to UserID.
		/// </summary>
		[Description("The password of the user")]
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
