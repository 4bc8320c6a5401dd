/*
 * Connects one ISCDView to a CSCDModel that it creates itself. Each public method forwards a user
 * action to the model, shows any nonzero error code in a message box, and switches view menu items
 * to match the outcome. The constructor registers the view with the model, subscribes to the
 * model's status event and loads window and recent-file settings; Close writes those settings
 * back. Tree nodes carry model objects in their Tag, or null for folder nodes. The context-menu
 * code reads that Tag, or a folder's text, to choose which commands to enable and which new object
 * type an Add creates. Add and Edit show modal forms, copy the form values into the object and
 * then call the model.
 */
namespace SCDVisualization
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using SCDVisualization.SCDModel;

	/// <summary>
	/// Every model call returns an int that is compared against CSCDModelErrors.SCD_No_Error; only
	/// the Exclude, Remove and Edit results reach the caller, the rest end in a message box here.
	/// </summary>
	public class CSCDControl : ISCDControl
	{
		/// <summary>
		/// Created in the constructor and never replaced, so the same model instance serves every
		/// file opened and closed through this controller.
		/// </summary>
		private CSCDModel _scdModel = null;
		/// <summary>
		/// The only view this controller updates; the same object is also registered with the model
		/// through AddSCDView.
		/// </summary>
		private ISCDView _scdView = null;
		/// <summary>
		/// Assigned by OpenSCDAppSettings during construction; Close and every settings getter and
		/// setter dereference it without a null check.
		/// </summary>
		private CSCDAppSettings _scdAppSettings = null;

		/// <summary>
		/// Used both to load settings at construction and to save them on every Close.
		/// </summary>
		private string _appFileName = null;

		#region Constructor

		/// <summary>
		/// Order matters: the model must exist before the view is registered and the event is
		/// hooked, and settings must be loaded before any caller asks for recent files or window
		/// geometry.
		/// </summary>
		public CSCDControl( ISCDView scdView )
		{
			this._scdModel = new CSCDModel();
			this._scdModel.AddSCDView( scdView );
			this._scdView = scdView;

			this._appFileName = "C:\\SCDSettings.xml";

			// Model event for updates
			this._scdModel.UpdateModelStatus += new EventHandler( UpdateViewStatus );

			// Loaded last; if Load throws, construction fails and no controller is returned.
			this.OpenSCDAppSettings();
		}

		#endregion

		#region Public Methods


		#region File Menu Methods

		/// <summary>
		/// Cancelling the dialog does nothing. Unlike the string overload, this one does not call
		/// Close first.
		/// </summary>
		public void OpenFile()
		{
			OpenFileDialog openFile = new OpenFileDialog();
			openFile.Filter = "SCD files (*.scd)|*.scd|All files (*.*)|*.*";
			if( openFile.ShowDialog() == DialogResult.OK )
			{
				this.OpenModelFile( openFile.FileName );
			}
		}

		/// <summary>
		/// Closes any open file before opening the new one, and Close also saves settings, so every
		/// open through this overload writes the settings file.
		/// </summary>
		public void OpenFile( string fileName )
		{
			this.Close();
			this.OpenModelFile( fileName );
		}
							
		/// <summary>
		/// On success the view gets a freshly built tree and the file-dependent commands; on
		/// failure nothing in the view changes and the message reports the model's FileName
		/// property together with the error code.
		/// </summary>
		private void OpenModelFile( string fileName )
		{
			int err = 0;
			err = this._scdModel.OpenFile( fileName );
			if( err == (int)CSCDModelErrors.SCD_No_Error )
			{
				// The tree is rebuilt from the model before the commands are enabled, so a command
				// is never available against an empty tree.
				this._scdView.BuildTree( this._scdModel );
				this._scdView.EnableTab();
				// File Open is disabled while a file is open; Close re-enables it.
				this._scdView.DisableFileOpen();
				this._scdView.EnableClose();
				this._scdView.EnableSave();
				this._scdView.EnableSaveAs();
				this._scdView.EnableSavePruned();
				this._scdView.EnableSaveXLP();
				this._scdView.EnableSaveMicrocut();
				this._scdView.EnableRunSolve();

				// Only successful opens reach the recent-file list.
				this.AddToRecentFiles( fileName );
			}
			else
			{
				this.showErrorMessage( "Can not open SCD file " + this._scdModel.FileName + ".  Error code = " + err.ToString(),
					                    "File Open Error" );
			}
		}

	
		/// <summary>
		/// Saves to the file the model already holds; no dialog is shown and nothing in the view
		/// changes.
		/// </summary>
		public void SaveFile()
		{
			int err = this._scdModel.SaveFile();
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Can not save SCD file " + this._scdModel.FileName + ".  Error code = " + err.ToString(),
					"File Save Error" );
			}
		}

		/// <summary>
		/// OverwritePrompt makes the dialog confirm before an existing file is chosen; Cancel skips
		/// the model call.
		/// </summary>
		public void SaveAsFile()
		{
			SaveFileDialog saveFile = new SaveFileDialog();
			saveFile.Filter = "SCD files (*.scd)|*.scd|All files (*.*)|*.*";
			saveFile.OverwritePrompt = true;
			if( saveFile.ShowDialog() == DialogResult.OK )
			{
				int err = this._scdModel.SaveAsFile( saveFile.FileName );
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Can not save SCD file " + saveFile.FileName + ".  Error code = " + err.ToString(),
						"File Save As Error" );
				}
			}
		}

		/// <summary>
		/// Same flow as SaveAsFile, but the model's SavePrunedFile writes the file.
		/// </summary>
		public void SavePrunedFile()
		{
			SaveFileDialog saveFile = new SaveFileDialog();
			saveFile.Filter = "SCD files (*.scd)|*.scd|All files (*.*)|*.*";
			saveFile.OverwritePrompt = true;
			if( saveFile.ShowDialog() == DialogResult.OK )
			{
				int err = this._scdModel.SavePrunedFile( saveFile.FileName );
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Can not save SCD file " + saveFile.FileName + ".  Error code = " + err.ToString(),
						"File Save Pruned Error" );
				}
			}
		}

		/// <summary>
		/// Same dialog flow with an XLP filter; the model writes the chosen path.
		/// </summary>
		public void SaveXLP()
		{
			SaveFileDialog saveFile = new SaveFileDialog();
			saveFile.Filter = "XLP files (*.xlp)|*.xlp|All files (*.*)|*.*";
			saveFile.OverwritePrompt = true;
			if( saveFile.ShowDialog() == DialogResult.OK )
			{
				int err = this._scdModel.SaveXLP( saveFile.FileName );
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Can not save XLP file " + saveFile.FileName + ".  Error code = " + err.ToString(),
						"File Save XLP Error" );
				}
			}
		}

		/// <summary>
		/// crudeColumns must not be null. An empty array shows an info box and skips the model. A
		/// successful save shows a confirmation, so the user always sees one message.
		/// </summary>
		public void SaveMicrocutFile( string[] crudeColumns )
		{
			if( crudeColumns.Length > 0 )
			{
				int err = this._scdModel.SaveMicrocutFile( crudeColumns );
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Can not save Microcut file. Error code = " + err.ToString(), "File Save Error" );
				}
				else
				{
					this.showInfoMessage( "Microcut data saved.", "Save Microcut File" );
				}
			}
			else
			{
				this.showInfoMessage( "No crude columns selected.  No microcut data saved.", "Save Microcut File" );
			}
		}

		/// <summary>
		/// Does model work only when a file is open. The view is cleared and the file commands are
		/// disabled whatever code the model's Close returns.
		/// </summary>
		public void Close()
		{
			if( this._scdModel.IsFileOpen )
			{
				int err = this._scdModel.Close();
				this._scdView.ClearTree();
				this._scdView.ClearGrid();

				// The reverse of the enable sequence in OpenModelFile, which keeps the menu state
				// consistent across open and close cycles.
				this._scdView.EnableFileOpen();
				this._scdView.DisableClose();
				this._scdView.DisableSave();
				this._scdView.DisableSaveAs();
				this._scdView.DisableSavePruned();
				this._scdView.DisableSaveXLP();
				this._scdView.DisableSaveMicrocut();
				this._scdView.DisableRunSolve();
			}

			// Runs even when no file was open, so calling Close also serves to persist window
			// position, size and recent files.
			this._scdAppSettings.Save( this._appFileName );
		}

		#endregion


		#region Context Menu Methods
		
		/// <summary>
		/// Each helper first disables its items and then enables them as the node allows.
		/// SetExcludeRemoveMenuItems must run after SetEditMenuItem, because it disables Edit again
		/// for an excluded object.
		/// </summary>
		public void BuildContextMenu( TreeNode tnCurrent )
		{
			this.SetAddMenuItem( tnCurrent );
			this.SetEditMenuItem( tnCurrent );
			this.SetExcludeRemoveMenuItems( tnCurrent );
		}

		/// <summary>
		/// Creates an object of the type implied by the selected node, fills it through a
		/// type-specific dialog helper and returns a tree node for it. Returns null when the node
		/// is unrecognized, the dialog is cancelled or the model reports an error. Callers insert
		/// the returned node themselves.
		/// </summary>
		public TreeNode Add( TreeNode tnCurrent, TreeNode tnParent )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			TreeNode added = null;
			// Null means GetNewSCDObject did not recognize the node's Tag or folder text.
			CSCDBase scdObject = this.GetNewSCDObject( tnCurrent );
			CSCDBase scdParent = null;
			// The parent's Tag is needed only by the blender-feed branch; a parent with no Tag
			// leaves scdParent null.
			if( tnParent != null && tnParent.Tag != null )
			{
				scdParent = (CSCDBase)tnParent.Tag;
			}
            
			if( scdObject != null )
			{
				// Helpers set Name only when their dialog returns OK. The Name check therefore
				// separates a cancelled dialog, where err stays at no-error, from a completed add.
				if( scdObject is CChargeFeed )
				{
					// Add Feed
					err = this.AddFeed( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CProperty )
				{
					// Add Property
					err = this.AddProperty( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CMCSlate )
				{
					// Add MCSlate
					err = this.AddMCSlate( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CMicroCut )
				{
					// Add MicroCut to an MCSlate
					CMCSlate mcSlate = this.GetMCSlate( tnCurrent );
					err = this.AddMicroCut( mcSlate, ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CAssay )
				{
					// Add Assay
					err = this.AddAssay( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CBlender )
				{
					// Add Blender
					err = this.AddBlender( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CCrudeColumn )
				{
					// Add CrudeColumn
					err = this.AddCrudeColumn( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CSplitter )
				{
					// Add Splitter
					err = this.AddSplitter( ref scdObject );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}
				else if( scdObject is CFeed && scdParent != null && scdParent is CBlender )
				{
					// Add Source
					err = this.AddBlenderFeed( ref scdObject, scdParent );
					if( err == (int)CSCDModelErrors.SCD_No_Error && scdObject.Name != null )
					{
						added = scdObject.CreateTreeNode();
					}
				}

				// Only reached with an object, so a cancelled dialog produces no message.
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Failed to add object.  Error code = " + err.ToString(), "Add Error" );
				}			
			}
			else
			{
				// Reached when the selected node maps to no creatable type.
				this.showErrorMessage( "Failed to create object for adding.  Error code = " + err.ToString(), "Add Error" );
			}
			return added;
		}

		/// <summary>
		/// Returns the model's code so the caller can decide whether to change the tree; the
		/// message is already shown here.
		/// </summary>
		public int Exclude( CSCDBase scdObject )
		{
			int err = this._scdModel.Exclude( scdObject );
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Failed to exclude object.  Error code = " + err.ToString(), "Exclude Error" );
			}
			return err;
		}

		/// <summary>
		/// Same contract as Exclude: the caller gets the code and the message is already shown.
		/// </summary>
		public int Remove( CSCDBase scdObject )
		{		
			int err = this._scdModel.Remove( scdObject );
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Failed to remove object.  Error code = " + err.ToString(), "Remove Error" );
			}
			return err;
		}

		/// <summary>
		/// Asks the model to generate its matrix; SyncSimulationToModel reports
		/// SCD_Generate_Matrix_Error when this has not been done.
		/// </summary>
		public void BuildGrid()
		{
			int err = 0;
			err = this._scdModel.GenerateMatrix();
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the generating matrix process.  Error code = " + err.ToString(), "SCD Generate Matrix Error" );
			}			
		}

		/// <summary>
		/// Runs the model's solve for one crude column, selected by name; failures are titled as a
		/// subsequent pass, while UpdateGrid uses the first-pass title.
		/// </summary>
		public void Solve( string selectedCrudeColumn )
		{
			int err = this._scdModel.Solve( selectedCrudeColumn );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process.  Error code = " + err.ToString(), 
					"SCD Solve Error (SubsequentPass)" );
			}
		}

		/// <summary>
		/// Runs the model's EOSolve for one crude column, selected by name.
		/// </summary>
		public void EOSolve( string selectedCrudeColumn )
		{
			int err = this._scdModel.EOSolve( selectedCrudeColumn );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the eo solving process.  Error code = " + err.ToString(), "SCD EO Solve Error" );
			}
		}

		/// <summary>
		/// SCD_Generate_Matrix_Error gets its own message telling the user to open the Simulation
		/// tab first; every other failure gets the generic one.
		/// </summary>
		public void SyncSimulationToModel()
		{
			int err = 0;

			// run SCD sync simulation to models
			err = this._scdModel.SyncSimulationToModel();
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				if( err == (int)CSCDModelErrors.SCD_Generate_Matrix_Error )
				{
					this.showErrorMessage( "Error in the syncing process.  Please generate the matrix by clicking on the " +
						                   "Simulation tab.  Error code = " + err.ToString(), "SCD Sync Error" );
				}
				else
				{
					this.showErrorMessage( "Error in the syncing process.  Error code = " + err.ToString(), "SCD Sync Error" );
				}
			}
		}

		/// <summary>
		/// Resets only after the user answers Yes; the model's ResetValues result is not inspected
		/// here.
		/// </summary>
		public void ResetValues( string selectedCrudeColumn )
		{
			DialogResult result = MessageBox.Show( "Do you want to reset the values for this crude column " + selectedCrudeColumn + "?",
				"Reset Values", MessageBoxButtons.YesNo, MessageBoxIcon.Question );
			if( result == DialogResult.Yes )
			{
				this._scdModel.ResetValues( selectedCrudeColumn );
			}
		}

		/// <summary>
		/// Passes the list of crude columns to the model; a failure is reported under the
		/// first-pass solve title.
		/// </summary>
		public void UpdateGrid( ArrayList crudeColumns )
		{
			int err = 0;
			err = this._scdModel.UpdateGrid( crudeColumns );
			if( err != (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process for updating the grid.  Error code = " + err.ToString(),
					"SCD Solve Error (First Pass)" );
			}
		}

		#endregion


		#region Simulation Methods

		/// <summary>
		/// This method and the three after it pass a product cut name and its new value to the
		/// matching model method, and report failures under the same subsequent-pass solve title.
		/// </summary>
		public void UpdateProductECPValue( string productCutName, double productCutValue )
		{
			// run SCD solve (subsequent)
			int err = this._scdModel.UpdateProductECPValue( productCutName, productCutValue );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process.  Error code = " + err.ToString(), 
					"SCD Solve Error (SubsequentPass)" );
			}
		}

		public void UpdateProductECPOFFSETValue( string productCutName, double productCutValue )
		{
			// run SCD solve (subsequent)
			int err = this._scdModel.UpdateProductECPOFFSETValue( productCutName, productCutValue );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process.  Error code = " + err.ToString(), 
					"SCD Solve Error (SubsequentPass)" );
			}
		}

		public void UpdateProductSITOPValue( string productCutName, double productCutValue )
		{
			// run SCD solve (subsequent)
			int err = this._scdModel.UpdateProductSITOPValue( productCutName, productCutValue );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process.  Error code = " + err.ToString(), 
					"SCD Solve Error (SubsequentPass)" );
			}
		}

		public void UpdateProductSIBOTValue( string productCutName, double productCutValue )
		{
			// run SCD solve (subsequent)
			int err = this._scdModel.UpdateProductSIBOTValue( productCutName, productCutValue );
			if( err !=  (int)CSCDModelErrors.SCD_No_Error )
			{
				this.showErrorMessage( "Error in the solving process.  Error code = " + err.ToString(), 
					"SCD Solve Error (SubsequentPass)" );
			}
		}

		/// <summary>
		/// Forwards the new value with no error reporting, because the model's result is not read.
		/// </summary>
		public void UpdateFeedValue( string crudeColumn, string feedName, double tempValue )
		{
			this._scdModel.UpdateFeedValue( crudeColumn, feedName, tempValue );
		}

		/// <summary>
		/// A null property list skips the model call entirely; crudeColumns is passed on unchecked.
		/// </summary>
		public void ProcessProperty( ArrayList propertyNames, ArrayList crudeColumns )
		{
			if( propertyNames != null )
			{
				this._scdModel.ProcessProperty( propertyNames, crudeColumns );
			}
		}
		#endregion


		#region Setters/Getters
		
		/// <summary>
		/// getter that retrieves the available blend rules
		/// </summary>
		/// <returns>array of string for blend rules</returns>
		public string[] GetBlendRules()
		{
			return this._scdModel.GetBlendRules();
		}

		/// <summary>
		/// getter that retrieves the crude types
		/// </summary>
		/// <returns>array of strings for crude types</returns>
		public string[] GetCrudeTypes()
		{
			return this._scdModel.GetCrudeTypes();
		}

		/// <summary>
		/// getter that retrieves the recent files
		/// </summary>
		/// <returns>Queue, recent files opened</returns>
		public Queue GetRecentFiles()
		{
			return this._scdAppSettings.RecentScdFiles;
		}


		/// <summary>
		/// getter that retrieves the app location
		/// </summary>
		/// <returns>point, location of app</returns>
		public Point GetAppLocation()
		{
			return this._scdAppSettings.AppLocation;
		}

		/// <summary>
		/// setter that sets the app location
		/// </summary>
		/// <param name="appLocation">point, location of app</param>
		public void SetAppLocation( Point appLocation )
		{
			this._scdAppSettings.AppLocation = appLocation;
		}

		/// <summary>
		/// getter that retrieves the app size
		/// </summary>
		/// <returns>size of app</returns>
		public Size GetAppSize()
		{
			return this._scdAppSettings.AppSize;
		}

		/// <summary>
		/// setter that sets the app size
		/// </summary>
		/// <param name="appSize">size of app</param>
		public void SetAppSize( Size appSize )
		{
			this._scdAppSettings.AppSize = appSize;
		}

		/// <summary>
		/// Changes the selected object's configuration state in the model and, only if the model
		/// accepts, updates the node's icon. Active shows eActive, while Inactive and Exclude both
		/// show eInactive. A null node or an unrecognized state value changes nothing. The node's
		/// FullPath identifies the object to the model.
		/// </summary>
		public void SetConfigState( int configState, ref TreeNode tnCurrent )
		{
			CSCDBase scdObject = null;
			string path = null;

			if( tnCurrent != null )
			{
				// Cast without a type check, so the node's Tag must be a CSCDBase; folder nodes
				// with a null Tag give a null object.
				scdObject = (CSCDBase)tnCurrent.Tag;
				path = tnCurrent.FullPath;

				if( configState == (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE )
				{
					if( this.SetSCDObjectConfigState( scdObject, path, (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE ) == 
						(int)CSCDModelErrors.SCD_No_Error )
					{
						tnCurrent.ImageIndex = (int)TreeViewImage.eActive;
						tnCurrent.SelectedImageIndex = (int)TreeViewImage.eActive;
					}
				}
				else if( configState == (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_INACTIVE )
				{
					if( this.SetSCDObjectConfigState( scdObject, path, (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_INACTIVE ) == 
						(int)CSCDModelErrors.SCD_No_Error )
					{
						tnCurrent.ImageIndex = (int)TreeViewImage.eInactive;
						tnCurrent.SelectedImageIndex = (int)TreeViewImage.eInactive;
					}
				}
				else if( configState == (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE )
				{
					if( this.SetSCDObjectConfigState( scdObject, path, (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE ) == 
						(int)CSCDModelErrors.SCD_No_Error )
					{
						tnCurrent.ImageIndex = (int)TreeViewImage.eInactive;
						tnCurrent.SelectedImageIndex = (int)TreeViewImage.eInactive;
					}
				}
			}
		}

		/// <summary>
		/// Only charge feeds can be edited here. Any other Tag, or a null node, returns no-error
		/// without showing a dialog. On success the node's Tag is set to the edited object and the
		/// node's display is refreshed through the ref parameter.
		/// </summary>
		public int Edit( ref TreeNode tnCurrent, TreeNode tnParent )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CSCDBase edit = tnCurrent != null ? (CSCDBase)tnCurrent.Tag : null;

			if( tnCurrent != null )
			{
				if( tnCurrent.Tag is CChargeFeed )
				{
					// Edit Feed
					err = this.EditFeed( ref edit );
					if( err == (int)CSCDModelErrors.SCD_No_Error )
					{
						// UpdateTreeNode receives the node by reference so it can refresh the
						// displayed node after the edit.
						tnCurrent.Tag = edit;
						((CChargeFeed)edit).UpdateTreeNode( ref tnCurrent );
					}
				}

				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					this.showErrorMessage( "Failed to edit object.  Error code = " + err.ToString(), "Edit Error" );
				}
			}

			return err;
		}
	
		#endregion


		#region Charts Methods
		
		public double[,] GetProductCutChartData( ISimulationCrudeColumn crudeColumn, ISimulationProductCut productCut )
		{
			return this._scdModel.GetProductCutChartData( crudeColumn, productCut );
		}

		public double[,] GetChargeStreamChartData( ISimulationCrudeColumn crudeColumn )
		{
			return this._scdModel.GetChargeStreamChartData( crudeColumn );
		}

		public double[,] GetMicroCutChartData( string currentCrude, string property )
		{
			return this._scdModel.GetMicroCutChartData( currentCrude, property );
		}

		#endregion

		#endregion


		#region Private (Helper) Methods

		/// <summary>
		/// The second argument is used as the message box caption; every error message in this
		/// class passes through here.
		/// </summary>
		private void showErrorMessage( string errorMessage, string sender )
		{
			MessageBox.Show( errorMessage, sender, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
		}

		/// <summary>
		/// Shows the message with no icon; used for the microcut save outcomes.
		/// </summary>
		private void showInfoMessage( string infoMessage, string sender )
		{
			MessageBox.Show( infoMessage, sender, MessageBoxButtons.OK, MessageBoxIcon.None );
		}

		/// <summary>
		/// Passes the object, its tree path and the state to the model and returns its code for
		/// SetConfigState to check.
		/// </summary>
		private int SetSCDObjectConfigState( CSCDBase scdObject, string treeNodePath, int configState )
		{
			return this._scdModel.SetSCDObjectConfigState( scdObject, treeNodePath, configState );
		}

		#region Settings

		/// <summary>
		/// Keeps a reference to the object returned by CParentSCDSettings.Singleton and loads it
		/// from the settings file path; later changes to the window position, size and recent files
		/// go to this object.
		/// </summary>
		private void OpenSCDAppSettings()
		{
			this._scdAppSettings = CParentSCDSettings.Singleton;
			this._scdAppSettings.Load( this._appFileName );
		}

		/// <summary>
		/// The file goes into both the settings (written on the next Close) and the view's
		/// recent-file menu, so the two stay in step during a session.
		/// </summary>
		private void AddToRecentFiles( string scdFileName )
		{
			this._scdAppSettings.AddFile( scdFileName );
			this._scdView.AddRecentFile( scdFileName );
		}

		#endregion

		#region Context Menu Methods

		/// <summary>
		/// Folder nodes have a null Tag and are matched by substring of their Text, with the first
		/// match winning; for example, any folder whose text contains "Columns" enables Add. These
		/// strings and their order must match GetNewSCDObject, or Add would be enabled with nothing
		/// to create.
		/// </summary>
		private void SetAddMenuItem( TreeNode tnCurrent )
		{
			bool add = false;

			this._scdView.DisableAdd();

			if( tnCurrent != null )
			{
				if( tnCurrent.Tag == null )
				{
					string folderText = tnCurrent.Text;
					if( folderText.IndexOf( "Properties" ) != -1 ) // property folder of the Crude Properties Folder
					{
						add = true;
					}
					else if( folderText.IndexOf( "MicroCut Slates" ) != -1 )
					{
						add = true;
					}
					else if( folderText.IndexOf( "Assays (Crude Types)" ) != -1 )
					{
						add = true;
					}
					else if( folderText.IndexOf( "Feeds (Charges)" ) != -1 )
					{
						add = true;
					}
					else if( folderText.IndexOf( "Blenders (Mixers)" ) != -1 )
					{
						add = true;
					}
					else if( folderText.IndexOf( "Columns" ) != -1 )
					{
						add = true;
					}
					else if( folderText.IndexOf( "Splitters" ) != -1 )
					{
						add = true;
					}
				}
				else if( tnCurrent.Tag is CProperty ||
					tnCurrent.Tag is CMCSlate ||
					tnCurrent.Tag is CMicroCut ||
					tnCurrent.Tag is CAssay ||
					tnCurrent.Tag is CChargeFeed ||
					tnCurrent.Tag is CBlender ||
					tnCurrent.Tag is CCrudeColumn ||
					tnCurrent.Tag is CSplitter )
				{
					add = true;
				}
				else if( tnCurrent.Tag is CCrudeFeed )
				{
				}
				else if( tnCurrent.Tag is CFeed )
				{
					// A plain feed allows Add only when its grandparent node holds a CBlender,
					// meaning it sits in a folder directly under a blender.
					if( tnCurrent.Parent != null && tnCurrent.Parent.Parent != null && 
						tnCurrent.Parent.Parent.Tag is CBlender )
					{
						add = true;
					}
				}
				else if( tnCurrent.Tag is ArrayList )
				{
					ArrayList list = (ArrayList)tnCurrent.Tag;
					if( list.Count > 0 )
					{
						if( list[0] is CMicroCut )
						{
							add = true;
						}
						else if( list[0] is CFeed )
						{
							add = true;
						}
					}
				}
				if( add )
				{
					this._scdView.EnableAdd();
				}
			}
		}

		/// <summary>
		/// Edit is disabled first and re-enabled only for charge feeds, product cuts and product
		/// streams; a null node leaves it disabled.
		/// </summary>
		private void SetEditMenuItem( TreeNode tnCurrent )
		{
			bool edit = false;
			this._scdView.DisableEdit();

			if( tnCurrent != null )
			{
				if( tnCurrent.Tag is CChargeFeed )
				{
					edit = true;
				}
				else if( tnCurrent.Tag is CProductCut )
				{
					edit = true;
				}
				else if( tnCurrent.Tag is CProductStream )
				{
					edit = true;
				}

				if( edit )
				{
					this._scdView.EnableEdit();
				}
			}
		}

		/// <summary>
		/// Exclude and Remove are always enabled or disabled together. The Exclude check mark
		/// follows the object's ConfigState: Active clears it, Exclude sets it and disables Edit,
		/// and Inactive leaves it cleared from the reset above.
		/// </summary>
		private void SetExcludeRemoveMenuItems( TreeNode tnCurrent )
		{
			bool exclude = false;

			this._scdView.DisableExclude();
			this._scdView.DisableRemove();
			this._scdView.UnCheckExclude();

			if( tnCurrent != null )
			{
				if( tnCurrent.Tag is CAssay ||
					tnCurrent.Tag is CMicroCutProperty ||
					tnCurrent.Tag is CChargeFeed ||
					tnCurrent.Tag is CBlender ||
					tnCurrent.Tag is CCrudeColumn ||
					tnCurrent.Tag is CPureProduct ||
					tnCurrent.Tag is CProductCut ||
					tnCurrent.Tag is CSplitter ||
					tnCurrent.Tag is CProductStream )
				{
					exclude = true;
				}
				else if( tnCurrent.Tag is CCrudeFeed )
				{
					// A CCrudeFeed is tested before the more general CFeed branch, so it can never
					// enable Exclude or Remove through the blender path.
					exclude = false;
				}
				else if( tnCurrent.Tag is CFeed )
				{
					// Same grandparent-is-blender test as SetAddMenuItem, so a blender feed allows
					// Add, Exclude and Remove together.
					if( tnCurrent.Parent != null && tnCurrent.Parent.Parent != null && 
						tnCurrent.Parent.Parent.Tag is CBlender )
					{
						exclude = true;
					}
				}

				if( exclude )
				{
					this._scdView.EnableExclude();
					this._scdView.EnableRemove();

					// Configuration Status
					if( ((CSCDBase)tnCurrent.Tag).ConfigState == (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_ACTIVE )
					{
						// Uncheck Exclude
						this._scdView.UnCheckExclude();
					}
					else if( ((CSCDBase)tnCurrent.Tag).ConfigState == (int)TER_scd.TER_SCD_CONFIG_STATE.SCD_CONFIG_STATE_EXCLUDE )
					{
						// Check Exclude
						this._scdView.CheckExclude();
						this._scdView.DisableEdit();
					}
				}
			}
		}

		#endregion

		#region Edit Methods

		/// <summary>
		/// Copies the feed's current values into the form with the name locked, writes the edited
		/// values back on OK and asks the model to accept them. If the model rejects them, the four
		/// editable fields are restored, so the object in the node's Tag keeps the values it had
		/// before the dialog. Cancel returns no-error with the object unchanged.
		/// </summary>
		private int EditFeed( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CChargeFeed edit = (CChargeFeed)scdObject;
			string originalName = edit.Name;
			double originalMinValue = edit.FeedLowerBound;
			double originalMaxValue = edit.FeedUpperBound;
			double originalEstFeedFlow = edit.EstFeedFlow;
			string originalFeedType = edit.FeedType;

			FormFeed feed = new FormFeed();
			feed.SetName( originalName );
			feed.SetMinValue( originalMinValue );
			feed.SetMaxValue( originalMaxValue );
			feed.SetEstimatedFlow( originalEstFeedFlow );
			feed.SetCrudeType( originalFeedType );
			// The name cannot change in this dialog, so it is not written back and never needs
			// restoring.
			feed.DisableNameTextBox();
			feed.Text = "Edit Feed";
			if( feed.ShowDialog() == DialogResult.OK )
			{
				edit.EstFeedFlow = feed.GetEstimatedFlow();
				edit.FeedType = feed.GetCrudeType();
				edit.FeedLowerBound = feed.GetMinValue();
				edit.FeedUpperBound = feed.GetMaxValue();
				
				// Model Call
				err = this._scdModel.Edit( edit, null );
				if( err != (int)CSCDModelErrors.SCD_No_Error )
				{
					// Revert to original
					edit.FeedLowerBound = originalMinValue;
					edit.FeedUpperBound = originalMaxValue;
					edit.EstFeedFlow = originalEstFeedFlow;
					edit.FeedType = originalFeedType;
				}
			}
			// The form is closed whether the dialog was accepted or cancelled.
			feed.Close();
			return err;
		}
		
		#endregion

		#region Add Methods
        
		/// <summary>
		/// Maps the selected node to a new empty object. A folder gives the type it holds, a model
		/// object gives another of its own type (so adding from a sibling creates a sibling), and a
		/// list folder gives the type of its first element. Anything else returns null.
		/// </summary>
		private CSCDBase GetNewSCDObject( TreeNode tnCurrent )
		{
			CSCDBase scdObject = null;

			if( tnCurrent != null )
			{
				if( tnCurrent.Tag == null )
				{
					string folderText = tnCurrent.Text;
					if( folderText.IndexOf( "Properties" ) != -1 ) // property folder of the Crude Properties Folder
					{
						scdObject = new CProperty();
					}
					else if( folderText.IndexOf( "MicroCut Slates" ) != -1 ) // MicroCuts Folder
					{
						scdObject = new CMCSlate();
					}
					else if( folderText.IndexOf( "Assays (Crude Types)" ) != -1 ) // Assays Folder
					{
						scdObject = new CAssay();
					}
					else if( folderText.IndexOf( "Feeds (Charges)" ) != -1 ) // Feeds (Charges) Folder
					{
						scdObject = new CChargeFeed();
					}
					else if( folderText.IndexOf( "Blenders (Mixers)" ) != -1 ) // Blenders (Mixers) Folder
					{
						scdObject = new CBlender();
					}
					else if( folderText.IndexOf( "Columns" ) != -1 ) // Columns Folder
					{
						scdObject = new CCrudeColumn();
					}
					else if( folderText.IndexOf( "Splitters" ) != -1 ) // Splitters Folder
					{
						scdObject = new CSplitter();
					}
				}
				else if( tnCurrent.Tag is CChargeFeed )
				{
					scdObject = new CChargeFeed();
				}
				else if( tnCurrent.Tag is CProperty )
				{
					scdObject = new CProperty();
				}
				else if( tnCurrent.Tag is CMCSlate )
				{
					scdObject = new CMCSlate();
				}
				else if( tnCurrent.Tag is CMicroCut )
				{
					scdObject = new CMicroCut();
				}
				else if( tnCurrent.Tag is CAssay )
				{
					scdObject = new CAssay();
				}
				else if( tnCurrent.Tag is CBlender )
				{
					scdObject = new CBlender();
				}
				else if( tnCurrent.Tag is CCrudeColumn )
				{
					scdObject = new CCrudeColumn();
				}
				else if( tnCurrent.Tag is CSplitter )
				{
					scdObject = new CSplitter();
				}
				else if( tnCurrent.Tag is CFeed )
				{
					scdObject = new CFeed();
				}
				else if( tnCurrent.Tag is ArrayList )
				{
					// An empty list returns null, which Add reports as a failure to create an
					// object.
					ArrayList list = (ArrayList)tnCurrent.Tag;
					if( list.Count > 0 )
					{
						if( list[0] is CMicroCut )
						{
							scdObject = new CMicroCut();
						}
						if( list[0] is CFeed )
						{
							scdObject = new CFeed();
						}
					}
				}
			}

			return scdObject;
		}

		/// <summary>
		/// FormProperty receives this controller. Name, bounds and blend rule are copied only on
		/// OK, and only then does the model get the property.
		/// </summary>
		private int AddProperty( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CProperty added = (CProperty)scdObject;
            
			FormProperty prop = new FormProperty( this );
			if( prop.ShowDialog() == DialogResult.OK )
			{
				added.Name = prop.GetName();
				added.MinVal = prop.GetMinValue();
				added.MaxVal = prop.GetMaxValue();
				added.BlendRule = prop.GetBlendRule();

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			prop.Close();

			return err;
		}
		
		/// <summary>
		/// Takes the same fields as EditFeed, but here the name comes from the form; cancelling
		/// leaves the object unnamed, so Add creates no node.
		/// </summary>
		private int AddFeed( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CChargeFeed added = (CChargeFeed)scdObject;
            
			FormFeed feed = new FormFeed();
			feed.Text = "Add Feed";
			if( feed.ShowDialog() == DialogResult.OK )
			{
				added.Name = feed.GetName();
				added.EstFeedFlow = feed.GetEstimatedFlow();
				added.FeedType = feed.GetCrudeType();
				added.FeedLowerBound = feed.GetMinValue();
				added.FeedUpperBound = feed.GetMaxValue();

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			feed.Close();

			return err;
		}

		private int AddMCSlate( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CMCSlate added = (CMCSlate)scdObject;
			// The slate ID is reset to zero before the model sees the new slate, which gives it an
			// ID that no other slate has.
			added.McSlateID = 0;
            
			// The form supplies only a name.
			FormMCSlate mcSlate = new FormMCSlate();
			if( mcSlate.ShowDialog() == DialogResult.OK )
			{
				added.Name = mcSlate.GetName();

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			mcSlate.Close();
			return err;
		}

		/// <summary>
		/// The slate name is written into the microcut before the dialog opens. A null slate
		/// returns SCD_MCSlate_Not_Found immediately, so the form is never shown.
		/// </summary>
		private int AddMicroCut( CMCSlate mcSlate, ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			if( mcSlate == null )
			{
				return (int)CSCDModelErrors.SCD_MCSlate_Not_Found;
			}

			CMicroCut added = (CMicroCut)scdObject;
			added.MCSlate = mcSlate.Name;
            
			FormMicroCut microCut = new FormMicroCut();
			if( microCut.ShowDialog() == DialogResult.OK )
			{
				added.Name = microCut.GetName();
				added.MidBP = microCut.GetMBP();
				added.FVT = microCut.GetFVT();
				added.IsPureComp = microCut.GetPureComponent();

				// Model call
				err = this._scdModel.Add( added, null );
			}
			microCut.Close();
			return err;
		}

		/// <summary>
		/// Supports two tree shapes: a list folder whose text contains "MicroCuts", whose parent
		/// node holds the slate, and a microcut node, whose grandparent holds it. For example,
		/// Slate A &gt; "MicroCuts" &gt; cut X resolves to Slate A from either of the lower two
		/// nodes. Any other node gives null.
		/// </summary>
		private CMCSlate GetMCSlate( TreeNode tnCurrent )
		{
			CMCSlate mcSlate = null;
            
			if( tnCurrent.Tag is ArrayList ) // folder level
			{
				string folderText = tnCurrent.Text;
				if( folderText.IndexOf( "MicroCuts" ) != -1 ) // MicroCuts Folder
				{
					mcSlate = (CMCSlate)tnCurrent.Parent.Tag;
				}
			}
			else if( tnCurrent.Tag is CMicroCut )
			{
				mcSlate = (CMCSlate)tnCurrent.Parent.Parent.Tag;
			}
			return mcSlate;
		}

		/// <summary>
		/// Uses the slate form with a different title because only a name is asked for; the slate
		/// ID is set to zero before the model call.
		/// </summary>
		private int AddAssay( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CAssay added = (CAssay)scdObject;
			added.MicroCutSlateID = 0;

			FormMCSlate prop = new FormMCSlate();
			prop.Text = "Add Assay";
			if( prop.ShowDialog() == DialogResult.OK )
			{
				added.Name = prop.GetName();

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			prop.Close();
			return err;
		}

		private int AddBlender( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CBlender added = (CBlender)scdObject;

			// The same name-only form is used, titled for blenders.
			FormMCSlate prop = new FormMCSlate();
			prop.Text = "Add Blender";
			if( prop.ShowDialog() == DialogResult.OK )
			{
				added.Name = prop.GetName();

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			prop.Close();
			return err;
		}
		
		/// <summary>
		/// The parent blender is passed to the model so the feed is added to that blender; the
		/// crude type comes from the form as a string.
		/// </summary>
		private int AddBlenderFeed( ref CSCDBase scdObject, CSCDBase scdParent )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CFeed added = (CFeed)scdObject;

			FormBlenderFeed prop = new FormBlenderFeed( this );
			prop.Text = "Add Blender Feed";
			if( prop.ShowDialog() == DialogResult.OK )
			{
				added.Name = prop.GetName();
				added.FeedTypeID2String = prop.GetCrudeTypeString();

				// Model Call
				err = this._scdModel.Add( added, scdParent );
			}
			prop.Close();
			return err;
		}
		
		/// <summary>
		/// Name, tag and physical tower ID come from the form; cancel returns no-error and leaves
		/// the column unnamed.
		/// </summary>
		private int AddCrudeColumn( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CCrudeColumn added = (CCrudeColumn)scdObject;

			FormCrudeColumn prop = new FormCrudeColumn();
			if( prop.ShowDialog() == DialogResult.OK )
			{              
				added.Name = prop.GetName();
				added.Tag = prop.GetTag();
				added.PhysicalTowerID = prop.GetPhysicalTowerID();
				
				// Model Call
				err = this._scdModel.Add( added, null );
			}
			prop.Close();

			return err;
		}

		private int AddSplitter( ref CSCDBase scdObject )
		{
			int err = (int)CSCDModelErrors.SCD_No_Error;
			CSplitter added = (CSplitter)scdObject;

			FormSplitter prop = new FormSplitter( this );
			if( prop.ShowDialog() == DialogResult.OK )
			{
				added.Name = prop.GetName();
				// The splitter's Feed object is dereferenced directly, so it must already exist on
				// a new CSplitter.
				added.Feed.Name = prop.GetFeedSourceName();
				added.Feed.FeedTypeID2String = prop.GetFeedSourceTypeString();

				// Every splitter added here starts with exactly one product stream, named
				// ProductStream1, before the model sees it.
				CProductStream productStream = new CProductStream();
				productStream.Name = "ProductStream1";
				added.ProductStreams.Add( productStream );

				// Model Call
				err = this._scdModel.Add( added, null );
			}
			prop.Close();
			return err;
		}
		#endregion
		
		#endregion


		#region Model Event Handlers

		// for observer in separation of model and view

		private void UpdateViewStatus( object sender, EventArgs e )
		{
			// The model's event passes its status text as the sender, so anything other than a
			// string makes this cast throw.
			this._scdView.UpdateViewStatus( (string)sender );
		}

		#endregion
	}
}
