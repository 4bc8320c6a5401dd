using System.Collections;
using System.Windows.Forms;
using ChartSpace;
using System.Drawing.Imaging;
using SCDVisualization;
using SCDVisualization.SCDModel;


namespace SCDVisualization
{
	public class CSCDTreeView : TreeView
	{
		public const string ModelOptionsLabel			= "Options";
		public const string ModelPropertiesLabel		= "Properties";
		public const string ModelMicroCutSlatesLabel	= "MicroCut Slates";
		public const string ModelAssaysLabel			= "Assays (Crude Types)";
		public const string ModelFeedsLabel				= "Feeds (Charges)";
		public const string ModelBlendersLabel			= "Blenders (Mixers)";
		public const string ModelColumnsLabel			= "Columns";
		public const string ModelSplittersLabel			= "Splitters";
		public const string ModelVariableSetsLabel		= "Named Variable Sets";
		public const string ModelReconciliationLabel	= "Reconciliation Test Data Pts";
		public const string ModelTowerParameterSetsLabel= "Tower Parameter Sets";

		public CSCDTreeView()
		{}
		
		public void InitializeTree(SCDVisualization.SCDModel.CSCDModel scdModel, ListView listViewSCD)
		{
			this.BeginUpdate();

			// The new tree is built before the old nodes are cleared, and a null model leaves the
			// control empty.
			TreeNode tnRootNode = this.LoadTree(scdModel);
			listViewSCD.Items.Clear();
			this.Nodes.Clear();
			if(tnRootNode != null)
			{
				this.Nodes.Add(tnRootNode);
			}
			this.EndUpdate();
		}

		private TreeNode LoadTree(SCDVisualization.SCDModel.CSCDModel scdModel) 
		{
			if (scdModel != null)
			{
				SCDVisualization.SCDModel.CSCDComponent scdComponent = scdModel.ScdComponent;
				// The root label is the file name without its extension, so "crude.scd" shows as
				// "crude".
				TreeNode tnRootNode = new TreeNode(System.IO.Path.GetFileNameWithoutExtension(scdModel.ScdFile), 0, 0);
				
				// Build main options branch
				this.BuildTreeBranch(CSCDTreeView.ModelOptionsLabel, scdComponent.Options, tnRootNode);
			
				// Build properties branch
				this.BuildTreeBranch("Properties (" + scdComponent.Properties.Count.ToString() + ")", scdComponent.Properties, tnRootNode);

				// Build microcut slates branch
				this.BuildTreeBranch("MicroCut Slates (" + scdComponent.MicroCutSlates.Count.ToString() + ")", scdComponent.MicroCutSlates, tnRootNode);

				// Build Assays branch
				this.BuildTreeBranch("Assays (Crude Types) (" + scdComponent.Assays.Count.ToString() + ")", scdComponent.Assays, tnRootNode);

				// Build Feeds (charges) branch
				this.BuildTreeBranch("Feeds (Charges) (" + scdComponent.Feeds.Count.ToString() + ")", scdComponent.Feeds, tnRootNode);
			
				// Build Blenders (mixers) branch
				this.BuildTreeBranch("Blenders (Mixers) (" + scdComponent.Blenders.Count.ToString() + ")", scdComponent.Blenders, tnRootNode);
			
				// Build Columns branch
				this.BuildTreeBranch("Columns (" + scdComponent.CrudeColumns.Count.ToString() + ")", scdComponent.CrudeColumns, tnRootNode);
			
				// Build Splitters branch
				this.BuildTreeBranch("Splitters (" + scdComponent.Splitters.Count.ToString() + ")", scdComponent.Splitters, tnRootNode);
			
				// Build named sets branch
				int iNoInputs = scdComponent.InputSets.Count;
				int iNoOutputs = scdComponent.OutputSets.Count;
				// The heading count is the sum of both set lists, e.g. 3 input sets and 2 output
				// sets show as "Named Variable Sets (5)".
				int iNoNamedSets = iNoInputs + iNoOutputs;
				
				string strHeading = "Named Variable Sets (" + iNoNamedSets.ToString() + ")";
				this.BuildTreeBranch(strHeading, null, tnRootNode);
				// Nodes[8] is the branch just added by the call above, because it is the ninth
				// child of the root: options, properties, slates, assays, feeds, blenders, columns
				// and splitters come first (indices 0 to 7). Adding, removing or reordering any
				// earlier branch moves this index and puts the input and output sets under the
				// wrong branch.
				this.BuildTreeBranch("Input Sets (" + scdComponent.InputSets.Count.ToString() + ")", scdComponent.InputSets, tnRootNode.Nodes[8]);
				this.BuildTreeBranch("Output Sets (" + scdComponent.OutputSets.Count.ToString() + ")", scdComponent.OutputSets, tnRootNode.Nodes[8]);
			
				// Build reconciliation test data branch
				this.BuildTreeBranch(CSCDTreeView.ModelReconciliationLabel, null, tnRootNode);
			
				// Build tower parameters branch
				this.BuildTreeBranch(CSCDTreeView.ModelTowerParameterSetsLabel, null, tnRootNode);
			
				return tnRootNode;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// A null list still adds the heading node but leaves it empty; every item in a non-null
		/// list must be a CSCDBase or the foreach cast throws.
		/// </summary>
		private void BuildTreeBranch(string nodeHeading, ArrayList alObjects, TreeNode tnRootNode) 
		{
			TreeNode tnBranch = tnRootNode.Nodes.Add(nodeHeading);
			if(alObjects != null)
			{
				foreach(CSCDBase scdObj in alObjects)
				{
					TreeNode tnChildNode = scdObj.CreateTreeNode();
					if(tnBranch != null)
					{
						tnBranch.Nodes.Add(tnChildNode);
					}
				}
			}
		}

		public void AddTreeNode(TreeNode tnNew, TreeNode tnCurrent)
		{
			this.BeginUpdate();
			//if current node is a collection or is below a collection => add new node to collection
			TreeNode tnAdd = null;
			// A node with no Tag is treated as a collection heading, since the branch headings
			// built above carry no Tag; so is the parent of the current node.
			if(tnCurrent.Tag == null)
			{
				//i.e. the current node is a collection node 
				tnAdd = tnCurrent;
			}
			else if(tnCurrent.Tag is ArrayList)
			{
				//i.e. the current node is a collection node 
				tnAdd = tnCurrent;
			}	
			else if(tnCurrent.Parent.Tag == null || tnCurrent.Parent.Tag is ArrayList)
			{
				//i.e. the current node is not a collection node but the parent is
				tnAdd = tnCurrent.Parent;
			}
			// If no collection is found, the new node is silently not added.
			if(tnAdd != null)
				tnAdd.Nodes.Add(tnNew);
			this.EndUpdate();
		}
	}
}
