using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
	/// <summary>
	/// Grid column that edits an integer cell with a TrackBar laid over the cell's text box instead
	/// of typing.
	/// </summary>
	public class DataGridTrackBarColumn : DataGridTextBoxColumn {
		public TrackBar ColumnTrackBar;

		private CurrencyManager _source = null;
		private int _rowNum;
		private bool _isEditing = false;

		public static int _RowCount;
		
		public DataGridTrackBarColumn() : base() {
			_RowCount = -1;
			ColumnTrackBar = new TrackBar();
			ColumnTrackBar.Height = 15;
			// The slider range is 0 to 1000. Edit converts the cell text to int and assigns it, so
			// a value outside this range throws there; text that is not a number, such as the new
			// row's empty cell, opens the slider at its minimum.
			ColumnTrackBar.SetRange(0,1000);
			ColumnTrackBar.TickStyle = TickStyle.None;
			ColumnTrackBar.Leave += new System.EventHandler(LeaveTrackBar);
			ColumnTrackBar.ValueChanged += new System.EventHandler(TrackBarValueChanged);
		}
		
		private void HandleScroll(System.Object sender, System.EventArgs e) {
			if (ColumnTrackBar.Visible) {
				ColumnTrackBar.Hide();
			}
		}
		
		/// <summary>
		/// The hidden text box follows the slider, so the grid sees the row as changed and keeps a
		/// new row that takes a value from the slider.
		/// </summary>
		private void TrackBarValueChanged(System.Object sender, System.EventArgs e) {
			TextBox.Text = ColumnTrackBar.Value.ToString();
		}

		/// <summary>
		/// Writes the slider value back if an edit is open, then hides the slider and detaches the
		/// scroll handler that Edit attached.
		/// </summary>
		private void LeaveTrackBar(System.Object sender, System.EventArgs e) {
			if (_isEditing) {
				SetColumnValueAtRow(_source, _rowNum, ColumnTrackBar.Value);
				_isEditing = false;
				Invalidate();
			}
			ColumnTrackBar.Hide();
			DataGridTableStyle.DataGrid.Scroll -= new System.EventHandler(HandleScroll);
		}
		
		
		/// <summary>
		/// base.Edit runs first so the text box is placed on the cell bounds; the slider then takes
		/// its parent, position and width, and the text box is hidden.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {

			if (ReadOnly) return;

			// the purpose of doing this first is to compute the text bounds in the original column
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
			
			_rowNum = rowNum;
			_source = source;
			_isEditing = true;
			
			ColumnTrackBar.Parent = TextBox.Parent;
			ColumnTrackBar.Location = TextBox.Location;
			ColumnTrackBar.Size = new Size(TextBox.Size.Width, ColumnTrackBar.Size.Height);
			TextBox.Visible = false;
			ColumnTrackBar.Visible = true;

			int value;
			ColumnTrackBar.Value = int.TryParse(TextBox.Text, out value) ? value : ColumnTrackBar.Minimum;
			
			// While editing, any grid scroll hides the slider so it does not float over the wrong
			// row.
			DataGridTableStyle.DataGrid.Scroll += new System.EventHandler(HandleScroll);
			
			ColumnTrackBar.BringToFront();
			ColumnTrackBar.Focus();
		}
		
		protected override bool Commit(CurrencyManager dataSource,int rowNum) {
			if (_isEditing) {
				_isEditing = false;
				SetColumnValueAtRow(dataSource,rowNum,ColumnTrackBar.Value);
			}

			return true;

		}
		
		protected override void ConcedeFocus() {
			System.Console.WriteLine("ConcedeFocus");
			base.ConcedeFocus();
		}
		
		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum) {
			return base.GetColumnValueAtRow(source, rowNum);
		}
		
		protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value) {
			base.SetColumnValueAtRow(source, rowNum, ColumnTrackBar.Value);
		}
	}
}
