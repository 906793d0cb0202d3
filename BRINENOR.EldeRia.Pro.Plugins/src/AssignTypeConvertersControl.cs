/*
 * Binds a grid to the project's type conversion definitions so the user can check the ones to use.
 * SelectedTypeConversions returns the bound items of the checked rows. Checking or unchecking in
 * the selector column, by a cell or by its header, fires DataIsValid when at least one row is
 * checked and DataIsInvalid otherwise. InitializeComponent must run before the grid is bound,
 * because it creates the grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BRINENOR.EldeRia.Pro.ApplicationCore;
using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses;
using Janus.Windows.GridEX;

namespace BRINENOR.EldeRia.Pro.Plugins
{
	/// <summary>
	/// Control to assign type converter defintions to entitfields and / or typed view fields based on the
	/// type of the fields.
	/// </summary>
	public class AssignTypeConvertersControl : System.Windows.Forms.UserControl, IPluginConfigurationControl
	{
		#region Events
		/// <summary>
		/// Event which signals the IDE that all data entered is valid
		/// </summary>
		public event EventHandler DataIsValid;
		/// <summary>
		/// Event which signals the IDE that the data entered isn't valid
		/// </summary>
		public event EventHandler DataIsInvalid;
		#endregion

		#region Class Member Declarations
		private Janus.Windows.GridEX.GridEX _typeConversionsGrid;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		private BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses.Project _currentProject;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Constructor. Binds the grid to the type conversion definitions of the project passed in.
		/// </summary>
		/// <param name="currentProject"></param>
		public AssignTypeConvertersControl(Project currentProject)
		{
			InitializeComponent();
			_currentProject = currentProject;
			// The grid shows the project's list directly, so the checked rows' DataRow values are
			// the project's own definition objects.
			_typeConversionsGrid.DataSource = _currentProject.TypeConversionDefinitions;
			_typeConversionsGrid.AutoSizeColumns();
		}

		#region Class Property Implementations
		/// <summary>
		/// Returns a list of selected type conversions.
		/// </summary>
		public System.Collections.ArrayList SelectedTypeConversions
		{
			get
			{
				System.Collections.ArrayList toReturn = new ArrayList();
				Janus.Windows.GridEX.GridEXRow[] rows = _typeConversionsGrid.GetRows();
				foreach(Janus.Windows.GridEX.GridEXRow rowToScan in rows)
				{
					// Only selector checkmarks count; the list follows grid row order and is empty
					// when nothing is checked.
					if(rowToScan.IsChecked)
					{
						// add the conversion contained in this row
						toReturn.Add(rowToScan.DataRow);
					}
				}
				return toReturn;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is the only disposable owned here; the grid and labels are
			// disposed through the Controls collection by the base class.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			Janus.Windows.GridEX.GridEXLayout _typeConversionsGrid_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
			this._typeConversionsGrid = new Janus.Windows.GridEX.GridEX();
			this.label4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._typeConversionsGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// _typeConversionsGrid
			// 
			this._typeConversionsGrid.AllowColumnDrag = false;
			this._typeConversionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_typeConversionsGrid_Layout_0.LayoutString = "<GridEXLayoutData><RootTable><Columns Collection=\"true\"><Column0 ID=\"Selector\"><K" +
				"ey>Selector</Key><Position>0</Position><Width>20</Width><ActAsSelector>True</Act" +
				"AsSelector></Column0><Column1 ID=\"DotNetTypeToConvert\"><Caption>.NET Type to con" +
				"vert</Caption><DataMember>DotNetTypeToConvert</DataMember><EditType>NoEdit</Edit" +
				"Type><Key>DotNetTypeToConvert</Key><Position>1</Position><Width>174</Width></Col" +
				"umn1><Column2 ID=\"ConverterToUseName\"><Caption>Type Converter</Caption><DataMemb" +
				"er>ConverterToUseName</DataMember><EditType>NoEdit</EditType><Key>ConverterToUse" +
				"Name</Key><Position>2</Position><Width>209</Width></Column2><Column3 ID=\"Convert" +
				"erCoreType\"><Caption>Resulting .NET Type</Caption><DataMember>ConverterCoreType" +
				"</DataMember><EditType>NoEdit</EditType><Key>ConverterCoreType</Key><Position>3<" +
				"/Position></Column3><Column4 ID=\"DbType\"><Caption>DbType</Caption><DataMember>Db" +
				"Type</DataMember><EditType>NoEdit</EditType><Key>DbType</Key><Position>4</Positi" +
				"on><Width>117</Width><HasValueList>True</HasValueList></Column4><Column5 ID=\"Len" +
				"gth\"><Caption>Length</Caption><DataMember>Length</DataMember><EditType>NoEdit</E" +
				"ditType><Key>Length</Key><Position>5</Position><Width>49</Width></Column5><Colum" +
				"n6 ID=\"Precision\"><Caption>Precision</Caption><DataMember>Precision</DataMember>" +
				"<EditType>NoEdit</EditType><Key>Precision</Key><Position>6</Position><Width>56</" +
				"Width></Column6><Column7 ID=\"Scale\"><Caption>Scale</Caption><DataMember>Scale</Da" +
				"taMember><EditType>NoEdit</EditType><Key>Scale</Key><Position>7</Position><Width>" +
				"37</Width></Column7><Column8 ID=\"DbTypeSet\"><Caption>DbTypeSet</Caption><DataMem" +
				"ber>DbTypeSet</DataMember><EditType>CheckBox</EditType><Key>DbTypeSet</Key><Posit" +
				"ion>8</Position><Visible>False</Visible></Column8><Column9 ID=\"LengthSet\"><Capti" +
				"on>LengthSet</Caption><DataMember>LengthSet</DataMember><EditType>CheckBox</EditT" +
				"ype><Key>LengthSet</Key><Position>9</Position><Visible>False</Visible></Column9><" +
				"Column10 ID=\"PrecisionSet\"><Caption>PrecisionSet</Caption><DataMember>Precision" +
				"Set</DataMember><EditType>CheckBox</EditType><Key>PrecisionSet</Key><Position>10<" +
				"/Position><Visible>False</Visible></Column10><Column11 ID=\"ScaleSet\"><Caption>Sca" +
				"leSet</Caption><DataMember>ScaleSet</DataMember><EditType>CheckBox</EditType><Key" +
				">ScaleSet</Key><Position>11</Position><Visible>False</Visible></Column11></Colum" +
				"ns><FormatConditions Collection=\"true\"><Condition0 ID=\"DbTypeFilter\"><ColIndex>" +
				"8</ColIndex><FormatStyle><ForeColor>GrayText</ForeColor></FormatStyle><TargetCol" +
				"Index>4</TargetColIndex><Value1>False</Value1><Key>DbTypeFilter</Key><FilterCond" +
				"ition><ColumnIndex>8</ColumnIndex><Value1>False</Value1></FilterCondition></Cond" +
				"ition0><Condition1 ID=\"LengthFilter\"><ColIndex>9</ColIndex><FormatStyle><ForeCol" +
				"or>GrayText</ForeColor></FormatStyle><TargetColIndex>5</TargetColIndex><Value1>F" +
				"alse</Value1><Key>LengthFilter</Key></Condition1><Condition2 ID=\"PrecisionFilter" +
				"\"><ColIndex>10</ColIndex><FormatStyle><ForeColor>GrayText</ForeColor></FormatSty" +
				"le><TargetColIndex>6</TargetColIndex><Value1>False</Value1><Key>PrecisionFilter<" +
				"/Key><FilterCondition><ColumnIndex>10</ColumnIndex><Value1>False</Value1></Filter" +
				"Condition></Condition2><Condition3 ID=\"ScaleFilter\"><ColIndex>11</ColIndex><Form" +
				"atStyle><ForeColor>GrayText</ForeColor></FormatStyle><TargetColIndex>7</TargetCol" +
				"Index><Value1>False</Value1><Key>ScaleFilter</Key></Condition3></FormatCondition" +
				"s><GroupCondition ID=\"\" /></RootTable></GridEXLayoutData>";
			this._typeConversionsGrid.DesignTimeLayout = _typeConversionsGrid_Layout_0;
			this._typeConversionsGrid.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			this._typeConversionsGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this._typeConversionsGrid.GroupByBoxVisible = false;
			this._typeConversionsGrid.HideSelection = Janus.Windows.GridEX.HideSelection.HighlightInactive;
			this._typeConversionsGrid.Location = new System.Drawing.Point(3, 18);
			this._typeConversionsGrid.Name = "_typeConversionsGrid";
			this._typeConversionsGrid.RowHeaders = Janus.Windows.GridEX.InheritableBoolean.True;
			this._typeConversionsGrid.Size = new System.Drawing.Size(543, 366);
			this._typeConversionsGrid.TabIndex = 0;
			this._typeConversionsGrid.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this._typeConversionsGrid.CellValueChanged += new Janus.Windows.GridEX.ColumnActionEventHandler(this._typeConversionsGrid_CellValueChanged);
			this._typeConversionsGrid.ColumnHeaderClick += new Janus.Windows.GridEX.ColumnActionEventHandler(this._typeConversionsGrid_ColumnHeaderClick);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(3, 3);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(138, 15);
			this.label4.TabIndex = 4;
			this.label4.Text = "Defined type conversions";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(3, 387);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(543, 42);
			this.label1.TabIndex = 5;
			this.label1.Text = "Please check all Type Conversion Definitions you wish to use in this plug-in run." +
				" The plug-in will assign the associated Type Converter Definition to the field m" +
				"atching a specific Type Conversion Definition.";
			// 
			// AssignTypeConvertersControl
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._typeConversionsGrid);
			this.Name = "AssignTypeConvertersControl";
			this.Size = new System.Drawing.Size(549, 432);
			((System.ComponentModel.ISupportInitialize)(this._typeConversionsGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#region Class Event Handlers
		private void _typeConversionsGrid_CellValueChanged(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
		{
			// Edits in any column other than the selector are ignored for validity.
			if(e.Column.ActAsSelector)
			{
				// Despite its name, this is true once any single row is checked, not only when
				// every row is.
				bool allAreChecked = CheckIfAnyRowsAreChecked();
				// something was changed in the grid. Fire the DataIsInvalid or DataIsValid events.
				if(allAreChecked)
				{
					// The null test skips raising the event when no handler is subscribed, which
					// would otherwise throw.
					if(DataIsValid!=null)
					{
						DataIsValid(this, new EventArgs());
					}
				}
				else
				{
					if(DataIsInvalid!=null)
					{
						DataIsInvalid(this, new EventArgs());
					}
				}
			}
		}
		/// <summary>
		/// Returns on the first checked row; a grid with no rows yields false, so the host receives
		/// DataIsInvalid.
		/// </summary>
		private bool CheckIfAnyRowsAreChecked()
		{
			Janus.Windows.GridEX.GridEXRow[] rows = _typeConversionsGrid.GetRows();
			foreach(Janus.Windows.GridEX.GridEXRow rowToScan in rows)
			{
				if(rowToScan.IsChecked)
				{
					return true;
				}
			}
			return false;
		}

		private void _typeConversionsGrid_ColumnHeaderClick(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
		{
			// Header clicks on other columns are ignored and fire no event.
			if(!e.Column.ActAsSelector)
			{
				return;
			}
			// column header click. Handle click on 'select all' button. 
			// check if there are any rows checked. If not, fire the DataIsInvalid event, otherwise fire the DataIsValid event
			bool allAreChecked = CheckIfAnyRowsAreChecked();
			// something was changed in the grid. Fire the DataIsInvalid or DataIsValid events.
			if(allAreChecked)
			{
				if(DataIsValid!=null)
				{
					DataIsValid(this, new EventArgs());
				}
			}
			else
			{
				if(DataIsInvalid!=null)
				{
					DataIsInvalid(this, new EventArgs());
				}
			}
		}

		#endregion

	}
}
