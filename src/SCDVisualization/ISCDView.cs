/*
 * Two interfaces split the program into a view and a controller. ISCDView is what the controller
 * calls to rebuild or clear the tree and grid, show status text, add a recent file and switch each
 * menu command on or off. ISCDControl is what the window and its dialogs call to open and save
 * files, change tree objects, drive the simulation grid, read settings and fetch chart data. In
 * the window tests, the form keeps an ISCDControl in _scdControl, and one OpenFile call on it
 * fills the tree and the status bar and switches on the simulation menu.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization
{
	/// <summary>
	/// The view that CSCDControl drives: the tree, the grid, the menus and the status bar.
	/// </summary>
	public interface ISCDView
	{
		/// <summary>
		/// BuildTree receives the whole model, so the view can rebuild every branch from it instead
		/// of being sent single nodes.
		/// </summary>
		void BuildTree(CSCDModel scdModel);
		void ClearTree();
		void ClearGrid();
		void EnableTab();
		void UpdateViewStatus(string status);
		void AddRecentFile(string scdFileName);

		/// <summary>
		/// Each file or simulation command has its own Enable and Disable pair, and no method sets
		/// all of them at once, so a new command needs its own pair here and in every
		/// implementation.
		/// </summary>
		void EnableFileOpen();
		void DisableFileOpen();
		void EnableClose();
		void DisableClose();
		void EnableSave();
		void DisableSave();
		void EnableSaveAs();
		void DisableSaveAs();
		void EnableSavePruned();
		void DisableSavePruned();
		void EnableSaveXLP();
		void DisableSaveXLP();
		void EnableSaveMicrocut();
		void DisableSaveMicrocut();
		void EnableRunSolve();
		void DisableRunSolve();

		/// <summary>
		/// These pairs govern the tree's editing commands; CheckExclude and UnCheckExclude set the
		/// check mark of the Exclude command, separately from whether it is enabled.
		/// </summary>
		void EnableAdd();
		void DisableAdd();
		void EnableEdit();
		void DisableEdit();
		void EnableExclude();
		void DisableExclude();
		void CheckExclude();
		void UnCheckExclude();
		void EnableRemove();
		void DisableRemove();
	}

	/// <summary>
	/// What the main window and the dialogs ask of CSCDControl.
	/// </summary>
	public interface ISCDControl
	{
		/// <summary>
		/// The overload without a name leaves the choice of file to the controller, while the one
		/// with a name opens that path directly, as the window tests do.
		/// </summary>
		void OpenFile();
		void OpenFile(string fileName);
		void SaveFile();
		void SaveAsFile();
		void SavePrunedFile();
		void SaveXLP();
		/// <summary>
		/// crudeColumns holds column names; the model tests expect an unknown name to make the
		/// model's save fail with SCD_Object_Not_Found.
		/// </summary>
		void SaveMicrocutFile(string[] crudeColumns);
		void Close();

		void BuildContextMenu(TreeNode tnCurrent);
		/// <summary>
		/// Add returns the node it creates, so the caller can place it in the tree under tnParent.
		/// </summary>
		TreeNode Add(TreeNode tnCurrent, TreeNode tnParent);
		/// <summary>
		/// tnCurrent is passed by ref, so the implementation may put a different node in the
		/// caller's variable; the int result is a status code.
		/// </summary>
		int Edit(ref TreeNode tnCurrent, TreeNode tnParent);
		int Remove(CSCDBase scdObject);
		/// <summary>
		/// configState is a plain int; the model tests pass the model a TER_SCD_CONFIG_STATE value
		/// cast to int, such as the one for exclusion.
		/// </summary>
		void SetConfigState(int configState, ref TreeNode tnCurrent);

		void BuildGrid();
		void UpdateGrid(ArrayList crudeColumns);
		/// <summary>
		/// Solve, EOSolve and ResetValues name one crude column, whereas the UpdateProduct methods
		/// name a product cut and no column.
		/// </summary>
		void Solve(string selectedCrudeColumn);
		void EOSolve(string selectedCrudeColumn);
		void ResetValues(string selectedCrudeColumn);
		void SyncSimulationToModel();
		void UpdateProductECPValue(string productCutName, double productCutValue);
		void UpdateProductSITOPValue(string productCutName, double productCutValue);
		void UpdateProductSIBOTValue(string productCutName, double productCutValue);
		void UpdateProductECPOFFSETValue(string productCutName, double productCutValue);
		void UpdateFeedValue(string crudeColumn, string feedName, double tempValue);
		void ProcessProperty(ArrayList propertyNames, ArrayList crudeColumns);

		/// <summary>
		/// Settings and lists for the window and dialogs; GetRecentFiles returns a Queue, so its
		/// items come out first in, first out.
		/// </summary>
		string[] GetBlendRules();
		string[] GetCrudeTypes();
		Queue GetRecentFiles();
		Point GetAppLocation();
		void SetAppLocation(Point appLocation);
		Size GetAppSize();
		void SetAppSize(Size appSize);

		/// <summary>
		/// Each method returns one (x, y) row per point, the same shape the chart control paints;
		/// the model tests expect x to be a boiling point and y a yield or property value.
		/// </summary>
		double[,] GetProductCutChartData(ISimulationCrudeColumn crudeColumn, ISimulationProductCut productCut);
		double[,] GetChargeStreamChartData(ISimulationCrudeColumn crudeColumn);
		double[,] GetMicroCutChartData(string currentCrude, string property);
	}
}
