/*
 * Holds a WinForms user control for editing Sybase ASE connection settings: server, port, login
 * and password. The control exchanges these settings with the base class's ConnectionElements
 * collection. FillControls copies stored values into the text boxes, and
 * ConstructConnectionElementsList rebuilds the collection from them. Each of the four text boxes
 * routes TextChanged to OnControlChanged, which notifies the base class and re-enables the test
 * button only while validation passes.
 */
using System;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SybaseAse
{
	/// <summary>
	/// Usercontrol which is used to configure the connection data for a Sybase ASE database.
	/// </summary>
	public class SybaseAseConnectionData : ConnectionDataControlBase
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip _mainToolTip;
		private System.Windows.Forms.TextBox _serverTextBox;
		private System.Windows.Forms.Label _serverLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label _versionLabel;
		private System.Windows.Forms.TextBox _portTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _testConnectionButton;
		private System.Windows.Forms.TextBox _passwordTextBox;
		private System.Windows.Forms.TextBox _loginIDTextBox;
		private System.Windows.Forms.Label _passwordLabel;
		private System.Windows.Forms.Label _loginIDLabel;

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">Driver this usercontrol uses</param>
		public SybaseAseConnectionData(SybaseAseDBDriver driverToUse)
			: base(driverToUse)
		{
			InitializeComponent();
			// Must run after InitializeComponent, which creates the label; the version is appended
			// to the label's existing text.
			_versionLabel.Text += driverToUse.DBDriverVersion;
		}


		/// <summary>
		/// Fills the control with the values from the ConnectionElement instances in the list this instance is bound to.
		/// </summary>
		public override void FillControls()
		{
			// With an empty collection, the text boxes keep whatever they currently show.
			if(base.ConnectionElements.Count <= 0)
			{
				// nothing to do
				return;
			}

			// fill the controls
			_serverTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.Server) ?? string.Empty;
			// A missing element comes back null, and the ?? turns it into an empty box instead.
			_loginIDTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.Login) ?? string.Empty;
			_portTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.Port) ?? string.Empty;
			_passwordTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.Password) ?? string.Empty;
		}


		/// <summary>
		/// Validates the information in the control. 
		/// </summary>
		/// <returns>true if validation is successful, otherwise false</returns>
		public override bool ValidateInformation()
		{
			// Only server and login are required; port and password may be empty, and a
			// whitespace-only value such as "  " trims to length 0 and fails.
			return _serverTextBox.Text.Trim().Length>0 &&
					_loginIDTextBox.Text.Trim().Length>0;
		}


		/// <summary>
		/// Constructs the connection element list with the current state of the control. 
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			// Clearing first means the list holds exactly these five entries afterwards, with
			// nothing left from an earlier call.
			base.ConnectionElements.Clear();
			// set the elements
			base.ConnectionElements.Add(ConnectionElement.Server, _serverTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.Login, _loginIDTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.Password, _passwordTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.Port, _portTextBox.Text);
			
			// The database is fixed to "master" and has no field in this control.
			base.ConnectionElements.Add(ConnectionElement.Database, "master");
		}



		#region Class Event handlers



		private void _testConnectionButton_Click(object sender, System.EventArgs e)
		{
			OnTestConnectionClicked();
		}


		private void OnControlChanged(object sender, System.EventArgs e)
		{
			// notify baseclass control contents changed
			OnContentsChanged();
			// The button starts disabled, so it enables only after an edit leaves server and login
			// non-blank.
			_testConnectionButton.Enabled = ValidateInformation();
		}

		#endregion



		#region Windows Form 


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._mainToolTip = new System.Windows.Forms.ToolTip(this.components);
			this._serverTextBox = new System.Windows.Forms.TextBox();
			this._testConnectionButton = new System.Windows.Forms.Button();
			this._portTextBox = new System.Windows.Forms.TextBox();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._loginIDTextBox = new System.Windows.Forms.TextBox();
			this._serverLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._passwordLabel = new System.Windows.Forms.Label();
			this._loginIDLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _serverTextBox
			// 
			this._serverTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this._serverTextBox.Location = new System.Drawing.Point(87, 6);
			this._serverTextBox.Name = "_serverTextBox";
			this._serverTextBox.Size = new System.Drawing.Size(257, 20);
			this._serverTextBox.TabIndex = 0;
			this._mainToolTip.SetToolTip(this._serverTextBox, "Specify the Sybase ASE Server to connect to.");
			this._serverTextBox.TextChanged += new System.EventHandler(this.OnControlChanged);
			// 
			// _testConnectionButton
			// 
			this._testConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._testConnectionButton.Enabled = false;
			this._testConnectionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._testConnectionButton.Location = new System.Drawing.Point(333, 54);
			this._testConnectionButton.Name = "_testConnectionButton";
			this._testConnectionButton.Size = new System.Drawing.Size(102, 24);
			this._testConnectionButton.TabIndex = 5;
			this._testConnectionButton.Text = "Test connection";
			this._mainToolTip.SetToolTip(this._testConnectionButton, "Tests the connection to the DB2 server specified");
			this._testConnectionButton.Click += new System.EventHandler(this._testConnectionButton_Click);
			// 
			// _portTextBox
			// 
			this._portTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._portTextBox.Location = new System.Drawing.Point(381, 6);
			this._portTextBox.Name = "_portTextBox";
			this._portTextBox.Size = new System.Drawing.Size(54, 20);
			this._portTextBox.TabIndex = 1;
			this._mainToolTip.SetToolTip(this._portTextBox, "Specify the Sybase ASE Server port number to connect to. 5000 is usually the defau" +
	"lt.");
			this._portTextBox.TextChanged += new System.EventHandler(this.OnControlChanged);
			// 
			// _passwordTextBox
			// 
			this._passwordTextBox.Location = new System.Drawing.Point(87, 58);
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.PasswordChar = '*';
			this._passwordTextBox.Size = new System.Drawing.Size(99, 20);
			this._passwordTextBox.TabIndex = 4;
			this._mainToolTip.SetToolTip(this._passwordTextBox, "Specify the password for authentication");
			this._passwordTextBox.TextChanged += new System.EventHandler(this.OnControlChanged);
			// 
			// _loginIDTextBox
			// 
			this._loginIDTextBox.Location = new System.Drawing.Point(87, 32);
			this._loginIDTextBox.Name = "_loginIDTextBox";
			this._loginIDTextBox.Size = new System.Drawing.Size(99, 20);
			this._loginIDTextBox.TabIndex = 3;
			this._mainToolTip.SetToolTip(this._loginIDTextBox, "Specify the User Id  for authentication");
			this._loginIDTextBox.TextChanged += new System.EventHandler(this.OnControlChanged);
			// 
			// _serverLabel
			// 
			this._serverLabel.Location = new System.Drawing.Point(6, 9);
			this._serverLabel.Name = "_serverLabel";
			this._serverLabel.Size = new System.Drawing.Size(78, 18);
			this._serverLabel.TabIndex = 33;
			this._serverLabel.Text = "ASE Server";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(240, 117);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(75, 18);
			this.label1.TabIndex = 41;
			this.label1.Text = "Driver version";
			// 
			// _versionLabel
			// 
			this._versionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._versionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._versionLabel.Location = new System.Drawing.Point(318, 114);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new System.Drawing.Size(120, 21);
			this._versionLabel.TabIndex = 40;
			this._versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(350, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(28, 18);
			this.label2.TabIndex = 33;
			this.label2.Text = "Port";
			// 
			// _passwordLabel
			// 
			this._passwordLabel.Location = new System.Drawing.Point(6, 61);
			this._passwordLabel.Name = "_passwordLabel";
			this._passwordLabel.Size = new System.Drawing.Size(63, 18);
			this._passwordLabel.TabIndex = 45;
			this._passwordLabel.Text = "Password";
			// 
			// _loginIDLabel
			// 
			this._loginIDLabel.Location = new System.Drawing.Point(6, 35);
			this._loginIDLabel.Name = "_loginIDLabel";
			this._loginIDLabel.Size = new System.Drawing.Size(63, 18);
			this._loginIDLabel.TabIndex = 44;
			this._loginIDLabel.Text = "User Id";
			// 
			// SybaseAseConnectionData
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._passwordTextBox);
			this.Controls.Add(this._loginIDTextBox);
			this.Controls.Add(this._passwordLabel);
			this.Controls.Add(this._loginIDLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._versionLabel);
			this.Controls.Add(this._testConnectionButton);
			this.Controls.Add(this._serverTextBox);
			this.Controls.Add(this._serverLabel);
			this.Controls.Add(this._portTextBox);
			this.Controls.Add(this.label2);
			this.Name = "SybaseAseConnectionData";
			this.Size = new System.Drawing.Size(447, 141);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#endregion        
	}
}
