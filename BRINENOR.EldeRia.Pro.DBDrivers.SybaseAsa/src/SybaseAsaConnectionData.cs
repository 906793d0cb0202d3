/*
 * Lets the user enter the server, database, user id and password for a Sybase SQL Anywhere
 * connection in a wizard. It moves those values between the text boxes and the base class's
 * ConnectionElements collection. FillControls copies stored elements into the boxes, and
 * ConstructConnectionElementsList rebuilds the collection from them. Every text change notifies
 * the base class and re-runs ValidateInformation, so the test button is enabled only while the
 * required fields are filled in.
 */
using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.DBDriverCore;
using BRINENOR.Tools.BCLExtensions.CollectionsRelated;
using System.ComponentModel;

namespace BRINENOR.EldeRia.Pro.DBDrivers.SybaseAsa
{
	/// <summary>
	/// Database driver specific ComponentControl for the SybaseAsaDBDriver. It shows information specific for the connection to a Sybase SQL Anywhere database, so the user can specify
	/// these details.
	/// </summary>
	public class SybaseAsaConnectionData : ConnectionDataControlBase 
	{
		/// <summary>
		/// Container that owns the tooltip, so disposing it in Dispose also releases the tooltip.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip _mainToolTip;
		private System.Windows.Forms.TextBox _serverTextBox;
		private System.Windows.Forms.Label _serverLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label _versionLabel;
		private System.Windows.Forms.Button _testConnectionButton;
		private System.Windows.Forms.Label _databaseLabel;
		private System.Windows.Forms.TextBox _passwordTextBox;
		private System.Windows.Forms.TextBox _loginIDTextBox;
		private System.Windows.Forms.Label _passwordLabel;
		private System.Windows.Forms.Label _loginIDLabel;
		private System.Windows.Forms.TextBox _databaseTextBox;

		#region Constructor/Deconstructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverToUse">The database driver to use in the wizard</param>
		public SybaseAsaConnectionData(SybaseAsaDBDriver driverToUse) : base(driverToUse)
		{
			// Must run first, because the version label used on the next line is only created
			// here; the designer gives that label no text, so it ends up showing just the driver
			// version.
			InitializeComponent();
			this._versionLabel.Text += driverToUse.DBDriverVersion;
		}
		#endregion
		
