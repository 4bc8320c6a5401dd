/*
 * Runs the real main window and reaches its private fields through reflection, by field name. The
 * window tests open files through the form's ISCDControl, select the simulation tab to fill the
 * grid, and then drive checked lists, sliders and menu items. Results are checked in the grid's
 * DataTable, the tree and the model. TwoColumnFile adds a second crude column to a copied model
 * file so the grid must keep rows and sliders apart for each column.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SCDVisualization.SCDModel;
using SCDVisualization.SimulationGrid;
using Xunit;

namespace SCDVisualization.Tests
{
	/// <summary>
	/// The main window as Program.Main builds it, with a model file opened through CSCDControl.
	/// </summary>
	public class WindowTests
	{
		private static T Field<T>(FormSCDVisualization form, string name)
		{
			// The field name is only a string, so renaming a field in the form breaks these tests
			// at run time, not at compile time.
			return (T)typeof(FormSCDVisualization).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static FormSCDVisualization OpenWindow(string file, bool simulation)
		{
			FormSCDVisualization form = new FormSCDVisualization();
			form.Show();
			Field<ISCDControl>(form, "_scdControl").OpenFile(file);
			if (simulation)
			{
				// Selecting tab 1, the simulation tab, is what fills the grid in these tests.
				Field<TabControl>(form, "_tabControl").SelectedIndex = 1;
			}
			return form;
		}

		/// <summary>
		/// The test model with a second crude column CDU2: BRENT at 100, pure product IC4, cuts VGO
		/// (ECP 410, 350 to 500) and VR (ECP 850, beyond its upper limit 800).
		/// </summary>
		private static string TwoColumnFile()
		{
			string file = TestFiles.CopyModelFile();
			// Replacing the closing CrudeColumns tag puts CDU2 after CDU1 as the second column.
			File.WriteAllText(file, File.ReadAllText(file).Replace("</CrudeColumns>", "<CCrudeColumn><Name>CDU2</Name>"
				+ "<Feeds><CCrudeFeed><Name>BRENT</Name><FeedTypeID2String>BRENT</FeedTypeID2String><FeedFlow>100</FeedFlow></CCrudeFeed></Feeds>"
				+ "<PureProducts><CPureProduct><Name>IC4</Name></CPureProduct></PureProducts><ProductCuts>"
				+ "<CProductCut><Name>VGO</Name><EcpValue>410</EcpValue><EcpValueLo>350</EcpValueLo><EcpValueUp>500</EcpValueUp></CProductCut>"
				+ "<CProductCut><Name>VR</Name><EcpValue>850</EcpValue><EcpValueLo>600</EcpValueLo><EcpValueUp>800</EcpValueUp></CProductCut>"
				+ "</ProductCuts></CCrudeColumn></CrudeColumns>"));
			return file;
		}

		private static string[] GridColumn(CSCDDataGrid grid, string column)
		{
			DataTable table = grid.DataTableSCD;
			string[] values = new string[table.Rows.Count];
			for (int i = 0; i < values.Length; i++)
			{
				// Grid cells hold padded strings, so they are trimmed before comparison.
				values[i] = ((string)table.Rows[i][column]).Trim();
			}
			return values;
		}

		[Fact]
		public void StartOpensFileIntoTree()
		{
			using (FormSCDVisualization form = OpenWindow(TestFiles.CopyModelFile(), false))
			{
				TreeView tree = Field<CSCDTreeView>(form, "_treeView");
				Assert.Equal("crude", tree.Nodes[0].Text);
				Assert.Equal("Columns (1)", tree.Nodes[0].Nodes[6].Text);
				Assert.Equal("Opened crude.scd", Field<StatusBar>(form, "_statusBar").Text);
				Assert.True(Field<MenuItem>(form, "_simulationMenu").Enabled);
			}
		}

		[Fact]
		public void SimulationTabLoadsGridAndSliderResolves()
		{
			using (FormSCDVisualization form = OpenWindow(TestFiles.CopyModelFile(), true))
			{
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				Assert.Equal(new string[] { "Overhead", "NAPHTHA", "KERO", "DIESEL", "RESID" }, GridColumn(grid, "Cut"));
				// Yields are shown with four decimals; the overhead row reports 3.8.
				Assert.Equal(new string[] { "3.8000", "17.0000", "20.8000", "20.0000", "38.4000" }, GridColumn(grid, "Yield"));
				Assert.Equal("VOL Yield", grid.TableStyles[0].GridColumnStyles[2].HeaderText);

				grid.SetTrackBarValue(3, true, true);
				grid.SetTrackBarValue(3, true, true);
				// Two calls on row 3 move DIESEL's end point from 380 to 400, taking 16.2 from
				// RESID: 20 + 16.2 = 36.2 and 38.4 - 16.2 = 22.2.
				Assert.Equal(new string[] { "17.0000", "20.8000", "36.2000", "22.2000" }, new string[] { GridColumn(grid, "Yield")[1], GridColumn(grid, "Yield")[2], GridColumn(grid, "Yield")[3], GridColumn(grid, "Yield")[4] });
				Assert.Equal("400.0", GridColumn(grid, "ECP")[3]);
			}
		}

		[Fact]
		public void CheckingPropertyAddsItsColumnWithValues()
		{
			using (FormSCDVisualization form = OpenWindow(TestFiles.CopyModelFile(), true))
			{
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				CheckedListBox properties = Field<CheckedListBox>(form, "_propertyList");
				// Checking the second property, ARO, adds an ARO column filled from the model.
				properties.SetItemChecked(1, true);
				Assert.Equal("9.1", GridColumn(grid, "ARO")[1]);
				Assert.Equal(5, grid.VisibleRowCount);
				grid.CurrentCell = new DataGridCell(2, 6);
				// Moving into the new property column keeps the current row.
				Assert.Equal(2, grid.CurrentCell.RowNumber);
				properties.SetItemChecked(1, false);
				// Unchecking removes the column again and keeps all 5 rows.
				Assert.False(grid.DataTableSCD.Columns.Contains("ARO"));
				Assert.Equal(5, grid.DataTableSCD.Rows.Count);
			}
		}

		[Fact]
		public void GridGivesEachColumnItsOwnRowsAndSliders()
		{
			using (FormSCDVisualization form = OpenWindow(TwoColumnFile(), true))
			{
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				// CDU2 gets its own overhead row and cut rows after CDU1's five rows, and the Unit
				// column tells them apart.
				Assert.Equal(new string[] { "Overhead", "NAPHTHA", "KERO", "DIESEL", "RESID", "Overhead", "VGO", "VR" }, GridColumn(grid, "Cut"));
				Assert.Equal(new string[] { "CDU1", "CDU2" }, new string[] { GridColumn(grid, "Unit")[0], GridColumn(grid, "Unit")[5] });
				Assert.Equal(new string[] { "3.8000", "3.0000", "77.0000", "18.0000" }, new string[] { GridColumn(grid, "Yield")[0], GridColumn(grid, "Yield")[5], GridColumn(grid, "Yield")[6], GridColumn(grid, "Yield")[7] });
				// VR shows 850, the value in the file, even though its upper limit is 800.
				Assert.Equal("850.0", GridColumn(grid, "ECP")[7]);

				// The slider drawn at VGO's row moves VGO's end point: MC400 goes to VR.
				TrackBar vgoSlider = (TrackBar)((ArrayList)typeof(CSCDDataGrid).GetField("_trackBars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid))[6];
				vgoSlider.Value = 390;
				typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vgoSlider, new object[] { System.EventArgs.Empty });
				Assert.Equal(new string[] { "390.0", "850.0" }, new string[] { GridColumn(grid, "ECP")[6], GridColumn(grid, "ECP")[7] });
				// MC400's 15 moves: VGO falls from 77 to 62 and VR rises from 18 to 33.
				Assert.Equal(new string[] { "62.0000", "33.0000" }, new string[] { GridColumn(grid, "Yield")[6], GridColumn(grid, "Yield")[7] });

				// A first column without pure products: its first cut has its values and slider,
				// and its picture still has an overhead.
				SCDModel.CCrudeColumn cdu2 = (SCDModel.CCrudeColumn)Field<CSCDModel>(form, "_scdModel").ScdComponent.CrudeColumns[1];
				cdu2.PureProducts.Clear();
				CheckedListBox columns = Field<CheckedListBox>(form, "_columnList");
				columns.SetItemChecked(0, false);
				// With CDU1 unchecked and CDU2 without pure products, only VGO and VR remain, and
				// no overhead row is shown.
				Assert.Equal(new string[] { "VGO", "VR" }, GridColumn(grid, "Cut"));
				Assert.Equal(new string[] { "0.0000", "0.0000" }, new string[] { GridColumn(grid, "SITOP")[0], GridColumn(grid, "ECP Offset")[0] });
				grid.SetTrackBarValue(0, true, true);
				Assert.Equal("400.0", GridColumn(grid, "ECP")[0]);
				// The slider changes both the grid's text and the model's EcpValue.
				Assert.Equal(400, ((CProductCut)cdu2.ProductCuts[0]).EcpValue);

				columns.SelectedIndex = 1;
				using (Bitmap image = new Bitmap(380, 400))
				{
					// Drawing CDU2's picture must succeed even with no pure products.
					Field<CColumnImage>(form, "_columnImage").Draw(Graphics.FromImage(image), 0, 0);
				}
			}
		}

		[Fact]
		public void TreeAddAndRemoveKeepTreeAndSimulationListsInStep()
		{
			using (FormSCDVisualization form = OpenWindow(TestFiles.CopyModelFile(), false))
			{
				CSCDTreeView tree = Field<CSCDTreeView>(form, "_treeView");
				TreeNode properties = tree.Nodes[0].Nodes[1];
				CProperty api = new CProperty();
				api.Name = "API";
				TreeNode added = api.CreateTreeNode();
				// The second argument is a sibling, so the new node goes under that sibling's
				// parent, Properties.
				tree.AddTreeNode(added, properties.Nodes[0]);
				Assert.Same(properties, added.Parent);

				tree.SelectedNode = tree.Nodes[0].Nodes[6].Nodes[0];
				// Removing the only column empties the tree branch, the column list and, once the
				// tab is shown, the grid.
				Field<MenuItem>(form, "_removeItem").PerformClick();
				Assert.Empty(tree.Nodes[0].Nodes[6].Nodes);
				Assert.Empty(Field<CheckedListBox>(form, "_columnList").Items);
				Field<TabControl>(form, "_tabControl").SelectedIndex = 1;
				Assert.Equal(0, Field<CSCDDataGrid>(form, "_grid").DataTableSCD.Rows.Count);
			}
		}

		[Fact]
		public void OpeningAFileFillsTheShownSimulationTabAndTopsTheRecentFiles()
		{
			using (FormSCDVisualization form = OpenWindow(TestFiles.CopyModelFile(), true))
			{
				string second = TestFiles.CopyModelFile();
				Field<ISCDControl>(form, "_scdControl").OpenFile(second);
				// Opening a second file while the simulation tab is shown fills the grid again
				// right away.
				Assert.Equal(5, Field<CSCDDataGrid>(form, "_grid").DataTableSCD.Rows.Count);
				MenuItem fileMenu = Field<MenuItem>(form, "_fileMenu");
				// The first menu item after the recent-files separator is the newest file.
				Assert.Equal(second, fileMenu.MenuItems[Field<MenuItem>(form, "_recentSeparator").Index + 1].Text);

				// Close ends an open cell edit: no edit box of the closed file's grid stays.
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				grid.CurrentCell = new DataGridCell(2, 6);
				// Moving into the property cell opens the grid's text box for editing.
				Assert.Contains(grid.Controls.Cast<Control>(), control => control is TextBox && control.Visible);
				Field<MenuItem>(form, "_closeItem").PerformClick();
				Assert.DoesNotContain(grid.Controls.Cast<Control>(), control => control is TextBox && control.Visible);
			}
		}
	}
}
