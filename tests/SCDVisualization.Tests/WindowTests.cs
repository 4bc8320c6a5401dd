using System.Data;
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
			return (T)typeof(FormSCDVisualization).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static FormSCDVisualization OpenWindow(bool simulation)
		{
			FormSCDVisualization form = new FormSCDVisualization();
			form.Show();
			Field<ISCDControl>(form, "_scdControl").OpenFile(TestFiles.CopyModelFile());
			if (simulation)
			{
				Field<TabControl>(form, "_tabControl").SelectedIndex = 1;
			}
			return form;
		}

		private static string[] GridColumn(CSCDDataGrid grid, string column)
		{
			DataTable table = grid.DataTableSCD;
			string[] values = new string[table.Rows.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = ((string)table.Rows[i][column]).Trim();
			}
			return values;
		}

		[Fact]
		public void StartOpensFileIntoTree()
		{
			using (FormSCDVisualization form = OpenWindow(false))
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
			using (FormSCDVisualization form = OpenWindow(true))
			{
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				Assert.Equal(new string[] { "Overhead", "NAPHTHA", "KERO", "DIESEL", "RESID" }, GridColumn(grid, "Cut"));
				Assert.Equal(new string[] { "3.8000", "17.0000", "20.8000", "20.0000", "38.4000" }, GridColumn(grid, "Yield"));
				Assert.Equal("VOL Yield", grid.TableStyles[0].GridColumnStyles[2].HeaderText);

				grid.SetTrackBarValue(3, true, true);
				grid.SetTrackBarValue(3, true, true);
				Assert.Equal(new string[] { "17.0000", "20.8000", "36.2000", "22.2000" }, new string[] { GridColumn(grid, "Yield")[1], GridColumn(grid, "Yield")[2], GridColumn(grid, "Yield")[3], GridColumn(grid, "Yield")[4] });
				Assert.Equal("400.0", GridColumn(grid, "ECP")[3]);
			}
		}

		[Fact]
		public void CheckingPropertyAddsItsColumnWithValues()
		{
			using (FormSCDVisualization form = OpenWindow(true))
			{
				CSCDDataGrid grid = Field<CSCDDataGrid>(form, "_grid");
				CheckedListBox properties = Field<CheckedListBox>(form, "_propertyList");
				properties.SetItemChecked(1, true);
				Assert.Equal("9.1", GridColumn(grid, "ARO")[1]);
				Assert.Equal(5, grid.VisibleRowCount);
				grid.CurrentCell = new DataGridCell(2, 6);
				Assert.Equal(2, grid.CurrentCell.RowNumber);
				properties.SetItemChecked(1, false);
				Assert.False(grid.DataTableSCD.Columns.Contains("ARO"));
				Assert.Equal(5, grid.DataTableSCD.Rows.Count);
			}
		}
	}
}
