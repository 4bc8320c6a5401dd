using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Crude property with its range and blend rule ("VOL" or "WGT").
	/// </summary>
	public class CProperty : CSCDBase
	{
		private double minVal;
		private double maxVal;
		private string blendRule;

		public double MinVal
		{
			get
			{
				return minVal;
			}
			set
			{
				minVal = value;
			}
		}

		public double MaxVal
		{
			get
			{
				return maxVal;
			}
			set
			{
				maxVal = value;
			}
		}

		public string BlendRule
		{
			get
			{
				return blendRule;
			}
			set
			{
				blendRule = value;
			}
		}
	}

	/// <summary>
	/// Microcut slate: the ordered microcuts that assays with this McSlateID give values for.
	/// </summary>
	public class CMCSlate : CSCDBase
	{
		private int mcSlateID;
		private ArrayList microCuts = new ArrayList();

		public int McSlateID
		{
			get
			{
				return mcSlateID;
			}
			set
			{
				mcSlateID = value;
			}
		}

		[XmlArrayItem(typeof(CMicroCut))]
		public ArrayList MicroCuts
		{
			get
			{
				return microCuts;
			}
			set
			{
				microCuts = value;
			}
		}

		public override TreeNode CreateTreeNode()
		{
			TreeNode node = base.CreateTreeNode();
			AddFolderNode(node, "MicroCuts", microCuts);
			return node;
		}
	}

	/// <summary>
	/// Microcut of the slate named by MCSlate: mid boiling point, FVT, pure component flag.
	/// </summary>
	public class CMicroCut : CSCDBase
	{
		private string mCSlate;
		private double midBP;
		private double fVT;
		private bool isPureComp;

		public string MCSlate
		{
			get
			{
				return mCSlate;
			}
			set
			{
				mCSlate = value;
			}
		}

		public double MidBP
		{
			get
			{
				return midBP;
			}
			set
			{
				midBP = value;
			}
		}

		public double FVT
		{
			get
			{
				return fVT;
			}
			set
			{
				fVT = value;
			}
		}

		public bool IsPureComp
		{
			get
			{
				return isPureComp;
			}
			set
			{
				isPureComp = value;
			}
		}
	}

	/// <summary>
	/// Assay (crude type) with property values for each microcut of its slate.
	/// </summary>
	public class CAssay : CSCDBase
	{
		private int microCutSlateID;
		private ArrayList microCutProperties = new ArrayList();

		public int MicroCutSlateID
		{
			get
			{
				return microCutSlateID;
			}
			set
			{
				microCutSlateID = value;
			}
		}

		[XmlArrayItem(typeof(CMicroCutProperty))]
		public ArrayList MicroCutProperties
		{
			get
			{
				return microCutProperties;
			}
			set
			{
				microCutProperties = value;
			}
		}

		public override TreeNode CreateTreeNode()
		{
			TreeNode node = base.CreateTreeNode();
			AddFolderNode(node, "MicroCut Properties", microCutProperties);
			return node;
		}
	}

	/// <summary>
	/// Values of the property named Name (such as YIELD, SPG, SUL), one per microcut of the assay's slate, in slate order.
	/// </summary>
	public class CMicroCutProperty : CSCDBase
	{
		private double[] values = new double[0];

		public double[] Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}
		}
	}

	/// <summary>
	/// Feed of a blender, splitter or column; FeedTypeID2String names its assay.
	/// </summary>
	public class CFeed : CSCDBase
	{
		private string feedTypeID2String;

		public string FeedTypeID2String
		{
			get
			{
				return feedTypeID2String;
			}
			set
			{
				feedTypeID2String = value;
			}
		}
	}

	/// <summary>
	/// Charge feed with flow bounds, estimated flow and crude type.
	/// </summary>
	public class CChargeFeed : CFeed
	{
		private double feedLowerBound;
		private double feedUpperBound;
		private double estFeedFlow;
		private string feedType;

		public double FeedLowerBound
		{
			get
			{
				return feedLowerBound;
			}
			set
			{
				feedLowerBound = value;
			}
		}

		public double FeedUpperBound
		{
			get
			{
				return feedUpperBound;
			}
			set
			{
				feedUpperBound = value;
			}
		}

		public double EstFeedFlow
		{
			get
			{
				return estFeedFlow;
			}
			set
			{
				estFeedFlow = value;
			}
		}

		public string FeedType
		{
			get
			{
				return feedType;
			}
			set
			{
				feedType = value;
			}
		}

		/// <summary>
		/// Refreshes the node's text and image after an edit.
		/// </summary>
		public void UpdateTreeNode(ref TreeNode node)
		{
			node.Text = Name;
			SetNodeImage(node);
		}
	}

	/// <summary>
	/// Crude feed of a column: an assay at FeedFlow.
	/// </summary>
	public class CCrudeFeed : CFeed
	{
		private double feedFlow;

		public double FeedFlow
		{
			get
			{
				return feedFlow;
			}
			set
			{
				feedFlow = value;
			}
		}
	}

	/// <summary>
	/// Blender (mixer) of feeds.
	/// </summary>
	public class CBlender : CSCDBase
	{
		private ArrayList feeds = new ArrayList();

		[XmlArrayItem(typeof(CFeed))]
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

		public override TreeNode CreateTreeNode()
		{
			TreeNode node = base.CreateTreeNode();
			AddFolderNode(node, "Feeds", feeds);
			return node;
		}
	}

	/// <summary>
	/// Splitter of one feed into product streams.
	/// </summary>
	public class CSplitter : CSCDBase
	{
		private CFeed feed = new CFeed();
		private ArrayList productStreams = new ArrayList();

		public CFeed Feed
		{
			get
			{
				return feed;
			}
			set
			{
				feed = value;
			}
		}

		[XmlArrayItem(typeof(CProductStream))]
		public ArrayList ProductStreams
		{
			get
			{
				return productStreams;
			}
			set
			{
				productStreams = value;
			}
		}

		public override TreeNode CreateTreeNode()
		{
			TreeNode node = base.CreateTreeNode();
			node.Nodes.Add(feed.CreateTreeNode());
			AddFolderNode(node, "Product Streams", productStreams);
			return node;
		}
	}

	/// <summary>
	/// Product stream of a splitter.
	/// </summary>
	public class CProductStream : CSCDBase
	{
	}

	/// <summary>
	/// Crude column: its crude feeds, pure products and product cuts.
	/// </summary>
	public class CCrudeColumn : CSCDBase, ISimulationCrudeColumn
	{
		private string tag;
		private int physicalTowerID;
		private ArrayList feeds = new ArrayList();
		private ArrayList pureProducts = new ArrayList();
		private ArrayList productCuts = new ArrayList();

		public string Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		public int PhysicalTowerID
		{
			get
			{
				return physicalTowerID;
			}
			set
			{
				physicalTowerID = value;
			}
		}

		[XmlArrayItem(typeof(CCrudeFeed))]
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

		[XmlArrayItem(typeof(CPureProduct))]
		public ArrayList PureProducts
		{
			get
			{
				return pureProducts;
			}
			set
			{
				pureProducts = value;
			}
		}

		[XmlArrayItem(typeof(CProductCut))]
		public ArrayList ProductCuts
		{
			get
			{
				return productCuts;
			}
			set
			{
				productCuts = value;
			}
		}

		public override TreeNode CreateTreeNode()
		{
			TreeNode node = base.CreateTreeNode();
			AddFolderNode(node, "Feeds", feeds);
			AddFolderNode(node, "Pure Products", pureProducts);
			AddFolderNode(node, "Product Cuts", productCuts);
			return node;
		}

		[XmlIgnore]
		public int NumPureProds
		{
			get
			{
				return pureProducts.Count;
			}
		}
	}

	/// <summary>
	/// Pure product of a column: named as the pure-component microcut it takes.
	/// </summary>
	public class CPureProduct : CSCDBase, ISimulationPureProduct
	{
		private double yieldValue;

		public double YieldValue
		{
			get
			{
				return yieldValue;
			}
			set
			{
				yieldValue = value;
			}
		}
	}

	/// <summary>
	/// Product cut of a column: end point (ECP) with its limits, SITOP, SIBOT, ECP offset, and the solved yield, SPG and property values.
	/// </summary>
	public class CProductCut : CSCDBase, ISimulationProductCut
	{
		private double ecpValue;
		private double ecpValueLo;
		private double ecpValueUp;
		private double sitopValue;
		private double sibotValue;
		private double ecpOffsetValue;
		private double yieldValue;
		private double spgValue;
		private Hashtable propertyValues = new Hashtable();

		public double EcpValue
		{
			get
			{
				return ecpValue;
			}
			set
			{
				ecpValue = value;
			}
		}

		public double EcpValueLo
		{
			get
			{
				return ecpValueLo;
			}
			set
			{
				ecpValueLo = value;
			}
		}

		public double EcpValueUp
		{
			get
			{
				return ecpValueUp;
			}
			set
			{
				ecpValueUp = value;
			}
		}

		public double SitopValue
		{
			get
			{
				return sitopValue;
			}
			set
			{
				sitopValue = value;
			}
		}

		public double SibotValue
		{
			get
			{
				return sibotValue;
			}
			set
			{
				sibotValue = value;
			}
		}

		public double EcpOffsetValue
		{
			get
			{
				return ecpOffsetValue;
			}
			set
			{
				ecpOffsetValue = value;
			}
		}

		public double YieldValue
		{
			get
			{
				return yieldValue;
			}
			set
			{
				yieldValue = value;
			}
		}

		public double SpgValue
		{
			get
			{
				return spgValue;
			}
			set
			{
				spgValue = value;
			}
		}

		[XmlIgnore]
		public Hashtable PropertyValues
		{
			get
			{
				return propertyValues;
			}
			set
			{
				propertyValues = value;
			}
		}
	}

	/// <summary>
	/// Simulation value of a property, a boxed double.
	/// </summary>
	public class CSimulationData : ISimulationData
	{
		private object dataValue;

		public object DataValue
		{
			get
			{
				return dataValue;
			}
			set
			{
				dataValue = value;
			}
		}

		public CSimulationData()
		{
		}

		public CSimulationData(double dataValue)
		{
			this.dataValue = dataValue;
		}
	}
}
