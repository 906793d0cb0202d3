// Replacement of the commercial grid control (Janus.Windows.GridEX), written from its callers in this code base: the grid itself, a
// UserControl over a DataGridView. It binds a list, makes its columns from the layout (bound read-only columns with their captions and
// visibility, and the check-box selector column), hands out its rows with their check state, and raises CellValueChanged when a
// check box is ticked and ColumnHeaderClick when a column header is clicked (a click on the selector's header ticks all rows, or
// clears them all when all are ticked). The layout's format conditions and the display options are kept, not applied.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A grid bound to a list, with an optional check-box column which selects rows.
	/// </summary>
	public class GridEX : UserControl, ISupportInitialize
	{
		#region Events
		/// <summary>
		/// Raised when the value of a cell was changed by the user (a check box ticked or cleared).
		/// </summary>
		public event ColumnActionEventHandler CellValueChanged;
		/// <summary>
		/// Raised when the user clicked a column header.
		/// </summary>
		public event ColumnActionEventHandler ColumnHeaderClick;
		#endregion

		#region Class Member Declarations
		private readonly DataGridView _grid;
		private GridEXLayout _designTimeLayout;
		private object _dataSource;
		private bool _togglingAll;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public GridEX()
		{
			_grid = new DataGridView();
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.AutoGenerateColumns = true;
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// its own binding context: the rows exist as soon as a list is bound, also before the grid is shown.
			_grid.BindingContext = new BindingContext();
			_grid.CellContentClick += _grid_CellContentClick;
			_grid.CellValueChanged += _grid_CellValueChanged;
			_grid.ColumnHeaderMouseClick += _grid_ColumnHeaderMouseClick;
			this.EditorsControlStyle = new EditorsControlStyle();
			this.Controls.Add(_grid);
		}


		/// <summary>
		/// Sizes the columns to their contents.
		/// </summary>
		public void AutoSizeColumns()
		{
			_grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}


		/// <summary>
		/// Returns the rows of the grid, one per item of the bound list, in the order shown.
		/// </summary>
		public GridEXRow[] GetRows()
		{
			var selectorIndex = GetSelectorColumnIndex();
			return _grid.Rows.Cast<DataGridViewRow>().Select(r => new GridEXRow(r, selectorIndex)).ToArray();
		}


		/// <summary>
		/// Starts the initialization done by a designer-generated InitializeComponent.
		/// </summary>
		public void BeginInit()
		{
		}


		/// <summary>
		/// Ends the initialization done by a designer-generated InitializeComponent.
		/// </summary>
		public void EndInit()
		{
		}


		/// <summary>
		/// Makes the grid's columns from the layout's column elements: the selector column becomes an unbound check-box column, the
		/// other columns bound read-only columns.
		/// </summary>
		private void BuildColumnsFromLayout()
		{
			_grid.Columns.Clear();
			if(_designTimeLayout == null || string.IsNullOrEmpty(_designTimeLayout.LayoutString))
			{
				_grid.AutoGenerateColumns = true;
				return;
			}
			_grid.AutoGenerateColumns = false;
			var columnsElement = XDocument.Parse(_designTimeLayout.LayoutString).Descendants("Columns").FirstOrDefault();
			if(columnsElement == null)
			{
				return;
			}
			foreach(var columnElement in columnsElement.Elements())
			{
				var column = new GridEXColumn
				{
					Key = (string)columnElement.Element("Key") ?? string.Empty,
					Caption = (string)columnElement.Element("Caption") ?? string.Empty,
					DataMember = (string)columnElement.Element("DataMember") ?? string.Empty,
					ActAsSelector = string.Equals((string)columnElement.Element("ActAsSelector"), "True", StringComparison.OrdinalIgnoreCase)
				};
				DataGridViewColumn gridColumn;
				if(column.ActAsSelector || string.Equals((string)columnElement.Element("EditType"), "CheckBox", StringComparison.OrdinalIgnoreCase))
				{
					gridColumn = new DataGridViewCheckBoxColumn();
				}
				else
				{
					gridColumn = new DataGridViewTextBoxColumn();
				}
				gridColumn.Name = column.Key;
				gridColumn.HeaderText = column.Caption;
				gridColumn.DataPropertyName = column.DataMember;
				gridColumn.ReadOnly = !column.ActAsSelector;
				gridColumn.Visible = !string.Equals((string)columnElement.Element("Visible"), "False", StringComparison.OrdinalIgnoreCase);
				int width;
				if(int.TryParse((string)columnElement.Element("Width"), out width))
				{
					gridColumn.Width = width;
				}
				gridColumn.Tag = column;
				_grid.Columns.Add(gridColumn);
			}
		}


		/// <summary>
		/// Returns the index of the selector column, or -1 if the grid has none.
		/// </summary>
		private int GetSelectorColumnIndex()
		{
			var selector = _grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => GetColumn(c).ActAsSelector);
			return selector == null ? -1 : selector.Index;
		}


		/// <summary>
		/// Returns the grid column for the grid view column passed in; auto-generated columns get one made from the bound property.
		/// </summary>
		private static GridEXColumn GetColumn(DataGridViewColumn gridColumn)
		{
			var column = gridColumn.Tag as GridEXColumn;
			if(column == null)
			{
				column = new GridEXColumn { Key = gridColumn.Name, Caption = gridColumn.HeaderText, DataMember = gridColumn.DataPropertyName };
				gridColumn.Tag = column;
			}
			return column;
		}


		#region Class Event Handlers
		private void _grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// a check box's new value is committed at once, so CellValueChanged follows the click (or space bar). Mono's grid raises
			// CellContentClick for it, not CurrentCellDirtyStateChanged.
			if(_grid.CurrentCell is DataGridViewCheckBoxCell)
			{
				_grid.EndEdit();
			}
		}


		private void _grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if(_togglingAll || e.RowIndex < 0 || e.ColumnIndex < 0)
			{
				return;
			}
			var handler = this.CellValueChanged;
			if(handler != null)
			{
				handler(this, new ColumnActionEventArgs(GetColumn(_grid.Columns[e.ColumnIndex])));
			}
		}


		private void _grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			var column = GetColumn(_grid.Columns[e.ColumnIndex]);
			if(column.ActAsSelector)
			{
				var rows = GetRows();
				var checkAll = rows.Any(r => !r.IsChecked);
				_grid.EndEdit();
				_togglingAll = true;
				try
				{
					foreach(var row in rows)
					{
						row.IsChecked = checkAll;
					}
				}
				finally
				{
					_togglingAll = false;
				}
			}
			var handler = this.ColumnHeaderClick;
			if(handler != null)
			{
				handler(this, new ColumnActionEventArgs(column));
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the list the grid shows, one row per item.
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				_grid.DataSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the layout the grid's columns are made from.
		/// </summary>
		public GridEXLayout DesignTimeLayout
		{
			get { return _designTimeLayout; }
			set
			{
				_designTimeLayout = value;
				BuildColumnsFromLayout();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can drag columns to another position.
		/// </summary>
		public bool AllowColumnDrag
		{
			get { return _grid.AllowUserToOrderColumns; }
			set { _grid.AllowUserToOrderColumns = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the row headers are shown.
		/// </summary>
		public InheritableBoolean RowHeaders
		{
			get { return _grid.RowHeadersVisible ? InheritableBoolean.True : InheritableBoolean.False; }
			set { _grid.RowHeadersVisible = (value != InheritableBoolean.False); }
		}

		/// <summary>
		/// Gets the style settings of the cell editors (kept, not applied).
		/// </summary>
		public EditorsControlStyle EditorsControlStyle { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the group-by box is shown (kept, not applied: this grid doesn't group).
		/// </summary>
		public bool GroupByBoxVisible { get; set; }

		/// <summary>
		/// Gets or sets how the selection is shown when the grid doesn't have the focus (kept, not applied).
		/// </summary>
		public HideSelection HideSelection { get; set; }

		/// <summary>
		/// Gets or sets the visual style (kept, not applied).
		/// </summary>
		public VisualStyle VisualStyle { get; set; }
		#endregion
	}
}
