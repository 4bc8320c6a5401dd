/*
 * Builds the model editing dialogs from one base form that lays out labelled fields top to bottom,
 * in the order the subclass constructors add them. AddField places each label and control at the
 * running _nextTop, advances it by 28 pixels, and moves the OK and Cancel buttons and the client
 * height below the new row. Number boxes are also kept in a list, so the OK handler can check that
 * each one parses before it sets DialogResult.OK. The Tag of each number box holds a flag that
 * chooses int or double parsing. The numeric getters call Parse on the same text, which throws on
 * text the OK check would refuse, so they are read after the dialog returns OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SCDVisualization
{
	/// <summary>
	/// Small dialog of labelled fields with OK and Cancel. OK refuses, with a message, a number
	/// field whose text does not parse.
	/// </summary>
	public class FormDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Every dialog has this Name field. The base constructor creates it first, so it is the
		/// top row and takes the initial focus.
		/// </summary>
		protected TextBox _name;
		/// <summary>
		/// Every number box, in the order added. OkClick checks them in this order and stops at the
		/// first one that fails.
		/// </summary>
		private ArrayList _numberBoxes = new ArrayList();
		/// <summary>
		/// Y position of the next row. It starts at 12 and grows by 28 per field, so the third
		/// field sits at 12 + 56 = 68.
		/// </summary>
		private int _nextTop = 12;
		private Button _okButton = new Button();
		private Button _cancelButton = new Button();

		/// <summary>
		/// The buttons are placed before the Name field exists and again after every field, so the
		/// client size always matches the rows. OK has no DialogResult of its own; only OkClick
		/// sets one, after validation. Cancel closes a modal dialog through its DialogResult, and
		/// as CancelButton it also answers Escape.
		/// </summary>
		public FormDialog(string text)
		{
			this.Text = text;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			_okButton.Text = "OK";
			// Enter also ends up here, because OK is made the AcceptButton below.
			_okButton.Click += new EventHandler(OkClick);
			_cancelButton.Text = "Cancel";
			_cancelButton.DialogResult = DialogResult.Cancel;
			this.AcceptButton = _okButton;
			this.CancelButton = _cancelButton;
			this.Controls.Add(_okButton);
			this.Controls.Add(_cancelButton);
			PlaceButtons();
			_name = AddTextBox("Name");
		}

		public string GetName()
		{
			return _name.Text;
		}

		protected TextBox AddTextBox(string label)
		{
			return (TextBox)AddField(label, new TextBox());
		}

		/// <summary>
		/// A text box whose text must parse as a double, or as an int when integer is set.
		/// </summary>
		protected TextBox AddNumberBox(string label, bool integer)
		{
			// Starting at "0" lets a box the user never touches pass the OK check.
			TextBox box = AddTextBox(label);
			box.Text = "0";
			// The boxed bool is unboxed in OkClick to choose int or double parsing.
			box.Tag = integer;
			_numberBoxes.Add(box);
			return box;
		}

		protected ComboBox AddComboBox(string label, string[] items)
		{
			ComboBox box = (ComboBox)AddField(label, new ComboBox());
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Items.AddRange(items);
			// An empty item list leaves nothing selected, so ComboText returns null for it.
			if (items.Length > 0)
			{
				box.SelectedIndex = 0;
			}
			return box;
		}

		protected CheckBox AddCheckBox(string label)
		{
			return (CheckBox)AddField(label, new CheckBox());
		}

		protected static string ComboText(ComboBox box)
		{
			// Returns null when no item is selected.
			return box.SelectedItem != null ? box.SelectedItem.ToString() : null;
		}

		private Control AddField(string label, Control field)
		{
			Label fieldLabel = new Label();
			fieldLabel.Text = label;
			// The label sits 3 pixels lower than its field so the texts line up. The field starts
			// at x 136, just right of the 120-wide label.
			fieldLabel.SetBounds(12, _nextTop + 3, 120, 20);
			field.SetBounds(136, _nextTop, 160, 20);
			this.Controls.Add(fieldLabel);
			this.Controls.Add(field);
			// Only the first field added, which is the Name box, receives the initial focus; later
			// fields leave it where it is.
			if (this.ActiveControl == null)
			{
				this.ActiveControl = field;
			}
			_nextTop += 28;
			PlaceButtons();
			return field;
		}

		private void PlaceButtons()
		{
			// The buttons sit 8 pixels below the last row, and the client area adds 44 for the
			// 24-high buttons and a margin. With only the Name row, _nextTop is 40, so the client
			// size is 310 by 84.
			_okButton.SetBounds(136, _nextTop + 8, 75, 24);
			_cancelButton.SetBounds(221, _nextTop + 8, 75, 24);
			this.ClientSize = new Size(310, _nextTop + 44);
		}

		private void OkClick(object sender, EventArgs e)
		{
			foreach (TextBox box in _numberBoxes)
			{
				double doubleValue;
				int intValue;
				// Only the success flag is used. A box created with integer set refuses "2.5",
				// while a double box accepts it; both parse in the current culture.
				bool valid = (bool)box.Tag ? int.TryParse(box.Text, out intValue) : double.TryParse(box.Text, out doubleValue);
				if (!valid)
				{
					// The message shows the rejected text and focus returns to that box. Returning
					// here leaves DialogResult unset, so the dialog stays open.
					MessageBox.Show(this, "\"" + box.Text + "\" is not a number.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					box.Focus();
					return;
				}
			}
			// Setting DialogResult on a modal form closes it, and the caller sees OK.
			this.DialogResult = DialogResult.OK;
		}
	}

	public class FormFeed : FormDialog
	{
		private TextBox _minValue;
		private TextBox _maxValue;
		private TextBox _estimatedFlow;
		private TextBox _crudeType;

		public FormFeed() : base("Feed")
		{
			_minValue = AddNumberBox("Lower bound", false);
			_maxValue = AddNumberBox("Upper bound", false);
			_estimatedFlow = AddNumberBox("Estimated flow", false);
			_crudeType = AddTextBox("Crude type");
		}

		public void SetName(string name)
		{
			_name.Text = name;
		}

		public void SetMinValue(double minValue)
		{
			// ToString uses the current culture, which is also what double.Parse in the getters
			// and the OK check expect.
			_minValue.Text = minValue.ToString();
		}

		public void SetMaxValue(double maxValue)
		{
			_maxValue.Text = maxValue.ToString();
		}

		public void SetEstimatedFlow(double estimatedFlow)
		{
			_estimatedFlow.Text = estimatedFlow.ToString();
		}

		public void SetCrudeType(string crudeType)
		{
			_crudeType.Text = crudeType;
		}

		/// <summary>
		/// AddField gave the initial focus to the Name box, so once that box is disabled the focus
		/// moves to the lower bound.
		/// </summary>
		public void DisableNameTextBox()
		{
			_name.Enabled = false;
			this.ActiveControl = _minValue;
		}

		public double GetMinValue()
		{
			// Throws unless the text is a valid double, which OkClick guarantees only when the
			// dialog returned OK.
			return double.Parse(_minValue.Text);
		}

		public double GetMaxValue()
		{
			return double.Parse(_maxValue.Text);
		}

		public double GetEstimatedFlow()
		{
			return double.Parse(_estimatedFlow.Text);
		}

		public string GetCrudeType()
		{
			return _crudeType.Text;
		}
	}

	public class FormProperty : FormDialog
	{
		private TextBox _minValue;
		private TextBox _maxValue;
		private ComboBox _blendRule;

		/// <summary>
		/// The blend rule choices come from the control, and AddComboBox preselects the first one.
		/// </summary>
		public FormProperty(ISCDControl scdControl) : base("Add Property")
		{
			_minValue = AddNumberBox("Minimum", false);
			_maxValue = AddNumberBox("Maximum", false);
			_blendRule = AddComboBox("Blend rule", scdControl.GetBlendRules());
		}

		public double GetMinValue()
		{
			return double.Parse(_minValue.Text);
		}

		public double GetMaxValue()
		{
			return double.Parse(_maxValue.Text);
		}

		public string GetBlendRule()
		{
			return ComboText(_blendRule);
		}
	}

	public class FormMCSlate : FormDialog
	{
		/// <summary>
		/// Asks only for the name that the base form supplies.
		/// </summary>
		public FormMCSlate() : base("Add MicroCut Slate")
		{
		}
	}

	public class FormMicroCut : FormDialog
	{
		private TextBox _mbp;
		private TextBox _fvt;
		private CheckBox _pureComponent;

		public FormMicroCut() : base("Add MicroCut")
		{
			// Both values are checked as doubles by OkClick; the check box needs no validation.
			_mbp = AddNumberBox("Mid boiling point", false);
			_fvt = AddNumberBox("FVT", false);
			_pureComponent = AddCheckBox("Pure component");
		}

		public double GetMBP()
		{
			return double.Parse(_mbp.Text);
		}

		public double GetFVT()
		{
			return double.Parse(_fvt.Text);
		}

		public bool GetPureComponent()
		{
			return _pureComponent.Checked;
		}
	}

	public class FormBlenderFeed : FormDialog
	{
		private ComboBox _crudeType;

		public FormBlenderFeed(ISCDControl scdControl) : base("Blender Feed")
		{
			// The crude type is picked from the control's list rather than typed, so the result is
			// always one of those names or null.
			_crudeType = AddComboBox("Crude type", scdControl.GetCrudeTypes());
		}

		public string GetCrudeTypeString()
		{
			return ComboText(_crudeType);
		}
	}

	public class FormCrudeColumn : FormDialog
	{
		private TextBox _tag;
		private TextBox _physicalTowerID;

		public FormCrudeColumn() : base("Add Crude Column")
		{
			_tag = AddTextBox("Tag");
			// An integer box, so OkClick refuses fractional IDs and GetPhysicalTowerID can use
			// int.Parse.
			_physicalTowerID = AddNumberBox("Physical tower ID", true);
		}

		public string GetTag()
		{
			return _tag.Text;
		}

		public int GetPhysicalTowerID()
		{
			return int.Parse(_physicalTowerID.Text);
		}
	}

	public class FormSplitter : FormDialog
	{
		private TextBox _feedSourceName;
		private ComboBox _feedSourceType;

		public FormSplitter(ISCDControl scdControl) : base("Add Splitter")
		{
			_feedSourceName = AddTextBox("Feed source");
			// The source name is free text, while its crude type is picked from the control's
			// list.
			_feedSourceType = AddComboBox("Feed crude type", scdControl.GetCrudeTypes());
		}

		public string GetFeedSourceName()
		{
			return _feedSourceName.Text;
		}

		public string GetFeedSourceTypeString()
		{
			return ComboText(_feedSourceType);
		}
	}
}
