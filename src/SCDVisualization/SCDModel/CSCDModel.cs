using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TER_scd;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// The open SCD model: its file, its objects and the simulation of its crude columns.
	/// The simulation stands in for the SCD solver engine and is computed from the file's data:
	/// each charge microcut goes to the product cut with the lowest ECP + ECP offset at or above
	/// its mid boiling point, and the cuts sum the flow-weighted assay yields.
	/// </summary>
	public class CSCDModel
	{
		public event EventHandler UpdateModelStatus;

		private const int NoError = (int)CSCDModelErrors.SCD_No_Error;
		private const int MatrixError = (int)CSCDModelErrors.SCD_Generate_Matrix_Error;
		private const int NotFoundError = (int)CSCDModelErrors.SCD_Object_Not_Found;

		private CSCDComponent _scdComponent = new CSCDComponent();
		private ISCDView _scdView = null;
		private string _fileName = null;
		private string _scdFile = null;
		private bool _isFileOpen = false;

		/// <summary>
		/// Column name to CColumnMatrix; null until GenerateMatrix and after any change to the model.
		/// </summary>
		private Hashtable _matrix = null;

		/// <summary>
		/// Product cut to its reset point: ECP, SITOP, SIBOT and ECP offset.
		/// </summary>
		private Hashtable _resetPoint = new Hashtable();

		/// <summary>
		/// The charge of one crude column: its slate's microcuts, its crude feeds with their assays,
		/// and the product cut index each microcut goes to (-1 for pure components).
		/// </summary>
		private class CColumnMatrix
		{
			public CCrudeColumn Column;
			public CMicroCut[] MicroCuts;
			public CCrudeFeed[] Feeds;
			public CAssay[] Assays;
			public int[] Owners;
		}

		#region Properties

		public CSCDComponent ScdComponent
		{
			get
			{
				return _scdComponent;
			}
		}

		public string FileName
		{
			get
			{
				return _fileName;
			}
		}

		public string ScdFile
		{
			get
			{
				return _scdFile;
			}
		}

		public bool IsFileOpen
		{
			get
			{
				return _isFileOpen;
			}
		}

		#endregion

		public void AddSCDView(ISCDView scdView)
		{
			_scdView = scdView;
		}

		#region File

		public int OpenFile(string fileName)
		{
			_fileName = fileName;
			try
			{
				using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					_scdComponent = (CSCDComponent)new XmlSerializer(typeof(CSCDComponent)).Deserialize(stream);
				}
			}
			catch (Exception)
			{
				return (int)CSCDModelErrors.SCD_File_Open_Error;
			}
			_scdFile = Path.GetFileName(fileName);
			_isFileOpen = true;
			_matrix = null;
			OnStatus("Opened " + _scdFile);
			return NoError;
		}

		public int SaveFile()
		{
			return SaveAsFile(_fileName);
		}

		/// <summary>
		/// Writes the model to the file, which becomes the model's file.
		/// </summary>
		public int SaveAsFile(string fileName)
		{
			int err = Write(fileName, _scdComponent);
			if (err == NoError)
			{
				_fileName = fileName;
				_scdFile = Path.GetFileName(fileName);
			}
			return err;
		}

		/// <summary>
		/// Writes a copy of the model without the objects whose state is EXCLUDE, at every level.
		/// </summary>
		public int SavePrunedFile(string fileName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(CSCDComponent));
			StringWriter text = new StringWriter();
			serializer.Serialize(text, _scdComponent);
			CSCDComponent pruned = (CSCDComponent)serializer.Deserialize(new StringReader(text.ToString()));
			foreach (ArrayList list in GetLists(pruned))
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (((CSCDBase)list[i]).ConfigState == (int)TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE)
					{
						list.RemoveAt(i);
					}
				}
			}
			return Write(fileName, pruned);
		}

		/// <summary>
		/// Writes the generated matrix as text: per column, each charge microcut with its mid
		/// boiling point, yield and the cut it goes to.
		/// </summary>
		public int SaveXLP(string fileName)
		{
			if (_matrix == null)
			{
				return MatrixError;
			}
			try
			{
				using (StreamWriter writer = new StreamWriter(fileName))
				{
					foreach (CCrudeColumn column in _scdComponent.CrudeColumns)
					{
						CColumnMatrix matrix = (CColumnMatrix)_matrix[column.Name];
						if (matrix == null)
						{
							continue;
						}
						writer.WriteLine("COLUMN " + column.Name);
						for (int i = 0; i < matrix.MicroCuts.Length; i++)
						{
							string owner = matrix.Owners[i] >= 0 ? ((CProductCut)column.ProductCuts[matrix.Owners[i]]).Name : matrix.MicroCuts[i].Name;
							writer.WriteLine(matrix.MicroCuts[i].Name + "\t" + matrix.MicroCuts[i].MidBP + "\t" + Yield(matrix, i) + "\t" + owner);
						}
					}
				}
			}
			catch (Exception)
			{
				return (int)CSCDModelErrors.SCD_File_Save_Error;
			}
			return NoError;
		}

		/// <summary>
		/// Writes each named column's charge microcuts (name, mid boiling point, yield) to the
		/// .mcf file beside the .scd file.
		/// </summary>
		public int SaveMicrocutFile(string[] crudeColumns)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(Path.ChangeExtension(_fileName, ".mcf")))
				{
					foreach (string name in crudeColumns)
					{
						CColumnMatrix matrix = BuildColumnMatrix(FindColumn(name));
						if (matrix == null)
						{
							return NotFoundError;
						}
						writer.WriteLine("COLUMN " + name);
						for (int i = 0; i < matrix.MicroCuts.Length; i++)
						{
							writer.WriteLine(matrix.MicroCuts[i].Name + "\t" + matrix.MicroCuts[i].MidBP + "\t" + Yield(matrix, i));
						}
					}
				}
			}
			catch (Exception)
			{
				return (int)CSCDModelErrors.SCD_File_Save_Error;
			}
			return NoError;
		}

		public int Close()
		{
			_scdComponent = new CSCDComponent();
			_fileName = null;
			_scdFile = null;
			_isFileOpen = false;
			_matrix = null;
			_resetPoint.Clear();
			return NoError;
		}

		private int Write(string fileName, CSCDComponent component)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(fileName))
				{
					new XmlSerializer(typeof(CSCDComponent)).Serialize(writer, component);
				}
			}
			catch (Exception)
			{
				return (int)CSCDModelErrors.SCD_File_Save_Error;
			}
			OnStatus("Saved " + Path.GetFileName(fileName));
			return NoError;
		}

		#endregion

		#region Objects

		/// <summary>
		/// Appends the object to its list: by type to the component lists, a microcut to the slate
		/// named by its MCSlate, a blender feed to the parent blender's feeds.
		/// </summary>
		public int Add(CSCDBase scdObject, CSCDBase scdParent)
		{
			ArrayList list = null;
			if (scdObject is CProperty)
			{
				list = _scdComponent.Properties;
			}
			else if (scdObject is CMCSlate)
			{
				list = _scdComponent.MicroCutSlates;
				// A new slate gets an ID above those of all other slates.
				foreach (CMCSlate slate in list)
				{
					((CMCSlate)scdObject).McSlateID = Math.Max(((CMCSlate)scdObject).McSlateID, slate.McSlateID + 1);
				}
			}
			else if (scdObject is CMicroCut)
			{
				CMCSlate slate = (CMCSlate)FindByName(_scdComponent.MicroCutSlates, ((CMicroCut)scdObject).MCSlate);
				if (slate == null)
				{
					return (int)CSCDModelErrors.SCD_MCSlate_Not_Found;
				}
				list = slate.MicroCuts;
			}
			else if (scdObject is CAssay)
			{
				list = _scdComponent.Assays;
			}
			else if (scdObject is CChargeFeed)
			{
				list = _scdComponent.Feeds;
			}
			else if (scdObject is CBlender)
			{
				list = _scdComponent.Blenders;
			}
			else if (scdObject is CCrudeColumn)
			{
				list = _scdComponent.CrudeColumns;
			}
			else if (scdObject is CSplitter)
			{
				list = _scdComponent.Splitters;
			}
			else if (scdObject is CFeed && scdParent is CBlender)
			{
				list = ((CBlender)scdParent).Feeds;
			}

			if (list == null)
			{
				return NotFoundError;
			}
			if (scdObject.Name == null || scdObject.Name.Trim().Length == 0 || FindByName(list, scdObject.Name) != null)
			{
				return (int)CSCDModelErrors.SCD_Invalid_Name;
			}
			list.Add(scdObject);
			_matrix = null;
			return NoError;
		}

		public int Edit(CSCDBase scdObject, CSCDBase scdParent)
		{
			CChargeFeed feed = scdObject as CChargeFeed;
			if (feed != null && feed.FeedLowerBound > feed.FeedUpperBound)
			{
				return (int)CSCDModelErrors.SCD_Invalid_Value;
			}
			_matrix = null;
			return NoError;
		}

		/// <summary>
		/// Takes the object out of whichever list holds it.
		/// </summary>
		public int Remove(CSCDBase scdObject)
		{
			foreach (ArrayList list in GetLists(_scdComponent))
			{
				if (list.Contains(scdObject))
				{
					list.Remove(scdObject);
					_matrix = null;
					return NoError;
				}
			}
			return NotFoundError;
		}

		public int Exclude(CSCDBase scdObject)
		{
			return SetSCDObjectConfigState(scdObject, null, (int)TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE);
		}

		public int SetSCDObjectConfigState(CSCDBase scdObject, string treeNodePath, int configState)
		{
			scdObject.ConfigState = configState;
			_matrix = null;
			return NoError;
		}

		public string[] GetCrudeTypes()
		{
			string[] names = new string[_scdComponent.Assays.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = ((CAssay)_scdComponent.Assays[i]).Name;
			}
			return names;
		}

		public string[] GetBlendRules()
		{
			return new string[] { "VOL", "WGT" };
		}

		/// <summary>
		/// Every ArrayList property of the object and of the items in those lists, depth first.
		/// </summary>
		private static ArrayList GetLists(object owner)
		{
			ArrayList lists = new ArrayList();
			foreach (PropertyInfo property in owner.GetType().GetProperties())
			{
				if (property.PropertyType == typeof(ArrayList))
				{
					ArrayList list = (ArrayList)property.GetValue(owner, null);
					lists.Add(list);
					foreach (object item in list)
					{
						lists.AddRange(GetLists(item));
					}
				}
			}
			return lists;
		}

		private static CSCDBase FindByName(ArrayList list, string name)
		{
			foreach (CSCDBase item in list)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}

		private CCrudeColumn FindColumn(string name)
		{
			return (CCrudeColumn)FindByName(_scdComponent.CrudeColumns, name);
		}

		#endregion

		#region Simulation

		/// <summary>
		/// Builds the charge of every crude column, solves it and records each cut's values as the
		/// reset point.
		/// </summary>
		public int GenerateMatrix()
		{
			Hashtable matrix = new Hashtable();
			foreach (CCrudeColumn column in _scdComponent.CrudeColumns)
			{
				CColumnMatrix columnMatrix = BuildColumnMatrix(column);
				if (columnMatrix == null)
				{
					return MatrixError;
				}
				matrix[column.Name] = columnMatrix;
			}
			_matrix = matrix;
			foreach (CColumnMatrix columnMatrix in _matrix.Values)
			{
				SolveColumn(columnMatrix);
			}
			SyncSimulationToModel();
			OnStatus("Matrix generated");
			return NoError;
		}

		/// <summary>
		/// First pass: solves the given crude columns, generating the matrix when there is none.
		/// </summary>
		public int UpdateGrid(ArrayList crudeColumns)
		{
			if (_matrix == null)
			{
				int err = GenerateMatrix();
				if (err != NoError)
				{
					return err;
				}
			}
			foreach (CCrudeColumn column in crudeColumns)
			{
				int err = Solve(column.Name);
				if (err != NoError)
				{
					return err;
				}
			}
			return NoError;
		}

		public int Solve(string crudeColumn)
		{
			CColumnMatrix matrix = GetColumnMatrix(crudeColumn);
			if (matrix == null)
			{
				return _matrix == null ? MatrixError : NotFoundError;
			}
			SolveColumn(matrix);
			OnStatus("Solved " + crudeColumn);
			return NoError;
		}

		/// <summary>
		/// Moves each cut's ECP to the mid boiling point of the heaviest microcut it holds, within
		/// its limits, then solves.
		/// </summary>
		public int EOSolve(string crudeColumn)
		{
			CColumnMatrix matrix = GetColumnMatrix(crudeColumn);
			if (matrix == null)
			{
				return _matrix == null ? MatrixError : NotFoundError;
			}
			for (int cut = 0; cut < matrix.Column.ProductCuts.Count; cut++)
			{
				CProductCut productCut = (CProductCut)matrix.Column.ProductCuts[cut];
				double heaviest = double.NaN;
				for (int i = 0; i < matrix.MicroCuts.Length; i++)
				{
					if (matrix.Owners[i] == cut && !(matrix.MicroCuts[i].MidBP <= heaviest))
					{
						heaviest = matrix.MicroCuts[i].MidBP;
					}
				}
				if (!double.IsNaN(heaviest))
				{
					productCut.EcpValue = Math.Min(Math.Max(heaviest, productCut.EcpValueLo), productCut.EcpValueUp);
				}
			}
			return Solve(crudeColumn);
		}

		public int UpdateProductECPValue(string productCutName, double productCutValue)
		{
			return UpdateProductValue(productCutName, "EcpValue", productCutValue);
		}

		public int UpdateProductSITOPValue(string productCutName, double productCutValue)
		{
			return UpdateProductValue(productCutName, "SitopValue", productCutValue);
		}

		public int UpdateProductSIBOTValue(string productCutName, double productCutValue)
		{
			return UpdateProductValue(productCutName, "SibotValue", productCutValue);
		}

		public int UpdateProductECPOFFSETValue(string productCutName, double productCutValue)
		{
			return UpdateProductValue(productCutName, "EcpOffsetValue", productCutValue);
		}

		public int UpdateFeedValue(string crudeColumn, string feedName, double feedFlow)
		{
			CCrudeColumn column = FindColumn(crudeColumn);
			CCrudeFeed feed = column != null ? (CCrudeFeed)FindByName(column.Feeds, feedName) : null;
			if (feed == null)
			{
				return NotFoundError;
			}
			feed.FeedFlow = feedFlow;
			return Solve(crudeColumn);
		}

		public int ResetValues(string crudeColumn)
		{
			CCrudeColumn column = FindColumn(crudeColumn);
			if (column == null)
			{
				return NotFoundError;
			}
			foreach (CProductCut cut in column.ProductCuts)
			{
				double[] values = (double[])_resetPoint[cut];
				if (values != null)
				{
					cut.EcpValue = values[0];
					cut.SitopValue = values[1];
					cut.SibotValue = values[2];
					cut.EcpOffsetValue = values[3];
				}
			}
			return Solve(crudeColumn);
		}

		/// <summary>
		/// Makes the current values of every cut the reset point.
		/// </summary>
		public int SyncSimulationToModel()
		{
			if (_matrix == null)
			{
				return MatrixError;
			}
			foreach (CCrudeColumn column in _scdComponent.CrudeColumns)
			{
				foreach (CProductCut cut in column.ProductCuts)
				{
					_resetPoint[cut] = new double[] { cut.EcpValue, cut.SitopValue, cut.SibotValue, cut.EcpOffsetValue };
				}
			}
			return NoError;
		}

		/// <summary>
		/// Fills each cut's PropertyValues with the yield-weighted (blend rule WGT: yield x SPG
		/// weighted) average of each named assay property.
		/// </summary>
		public int ProcessProperty(ArrayList propertyNames, ArrayList crudeColumns)
		{
			foreach (CCrudeColumn column in crudeColumns)
			{
				CColumnMatrix matrix = GetColumnMatrix(column.Name);
				if (matrix == null)
				{
					return MatrixError;
				}
				for (int cut = 0; cut < column.ProductCuts.Count; cut++)
				{
					Hashtable values = new Hashtable();
					foreach (string propertyName in propertyNames)
					{
						CProperty property = (CProperty)FindByName(_scdComponent.Properties, propertyName);
						bool weight = property != null && property.BlendRule == "WGT";
						values[propertyName] = new CSimulationData(CutAverage(matrix, cut, propertyName, weight));
					}
					((CProductCut)column.ProductCuts[cut]).PropertyValues = values;
				}
			}
			return NoError;
		}

		private int UpdateProductValue(string productCutName, string valueName, double value)
		{
			foreach (CCrudeColumn column in _scdComponent.CrudeColumns)
			{
				CProductCut cut = (CProductCut)FindByName(column.ProductCuts, productCutName);
				if (cut != null)
				{
					typeof(CProductCut).GetProperty(valueName).SetValue(cut, value, null);
					return Solve(column.Name);
				}
			}
			return NotFoundError;
		}

		/// <summary>
		/// The charge of a column from its crude feeds' assays and their slate; null when an assay or
		/// slate is unknown.
		/// </summary>
		private CColumnMatrix BuildColumnMatrix(CCrudeColumn column)
		{
			if (column == null)
			{
				return null;
			}
			CColumnMatrix matrix = new CColumnMatrix();
			matrix.Column = column;
			matrix.Feeds = (CCrudeFeed[])column.Feeds.ToArray(typeof(CCrudeFeed));
			matrix.Assays = new CAssay[matrix.Feeds.Length];
			CMCSlate slate = null;
			for (int f = 0; f < matrix.Feeds.Length; f++)
			{
				matrix.Assays[f] = (CAssay)FindByName(_scdComponent.Assays, matrix.Feeds[f].FeedTypeID2String);
				CMCSlate feedSlate = null;
				foreach (CMCSlate candidate in _scdComponent.MicroCutSlates)
				{
					if (matrix.Assays[f] != null && candidate.McSlateID == matrix.Assays[f].MicroCutSlateID)
					{
						feedSlate = candidate;
					}
				}
				if (feedSlate == null || (slate != null && feedSlate != slate))
				{
					return null;
				}
				slate = feedSlate;
			}
			matrix.MicroCuts = slate != null ? (CMicroCut[])slate.MicroCuts.ToArray(typeof(CMicroCut)) : new CMicroCut[0];
			matrix.Owners = new int[matrix.MicroCuts.Length];
			return matrix;
		}

		/// <summary>
		/// Assigns each microcut to its product cut, then sets the yields and SPG of the cuts and
		/// pure products.
		/// </summary>
		private void SolveColumn(CColumnMatrix matrix)
		{
			ArrayList cuts = matrix.Column.ProductCuts;
			for (int i = 0; i < matrix.MicroCuts.Length; i++)
			{
				matrix.Owners[i] = -1;
				if (matrix.MicroCuts[i].IsPureComp)
				{
					continue;
				}
				int highest = -1;
				for (int cut = 0; cut < cuts.Count; cut++)
				{
					double endPoint = EndPoint(cuts[cut]);
					if (endPoint >= matrix.MicroCuts[i].MidBP && (matrix.Owners[i] < 0 || endPoint < EndPoint(cuts[matrix.Owners[i]])))
					{
						matrix.Owners[i] = cut;
					}
					if (highest < 0 || endPoint > EndPoint(cuts[highest]))
					{
						highest = cut;
					}
				}
				if (matrix.Owners[i] < 0)
				{
					matrix.Owners[i] = highest;
				}
			}
			for (int cut = 0; cut < cuts.Count; cut++)
			{
				CProductCut productCut = (CProductCut)cuts[cut];
				productCut.YieldValue = 0;
				for (int i = 0; i < matrix.MicroCuts.Length; i++)
				{
					if (matrix.Owners[i] == cut)
					{
						productCut.YieldValue += Yield(matrix, i);
					}
				}
				productCut.SpgValue = CutAverage(matrix, cut, "SPG", false);
			}
			foreach (CPureProduct pureProduct in matrix.Column.PureProducts)
			{
				pureProduct.YieldValue = 0;
				for (int i = 0; i < matrix.MicroCuts.Length; i++)
				{
					if (matrix.MicroCuts[i].IsPureComp && matrix.MicroCuts[i].Name == pureProduct.Name)
					{
						pureProduct.YieldValue = Yield(matrix, i);
					}
				}
			}
		}

		/// <summary>
		/// The generated charge of the named column; null without a matrix or for an unknown column.
		/// </summary>
		private CColumnMatrix GetColumnMatrix(string crudeColumn)
		{
			return _matrix != null ? (CColumnMatrix)_matrix[crudeColumn] : null;
		}

		private static double EndPoint(object productCut)
		{
			return ((CProductCut)productCut).EcpValue + ((CProductCut)productCut).EcpOffsetValue;
		}

		/// <summary>
		/// Charge yield of microcut i: the feeds' YIELD values weighted by their flows.
		/// </summary>
		private static double Yield(CColumnMatrix matrix, int i)
		{
			return FeedSum(matrix, i, null, false);
		}

		/// <summary>
		/// Sum over the feeds of flow share x YIELD (x SPG when weighted by weight) x the property's
		/// value (1 when propertyName is null) for microcut i.
		/// </summary>
		private static double FeedSum(CColumnMatrix matrix, int i, string propertyName, bool weight)
		{
			double sum = 0;
			double totalFlow = 0;
			for (int f = 0; f < matrix.Feeds.Length; f++)
			{
				totalFlow += matrix.Feeds[f].FeedFlow;
				double value = matrix.Feeds[f].FeedFlow * AssayValue(matrix.Assays[f], "YIELD", i);
				if (weight)
				{
					value *= AssayValue(matrix.Assays[f], "SPG", i);
				}
				if (propertyName != null)
				{
					value *= AssayValue(matrix.Assays[f], propertyName, i);
				}
				sum += value;
			}
			return totalFlow > 0 ? sum / totalFlow : 0;
		}

		/// <summary>
		/// Average of the property over the microcuts of the cut, weighted by yield (x SPG when
		/// weighted by weight); NaN for an empty cut.
		/// </summary>
		private static double CutAverage(CColumnMatrix matrix, int cut, string propertyName, bool weight)
		{
			double sum = 0;
			double total = 0;
			for (int i = 0; i < matrix.MicroCuts.Length; i++)
			{
				if (matrix.Owners[i] == cut)
				{
					sum += FeedSum(matrix, i, propertyName, weight);
					total += FeedSum(matrix, i, null, weight);
				}
			}
			return total > 0 ? sum / total : double.NaN;
		}

		private static double AssayValue(CAssay assay, string propertyName, int i)
		{
			CMicroCutProperty property = (CMicroCutProperty)FindByName(assay.MicroCutProperties, propertyName);
			if (property == null)
			{
				return double.NaN;
			}
			return i < property.Values.Length ? property.Values[i] : 0;
		}

		#endregion

		#region Charts

		/// <summary>
		/// Rows of (mid boiling point, yield) of the charge microcuts in the product cut.
		/// </summary>
		public double[,] GetProductCutChartData(ISimulationCrudeColumn crudeColumn, ISimulationProductCut productCut)
		{
			CColumnMatrix matrix = GetColumnMatrix(crudeColumn.Name);
			return ChartData(matrix, matrix != null ? matrix.Column.ProductCuts.IndexOf(productCut) : -1);
		}

		/// <summary>
		/// Rows of (mid boiling point, yield) of all charge microcuts of the column.
		/// </summary>
		public double[,] GetChargeStreamChartData(ISimulationCrudeColumn crudeColumn)
		{
			CColumnMatrix matrix = GetColumnMatrix(crudeColumn.Name);
			return ChartData(matrix, int.MinValue);
		}

		/// <summary>
		/// Rows of (mid boiling point, value) of the assay's values of the property.
		/// </summary>
		public double[,] GetMicroCutChartData(string currentCrude, string property)
		{
			CAssay assay = (CAssay)FindByName(_scdComponent.Assays, currentCrude);
			CCrudeColumn column = new CCrudeColumn();
			CCrudeFeed feed = new CCrudeFeed();
			feed.FeedTypeID2String = currentCrude;
			column.Feeds.Add(feed);
			CColumnMatrix matrix = BuildColumnMatrix(column);
			if (matrix == null)
			{
				return new double[0, 2];
			}
			double[,] data = new double[matrix.MicroCuts.Length, 2];
			for (int i = 0; i < matrix.MicroCuts.Length; i++)
			{
				data[i, 0] = matrix.MicroCuts[i].MidBP;
				data[i, 1] = AssayValue(assay, property, i);
			}
			return data;
		}

		/// <summary>
		/// Rows of (mid boiling point, yield) of the microcuts that go to the cut, or of all when
		/// cut is int.MinValue.
		/// </summary>
		private static double[,] ChartData(CColumnMatrix matrix, int cut)
		{
			ArrayList rows = new ArrayList();
			for (int i = 0; matrix != null && i < matrix.MicroCuts.Length; i++)
			{
				if (cut == int.MinValue || matrix.Owners[i] == cut)
				{
					rows.Add(i);
				}
			}
			double[,] data = new double[rows.Count, 2];
			for (int row = 0; row < rows.Count; row++)
			{
				data[row, 0] = matrix.MicroCuts[(int)rows[row]].MidBP;
				data[row, 1] = Yield(matrix, (int)rows[row]);
			}
			return data;
		}

		#endregion

		private void OnStatus(string statusText)
		{
			if (UpdateModelStatus != null)
			{
				UpdateModelStatus(statusText, EventArgs.Empty);
			}
		}
	}
}