		#region implemention of the abstract members of ConnectionDataControlBase
		/// <summary>
		/// Fills the controls with the data in the ConnectionElements collection. Needed for driverchange, in which case the same set of elements are shared between the old
		/// and new controls.
		/// </summary>
		public override void FillControls()
		{
			// With an empty collection the text boxes keep whatever they already hold rather than
			// being blanked.
			if(base.ConnectionElements.Count <= 0)
			{
				return;
			}
			// A null value for any element becomes an empty string, so the text box is cleared
			// instead of keeping old text.
			this._serverTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.ServerInstanceIdentifier) ?? string.Empty;
			this._databaseTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.DatabaseIdentifier) ?? string.Empty;
			this._loginIDTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.UserIDIdentifier) ?? string.Empty;
			this._passwordTextBox.Text = base.ConnectionElements.GetValue(ConnectionElement.PasswordIdentifier) ?? string.Empty;
		}
		
		
		/// <summary>
		/// Validates if all the user input in this control is valid and complete. The ValidateInformation method will be called by the enclosing wizard to see if the selections
		/// made in this ComponentControl make it possible to continue to the next step.
		/// </summary>
		/// <returns>True if the user selections are valid and complete, false otherwise.</returns>
		public override bool ValidateInformation()
		{
			// The password is not checked and may be empty; a server of only spaces trims to
			// length 0 and fails.
			return (this._serverTextBox.Text.Trim().Length > 0) &&
					(this._databaseTextBox.Text.Trim().Length > 0) &&
					(this._loginIDTextBox.Text.Trim().Length > 0);
		}


		/// <summary>
		/// Constructs the collection of connection elements from the data in the controls
		/// </summary>
		protected override void ConstructConnectionElementsList()
		{
			// Clearing first means each call rebuilds the collection from the current text, so no
			// earlier entries remain alongside the new ones.
			base.ConnectionElements.Clear();
			// Text is stored untrimmed, even though validation checks the trimmed value.
			base.ConnectionElements.Add(ConnectionElement.ServerInstanceIdentifier, this._serverTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.DatabaseIdentifier, this._databaseTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.UserIDIdentifier, this._loginIDTextBox.Text);
			base.ConnectionElements.Add(ConnectionElement.PasswordIdentifier, this._passwordTextBox.Text);
		}
		#endregion
		
		
		/// <summary>
		/// Handles the Click event of the _testConnectionButton control.
		/// </summary>
		private void _testConnectionButton_Click(object sender, System.EventArgs e)
		{
			OnTestConnectionClicked();
		}
		

		/// <summary>
		/// Handles the TextChanged event of one of the edit controls.
		/// </summary>
		private void OnControlChanged(object sender, System.EventArgs e)
		{
			// This handler is wired to the TextChanged event of all four text boxes.
			OnContentsChanged();
			// The button starts disabled in the designer and is only enabled from here, once
			// server, database and user id are non-blank.
			this._testConnectionButton.Enabled = this.ValidateInformation();
		}

		#region Clean up any resources being used.

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Designer generated code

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
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._loginIDTextBox = new System.Windows.Forms.TextBox();
			this._databaseTextBox = new System.Windows.Forms.TextBox();
			this._serverLabel = new System.Windows.Forms.Label();
			this._databaseLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this._passwordLabel = new System.Windows.Forms.Label();
			this._loginIDLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _serverTextBox
			// 
			this._serverTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this._serverTextBox.Location = new System.Drawing.Point(166, 6);
			this._serverTextBox.Name = "_serverTextBox";
			this._serverTextBox.Size = new System.Drawing.Size(269, 20);
			this._serverTextBox.TabIndex = 0;
			this._mainToolTip.SetToolTip(this._serverTextBox, "Specify the Sybase iAnywhere Server instance name to connect to.");
			this._serverTextBox.TextChanged += new EventHandler(this.OnControlChanged);
			// 
			// _testConnectionButton
			// 
			this._testConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._testConnectionButton.Enabled = false;
			this._testConnectionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._testConnectionButton.Location = new System.Drawing.Point(333, 78);
			this._testConnectionButton.Name = "_testConnectionButton";
			this._testConnectionButton.Size = new System.Drawing.Size(102, 24);
			this._testConnectionButton.TabIndex = 5;
			this._testConnectionButton.Text = "Test connection";
			this._mainToolTip.SetToolTip(this._testConnectionButton, "Tests the connection to the DB2 server specified");
			this._testConnectionButton.Click += new System.EventHandler(this._testConnectionButton_Click);
			// 
			// _passwordTextBox
			// 
			this._passwordTextBox.Location = new System.Drawing.Point(166, 78);
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.PasswordChar = '*';
			this._passwordTextBox.Size = new System.Drawing.Size(99, 20);
			this._passwordTextBox.TabIndex = 4;
			this._mainToolTip.SetToolTip(this._passwordTextBox, "Specify the password for authentication");
			this._passwordTextBox.TextChanged += new EventHandler(this.OnControlChanged);
			// 
			// _loginIDTextBox
			// 
			this._loginIDTextBox.Location = new System.Drawing.Point(166, 54);
			this._loginIDTextBox.Name = "_loginIDTextBox";
			this._loginIDTextBox.Size = new System.Drawing.Size(99, 20);
			this._loginIDTextBox.TabIndex = 3;
			this._mainToolTip.SetToolTip(this._loginIDTextBox, "Specify the User Id  for authentication");
			this._loginIDTextBox.TextChanged += new EventHandler(this.OnControlChanged);
			// 
			// _databaseTextBox
			// 
			this._databaseTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this._databaseTextBox.Location = new System.Drawing.Point(166, 30);
			this._databaseTextBox.Name = "_databaseTextBox";
			this._databaseTextBox.Size = new System.Drawing.Size(269, 20);
			this._databaseTextBox.TabIndex = 2;
			this._mainToolTip.SetToolTip(this._databaseTextBox, "Specify the Sybase iAnywhere database (catalog) to connect to.");
			this._databaseTextBox.TextChanged += new EventHandler(this.OnControlChanged);
			// 
			// _serverLabel
			// 
			this._serverLabel.Location = new System.Drawing.Point(6, 9);
			this._serverLabel.Name = "_serverLabel";
			this._serverLabel.Size = new System.Drawing.Size(154, 18);
			this._serverLabel.TabIndex = 33;
			this._serverLabel.Text = "SQL Anywhere Service name";
			// 
			// _databaseLabel
			// 
			this._databaseLabel.Location = new System.Drawing.Point(6, 33);
			this._databaseLabel.Name = "_databaseLabel";
			this._databaseLabel.Size = new System.Drawing.Size(75, 18);
			this._databaseLabel.TabIndex = 39;
			this._databaseLabel.Text = "Database";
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
			// _passwordLabel
			// 
			this._passwordLabel.Location = new System.Drawing.Point(6, 81);
			this._passwordLabel.Name = "_passwordLabel";
			this._passwordLabel.Size = new System.Drawing.Size(63, 18);
			this._passwordLabel.TabIndex = 45;
			this._passwordLabel.Text = "Password";
			// 
			// _loginIDLabel
			// 
			this._loginIDLabel.Location = new System.Drawing.Point(6, 57);
			this._loginIDLabel.Name = "_loginIDLabel";
			this._loginIDLabel.Size = new System.Drawing.Size(63, 18);
			this._loginIDLabel.TabIndex = 44;
			this._loginIDLabel.Text = "User Id";
			// 
			// SybaseAsaConnectionData
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._passwordTextBox);
			this.Controls.Add(this._loginIDTextBox);
			this.Controls.Add(this._passwordLabel);
			this.Controls.Add(this._loginIDLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._versionLabel);
			this.Controls.Add(this._databaseLabel);
			this.Controls.Add(this._testConnectionButton);
			this.Controls.Add(this._serverTextBox);
			this.Controls.Add(this._serverLabel);
			this.Controls.Add(this._databaseTextBox);
			this.Name = "SybaseAsaConnectionData";
			this.Size = new System.Drawing.Size(447, 141);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
