/*
 * Shows one grid row per product cut, with an Overhead row ahead of the cuts of any crude column
 * that has pure products, and keeps one slider per row that drives that row's ECP value. The
 * columns run Unit, Cut, Yield and SPG, then the user's property columns, then the slider column
 * and four editable columns at the end. The slider and editable columns are found by counting back
 * from the end of the column list, so that order must hold. Slider moves and text edits store a
 * pending change, and OnProductValueChanged raises ProductValueChanged for it once the value is
 * numeric.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

using SCDVisualization.SCDModel;
using SCDVisualization.Properties;

namespace SCDVisualization.SimulationGrid
{
	/// <summary>
	/// After construction, DataSource is the grid's own CSCDDataTable and TableStyles holds exactly
	/// one style, which every method reads as TableStyles[0].
	/// </summary>
	public class CSCDDataGrid : DataGrid
	{
		/// <summary>
		/// Raised only from OnProductValueChanged, and only for a pending change whose value is not
		/// NaN.
		/// </summary>
		public event ProductValueChangedEventHandler ProductValueChanged;

		/// <summary>
		/// Counted from the start: Unit is 0, Cut 1, Yield 2. Property columns are inserted after
		/// SPG, so they never shift this index.
		/// </summary>
		private const int ColumnPosition_Yield = 2;
		/// <summary>
		/// Counted from the end: with no property columns there are nine column styles, so
		/// Temperature Slide is at 9-5=4, ECP 5, SITOP 6, SIBOT 7 and ECP Offset 8. Each added
		/// property moves all five right by one, and these offsets still hold.
		/// </summary>
		private const int ColumnPositionFromEnd_TempSlide = 5;
		private const int ColumnPositionFromEnd_ECP = 4;
		private const int ColumnPositionFromEnd_SITOP = 3;
		private const int ColumnPositionFromEnd_SIBOT = 2;
		private const int ColumnPositionFromEnd_ECPOFFSET = 1;
		/// <summary>
		/// Starting width of every column and the width of each new slider.
		/// </summary>
		private const int ColumnWidth = 100;

		/// <summary>
		/// Cut text of the summary row loaded ahead of a crude column's product cuts.
		/// </summary>
		public const string RowNameOverhead = "Overhead";

		/// <summary>
		/// Sliders indexed by data row number. The list only grows: sliders are reused by index on
		/// each load, and those past the loaded rows are hidden.
		/// </summary>
		private ArrayList	_trackBars;
		/// <summary>
		/// Property column names in display order, each also a column of the data table.
		/// </summary>
		private ArrayList	_propertyNames;

		/// <summary>
		/// Column widths the user has set, keyed by header text, so two columns with the same
		/// header share one entry. AutoSizeCol applies these instead of measuring.
		/// </summary>
		private Hashtable   _columnWidths;

		/// <summary>
		/// Holds "WGT", "VOL" or "" after the setter runs, and null before it first runs.
		/// </summary>
		private string		_yieldBasis;

		private CSCDDataTable _dataTableSCD;

		/// <summary>
		/// Pending change set by slider moves and text edits and cleared once OnProductValueChanged
		/// has handled it.
		/// </summary>
		private bool _hasProductValueChanged;
		private ProductValueChangedEventArgs _productArgs;

		/// <summary>
		/// The fields must exist before InitializeGrid, since CreateColumnStyles reads
		/// _propertyNames and _yieldBasis.
		/// </summary>
		public CSCDDataGrid()
		{
			_trackBars		= new ArrayList();
			_propertyNames	= new ArrayList();
  			_columnWidths   = new Hashtable();
			_yieldBasis		= null;

			_dataTableSCD   = new CSCDDataTable();

			_hasProductValueChanged = false;
			_productArgs = null;
            InitializeGrid();
		}

		public string YieldBasis
		{
			get
			{
				return _yieldBasis;
			}
			// The check is on the first letter and is case-sensitive: "Weight" gives "WGT Yield"
			// and "Volume" gives "VOL Yield". Any other non-null value gives "" and a header of "
			// Yield". A null value leaves the header as it is but still stores "".
			set
			{
				string newYieldBasis = "";

				if (value!=null)
				{
					if (value.StartsWith("W"))
					{
						newYieldBasis = "WGT";			
					}
					else if (value.StartsWith("V"))
					{
						newYieldBasis = "VOL";
					}

					// The header is changed in place because CreateColumnStyles reads _yieldBasis
					// only when it rebuilds the style.
					TableStyles[0].GridColumnStyles[ColumnPosition_Yield].HeaderText = newYieldBasis + " Yield"; 
				}

				_yieldBasis = newYieldBasis;
			}
		}

		public CSCDDataTable DataTableSCD
		{
			get
			{
				return _dataTableSCD;
			}
		}

		/// <summary>
		/// Rebuilds the column style, empties the rows, rebinds the table and hides every slider,
		/// so no slider stays shown over an empty grid.
		/// </summary>
		public void InitializeGrid()
		{
			CreateColumnStyles();

			_dataTableSCD.Rows.Clear();

			DataSource	= _dataTableSCD;

			if (_trackBars!=null && _trackBars.Count>0)
			{
				for (int i=0; i<_trackBars.Count; i++)
				{
					((TrackBar)_trackBars[i]).Visible = false;
				}
			}
		}

		/// <summary>
		/// Builds a new table style on each call and replaces the old one. Widths set on the old
		/// styles are lost until AutoSizeCol applies them again from _columnWidths.
		/// </summary>
		private void CreateColumnStyles()
		{
			DataGridTableStyle	tableStyle  = new DataGridTableStyle();
			// CurrentCell.RowNumber is used directly as an index into the table rows and
			// _trackBars, which holds only while the view keeps the table's row order.
			tableStyle.AllowSorting			= false;

			tableStyle.GridColumnStyles.Clear();

			DataGridColumnStyle	cutNameColumn		= new DataGridReadOnlyTextBoxColumn();
			cutNameColumn.MappingName				= "Unit";
			cutNameColumn.HeaderText				= "Unit";
			cutNameColumn.Width						= ColumnWidth;
			tableStyle.GridColumnStyles.Add(cutNameColumn);

			DataGridColumnStyle	productNameColumn	= new DataGridReadOnlyTextBoxColumn();
			productNameColumn.MappingName			= "Cut";
			productNameColumn.HeaderText			= "Cut";
			productNameColumn.Width					= ColumnWidth;
			tableStyle.GridColumnStyles.Add(productNameColumn);

			DataGridColumnStyle	yieldColumn			= new DataGridReadOnlyTextBoxColumn();
			yieldColumn.MappingName					= "Yield";

			if (_yieldBasis != null)
			{
				yieldColumn.HeaderText					= _yieldBasis + " Yield"; 
			}
			else
			{
				yieldColumn.HeaderText					= "Yield"; 
			}

			yieldColumn.Width						= ColumnWidth;
			tableStyle.GridColumnStyles.Add(yieldColumn);

			DataGridColumnStyle	spgColumn			= new DataGridReadOnlyTextBoxColumn();
			spgColumn.MappingName					= "SPG";
			spgColumn.HeaderText					= "SPG";
			spgColumn.Width							= ColumnWidth;
			tableStyle.GridColumnStyles.Add(spgColumn);

			// Property columns sit between SPG and the slider column, which keeps both the
			// from-start and from-end positions valid.
			if (_propertyNames != null)
			{
				for (int i=0; i < _propertyNames.Count; i++)
				{
					DataGridColumnStyle customPropertyColumn			= new DataGridReadOnlyTextBoxColumn();
					customPropertyColumn.MappingName					= (string)_propertyNames[i];
					customPropertyColumn.HeaderText						= (string)_propertyNames[i];
					customPropertyColumn.Width							= ColumnWidth;
					tableStyle.GridColumnStyles.Add(customPropertyColumn);					
				}
			}

			// LoadDataTable and UpdateDataTable cast the column fifth from the end to
			// DataGridTrackBarColumn, so this column must stay in that place.
			DataGridColumnStyle	tempSlidePropertyColumn		= new DataGridTrackBarColumn();
			tempSlidePropertyColumn.MappingName				= "Temperature Slide";
			tempSlidePropertyColumn.HeaderText				= "Temperature Slide";
			tempSlidePropertyColumn.Width					= ColumnWidth;
			tableStyle.GridColumnStyles.Add(tempSlidePropertyColumn);

			// Each of the four editable columns subscribes dataGrid_TextChanged on its own text
			// box, so edits in them become pending changes.
			DataGridColumnStyle ecpColumn					= new DataGridBoldColumn();
			ecpColumn.MappingName							= "ECP";
			ecpColumn.HeaderText							= "ECP";
			ecpColumn.Width									= ColumnWidth;
			((DataGridTextBoxColumn)ecpColumn).TextBox.TextChanged += new EventHandler(dataGrid_TextChanged);
			tableStyle.GridColumnStyles.Add(ecpColumn);

			DataGridColumnStyle sitopColumn					= new DataGridBoldColumn();
			sitopColumn.MappingName							= "SITOP";
			sitopColumn.HeaderText							= "SITOP";
			sitopColumn.Width								= ColumnWidth;
			((DataGridTextBoxColumn)sitopColumn).TextBox.TextChanged += new EventHandler(dataGrid_TextChanged);
			tableStyle.GridColumnStyles.Add(sitopColumn);

			DataGridColumnStyle	sibotColumn					= new DataGridBoldColumn();
			sibotColumn.MappingName							= "SIBOT";
			sibotColumn.HeaderText							= "SIBOT";
			sibotColumn.Width								= ColumnWidth;
			((DataGridTextBoxColumn)sibotColumn).TextBox.TextChanged += new EventHandler(dataGrid_TextChanged);
			tableStyle.GridColumnStyles.Add(sibotColumn);

			DataGridColumnStyle ecpOffsetColumn				= new DataGridBoldColumn();
			ecpOffsetColumn.MappingName						= "ECP Offset";
			ecpOffsetColumn.HeaderText						= "ECP Offset";
			ecpOffsetColumn.Width							= ColumnWidth;
			((DataGridTextBoxColumn)ecpOffsetColumn).TextBox.TextChanged += new EventHandler(dataGrid_TextChanged);
			tableStyle.GridColumnStyles.Add(ecpOffsetColumn);

			// Clearing first makes the new style the only entry, at index 0.
			TableStyles.Clear();
			TableStyles.Add(tableStyle);
		}

		/// <summary>
		/// Sets the width of column col. It uses the width the user stored for the header if there
		/// is one. Otherwise it takes the larger of the header width plus 10 and the widest
		/// measured cell plus 10. For example, a header of 60 px becomes 70, the widest cell of 85
		/// becomes 95, and the width is 95.
		/// </summary>
		private void AutoSizeCol(int col)
		{
			float	maxColWidth		= 0;
			int		numberOfRows	= ((DataTable)DataSource).Rows.Count;
			Graphics g = Graphics.FromHwnd(this.Handle);

			StringFormat	formatFlags = new StringFormat(StringFormat.GenericTypographic);

			DataGridTableStyle tableStyle = this.TableStyles[0];
			DataGridColumnStyle colStyle = tableStyle.GridColumnStyles[col];

			// Detaching WidthChanged keeps the automatic width from being stored as a user width.
			// A -= of a handler that is not attached does nothing, so each column ends with one
			// subscription.
			if (colStyle != null)
			{
				// Cancel the width changed event before updating the column
				colStyle.WidthChanged -= new EventHandler(dataGrid_WidthChanged);

				// Check to see if the column has an existing width already defined
				if (_columnWidths.ContainsKey(colStyle.HeaderText)) 
				{
					colStyle.Width = (int)_columnWidths[colStyle.HeaderText];
					g.Dispose();
				}
				else
				{
					int minColWidthInPixel	= 10;
					int padding			= 10;

					// Get the width taken by the header text
					SizeF headerTextWidth	= g.MeasureString(colStyle.HeaderText, this.Font, 500, formatFlags);
					headerTextWidth.Width += padding;

					SizeF           textWidth       = new SizeF(0, 0);
					double          minVal          = 0;
					double          maxVal          = 0;

					// Find the longest string in the column
					for (int rowNum=0 ; rowNum < numberOfRows ; ++rowNum)
					{
						// Deleted rows are skipped, and so are DBNull cells. A bool cell ends the
						// scan, so only the rows before it count. A double cell is measured only
						// when it sets a new maximum above the running max or a new minimum below
						// the running min, both starting at 0. For the values 5, 3 and 8, only 5
						// and 8 are measured, and a value of 0 is never measured. Every other cell
						// is measured.
						if (((DataTable)DataSource).Rows[rowNum].RowState != DataRowState.Deleted)
						{
							object	cellValue   = ((DataTable)DataSource).Rows[rowNum][colStyle.MappingName];
							if (cellValue!=System.DBNull.Value)
							{
								if (cellValue.GetType()==typeof(bool))
								{
									// don't update width for bool columns
									break;
								}
								else if (cellValue.GetType()==typeof(double))
								{
									// keep track of min and max string widths for temperature slide
									if ((double)cellValue > maxVal)
										maxVal = (double)cellValue;
									else if ((double)cellValue < minVal)
										minVal = (double)cellValue;
									else
										continue;
								}

								// Find width for string in cell
								textWidth	= g.MeasureString(cellValue.ToString(), this.Font, 500, formatFlags);

								// Compare width for string in current cell to the max width
								if (textWidth.Width > maxColWidth)
									maxColWidth = textWidth.Width;
							}							
						}
					}
					g.Dispose();

					// Add Padding to maxColWidth
					maxColWidth += minColWidthInPixel;

					// Autoadjust the width of the column to the width of the longest string between the 
					// maxColWidth found and the width of the HeaderText
					colStyle.Width = (int)Math.Max(maxColWidth, headerTextWidth.Width);
				}

				// Turn the width events back on
				colStyle.WidthChanged += new EventHandler(dataGrid_WidthChanged);
			}
		}

		/// <summary>
		/// For example, 10 rows with a preferred row height of 16 px give 16 * 13 = 208.
		/// </summary>
		public int GetGridHeight()
		{
			int height          = 0;
			int numberOfRows	= ((DataTable)DataSource).Rows.Count;
            height = PreferredRowHeight * (numberOfRows + 3); //+ 3 for one summary rows and 2 extra row unslid allowed (subtracted from first row).
			return height;
		}

		/// <summary>
		/// Removes the property columns from the table and the names list without rebuilding the
		/// column styles. The next CreateColumnStyles call, made by AddProperty, RemoveProperty or
		/// InitializeGrid, does that.
		/// </summary>
		public void ClearProperties()
		{
			if (_propertyNames != null)
			{
				_dataTableSCD.ClearPropertyColumns();
				_propertyNames.Clear();
			}
		}

		/// <summary>
		/// A null or duplicate name does nothing. Otherwise the style is rebuilt with the new
		/// column and then the data column is added.
		/// </summary>
		public void AddProperty(string propertyName)
		{
			if (propertyName != null)
			{
				if (!_propertyNames.Contains(propertyName))
				{
					_propertyNames.Add(propertyName);

					CreateColumnStyles();

					_dataTableSCD.AddPropertyColumn(propertyName);
				}
			}
		}

		public void RemoveProperty(string propertyName)
		{
			if (propertyName != null)
			{
				if (_propertyNames.Contains(propertyName))
				{
					_propertyNames.Remove(propertyName);

					CreateColumnStyles();

					_dataTableSCD.RemovePropertyColumn(propertyName);
				}
			}
		}

		/// <summary>
		/// Reloads all rows so that row i and slider i always match. For example, a crude column
		/// with pure products and three cuts, then one with two cuts without pure products, gives
		/// rows 0 (Overhead), 1-3 and 4-5, and trackIdx ends at 6.
		/// </summary>
		public void LoadDataTable(ArrayList crudeColumns)
		{
			int trackIdx	= 0;

			// BeginLoadData suspends notifications, index upkeep and constraints until
			// EndLoadData.
			_dataTableSCD.BeginLoadData();

			_dataTableSCD.Rows.Clear();

			int numColumns = TableStyles[0].GridColumnStyles.Count;
			if (numColumns > 0)
			{
				// Throws InvalidCastException if the column fifth from the end is not the slider
				// column.
				DataGridTrackBarColumn trackBarColumn	= ((DataGridTrackBarColumn)TableStyles[0].GridColumnStyles[numColumns - ColumnPositionFromEnd_TempSlide]);

				foreach (ISimulationCrudeColumn crudeColumn in crudeColumns)
				{
					if(crudeColumn.NumPureProds > 0)
					{
						// Overhead row ahead of the product cuts, summing the pure product yields.
						double crudeYield = 0.0;
                        foreach(ISimulationPureProduct pureProduct in crudeColumn.PureProducts)
                        {
							crudeYield += pureProduct.YieldValue;
                        }
						// The Overhead row carries only a yield, the sum of the pure products: 1.2
						// and 0.8 give 2.0. Its other values are NaN and it has no property
						// values.
						_dataTableSCD.LoadProductCutRow(crudeColumn.Name, RowNameOverhead, crudeYield, double.NaN,
							double.NaN, double.NaN, double.NaN, double.NaN, null);

						// The overhead row takes the slider at its own index and hides it, so it
						// has no working slider and later rows line up with their slider index.
						TrackBar overheadTrackBar	= AddTrackBar(trackIdx, 0,0,0);
						trackBarColumn.AddTrackBar(trackIdx, overheadTrackBar);

						DisableTrackBar(trackIdx, trackIdx + 1);

						++trackIdx;
					}

					foreach(ISimulationProductCut productCut in crudeColumn.ProductCuts)
					{
						int	maxValue				= (int)productCut.EcpValueUp;
						int	minValue				= (int)productCut.EcpValueLo;
						int	curValue				= (int)productCut.EcpValue;

						// The slider's value is clamped into [EcpValueLo, EcpValueUp] before it is
						// given to TrackBar.Value, which throws if the value is outside
						// Minimum..Maximum. The casts to int truncate, so 349.9 becomes 349. The
						// ECP cell shows the cut's own EcpValue.
						if (curValue > maxValue)
						{
							curValue = maxValue;
						}
						else if (curValue < minValue)
						{
							curValue = minValue;
						}

						 _dataTableSCD.LoadProductCutRow(crudeColumn.Name, productCut.Name, 
							 productCut.YieldValue,
							 productCut.SpgValue, 
							 productCut.EcpValue,
							 productCut.SitopValue,
							 productCut.SibotValue,
							 productCut.EcpOffsetValue,
							 productCut.PropertyValues);

						 // AddTrackBar reuses the slider at this index or appends a new one.
						 TrackBar trackBar			= AddTrackBar(trackIdx, maxValue, minValue, curValue);
						 trackBarColumn.AddTrackBar(trackIdx, trackBar);

						++trackIdx;
					}
				}

			}

			_dataTableSCD.EndLoadData();

			// For a DataTable source the list is a DataView. Turning off AllowNew removes the
			// grid's blank new row, so the grid's rows match the loaded rows.
			CurrencyManager manager = (CurrencyManager)this.BindingContext[DataSource, DataMember];
			((DataView)manager.List).AllowNew = false;

			// Sizing runs after EndLoadData so the measurements see the loaded values.
			for (int i=0; i<TableStyles[0].GridColumnStyles.Count; i++)
			{
				AutoSizeCol(i);
			}

			// Hides the sliders a longer earlier load left past the last row loaded now.
			DisableTrackBar(trackIdx);
			Invalidate();
		}

		/// <summary>
		/// Same steps as LoadDataTable except that the rows are not cleared first. Each row is
		/// passed to LoadProductCutRow over the existing rows.
		/// </summary>
		public void UpdateDataTable(ArrayList crudeColumns)
		{
			int trackIdx	= 0;

			_dataTableSCD.BeginLoadData();

			int numColumns = TableStyles[0].GridColumnStyles.Count;
			if (numColumns > 0)
			{
				DataGridTrackBarColumn trackBarColumn	= ((DataGridTrackBarColumn)TableStyles[0].GridColumnStyles[numColumns - ColumnPositionFromEnd_TempSlide]);

				foreach (ISimulationCrudeColumn crudeColumn in crudeColumns)
				{
					if(crudeColumn.NumPureProds > 0)
					{
						// Overhead row ahead of the product cuts, summing the pure product yields.
						double crudeYield = 0.0;
                        foreach(ISimulationPureProduct pureProduct in crudeColumn.PureProducts)
                        {
							crudeYield += pureProduct.YieldValue;
                        }
						_dataTableSCD.LoadProductCutRow(crudeColumn.Name, RowNameOverhead, crudeYield, double.NaN,
							double.NaN, double.NaN, double.NaN, double.NaN, null);

						TrackBar overheadTrackBar = AddTrackBar(trackIdx, 0, 0, 0);
						trackBarColumn.AddTrackBar(trackIdx, overheadTrackBar);

						DisableTrackBar(trackIdx, trackIdx + 1);

						++trackIdx;
					}

					foreach(ISimulationProductCut productCut in crudeColumn.ProductCuts)
					{
						int	maxValue				= (int)productCut.EcpValueUp;
						int	minValue				= (int)productCut.EcpValueLo;
						int	curValue				= (int)productCut.EcpValue;

						if (curValue > maxValue)
						{
							curValue = maxValue;
						}
						else if (curValue < minValue)
						{
							curValue = minValue;
						}

						_dataTableSCD.LoadProductCutRow(crudeColumn.Name, productCut.Name, 
							productCut.YieldValue,
							productCut.SpgValue, 
							productCut.EcpValue,
							productCut.SitopValue,
							productCut.SibotValue,
							productCut.EcpOffsetValue,
							productCut.PropertyValues);

						 TrackBar trackBar			= AddTrackBar(trackIdx, maxValue, minValue, curValue);
						 trackBarColumn.AddTrackBar(trackIdx, trackBar);

						++trackIdx;
					}
				}
			}

			_dataTableSCD.EndLoadData();

			CurrencyManager manager = (CurrencyManager)this.BindingContext[DataSource, DataMember];
			((DataView)manager.List).AllowNew = false;

			for (int i=0; i<TableStyles[0].GridColumnStyles.Count; i++)
			{
				AutoSizeCol(i);
			}

			DisableTrackBar(trackIdx);
			Invalidate();
		}

		/// <summary>
		/// In the slider column, Ctrl+Up or Ctrl+Down moves the current row's slider by LargeChange
		/// and Ctrl+Left or Ctrl+Right moves it by SmallChange. These keys are trapped so the grid
		/// does not act on them too. In the four editable columns, navigation keys send the pending
		/// edit and then still move the cell. Only unmodified keys match, so Shift+Tab does not
		/// send it.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool trapKey = false;
			if ((msg.Msg == 0x100) || (msg.Msg == 260))
			{
				int numColumns = TableStyles[0].GridColumnStyles.Count;
				if (CurrentCell.ColumnNumber == (numColumns - ColumnPositionFromEnd_TempSlide))
				{
					switch (keyData)
					{
						case Keys.Down | Keys.Control :
							trapKey = true;
							SetTrackBarValue(CurrentCell.RowNumber, true, false);
							break;
						case Keys.Up | Keys.Control :
							trapKey = true;
							SetTrackBarValue(CurrentCell.RowNumber, true, true);
							break;
						case Keys.Left | Keys.Control :
							trapKey = true;
							SetTrackBarValue(CurrentCell.RowNumber, false, false);
							break;
						case Keys.Right | Keys.Control :
							trapKey = true;
							SetTrackBarValue(CurrentCell.RowNumber, false, true);
							break;
					}
				}
				else if (CurrentCell.ColumnNumber == (numColumns - ColumnPositionFromEnd_ECP)
					|| CurrentCell.ColumnNumber == (numColumns - ColumnPositionFromEnd_SITOP)
					|| CurrentCell.ColumnNumber == (numColumns - ColumnPositionFromEnd_SIBOT)
					|| CurrentCell.ColumnNumber == (numColumns - ColumnPositionFromEnd_ECPOFFSET))
				{
					switch (keyData)
					{
						case Keys.Tab:
						case Keys.Enter:
						case Keys.PageDown:
						case Keys.PageUp:
						case Keys.Right:
						case Keys.Left:
						case Keys.Up:
						case Keys.Down:
							OnProductValueChanged();
							break;
					}
				}
			}
			return (trapKey || base.ProcessCmdKey(ref msg, keyData));
		}

		/// <summary>
		/// Stores a width the user set by dragging.
		/// </summary>
		private void dataGrid_WidthChanged(object sender, EventArgs e)
		{
			UpdateColumnWidth(sender);
		}

		/// <summary>
		/// A double-click on a column border stores that column's current width as the user's
		/// width.
		/// </summary>
		public void dataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Clicks == 2) // We only want to consider double-click events.
			{
				HitTestInfo hitTestInfo = HitTest(e.X, e.Y);
				if (hitTestInfo.Type == DataGrid.HitTestType.ColumnResize) 
				{
					UpdateColumnWidth(TableStyles[0].GridColumnStyles[hitTestInfo.Column]);
				}
			}
		}

		/// <summary>
		/// The sender must be a DataGridColumnStyle. An existing entry for its header is
		/// overwritten.
		/// </summary>
		public void UpdateColumnWidth(object sender)
		{
			DataGridColumnStyle	dgcs = (DataGridColumnStyle)sender;
			if (_columnWidths.ContainsKey(dgcs.HeaderText)) 
			{
				_columnWidths[dgcs.HeaderText] = dgcs.Width;
			}
			else 
			{
				_columnWidths.Add(dgcs.HeaderText, dgcs.Width);
			}
		}

		/// <summary>
		/// Callers pass indices from 0 upward with no gaps, so a new slider always lands at
		/// position rowNum, and its Tag, set only at creation, equals its list index.
		/// </summary>
		private TrackBar AddTrackBar(int rowNum, int maxValue, int minValue, int curValue)
		{
			TrackBar trackBar = null;

			if (_trackBars.Count > 0 && _trackBars.Count > rowNum)
			{
				trackBar = (TrackBar)_trackBars[rowNum];
				trackBar.Visible = true;
				trackBar.Maximum = maxValue;
				trackBar.Minimum = minValue;
				trackBar.Value   = curValue;
			}
			else
			{	
				// LargeChange 10 and SmallChange 1 are the steps used by the Ctrl+arrow keys.
				trackBar				= new TrackBar();
				trackBar.AutoSize		= false;
				trackBar.Width			= ColumnWidth;
				trackBar.Height			= 19;
				trackBar.Visible		= true;
				trackBar.TickStyle		= TickStyle.None;
				trackBar.LargeChange	= 10;
				trackBar.SmallChange	= 1;
				trackBar.TickFrequency	= 1;
				trackBar.Maximum		= maxValue;
				trackBar.Minimum		= minValue;
				trackBar.Value			= curValue;
				trackBar.Tag			= rowNum.ToString();

				trackBar.Scroll			+= new EventHandler(trackBar1_Scroll);

				_trackBars.Add(trackBar);

				Controls.Add(trackBar);
			} 

			return trackBar;
		}

		/// <summary>
		/// A row index past the slider list is ignored. The step is capped at the range: a value of
		/// 95 with a maximum of 100 and a large change of 10 becomes 100.
		/// </summary>
		public void SetTrackBarValue(int rowNum, bool IsLargeChange, bool IsIncrease)
		{
			if (rowNum < _trackBars.Count)
			{
				TrackBar trackBar	= (TrackBar)_trackBars[rowNum];
				int change			= 0;

				if (IsLargeChange)
				{
					change = trackBar.LargeChange;
				}
				else
				{
					change = trackBar.SmallChange;
				}

				if (IsIncrease)
				{
					if ((trackBar.Value + change) <= trackBar.Maximum)
					{
						trackBar.Value += change;
					}
					else
					{
						trackBar.Value = trackBar.Maximum;
					}
				}
				else
				{
					if ((trackBar.Value - change) >= trackBar.Minimum)
					{
						trackBar.Value -= change;
					}
					else
					{
						trackBar.Value = trackBar.Minimum;
					}
				}

				// Setting Value in code does not raise Scroll, so the change is reported here. It
				// is reported even when the slider was already at its limit.
				TrackBarValueChanged(rowNum, trackBar.Value);
			}
		}

		/// <summary>
		/// Hides every slider from index numActiveTrackBars to the end.
		/// </summary>
		public void DisableTrackBar(int numActiveTrackBars)
		{
			if (_trackBars.Count > numActiveTrackBars)
			{
				for (int i = numActiveTrackBars; i < _trackBars.Count; i++)
				{
					((TrackBar)_trackBars[i]).Visible = false;
				}
			}
		}

		/// <summary>
		/// Hides the sliders in [startNum, endNum). Nothing happens unless startNum is below the
		/// count and endNum is at most the count.
		/// </summary>
		public void DisableTrackBar(int startNum, int endNum)
		{
			if (_trackBars.Count > startNum && _trackBars.Count >= endNum)
			{
				for (int i = startNum; i < endNum; i++)
				{
					((TrackBar)_trackBars[i]).Visible = false;
				}
			}
		}		

		/// <summary>
		/// The Tag holds the row index as a string.
		/// </summary>
		private void trackBar1_Scroll(object sender, EventArgs e)
		{
			TrackBar	trackBar	= null;

			trackBar			= (TrackBar)sender;
			int rowNum  = Convert.ToInt32(trackBar.Tag);
			int curValue= trackBar.Value;

			TrackBarValueChanged(rowNum, curValue);
		}

		/// <summary>
		/// Writes the slider value into the row's ECP cell and raises the change at once with the
		/// name "ECP". For example, moving the slider of row 3 to 352 sets that row's ECP to 352.
		/// </summary>
		private void TrackBarValueChanged(int rowNum, int productCutValue)
		{
			DataTableSCD.Rows[rowNum]["ECP"] = productCutValue;

			string productCutName = (string)DataTableSCD.Rows[rowNum]["Cut"];

			_hasProductValueChanged = true;
			_productArgs = new ProductValueChangedEventArgs(productCutName, "ECP", productCutValue);
			OnProductValueChanged();
		}

		/// <summary>
		/// Runs on each keystroke in an editable column but only records the pending change.
		/// ProcessCmdKey sends it when a navigation key is pressed.
		/// </summary>
		private void dataGrid_TextChanged(object sender, EventArgs e)
		{
			DataGridCell cell = CurrentCell;
			TextBox textBox				= GetEmbeddedTextBox(cell.ColumnNumber);

			if (textBox != null)
			{
				String OldValue		= this[cell].ToString();
				String newValue		= textBox.Text;

				// When the text matches the stored cell, any earlier pending change is left as it
				// is.
				if (newValue != OldValue)
				{
					_hasProductValueChanged = true;

					DataRow row					= _dataTableSCD.Rows[CurrentCell.RowNumber];
					string	productCutName		= (string)row["Cut"];
					double	productCutValue		= double.NaN;
					try
					{
						productCutValue = Convert.ToDouble(newValue);
					}
					catch
					{}

					// The header text becomes the value name, for example "ECP Offset".
					string propertyName = TableStyles[0].GridColumnStyles[cell.ColumnNumber].HeaderText;
					_productArgs = new ProductValueChangedEventArgs(productCutName, propertyName, productCutValue);
				}
			}
		}

		/// <summary>
		/// Returns the column's text box only when the column is a DataGridTextBoxColumn whose box
		/// the user has modified, and null otherwise.
		/// </summary>
		private TextBox GetEmbeddedTextBox(int col)
		{
			TextBox embeddedTextBox = null;

			if (TableStyles[0].GridColumnStyles[col] is DataGridTextBoxColumn)
			{
				DataGridTextBoxColumn columnStyle = (DataGridTextBoxColumn)TableStyles[0].GridColumnStyles[col];

				if (columnStyle.TextBox.Modified)
				{
					embeddedTextBox		= columnStyle.TextBox;
				}
			}

			return embeddedTextBox;
		}

		/// <summary>
		/// Does nothing, and keeps the pending change, when there is no subscriber or nothing is
		/// pending. A numeric value is sent and then cleared. A NaN value shows a warning, puts the
		/// stored cell value back into the edit box and is dropped.
		/// </summary>
		public virtual void OnProductValueChanged()
		{
			if ( (ProductValueChanged != null) 
				&& (_hasProductValueChanged && (_productArgs != null))
				)
			{
				// verify the value is a valid numeric value, then notify the simulation that it has changed.
				if (!double.IsNaN(_productArgs.ProductCutValue))
				{
					ProductValueChanged(this, _productArgs);
					_hasProductValueChanged = false;
					_productArgs = null;
				}
				else
				{
					// show error message
					string message	= Resources.ValueIsNaN;
					string title	= Resources.EditValueError;
					MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);

					// reset the previous value
					DataGridCell cell = CurrentCell;
					// GetEmbeddedTextBox returns null unless the box was modified: the NaN value
					// may come from a cell that the mouse has left, and then nothing is reset here.
					TextBox textBox				= GetEmbeddedTextBox(cell.ColumnNumber);
					if (textBox != null)
					{
						textBox.Text			= this[cell].ToString();
					}

					_hasProductValueChanged = false;
					_productArgs = null;
				}
			}
		}
	}

	/// <summary>
	/// Immutable details of one change: the cut name, the value name ("ECP" for a slider, the
	/// column header for an edit) and the new value.
	/// </summary>
	public class ProductValueChangedEventArgs : EventArgs
	{
		private readonly string productCutName;
		private readonly string valueName;
		private readonly double productCutValue;

		public ProductValueChangedEventArgs(string productCutName, string valueName, double productCutValue)
		{
			this.productCutName		= productCutName;
			this.valueName			= valueName;
			this.productCutValue	= productCutValue;
		}

		public string ProductCutName
		{
			get
			{
				return productCutName;
			}
		}

		public string ValueName
		{
			get
			{
				return valueName;
			}
		}

		public double ProductCutValue
		{
			get
			{
				return productCutValue;
			}
		}
	}

}
