/*
 * Holds the whole content of a model file as one object that XmlSerializer writes and reads, with
 * SCDModel as the root element. Each element kind is an untyped ArrayList, and the XmlArrayItem
 * attribute on its property tells the serializer which class the items are. The tests cast the
 * items back to those classes, for example CrudeColumns to CCrudeColumn. When the XML carries no
 * element for a member, that member keeps its initial value.
 */
using System.Collections;
using System.Xml.Serialization;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// The content of an .scd file, written and read by XmlSerializer with the root SCDModel.
	/// </summary>
	[XmlRoot("SCDModel")]
	public class CSCDComponent
	{
		/// <summary>
		/// A file without a YieldBasis element keeps "VOL", and the window tests expect the grid's
		/// yield header to read "VOL Yield".
		/// </summary>
		private string yieldBasis = "VOL";
		/// <summary>
		/// Every list starts out empty, not null, so both a new component and a file that lacks a
		/// list give code an ArrayList it can loop over.
		/// </summary>
		private ArrayList options = new ArrayList();
		private ArrayList properties = new ArrayList();
		private ArrayList microCutSlates = new ArrayList();
		private ArrayList assays = new ArrayList();
		private ArrayList feeds = new ArrayList();
		private ArrayList blenders = new ArrayList();
		private ArrayList crudeColumns = new ArrayList();
		private ArrayList splitters = new ArrayList();
		private ArrayList inputSets = new ArrayList();
		private ArrayList outputSets = new ArrayList();

		/// <summary>
		/// "VOL" or "WGT".
		/// </summary>
		public string YieldBasis
		{
			get
			{
				return yieldBasis;
			}
			set
			{
				yieldBasis = value;
			}
		}

		/// <summary>
		/// Options, InputSets and OutputSets declare only CSCDBase as their item class. If an
		/// object of a class the serializer has not been told about is put in one of these lists,
		/// writing the file fails, so a new item class needs the attribute to change.
		/// </summary>
		[XmlArrayItem(typeof(CSCDBase))]
		public ArrayList Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		[XmlArrayItem(typeof(CProperty))]
		public ArrayList Properties
		{
			get
			{
				return properties;
			}
			set
			{
				properties = value;
			}
		}

		[XmlArrayItem(typeof(CMCSlate))]
		public ArrayList MicroCutSlates
		{
			get
			{
				return microCutSlates;
			}
			set
			{
				microCutSlates = value;
			}
		}

		[XmlArrayItem(typeof(CAssay))]
		public ArrayList Assays
		{
			get
			{
				return assays;
			}
			set
			{
				assays = value;
			}
		}

		[XmlArrayItem(typeof(CChargeFeed))]
		public ArrayList Feeds
		{
			get
			{
				return feeds;
			}
			set
			{
				feeds = value;
			}
		}

		[XmlArrayItem(typeof(CBlender))]
		public ArrayList Blenders
		{
			get
			{
				return blenders;
			}
			set
			{
				blenders = value;
			}
		}

		/// <summary>
		/// Items are written under the class name as their element name. This is why the window
		/// tests can add a second column by inserting a CCrudeColumn element just before the
		/// closing CrudeColumns tag.
		/// </summary>
		[XmlArrayItem(typeof(CCrudeColumn))]
		public ArrayList CrudeColumns
		{
			get
			{
				return crudeColumns;
			}
			set
			{
				crudeColumns = value;
			}
		}

		[XmlArrayItem(typeof(CSplitter))]
		public ArrayList Splitters
		{
			get
			{
				return splitters;
			}
			set
			{
				splitters = value;
			}
		}

		[XmlArrayItem(typeof(CSCDBase))]
		public ArrayList InputSets
		{
			get
			{
				return inputSets;
			}
			set
			{
				inputSets = value;
			}
		}

		[XmlArrayItem(typeof(CSCDBase))]
		public ArrayList OutputSets
		{
			get
			{
				return outputSets;
			}
			set
			{
				outputSets = value;
			}
		}
	}
}
