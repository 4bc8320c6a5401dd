/*
 * Checks the form that shows a DataGrid with a track-bar column in column 1. A slider value is
 * written to the DataTable only when the current cell leaves that row. Moving the slider on the
 * grid's new row adds a row to the table.
 */
using System.Data;
using System.Windows.Forms;
using Dialogs;
using Xunit;

namespace SCDVisualization.Tests
{
	public class FormGridTrackBarTests
	{
		[Fact]
		public void GridShowsRowValuesAndCommitsSliderValue()
		{
			using (FormGridTrackBar form = new FormGridTrackBar())
			{
				form.Show();
				DataGrid grid = (DataGrid)form.Controls[0];
				DataTable table = (DataTable)grid.DataSource;
				// grid[row, column] reads through the grid, so this shows the starting values 50,
				// 25 and 75 of column 1.
				Assert.Equal(new object[] { 50, 25, 75 }, new object[] { grid[0, 1], grid[1, 1], grid[2, 1] });

				DataGridTrackBarColumn column = (DataGridTrackBarColumn)grid.TableStyles[0].GridColumnStyles[1];
				grid.CurrentCell = new DataGridCell(1, 1);
				Assert.Equal(25, column.ColumnTrackBar.Value);
				column.ColumnTrackBar.Value = 40;
				// Moving to another cell commits the slider's 40 to row 1, both in the table and
				// in the grid.
				grid.CurrentCell = new DataGridCell(0, 0);

				Assert.Equal(40, table.Rows[1][1]);
				Assert.Equal(40, grid[1, 1]);

				// The new row's empty slider cell opens at the minimum and its value adds a row.
				grid.CurrentCell = new DataGridCell(3, 1);
				Assert.Equal(0, column.ColumnTrackBar.Value);
				column.ColumnTrackBar.Value = 60;
				grid.CurrentCell = new DataGridCell(0, 0);

				// The value 60 given on the new row turned it into a fourth table row.
				Assert.Equal(4, table.Rows.Count);
				Assert.Equal(60, table.Rows[3][1]);
			}
		}
	}
}
