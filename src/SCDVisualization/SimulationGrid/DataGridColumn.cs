using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization.SimulationGrid
{
	/// <summary>
	/// The purpose of this column is to make the grid read-only
	/// </summary>
	public class DataGridReadOnlyTextBoxColumn : DataGridTextBoxColumn 
	{
        private Color[] _chartColors = new Color[6];

        /// <summary>
        /// Draws the cut names in a colour that repeats every five cuts.
        /// An "Overhead" cut is drawn in black and is not counted in the colour sequence.
        /// All other columns are drawn as usual.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bounds"></param>
        /// <param name="source"></param>
        /// <param name="rowNum"></param>
        /// <param name="backBrush"></param>
        /// <param name="foreBrush"></param>
        /// <param name="alignToRight"></param>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Name is the key field and "Cut" is the name of that column
            if (this.HeaderText == "Cut")
            {
                int numberOfCutTypes = 5;

                int cutType;
                int quotientIndex;
                Color curColor = Color.Black;
                string myValue = "";

                _chartColors[0] = Color.DarkMagenta;
                _chartColors[1] = Color.Blue;
                _chartColors[2] = Color.Red;
                _chartColors[3] = Color.Green;
                _chartColors[4] = Color.Cyan;
                _chartColors[5] = Color.Gray;

                myValue = GetColumnValueAtRow(source, rowNum).ToString();

                // The colour index is shifted by one when row 0 holds "Overhead", so the first
                // real cut still gets the first colour. With Overhead present, row 1 gives (1-1)
                // mod 5 = 0, which is DarkMagenta, and row 6 gives 0 again.
                if (GetColumnValueAtRow(source, 0).ToString().Equals("Overhead"))
                {
                    quotientIndex = 1;
                    curColor = Color.Black;
                }
                else
                {
                    quotientIndex = 0;
                }
                // An "Overhead" cut keeps the black set above and is left out of the colour
                // sequence.
                if (!myValue.Equals("Overhead"))
                {
                    // The remainder repeats the colours every five cuts. Row 7 without Overhead
                    // gives 7 mod 5 = 2, which is Red.
                    Math.DivRem(rowNum - quotientIndex, numberOfCutTypes, out cutType);
                    if (cutType > 4)
                    {
                        cutType = 0;
                    }
                    curColor = _chartColors[cutType];
                }
                // Get the font from the grid and use that font
                Font graphicsFont = this.DataGridTableStyle.DataGrid.Font;
                // A new brush is made on each paint for the chosen colour and disposed below, so
                // none is held between paints.
                Brush colorBrush = new SolidBrush(curColor);
                g.FillRectangle(backBrush, bounds);
                g.DrawString(myValue, graphicsFont, colorBrush, bounds.X, bounds.Y);

                //  Make sure to clean up after using brush.
                colorBrush.Dispose();
            }
            else
            {
                base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
            }
        }
        /// <summary>
        /// This override is left empty so no text box is shown and the cells of this column never
        /// enter edit mode.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum,Rectangle bounds, bool readOnly, String instantText, bool cellIsVisible)
        {
        }
    }

    /// <summary>
    /// This class just creates a datagrid column that is has bold text.
    /// Note: After further research, we could probably override the updatebinding
    /// function which is what the base call does as well as draw the bolded text.
    /// For now this is good enough.
    /// </summary>
	public class DataGridBoldColumn : DataGridTextBoxColumn 
	{
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// Get the font from the grid and make it bold.
			Font graphicsFont = this.DataGridTableStyle.DataGrid.Font;
			// A bold font is built from the grid font on each paint and disposed once the text is
			// drawn.
			Font boldFont = new Font(graphicsFont.Name, graphicsFont.Size, FontStyle.Bold);
			g.FillRectangle(backBrush, bounds);
			g.DrawString(GetColumnValueAtRow(source, rowNum).ToString(), boldFont, foreBrush, bounds.X, bounds.Y);
			boldFont.Dispose();
		}
	}

    /// <summary>
    /// This class defines a text-box column in a DataGridTableStyle that positions a track bar over each cell
    /// </summary>
    public class DataGridTrackBarColumn : DataGridTextBoxColumn
    {
        private ArrayList _trackBars;
        private TrackBar _curTrackBar;
 
        public DataGridTrackBarColumn() : base()
        {
            _trackBars = new ArrayList();
        }

        public void AddTrackBar(int rowNum, TrackBar curTrackBar)
        {
            // An existing slot is replaced. Otherwise the bar is appended at the end whatever
            // rowNum is, so bars must be added in row order for index and row to match.
            if (_trackBars.Count > rowNum)
            {
                _trackBars[rowNum] = curTrackBar;
            }
            else
            {
                _trackBars.Add(curTrackBar);
            }
        }

        protected override void ConcedeFocus()
        {
            base.ConcedeFocus();
        }

        protected override void Edit(CurrencyManager source, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {   
            // A read-only column never takes a track bar.
            if (ReadOnly)
            {
                return;
            }
            _curTrackBar = null;
            // The text box is hidden only when a bar is registered for this row, so the bar is
            // what the user works with. Rows without a bar keep the text box state unchanged.
            if (_trackBars.Count > 0 && _trackBars.Count > rowNum)
            {
                _curTrackBar = (TrackBar) _trackBars[rowNum];
                TextBox.Visible = false;
            }
        }

        protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight) 
        {
            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);

            TrackBar bar = null;

            // Each paint moves and sizes the bar to the current cell bounds, so it follows
            // scrolling and column resizing. Negative row numbers are skipped.
            if (_trackBars.Count > 0 && _trackBars.Count > rowNum && rowNum >= 0)
            {
                bar = (TrackBar)_trackBars[rowNum];

                bar.Width = bounds.Width;
                bar.Height = bounds.Height;
                bar.Location = bounds.Location;
            }
        }
    }

    public class CSCDDataTable : DataTable
    {
        public const string DecimalFormat4 = "N4";
        public const string DecimalFormat1 = "N1";

        //Name of the column definitions here
        public const string ColumnName_CrudeColumn = "Unit";
        public const string ColumnName_Name = "Cut";
        public const string ColumnName_Yield = "Yield";
        public const string ColumnName_SPG = "SPG";
        public const string ColumnName_TempSlide = "Temperature Slide";
        public const string ColumnName_ECP = "ECP";
        public const string ColumnName_SITOP = "SITOP";
        public const string ColumnName_SIBOT = "SIBOT";
        public const string ColumnName_ECPOFFSET = "ECP Offset";

        #region "Private Variables"

        private ArrayList _propertyColumnNames;
        #endregion

        #region "Constructors"

        public CSCDDataTable() : base()
        {
            _propertyColumnNames = new ArrayList();
            InitializeTable();
        }

        #endregion

        #region "Public Methods"

        public void ClearPropertyColumns()
        {
            // All rows are dropped before the columns change, so callers must reload every cut
            // afterwards.
            Rows.Clear();
            foreach (string columnName in _propertyColumnNames)
            {
                if (Columns.Contains(columnName))
                {
                    // Only columns added as property columns are removed, and the fixed columns
                    // stay.
                    Columns.Remove(columnName);
                }
            }

            _propertyColumnNames.Clear();
        }

        public void AddPropertyColumn(string propertyName)
        { 
            // Any change to property columns empties the table. The rows must be reloaded through
            // LoadProductCutRow.
            Rows.Clear();

            // Adding a name that is already present does nothing beyond clearing the rows.
            if (!_propertyColumnNames.Contains(propertyName))
            {
                _propertyColumnNames.Add(propertyName);
                DataColumn newColumn = Columns.Add(propertyName, typeof(string));
                newColumn.ReadOnly = true;
            }
        }

        public void RemovePropertyColumn(string propertyName)
        { 
            Rows.Clear();

            if (_propertyColumnNames.Contains(propertyName))
            {
                _propertyColumnNames.Remove(propertyName);
            }

            if (Columns.Contains(propertyName))
            { 
                Columns.Remove(propertyName);
            }
        }

        public void LoadProductCutRow(string crudeColumn, string name, double yieldValue, double spgValue, double ecpValue,
                                      double sitopValue, double sibotValue, double ecpOffsetValue, Hashtable propertyValues)
        {
            DataRow curRow;

            //Remove ReadOnly property of all columns so the grid can clear them out (Or set them to empty)
            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].ReadOnly = false;
            }

            // Create the cut row of this unit if it doesn't already exist
            if (Rows.Contains(new object[] { crudeColumn, name }))
            {
                curRow = Rows.Find(new object[] { crudeColumn, name });
            }
            else
            {
                curRow = NewRow();
                // The unit and name are set before the row is added because the key columns do
                // not allow null.
                curRow[ColumnName_CrudeColumn] = crudeColumn;
                curRow[ColumnName_Name] = name;
                Rows.Add(curRow);
            }

            // Set the new row's values
            curRow.BeginEdit();
            curRow[ColumnName_CrudeColumn] = crudeColumn;
            

            UpdateRowValue(curRow, ColumnName_Yield, yieldValue);
            UpdateRowValue(curRow, ColumnName_SPG, spgValue);
            UpdateRowValue(curRow, ColumnName_TempSlide, ecpValue);
            UpdateRowValue(curRow, ColumnName_ECP, ecpValue, DecimalFormat1);
            UpdateRowValue(curRow, ColumnName_SITOP, sitopValue);
            UpdateRowValue(curRow, ColumnName_SIBOT, sibotValue);
            UpdateRowValue(curRow, ColumnName_ECPOFFSET, ecpOffsetValue);

            if (_propertyColumnNames != null)
            {
                for (int i = 0; i < _propertyColumnNames.Count; i++)
                {
                    string propertyName = (string) _propertyColumnNames[i];

                    // A property with no value in the table stays NaN and is shown as blank.
                    double propertyValue = System.Double.NaN;

                    if (propertyValues != null && propertyValues.Contains(propertyName))
                    {
                        // DataValue must hold a boxed double for this cast to succeed.
                        ISimulationData simValue = (ISimulationData)propertyValues[propertyName];
                        propertyValue = (double)simValue.DataValue;
                    }
                   
                    UpdateRowValue(curRow, propertyName, propertyValue, DecimalFormat1);
                }
            }

            curRow.EndEdit();

            //Once we are done setting the values, set the ReadOnly property back
            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].ReadOnly = true;
            }

            // Temperature slide and cut point columns stay editable
            Columns[ColumnName_TempSlide].ReadOnly = false;
            Columns[ColumnName_ECP].ReadOnly = false;
            Columns[ColumnName_SITOP].ReadOnly = false;
            Columns[ColumnName_SIBOT].ReadOnly = false;
            Columns[ColumnName_ECPOFFSET].ReadOnly = false;

        }

        private void UpdateRowValue(DataRow currentRow, string columnName, double dataValue)
        {
            // NaN is stored as a single space rather than a number, so the grid shows an empty
            // cell.
            string nanString = " ";

            if (System.Double.IsNaN(dataValue))
            {
                currentRow[columnName] = nanString;
            }
            else
            {
                // N4 gives four decimals with group separators in the current culture. In en-US,
                // 1234.56789 becomes "1,234.5679".
                currentRow[columnName] = dataValue.ToString(DecimalFormat4);
            }
        }

        private void UpdateRowValue(DataRow currentRow, string columnName, double dataValue, string formatString)
        {
            string nanString = " ";

            if (System.Double.IsNaN(dataValue))
            {
                currentRow[columnName] = nanString;
            }
            else
            {
                // With N1, 356.27 becomes "356.3", so cut points and property values show one
                // decimal.
                currentRow[columnName] = dataValue.ToString(formatString);
            }
        }

        #endregion

        #region "Private Methods"

        private void InitializeTable()
        {
            // The Columns this table will contain
            DataColumn curColumn = null;

            //Certain columns are readonly, others aren't...
            curColumn = Columns.Add(ColumnName_CrudeColumn, System.Type.GetType("System.String"));
            curColumn.ReadOnly = true;

            curColumn = Columns.Add(ColumnName_Name, System.Type.GetType("System.String"));
            curColumn.ReadOnly = true;

            //Unit and cut name are the primary key (if this isn't a primary key anymore, need to update code on the ProductGrid as it uses the primary key)
            curColumn.AllowDBNull = false;
            // Rows.Contains and Rows.Find in LoadProductCutRow depend on these two key columns.
            this.PrimaryKey = new DataColumn[] { Columns[ColumnName_CrudeColumn], curColumn };
            
            curColumn = Columns.Add(ColumnName_Yield, System.Type.GetType("System.String"));
            curColumn.ReadOnly = true;

            curColumn = Columns.Add(ColumnName_SPG, System.Type.GetType("System.String"));
            curColumn.ReadOnly = true;
            
            curColumn = Columns.Add(ColumnName_TempSlide, System.Type.GetType("System.String"));
            // The temperature slide and cut-point columns start editable, and LoadProductCutRow
            // restores this after each load.
            curColumn.ReadOnly = false;

            curColumn = Columns.Add(ColumnName_ECP, System.Type.GetType("System.String"));
            curColumn.ReadOnly = false;

            curColumn = Columns.Add(ColumnName_SITOP, System.Type.GetType("System.String"));
            curColumn.ReadOnly = false;

            curColumn = Columns.Add(ColumnName_SIBOT, System.Type.GetType("System.String"));
            curColumn.ReadOnly = false;

            curColumn = Columns.Add(ColumnName_ECPOFFSET, System.Type.GetType("System.String"));
            curColumn.ReadOnly = false;
        }

        #endregion
    }

	/// <summary>
	/// This delegate defines the handler signature for the DataGrid value change
	/// event.
	/// </summary>
    public delegate void ProductValueChangedEventHandler(object sender, ProductValueChangedEventArgs e);
}
