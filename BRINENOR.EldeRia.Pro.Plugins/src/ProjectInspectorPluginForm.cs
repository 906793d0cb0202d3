/*
 * Shows the target project in two panes: a state browser fills the left side and walks the object
 * tree, and a property grid in the right panel shows the node the browser reports as selected.
 * Three check boxes are linked to the browser's static, non-public and data-type switches. Each
 * box's CheckedChanged handler writes the browser flag, and each browser Changed event writes the
 * box back. The constructor must run InitializeComponent first, because that is where the controls
 * it then uses are created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using sliver.Windows.Forms;



namespace BRINENOR.EldeRia.Pro.Plugins
{
	/// <summary>
	/// Plugin Form for the ProjectInspectorPlugin.
	/// </summary>
	public class ProjectInspectorPluginForm : UserControl, IPluginWindow, IIconProvider
	{
		/// <summary>
		/// This is the plug-in that opened the form; it supplies the project to browse and the Id
		/// that PluginID reports.
		/// </summary>
		private ProjectInspectorPlugin _pluginInstance;
		private System.ComponentModel.IContainer components;
		private CheckBox chkNonPublicMembers;
		private PropertyGrid _selectedObjectPropertyGrid;
		private CheckBox chkDataTypes;
		private StateBrowser _stateBrowserControl;
		private Panel panel1;
		private GroupBox groupBox1;
		private CheckBox chkStaticMembers;
		private Splitter _mainSplitter;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pluginInstance">Plugin instance this form is for.</param>
		public ProjectInspectorPluginForm(ProjectInspectorPlugin pluginInstance)
		{
			InitializeComponent();
			this.Icon=Resources.AppIcon_5_16x16;
			_pluginInstance=pluginInstance;
			// Only the browser gets a target here; the property grid has no object until
			// NodeSelected fires.
			_stateBrowserControl.ObjectToBrowse=_pluginInstance.ProjectToTarget;
		}


		private void chkStaticMembers_CheckedChanged(object sender, EventArgs e)
		{
			_stateBrowserControl.ShowStaticMembers=chkStaticMembers.Checked;
		}

		private void chkNonPublicMembers_CheckedChanged(object sender, EventArgs e)
		{
			_stateBrowserControl.ShowNonPublicMembers=chkNonPublicMembers.Checked;
		}

		private void chkDataTypes_CheckedChanged(object sender, EventArgs e)
		{
			_stateBrowserControl.ShowDataTypes=chkDataTypes.Checked;
		}

		private void _stateBrowserControl_ShowDataTypesChanged(object sender, EventArgs e)
		{
			chkDataTypes.Checked=_stateBrowserControl.ShowDataTypes;
		}

		private void _stateBrowserControl_ShowNonPublicMembersChanged(object sender, EventArgs e)
		{
			chkNonPublicMembers.Checked=_stateBrowserControl.ShowNonPublicMembers;
		}

		private void _stateBrowserControl_ShowStaticMembersChanged(object sender, EventArgs e)
		{
			chkStaticMembers.Checked=_stateBrowserControl.ShowStaticMembers;
		}


		private void _stateBrowserControl_NodeSelected(object sender, EventArgs e)
		{
			// The grid shows the event's sender, so whatever object the browser raises
			// NodeSelected with is what gets displayed.
			_selectedObjectPropertyGrid.SelectedObject=sender;
		}


		#region IEldeRiaProPlugin Members

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <value>The icon.</value>
		public Image Icon {get; private set;}


		/// <summary>
		/// Gets or sets The form ID, a unique identifier for the form within the plug-in instance
		/// </summary>
		public Guid FormID
		{
			// Every read returns the same value, and assigning throws.
			get { return new Guid("{08F8C6A0-30B8-479f-BFB0-95139E6B7B3A}"); }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets or sets the ID of the plug-in instance of this form.
		/// </summary>
		public Guid PluginID
		{
			// The Id is read from the plug-in's Describe result on each call, so it always matches
			// the Id the plug-in registers.
			get { return _pluginInstance.Describe().Id; }
			set { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Gets if the form can stay open after a project close.
		/// </summary>
		public bool KeepOpenAfterProjectClose
		{
			// Fixed at false, so the form never asks to stay open after its project closes.
			get { return false; }
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer-created components are released only on an explicit Dispose, not from a
			// finalizer.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectInspectorPluginForm));
			this.chkNonPublicMembers = new System.Windows.Forms.CheckBox();
			this._selectedObjectPropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.chkDataTypes = new System.Windows.Forms.CheckBox();
			this._stateBrowserControl = new sliver.Windows.Forms.StateBrowser();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkStaticMembers = new System.Windows.Forms.CheckBox();
			this._mainSplitter = new System.Windows.Forms.Splitter();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkNonPublicMembers
			// 
			this.chkNonPublicMembers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkNonPublicMembers.Location = new System.Drawing.Point(8, 40);
			this.chkNonPublicMembers.Name = "chkNonPublicMembers";
			this.chkNonPublicMembers.Size = new System.Drawing.Size(112, 16);
			this.chkNonPublicMembers.TabIndex = 3;
			this.chkNonPublicMembers.Text = "NonPublic members";
			this.chkNonPublicMembers.CheckedChanged += new System.EventHandler(this.chkNonPublicMembers_CheckedChanged);
			// 
			// _selectedObjectPropertyGrid
			// 
			this._selectedObjectPropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._selectedObjectPropertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			this._selectedObjectPropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this._selectedObjectPropertyGrid.Location = new System.Drawing.Point(4, 100);
			this._selectedObjectPropertyGrid.Name = "_selectedObjectPropertyGrid";
			this._selectedObjectPropertyGrid.Size = new System.Drawing.Size(324, 558);
			this._selectedObjectPropertyGrid.TabIndex = 4;
			// 
			// chkDataTypes
			// 
			this.chkDataTypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDataTypes.Location = new System.Drawing.Point(8, 60);
			this.chkDataTypes.Name = "chkDataTypes";
			this.chkDataTypes.Size = new System.Drawing.Size(108, 16);
			this.chkDataTypes.TabIndex = 4;
			this.chkDataTypes.Text = "Data types";
			this.chkDataTypes.CheckedChanged += new System.EventHandler(this.chkDataTypes_CheckedChanged);
			// 
			// _stateBrowserControl
			// 
			this._stateBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._stateBrowserControl.Location = new System.Drawing.Point(0, 0);
			this._stateBrowserControl.Name = "_stateBrowserControl";
			this._stateBrowserControl.ObjectToBrowse = null;
			this._stateBrowserControl.Size = new System.Drawing.Size(474, 660);
			this._stateBrowserControl.TabIndex = 8;
			this._stateBrowserControl.ShowNonPublicMembersChanged += new System.EventHandler(this._stateBrowserControl_ShowNonPublicMembersChanged);
			this._stateBrowserControl.ShowStaticMembersChanged += new System.EventHandler(this._stateBrowserControl_ShowStaticMembersChanged);
			this._stateBrowserControl.ShowDataTypesChanged += new System.EventHandler(this._stateBrowserControl_ShowDataTypesChanged);
			this._stateBrowserControl.NodeSelected += new System.EventHandler(this._stateBrowserControl_NodeSelected);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._selectedObjectPropertyGrid);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(480, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(332, 660);
			this.panel1.TabIndex = 10;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.chkDataTypes);
			this.groupBox1.Controls.Add(this.chkNonPublicMembers);
			this.groupBox1.Controls.Add(this.chkStaticMembers);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(4, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(324, 92);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Show";
			// 
			// chkStaticMembers
			// 
			this.chkStaticMembers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStaticMembers.Location = new System.Drawing.Point(8, 20);
			this.chkStaticMembers.Name = "chkStaticMembers";
			this.chkStaticMembers.Size = new System.Drawing.Size(104, 16);
			this.chkStaticMembers.TabIndex = 2;
			this.chkStaticMembers.Text = "Static members";
			this.chkStaticMembers.CheckedChanged += new System.EventHandler(this.chkStaticMembers_CheckedChanged);
			// 
			// _mainSplitter
			// 
			this._mainSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._mainSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this._mainSplitter.Location = new System.Drawing.Point(474, 0);
			this._mainSplitter.Name = "_mainSplitter";
			this._mainSplitter.Size = new System.Drawing.Size(6, 660);
			this._mainSplitter.TabIndex = 9;
			this._mainSplitter.TabStop = false;
			// 
			// ProjectInspectorPluginForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(812, 660);
			this.Controls.Add(this._stateBrowserControl);
			this.Controls.Add(this._mainSplitter);
			this.Controls.Add(this.panel1);
			this.Name = "ProjectInspectorPluginForm";
			this.Text = "Project Inspector";
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
