/*
 * Builds a form whose grid shows a three-row table with a text column and an integer column drawn
 * through DataGridTrackBarColumn. The constructor runs designer setup first so dataGrid1 exists,
 * then fills dtBaseData, then installs the column styles and binds the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace Dialogs
{
	/// <summary>
	/// Summary description for FormGridTrackBar.
	/// </summary>
	public class FormGridTrackBar : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.ComponentModel.Container components = null;
		private DataTable dtBaseData = null;

		public FormGridTrackBar()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			GetCrazyWithTheTable();
			// Must follow GetCrazyWithTheTable, because the grid binds to dtBaseData, which is
			// null before then.
			GetGoofyWithTheGrid();
		}

		private void GetCrazyWithTheTable()
		{
			dtBaseData = new DataTable();
			// Create columns
			dtBaseData.Columns.Add("Text", typeof(String));
			// The integer values stored here (50, 25, 75) are what the track bar column displays.
			dtBaseData.Columns.Add("TrackBar", typeof(Int32));
			// create data by adding rows
			DataRow drnew = dtBaseData.NewRow();
			drnew[0] = "One";
			drnew[1] = 50;
			dtBaseData.Rows.Add(drnew);
			drnew = dtBaseData.NewRow();
			drnew[0] = "Two";
			drnew[1] = 25;
			dtBaseData.Rows.Add(drnew);
			drnew = dtBaseData.NewRow();
			drnew[0] = "Three";
			drnew[1] = 75;
			dtBaseData.Rows.Add(drnew);
		}

		private void GetGoofyWithTheGrid()
		{
			DataGridColumnStyle tsText = new DataGridTextBoxColumn();
			tsText.MappingName = "Text";
			tsText.Width = 100;
			DataGridTrackBarColumn tsTrackBar = new DataGridTrackBarColumn();
			// Each MappingName must equal a DataTable column name for the grid to pair the style
			// with that column.
			tsTrackBar.MappingName = "TrackBar";
			tsTrackBar.Width = 200;
			DataGridTableStyle dgts = new DataGridTableStyle();
			dgts.GridColumnStyles.Clear();
			dgts.GridColumnStyles.Add(tsText);
			dgts.GridColumnStyles.Add(tsTrackBar);
			dataGrid1.TableStyles.Clear();
			dataGrid1.TableStyles.Add(dgts);
			// The grid is bound last, after its single table style is in place.
			dataGrid1.DataSource = dtBaseData;
		}
		#region Windows Form Designer generated code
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGridTrackBar));
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			resources.ApplyResources(this.dataGrid1, "dataGrid1");
			this.dataGrid1.DataMember = "";
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Name = "dataGrid1";
			// 
			// FormGridTrackBar
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dataGrid1);
			this.Name = "FormGridTrackBar";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
