/*
 * Hosts the main window and implements ISCDView, so the CSCDControl it creates with itself as the
 * view can fill the tree, switch menu items and clear the grid, while the menu, tree and list
 * handlers forward user actions to that control. On the Model tab the selected tree node's simple
 * property values are listed by reflection, and a microcut property under an assay also gets a
 * chart. The Simulation tab is filled each time it is shown: the checked crude columns and
 * properties decide which rows and property columns the grid loads. After a value edit, feed
 * change or solve, ProcessProperty recomputes the values and the grid rows are rewritten in place.
 * _scdModel is set only by BuildTree, so every handler that reads it depends on a model having
 * been built.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ChartSpace;
using SCDVisualization.Properties;
using SCDVisualization.SCDModel;
using SCDVisualization.SimulationGrid;
using TER_scd;

namespace SCDVisualization
{
	/// <summary>
	/// Main window: the model tree and the simulation grid, column image and charts, driven by
	/// CSCDControl through ISCDView.
	/// </summary>
	public class FormSCDVisualization : System.Windows.Forms.Form, ISCDView
	{
		/// <summary>
		/// Colours for product cuts in the column image, picked by cut index. A sixth cut reuses
		/// the first colour, because 5 % 5 = 0.
		/// </summary>
		private static readonly Color[] CutColors = { Color.DarkMagenta, Color.Blue, Color.Red, Color.Green, Color.Cyan };

		private ISCDControl _scdControl;
		/// <summary>
		/// Set by BuildTree and null before that. RunOnSelectedColumn checks for null, and
		/// TabSelected is kept from running early by the disabled Simulation page.
		/// </summary>
		private CSCDModel _scdModel;

		private MainMenu _mainMenu = new MainMenu();
		private MenuItem _fileMenu = new MenuItem("&File");
		private MenuItem _openItem, _closeItem, _saveItem, _saveAsItem, _savePrunedItem, _saveXLPItem, _saveMicrocutItem;
		/// <summary>
		/// The recent file items are inserted right after this separator and tracked in
		/// _recentItems, so the next rebuild can take them out again.
		/// </summary>
		private MenuItem _recentSeparator = new MenuItem("-");
		private ArrayList _recentItems = new ArrayList();
		private MenuItem _simulationMenu = new MenuItem("&Simulation");
		private ContextMenu _treeMenu = new ContextMenu();
		private MenuItem _addItem, _editItem, _excludeItem, _removeItem;

		private TabControl _tabControl = new TabControl();
		private TabPage _modelPage = new TabPage("Model");
		private TabPage _simulationPage = new TabPage("Simulation");
		private CSCDTreeView _treeView = new CSCDTreeView();
		private ListView _listView = new ListView();
		private ChartControl _microCutChart = new ChartControl();

		private CheckedListBox _columnList = new CheckedListBox();
		private CheckedListBox _propertyList = new CheckedListBox();
		private ComboBox _feedBox = new ComboBox();
		private TextBox _feedFlowBox = new TextBox();
		private CSCDDataGrid _grid = new CSCDDataGrid();
		private Panel _columnPanel = new Panel();
		private ChartControl _simulationChart = new ChartControl();
		private CColumnImage _columnImage = new CColumnImage();
		private StatusBar _statusBar = new StatusBar();

		/// <summary>
		/// A saved size is applied, with its location, only when both its width and height are
		/// positive; otherwise the window keeps the default position and the 1100 by 750 size.
		/// Every file and simulation command except Open starts disabled.
		/// </summary>
		public FormSCDVisualization()
		{
			InitializeComponent();
			_scdControl = new CSCDControl(this);

			if (_scdControl.GetAppSize().Width > 0 && _scdControl.GetAppSize().Height > 0)
			{
				this.StartPosition = FormStartPosition.Manual;
				this.Location = _scdControl.GetAppLocation();
				this.Size = _scdControl.GetAppSize();
			}
			BuildRecentFiles();
			// ClearGrid also disables the Simulation page, which stays disabled until EnableTab.
			ClearGrid();
			DisableClose();
			DisableSave();
			DisableSaveAs();
			DisableSavePruned();
			DisableSaveXLP();
			DisableSaveMicrocut();
			DisableRunSolve();
		}

		/// <summary>
		/// Builds every menu and control in code. Windows Forms docks the controls of one parent
		/// from the last added to the first, so each fill control is added before the edge controls
		/// around it. The left-panel loop walks its array backwards for the same reason, so the
		/// top-docked items appear in array order. Going backwards, the labels take their texts
		/// from the end: the label at index 4 gets "Feed flow", index 2 "Properties" and index 0
		/// "Crude columns".
		/// </summary>
		private void InitializeComponent()
		{
			this.Text = "SCD Visualization";
			this.Size = new Size(1100, 750);

			// File menu
			_openItem = _fileMenu.MenuItems.Add("&Open...", new EventHandler(OpenClick));
			_closeItem = _fileMenu.MenuItems.Add("&Close", new EventHandler(CloseClick));
			_saveItem = _fileMenu.MenuItems.Add("&Save", new EventHandler(SaveClick));
			_saveAsItem = _fileMenu.MenuItems.Add("Save &As...", new EventHandler(SaveAsClick));
			_savePrunedItem = _fileMenu.MenuItems.Add("Save &Pruned...", new EventHandler(SavePrunedClick));
			_saveXLPItem = _fileMenu.MenuItems.Add("Save &XLP...", new EventHandler(SaveXLPClick));
			_saveMicrocutItem = _fileMenu.MenuItems.Add("Save &Microcut", new EventHandler(SaveMicrocutClick));
			_fileMenu.MenuItems.Add(_recentSeparator);
			_fileMenu.MenuItems.Add("-");
			_fileMenu.MenuItems.Add("E&xit", new EventHandler(ExitClick));
			_mainMenu.MenuItems.Add(_fileMenu);

			// Simulation menu
			MenuItem forwardSolveItem = _simulationMenu.MenuItems.Add(Resources.TitleForwardSolve, new EventHandler(ForwardSolveClick));
			forwardSolveItem.Select += new EventHandler(ForwardSolveSelect);
			MenuItem eoSolveItem = _simulationMenu.MenuItems.Add(Resources.TitleEOSolve, new EventHandler(EOSolveClick));
			eoSolveItem.Select += new EventHandler(EOSolveSelect);
			_simulationMenu.MenuItems.Add("&Reset Values", new EventHandler(ResetValuesClick));
			_simulationMenu.MenuItems.Add("S&ync to Model", new EventHandler(SyncClick));
			_mainMenu.MenuItems.Add(_simulationMenu);
			this.Menu = _mainMenu;

			// Model tab: tree with its context menu, the selected object's values, the microcut chart
			_addItem = _treeMenu.MenuItems.Add("&Add", new EventHandler(AddClick));
			_editItem = _treeMenu.MenuItems.Add("&Edit", new EventHandler(EditClick));
			_excludeItem = _treeMenu.MenuItems.Add("E&xclude", new EventHandler(ExcludeClick));
			_removeItem = _treeMenu.MenuItems.Add("&Remove", new EventHandler(RemoveClick));
			ImageList images = new ImageList();
			images.Images.Add(SquareImage(Color.LimeGreen));
			images.Images.Add(SquareImage(Color.Gray));
			_treeView.ImageList = images;
			_treeView.ContextMenu = _treeMenu;
			_treeView.HideSelection = false;
			_treeView.Dock = DockStyle.Left;
			_treeView.Width = 320;
			_treeView.AfterSelect += new TreeViewEventHandler(TreeAfterSelect);
			_treeView.MouseDown += new MouseEventHandler(TreeMouseDown);
			_listView.View = View.Details;
			_listView.Columns.Add("Property", 160, HorizontalAlignment.Left);
			_listView.Columns.Add("Value", 360, HorizontalAlignment.Left);
			_listView.Dock = DockStyle.Fill;
			_microCutChart.Dock = DockStyle.Bottom;
			_microCutChart.Height = 280;
			_microCutChart.Visible = false;
			_modelPage.Controls.Add(_listView);
			_modelPage.Controls.Add(_microCutChart);
			_modelPage.Controls.Add(new Splitter());
			_modelPage.Controls.Add(_treeView);

			// Simulation tab: crude columns, properties and feed flow on the left; grid, column
			// image and chart on the right
			Panel leftPanel = new Panel();
			leftPanel.Dock = DockStyle.Left;
			leftPanel.Width = 200;
			Button feedFlowButton = new Button();
			feedFlowButton.Text = "Set Feed Flow";
			feedFlowButton.Click += new EventHandler(FeedFlowClick);
			Control[] leftControls = { new Label(), _columnList, new Label(), _propertyList, new Label(), _feedBox, _feedFlowBox, feedFlowButton };
			string[] labels = { "Crude columns", "Properties", "Feed flow" };
			for (int i = leftControls.Length - 1, label = labels.Length - 1; i >= 0; i--)
			{
				if (leftControls[i] is Label)
				{
					leftControls[i].Text = labels[label--];
					leftControls[i].Height = 18;
				}
				leftControls[i].Dock = DockStyle.Top;
				leftPanel.Controls.Add(leftControls[i]);
			}
			_columnList.Height = 120;
			_columnList.CheckOnClick = true;
			_columnList.ItemCheck += new ItemCheckEventHandler(ColumnItemCheck);
			_columnList.SelectedIndexChanged += new EventHandler(ColumnSelected);
			_propertyList.Height = 120;
			_propertyList.CheckOnClick = true;
			_propertyList.ItemCheck += new ItemCheckEventHandler(PropertyItemCheck);
			_feedBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_feedBox.SelectedIndexChanged += new EventHandler(FeedSelected);

			_grid.Dock = DockStyle.Top;
			_grid.Height = 260;
			_grid.ProductValueChanged += new ProductValueChangedEventHandler(GridProductValueChanged);
			_grid.MouseDown += new MouseEventHandler(_grid.dataGrid_MouseDown);
			_grid.CurrentCellChanged += new EventHandler(GridCurrentCellChanged);
			_columnPanel.Dock = DockStyle.Left;
			_columnPanel.Width = 380;
			_columnPanel.BackColor = Color.White;
			_columnPanel.Paint += new PaintEventHandler(ColumnPanelPaint);
			_columnPanel.Resize += new EventHandler(ColumnPanelResize);
			_simulationChart.Dock = DockStyle.Fill;
			_simulationPage.Controls.Add(_simulationChart);
			_simulationPage.Controls.Add(_columnPanel);
			_simulationPage.Controls.Add(_grid);
			_simulationPage.Controls.Add(leftPanel);

			_tabControl.Dock = DockStyle.Fill;
			_tabControl.TabPages.Add(_modelPage);
			_tabControl.TabPages.Add(_simulationPage);
			_tabControl.SelectedIndexChanged += new EventHandler(TabSelected);
			_statusBar.Text = "Ready";
			this.Controls.Add(_tabControl);
			this.Controls.Add(_statusBar);
			this.Closing += new System.ComponentModel.CancelEventHandler(WindowClosing);
		}

		/// <summary>
		/// Draws a 12-pixel square, 2 pixels in from each edge of a 16 by 16 bitmap, for the tree's
		/// image list.
		/// </summary>
		private static Bitmap SquareImage(Color color)
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.FillRectangle(new SolidBrush(color), 2, 2, 12, 12);
			}
			return image;
		}

		#region ISCDView

		/// <summary>
		/// Keeps the model for later handlers, titles the window with its file, and refills both
		/// Simulation lists from the model.
		/// </summary>
		public void BuildTree(CSCDModel scdModel)
		{
			_scdModel = scdModel;
			_treeView.InitializeTree(scdModel, _listView);
			_treeView.Nodes[0].Expand();
			this.Text = "SCD Visualization - " + scdModel.ScdFile;
			_columnList.Items.Clear();
			foreach (CCrudeColumn column in scdModel.ScdComponent.CrudeColumns)
			{
				// Columns start checked, so the grid loads all of them when the Simulation tab is
				// first shown.
				_columnList.Items.Add(column.Name, true);
			}
			_propertyList.Items.Clear();
			foreach (CProperty property in scdModel.ScdComponent.Properties)
			{
				_propertyList.Items.Add(property.Name, false);
			}
			// Properties start unchecked, so the grid's property set is emptied to match them.
			_grid.ClearProperties();
		}

		public void ClearTree()
		{
			_treeView.Nodes.Clear();
			_listView.Items.Clear();
			_microCutChart.Visible = false;
			this.Text = "SCD Visualization";
		}

		public void ClearGrid()
		{
			// With the page disabled, TabSelected does nothing until EnableTab turns the page back
			// on.
			_simulationPage.Enabled = false;
			// An open cell edit would stay on the emptied grid.
			DataGridCell cell = _grid.CurrentCell;
			_grid.EndEdit(_grid.TableStyles[0].GridColumnStyles[cell.ColumnNumber], cell.RowNumber, true);
			_grid.ClearProperties();
			_grid.InitializeGrid();
			_columnList.Items.Clear();
			_propertyList.Items.Clear();
			_feedBox.Items.Clear();
			_columnImage.ClearProductCuts();
			_columnPanel.Invalidate();
			_simulationChart.Data = null;
		}

		public void EnableTab()
		{
			_simulationPage.Enabled = true;
			// A file opened while the Simulation tab is shown fills it at once.
			TabSelected(_tabControl, EventArgs.Empty);
		}

		public void UpdateViewStatus(string status)
		{
			_statusBar.Text = status;
		}

		public void AddRecentFile(string scdFileName)
		{
			// The argument is not read; the whole recent list is rebuilt from the control's
			// GetRecentFiles.
			BuildRecentFiles();
		}

		public void EnableFileOpen()
		{
			_openItem.Enabled = true;
		}

		public void DisableFileOpen()
		{
			_openItem.Enabled = false;
		}

		public void EnableClose()
		{
			_closeItem.Enabled = true;
		}

		public void DisableClose()
		{
			_closeItem.Enabled = false;
		}

		public void EnableSave()
		{
			_saveItem.Enabled = true;
		}

		public void DisableSave()
		{
			_saveItem.Enabled = false;
		}

		public void EnableSaveAs()
		{
			_saveAsItem.Enabled = true;
		}

		public void DisableSaveAs()
		{
			_saveAsItem.Enabled = false;
		}

		public void EnableSavePruned()
		{
			_savePrunedItem.Enabled = true;
		}

		public void DisableSavePruned()
		{
			_savePrunedItem.Enabled = false;
		}

		public void EnableSaveXLP()
		{
			_saveXLPItem.Enabled = true;
		}

		public void DisableSaveXLP()
		{
			_saveXLPItem.Enabled = false;
		}

		public void EnableSaveMicrocut()
		{
			_saveMicrocutItem.Enabled = true;
		}

		public void DisableSaveMicrocut()
		{
			_saveMicrocutItem.Enabled = false;
		}

		public void EnableRunSolve()
		{
			// Solve, reset and sync are all in this menu, so the whole menu is switched at once.
			_simulationMenu.Enabled = true;
		}

		public void DisableRunSolve()
		{
			_simulationMenu.Enabled = false;
		}

		public void EnableAdd()
		{
			_addItem.Enabled = true;
		}

		public void DisableAdd()
		{
			_addItem.Enabled = false;
		}

		public void EnableEdit()
		{
			_editItem.Enabled = true;
		}

		public void DisableEdit()
		{
			_editItem.Enabled = false;
		}

		public void EnableExclude()
		{
			_excludeItem.Enabled = true;
		}

		public void DisableExclude()
		{
			_excludeItem.Enabled = false;
		}

		public void CheckExclude()
		{
			// A check mark means the selected node is currently excluded; ExcludeClick reads the
			// mark to decide which state to set.
			_excludeItem.Checked = true;
		}

		public void UnCheckExclude()
		{
			_excludeItem.Checked = false;
		}

		public void EnableRemove()
		{
			_removeItem.Enabled = true;
		}

		public void DisableRemove()
		{
			_removeItem.Enabled = false;
		}

		#endregion

		#region File menu

		private void BuildRecentFiles()
		{
			// The old recent items are removed first, so rebuilding does not duplicate them.
			foreach (MenuItem item in _recentItems)
			{
				_fileMenu.MenuItems.Remove(item);
			}
			_recentItems.Clear();
			// The queue keeps the newest file last; each one goes in above the older ones.
			foreach (CScdFile scdFile in _scdControl.GetRecentFiles())
			{
				// The menu text is the full path, which RecentFileClick passes back to OpenFile.
				MenuItem item = new MenuItem(Path.Combine(scdFile.ScdDir, scdFile.ScdFile), new EventHandler(RecentFileClick));
				_fileMenu.MenuItems.Add(_recentSeparator.Index + 1, item);
				_recentItems.Add(item);
			}
		}

		private void OpenClick(object sender, EventArgs e)
		{
			_scdControl.OpenFile();
		}

		private void RecentFileClick(object sender, EventArgs e)
		{
			_scdControl.OpenFile(((MenuItem)sender).Text);
		}

		private void CloseClick(object sender, EventArgs e)
		{
			_scdControl.Close();
		}

		private void SaveClick(object sender, EventArgs e)
		{
			_scdControl.SaveFile();
		}

		private void SaveAsClick(object sender, EventArgs e)
		{
			_scdControl.SaveAsFile();
			// The title is read from the model after the save, so a new file name chosen during
			// Save As appears in it.
			this.Text = "SCD Visualization - " + _scdModel.ScdFile;
		}

		private void SavePrunedClick(object sender, EventArgs e)
		{
			_scdControl.SavePrunedFile();
		}

		private void SaveXLPClick(object sender, EventArgs e)
		{
			_scdControl.SaveXLP();
		}

		private void SaveMicrocutClick(object sender, EventArgs e)
		{
			// Only the checked crude columns go to the microcut save, by name and in list order.
			string[] names = new string[_columnList.CheckedItems.Count];
			_columnList.CheckedItems.CopyTo(names, 0);
			_scdControl.SaveMicrocutFile(names);
		}

		private void ExitClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Location and size are stored only in the normal state, so closing while maximized or
			// minimized keeps the last normal bounds. The model is closed on every window close,
			// including Exit.
			if (this.WindowState == FormWindowState.Normal)
			{
				_scdControl.SetAppLocation(this.Location);
				_scdControl.SetAppSize(this.Size);
			}
			_scdControl.Close();
		}

		#endregion

		#region Model tab

		private void TreeMouseDown(object sender, MouseEventArgs e)
		{
			// A right click selects the node under the pointer before the context menu opens, so
			// TreeAfterSelect has the control rebuild the menu for that node and the menu handlers
			// act on it.
			if (e.Button == MouseButtons.Right && _treeView.GetNodeAt(e.X, e.Y) != null)
			{
				_treeView.SelectedNode = _treeView.GetNodeAt(e.X, e.Y);
			}
		}

		/// <summary>
		/// For a model object, each public property whose value is null, a string, a primitive or a
		/// double array is listed, and any other type is skipped. A double array such as {1.5, 2}
		/// is shown as "1.5, 2".
		/// </summary>
		private void TreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			_scdControl.BuildContextMenu(e.Node);
			_listView.Items.Clear();
			if (e.Node.Tag is CSCDBase)
			{
				foreach (PropertyInfo property in e.Node.Tag.GetType().GetProperties())
				{
					object value = property.GetValue(e.Node.Tag, null);
					if (value is double[])
					{
						value = string.Join(", ", Array.ConvertAll((double[])value, new Converter<double, string>(Convert.ToString)));
					}
					if (value == null || value is string || value.GetType().IsPrimitive || value is double[])
					{
						_listView.Items.Add(property.Name).SubItems.Add(value != null ? value.ToString() : "");
					}
				}
			}
			CMicroCutProperty microCutProperty = e.Node.Tag as CMicroCutProperty;
			// The chart is shown only for a microcut property whose grandparent node holds an
			// assay. The grandparent is read only after the property test succeeds.
			_microCutChart.Visible = microCutProperty != null && e.Node.Parent.Parent.Tag is CAssay;
			if (_microCutChart.Visible)
			{
				string assay = ((CAssay)e.Node.Parent.Parent.Tag).Name;
				_microCutChart.Title = assay + " " + microCutProperty.Name;
				_microCutChart.Data = _scdControl.GetMicroCutChartData(assay, microCutProperty.Name);
			}
		}

		/// <summary>
		/// The owner is the nearest ancestor of the selected node whose Tag is a model object, so
		/// grouping nodes are skipped; with nothing selected, both current and owner are null. The
		/// new node goes under the selected node, and a new column or property also goes into the
		/// Simulation lists.
		/// </summary>
		private void AddClick(object sender, EventArgs e)
		{
			TreeNode current = _treeView.SelectedNode;
			TreeNode owner = current != null ? current.Parent : null;
			while (owner != null && !(owner.Tag is CSCDBase))
			{
				owner = owner.Parent;
			}
			TreeNode added = _scdControl.Add(current, owner);
			if (added != null)
			{
				_treeView.AddTreeNode(added, current);
				UpdateSimulationLists((CSCDBase)added.Tag, true);
			}
		}

		/// <summary>
		/// Keeps the Simulation tab's crude column and property lists in step with an object that
		/// the tree adds to or removes from the model.
		/// </summary>
		private void UpdateSimulationLists(CSCDBase scdObject, bool added)
		{
			// Objects that are neither columns nor properties have no list and are ignored.
			CheckedListBox list = scdObject is CCrudeColumn ? _columnList : scdObject is CProperty ? _propertyList : null;
			if (list != null && added)
			{
				// New columns are added checked, as in BuildTree, and new properties unchecked.
				// Removal matches by name text, so it takes out the first item with that name.
				list.Items.Add(scdObject.Name, list == _columnList);
			}
			else if (list != null)
			{
				list.Items.Remove(scdObject.Name);
			}
		}

		private void EditClick(object sender, EventArgs e)
		{
			TreeNode current = _treeView.SelectedNode;
			if (current != null)
			{
				// Edit can replace the node through ref, so the details list is rebuilt from the
				// node it hands back.
				_scdControl.Edit(ref current, current.Parent);
				TreeAfterSelect(_treeView, new TreeViewEventArgs(current));
			}
		}

		private void ExcludeClick(object sender, EventArgs e)
		{
			TreeNode current = _treeView.SelectedNode;
			if (current != null)
			{
				// The check mark holds the current state, so a click flips it: a checked
				// (excluded) object goes back to active, and an unchecked one becomes excluded.
				int state = (int)(_excludeItem.Checked ? TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE : TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE);
				_scdControl.SetConfigState(state, ref current);
				TreeAfterSelect(_treeView, new TreeViewEventArgs(current));
			}
		}

		private void RemoveClick(object sender, EventArgs e)
		{
			TreeNode current = _treeView.SelectedNode;
			// The node leaves the tree and the lists only when the control reports no error.
			if (current != null && current.Tag is CSCDBase && _scdControl.Remove((CSCDBase)current.Tag) == (int)CSCDModelErrors.SCD_No_Error)
			{
				UpdateSimulationLists((CSCDBase)current.Tag, false);
				current.Remove();
			}
		}

		#endregion

		#region Simulation tab

		private void TabSelected(object sender, EventArgs e)
		{
			// Each time the Simulation tab is shown, the grid is rebuilt from the model and
			// reloaded with the current column and property checks, and then the feed list, column
			// image and chart are redrawn for the selected column. Showing the Model tab does
			// nothing here.
			if (_tabControl.SelectedTab == _simulationPage && _simulationPage.Enabled)
			{
				_scdControl.BuildGrid();
				_grid.YieldBasis = _scdModel.ScdComponent.YieldBasis;
				_scdControl.UpdateGrid(GetCheckedColumns(null));
				ReloadGrid(GetCheckedColumns(null), GetCheckedItems(_propertyList, null));
				ColumnSelected(_columnList, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The checked crude columns, with the check that e is about to make.
		/// </summary>
		private ArrayList GetCheckedColumns(ItemCheckEventArgs e)
		{
			ArrayList columns = new ArrayList();
			foreach (string name in GetCheckedItems(_columnList, e))
			{
				// A name with no matching column adds null to the result.
				columns.Add(FindColumn(name));
			}
			return columns;
		}

		/// <summary>
		/// A linear search by name in which the first match wins; an unknown or null name gives
		/// null.
		/// </summary>
		private CCrudeColumn FindColumn(string name)
		{
			foreach (CCrudeColumn column in _scdModel.ScdComponent.CrudeColumns)
			{
				if (column.Name == name)
				{
					return column;
				}
			}
			return null;
		}

		/// <summary>
		/// ItemCheck fires before the list changes its state, so the row being clicked uses
		/// e.NewValue while every other row uses its current check. For example, with A checked and
		/// B being checked, the result is A and B; with e null, only current checks count.
		/// </summary>
		private static ArrayList GetCheckedItems(CheckedListBox list, ItemCheckEventArgs e)
		{
			ArrayList items = new ArrayList();
			for (int i = 0; i < list.Items.Count; i++)
			{
				if (e != null && e.Index == i ? e.NewValue == CheckState.Checked : list.GetItemChecked(i))
				{
					items.Add(list.Items[i]);
				}
			}
			return items;
		}

		/// <summary>
		/// Fills the property values of the columns and loads them into the grid.
		/// </summary>
		private void ReloadGrid(ArrayList columns, ArrayList propertyNames)
		{
			// Values are computed before LoadDataTable reads them into the table, and RebindGrid
			// then makes the grid show the new rows.
			_scdControl.ProcessProperty(propertyNames, columns);
			_grid.LoadDataTable(columns);
			RebindGrid();
			_columnPanel.Invalidate();
		}

		/// <summary>
		/// Mono's DataGrid misses the rows of a bound table that was emptied and filled again, and
		/// leaves flags set that stop it from taking a current cell after that. Binding it again with
		/// those flags cleared makes it show and select the rows; where the fields do not exist, only
		/// the binding is renewed.
		/// </summary>
		private void RebindGrid()
		{
			// Clearing the source first turns the later assignment of the same table into a real
			// rebind.
			_grid.DataSource = null;
			foreach (string name in new string[] { "setting_current_cell", "from_positionchanged_handler", "is_editing" })
			{
				FieldInfo field = typeof(DataGrid).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
				if (field != null)
				{
					field.SetValue(_grid, false);
				}
			}
			_grid.DataSource = _grid.DataTableSCD;
		}

		/// <summary>
		/// The crude column selected in the list, else the first checked one.
		/// </summary>
		private CCrudeColumn GetSelectedColumn()
		{
			// The selected column is returned even when it is unchecked.
			CCrudeColumn selected = FindColumn((string)_columnList.SelectedItem);
			ArrayList columns = GetCheckedColumns(null);
			return selected != null || columns.Count == 0 ? selected : (CCrudeColumn)columns[0];
		}

		private void ColumnItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Checks changed while another tab is shown are picked up by TabSelected, which
			// reloads from all the checks when the tab is shown.
			if (_tabControl.SelectedTab != _simulationPage)
			{
				return;
			}
			ArrayList columns = GetCheckedColumns(e);
			_scdControl.UpdateGrid(columns);
			ReloadGrid(columns, GetCheckedItems(_propertyList, null));
		}

		private void PropertyItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The grid's property columns are changed first, and then ReloadGrid recomputes the
			// values with the pending check counted.
			string name = (string)_propertyList.Items[e.Index];
			if (e.NewValue == CheckState.Checked)
			{
				_grid.AddProperty(name);
			}
			else
			{
				_grid.RemoveProperty(name);
			}
			ReloadGrid(GetCheckedColumns(null), GetCheckedItems(_propertyList, e));
		}

		private void ColumnSelected(object sender, EventArgs e)
		{
			// Refills the feed list, the column image and the charge stream chart for the selected
			// column; with no column, the list and image stay empty. The feeds are joined for the
			// image, so feeds F1 and F2 show as "F1 + F2", followed by an overhead row and one
			// coloured line per product cut.
			CCrudeColumn column = GetSelectedColumn();
			_feedBox.Items.Clear();
			_columnImage.ClearProductCuts();
			if (column != null)
			{
				string feedNames = "";
				foreach (CCrudeFeed feed in column.Feeds)
				{
					_feedBox.Items.Add(feed.Name);
					feedNames += (feedNames.Length > 0 ? " + " : "") + feed.Name;
				}
				if (_feedBox.Items.Count > 0)
				{
					// Moving from no selection to the first feed fires FeedSelected, which fills
					// in the feed flow box.
					_feedBox.SelectedIndex = 0;
				}
				_columnImage.AddFeedName(feedNames, Color.Black);
				_columnImage.AddOverHead(CSCDDataGrid.RowNameOverhead, Color.Black);
				for (int i = 0; i < column.ProductCuts.Count; i++)
				{
					_columnImage.AddProductCut(((CProductCut)column.ProductCuts[i]).Name, CutColors[i % CutColors.Length]);
				}
				_simulationChart.Title = "Charge stream " + column.Name;
				_simulationChart.Data = _scdControl.GetChargeStreamChartData(column);
			}
			_columnPanel.Invalidate();
		}

		private void FeedSelected(object sender, EventArgs e)
		{
			CCrudeColumn column = GetSelectedColumn();
			if (column != null && _feedBox.SelectedIndex >= 0)
			{
				// The combo box lists column.Feeds in the same order, so the combo index picks the
				// matching feed.
				_feedFlowBox.Text = ((CCrudeFeed)column.Feeds[_feedBox.SelectedIndex]).FeedFlow.ToString();
			}
		}

		private void FeedFlowClick(object sender, EventArgs e)
		{
			CCrudeColumn column = GetSelectedColumn();
			double feedFlow;
			if (column == null || _feedBox.SelectedItem == null)
			{
				return;
			}
			if (!double.TryParse(_feedFlowBox.Text, out feedFlow))
			{
				// The text is parsed in the current culture, and nothing is written while it fails
				// to parse.
				MessageBox.Show(Resources.ValueIsNaN, Resources.EditValueError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// After the flow is stored, the grid values are recomputed and ColumnSelected redraws
			// the column. That also moves the feed box back to the first feed.
			_scdControl.UpdateFeedValue(column.Name, (string)_feedBox.SelectedItem, feedFlow);
			UpdateGridValues();
			ColumnSelected(_columnList, EventArgs.Empty);
		}

		private void GridProductValueChanged(object sender, ProductValueChangedEventArgs e)
		{
			// Each of the four editable value columns maps to its own update call; an edit in any
			// other column only refreshes the values.
			switch (e.ValueName)
			{
				case CSCDDataTable.ColumnName_ECP:
					_scdControl.UpdateProductECPValue(e.ProductCutName, e.ProductCutValue);
					break;
				case CSCDDataTable.ColumnName_SITOP:
					_scdControl.UpdateProductSITOPValue(e.ProductCutName, e.ProductCutValue);
					break;
				case CSCDDataTable.ColumnName_SIBOT:
					_scdControl.UpdateProductSIBOTValue(e.ProductCutName, e.ProductCutValue);
					break;
				case CSCDDataTable.ColumnName_ECPOFFSET:
					_scdControl.UpdateProductECPOFFSETValue(e.ProductCutName, e.ProductCutValue);
					break;
			}
			UpdateGridValues();
			// A value edit does not move the current cell, so the chart for the current row is
			// redrawn directly.
			GridCurrentCellChanged(_grid, EventArgs.Empty);
		}

		/// <summary>
		/// Refreshes the values of the rows in place after a solve.
		/// </summary>
		private void UpdateGridValues()
		{
			// Unlike ReloadGrid, this keeps the loaded rows and the binding and only rewrites
			// their values.
			ArrayList columns = GetCheckedColumns(null);
			_scdControl.ProcessProperty(GetCheckedItems(_propertyList, null), columns);
			// An open cell edit would keep showing the old value.
			DataGridCell cell = _grid.CurrentCell;
			_grid.EndEdit(_grid.TableStyles[0].GridColumnStyles[cell.ColumnNumber], cell.RowNumber, true);
			_grid.UpdateDataTable(columns);
			_columnPanel.Invalidate();
		}

		/// <summary>
		/// Shows the product cut chart of the grid's current row.
		/// </summary>
		private void GridCurrentCellChanged(object sender, EventArgs e)
		{
			int row = _grid.CurrentCell.RowNumber;
			// A current row outside the table, as on an empty grid, leaves the chart unchanged.
			if (row < 0 || row >= _grid.DataTableSCD.Rows.Count)
			{
				return;
			}
			// Each row holds the names of its crude column and product cut; the cut is looked up
			// by name within that column, and if nothing matches, the chart stays as it was.
			string unit = (string)_grid.DataTableSCD.Rows[row][CSCDDataTable.ColumnName_CrudeColumn];
			string cut = (string)_grid.DataTableSCD.Rows[row][CSCDDataTable.ColumnName_Name];
			CCrudeColumn column = FindColumn(unit);
			foreach (CProductCut productCut in column.ProductCuts)
			{
				if (productCut.Name == cut)
				{
					_simulationChart.Title = "Product cut " + cut;
					_simulationChart.Data = _scdControl.GetProductCutChartData(column, productCut);
				}
			}
		}

		private void ColumnPanelResize(object sender, EventArgs e)
		{
			// The image reads the panel size when it draws, and Invalidate repaints it at the new
			// size.
			_columnImage.CurrentPanelHeight = _columnPanel.Height;
			_columnImage.CurrentPanelWidth = _columnPanel.Width;
			_columnPanel.Invalidate();
		}

		private void ColumnPanelPaint(object sender, PaintEventArgs e)
		{
			// The size is set again before every draw, because the panel is also repainted after
			// changes that are not resizes.
			_columnImage.CurrentPanelHeight = _columnPanel.Height;
			_columnImage.CurrentPanelWidth = _columnPanel.Width;
			_columnImage.Draw(e.Graphics, 0, 0);
		}

		#endregion

		#region Simulation menu

		private void ForwardSolveClick(object sender, EventArgs e)
		{
			RunOnSelectedColumn(new SolveCall(_scdControl.Solve));
		}

		private void EOSolveClick(object sender, EventArgs e)
		{
			RunOnSelectedColumn(new SolveCall(_scdControl.EOSolve));
		}

		private void ResetValuesClick(object sender, EventArgs e)
		{
			RunOnSelectedColumn(new SolveCall(_scdControl.ResetValues));
		}

		private void SyncClick(object sender, EventArgs e)
		{
			_scdControl.SyncSimulationToModel();
		}

		private void ForwardSolveSelect(object sender, EventArgs e)
		{
			// Select fires while the item is highlighted, so the status bar describes the solve
			// before the user chooses it.
			_statusBar.Text = Resources.InfoMessageForwardSolve;
		}

		private void EOSolveSelect(object sender, EventArgs e)
		{
			_statusBar.Text = Resources.InfoMessageEOSolve;
		}

		/// <summary>
		/// Solve, EOSolve and ResetValues on the control all take a crude column name, so one
		/// helper serves all three menu items.
		/// </summary>
		private delegate void SolveCall(string crudeColumn);

		private void RunOnSelectedColumn(SolveCall solveCall)
		{
			// Acts on the selected column, or else the first checked one, and does nothing when no
			// model is loaded or no column is found. The grid values are refreshed here only while
			// the Simulation tab is showing; otherwise TabSelected reloads them when that tab is
			// shown.
			CCrudeColumn column = _scdModel != null ? GetSelectedColumn() : null;
			if (column != null)
			{
				solveCall(column.Name);
				if (_tabControl.SelectedTab == _simulationPage)
				{
					UpdateGridValues();
				}
			}
		}

		#endregion
	}
}
