using System.Collections;
using System.Windows.Forms;
using TER_scd;

namespace SCDVisualization.SCDModel
{
	/// <summary>
	/// Image indexes of the model tree's ImageList.
	/// </summary>
	public enum TreeViewImage
	{
		eActive,
		eInactive
	}

	/// <summary>
	/// Return codes of the model calls; SCD_No_Error is success.
	/// </summary>
	public enum CSCDModelErrors
	{
		SCD_No_Error = 0,
		SCD_File_Open_Error,
		SCD_File_Save_Error,
		SCD_Generate_Matrix_Error,
		SCD_MCSlate_Not_Found,
		SCD_Object_Not_Found,
		SCD_Invalid_Name,
		SCD_Invalid_Value
	}

	/// <summary>
	/// Named object of the SCD model with a configuration state, shown as a tree node.
	/// </summary>
	public class CSCDBase
	{
		private string name;
		private int configState = (int)TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public int ConfigState
		{
			get
			{
				return configState;
			}
			set
			{
				configState = value;
			}
		}

		/// <summary>
		/// A node with the name, this object as Tag and the active or inactive image.
		/// </summary>
		public virtual TreeNode CreateTreeNode()
		{
			TreeNode node = new TreeNode(name);
			node.Tag = this;
			SetNodeImage(node);
			return node;
		}

		protected void SetNodeImage(TreeNode node)
		{
			int image = (int)(configState == (int)TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE ? TreeViewImage.eActive : TreeViewImage.eInactive);
			node.ImageIndex = image;
			node.SelectedImageIndex = image;
		}

		/// <summary>
		/// Adds a folder node whose Tag is the list, holding the nodes of its items.
		/// </summary>
		protected static void AddFolderNode(TreeNode node, string folderText, ArrayList items)
		{
			TreeNode folder = node.Nodes.Add(folderText);
			folder.Tag = items;
			foreach (CSCDBase item in items)
			{
				folder.Nodes.Add(item.CreateTreeNode());
			}
		}
	}
}
