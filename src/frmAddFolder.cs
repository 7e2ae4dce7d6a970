/*
 * Provides a modal folder dialog over the WS_FOLDER table that either creates a new folder under
 * the focused one or picks an existing folder. On load, FillExplorerTree queries folders that
 * belong to the current login or to no login, SetFolderIcon adds an IMAGE_INDEX to each row, and
 * the rows are bound to the tree as a parent/child list. SelectNode then focuses the folder given
 * in SelectedFolderId. Focusing a node records its id and object type in iFolderId and
 * sObject_Type, which btnOk_Click uses as the parent and type of an inserted folder. Callers set
 * Purpose, ObjectType and SelectedFolderId before showing the form, and read SelectedFolderId,
 * NewFolderId and FolderName after it closes, because FormClosing copies the results into them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraTreeList.Nodes;

namespace Utilities
{
	/// <summary>
	/// Summary description for frmAddFolder.
	/// </summary>
	public class frmAddFolder : System.Windows.Forms.Form
	{
		#region Controls

		/// <summary>
		/// Shared helper passed in by the caller; supplies the login name, quoting through
		/// CompileSQL, data access, messages and error logging.
		/// </summary>
		private Tools oTools;
		/// <summary>
		/// Chooses the mode, CreateNewFolder or SelectFolder; read by Load, FillExplorerTree,
		/// btnOk_Click and FormClosing.
		/// </summary>
		private Tools.FolderPurpose oPurpose;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtFolderName;
		private System.Windows.Forms.Label label1;
        /// <summary>
        /// Bound to the folder rows with WS_FOLDER_ID as key and WS_PARENT_FOLDER_ID as parent, so
        /// each row becomes a node under its parent folder.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList xtlWrenchFolder;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcWS_FOLDER_NAME;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcGroupCountDG;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOBJ_Type;
		private System.Windows.Forms.Label label2;
        /// <summary>
        /// Holds twelve images; SetFolderIcon stores indexes 0 to 11 into IMAGE_INDEX, and index 11
        /// is keyed as the generic folder image.
        /// </summary>
        private ImageList imlWrenchFolder;
        /// <summary>
        /// Shown only in SelectFolder mode; opens a nested instance of this form so a folder can be
        /// created from inside the picker.
        /// </summary>
        private Button btnNewfolderAdd;
		#endregion
		#region Class Data
        /// <summary>
        /// Object type of the focused node, set in xtlWrenchFolder_AfterFocusNode and empty until a
        /// node is focused. The value "WS" blocks creation; any other value is written as the new
        /// folder's type.
        /// </summary>
        private string sObject_Type = string.Empty;
        /// <summary>
        /// Used for both input and output: Load focuses this folder, and FormClosing overwrites it
        /// with iFolderId, or with -1 when a SelectFolder dialog closes without OK.
        /// </summary>
        private int iSelectedFolderId = -1;
        /// <summary>
        /// Stays -1 until a folder is created here or an id is returned by the nested dialog.
        /// </summary>
        private int iNewFolderId = -1;
        /// <summary>
        /// Object type filter, applied only in SelectFolder mode.
        /// </summary>
        private string oObjectType = string.Empty;
        /// <summary>
        /// Filled from the selected node on OK outside CreateNewFolder mode; stays empty if nothing
        /// is selected.
        /// </summary>
        private string sFrName = string.Empty;
        /// <summary>
        /// Id of the last focused folder, used as the parent of a created folder. It starts at 0,
        /// so if no node has been focused a new folder gets parent id 0.
        /// </summary>
        private int iFolderId = 0;

        public int SelectedFolderId
		{
            get { return iSelectedFolderId; }
            set { iSelectedFolderId = value; }
        }

        public int NewFolderId
		{
            get { return iNewFolderId; }
            set { iNewFolderId = value; }
        }

		public string FolderName
		{
            get { return sFrName; }
            set { sFrName = value; }
		}

		public Tools.FolderPurpose Purpose
		{
			get{return oPurpose;}
			set{oPurpose = value;}
		}

		public string ObjectType
		{
			get{return oObjectType;}
			set{oObjectType = value;}
		}
		#endregion

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The Tools reference is only stored; nothing is assigned back through ref.
		/// </summary>
		public frmAddFolder(ref Tools roTools)
		{
			InitializeComponent();
			oTools = roTools;
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup. Besides layout, it wires Load to frmShowdetails_Load, FormClosing, the
		/// three buttons and AfterFocusNode, and sets the tree's key field to WS_FOLDER_ID.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddFolder));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtFolderName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.xtlWrenchFolder = new DevExpress.XtraTreeList.TreeList();
            this.tlcWS_FOLDER_NAME = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcGroupCountDG = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcOBJ_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imlWrenchFolder = new System.Windows.Forms.ImageList();
            this.label2 = new System.Windows.Forms.Label();
            this.btnNewfolderAdd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtFolderName
            // 
            resources.ApplyResources(this.txtFolderName, "txtFolderName");
            this.txtFolderName.Name = "txtFolderName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // xtlWrenchFolder
            // 
            resources.ApplyResources(this.xtlWrenchFolder, "xtlWrenchFolder");
            this.xtlWrenchFolder.Appearance.Row.BackColor = System.Drawing.Color.White;
            this.xtlWrenchFolder.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.xtlWrenchFolder.Appearance.Row.Options.UseBackColor = true;
            this.xtlWrenchFolder.Appearance.Row.Options.UseFont = true;
            this.xtlWrenchFolder.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcWS_FOLDER_NAME,
            this.tlcGroupCountDG,
            this.tlcOBJ_Type});
            this.xtlWrenchFolder.ImageIndexFieldName = "";
            this.xtlWrenchFolder.KeyFieldName = "WS_FOLDER_ID";
            this.xtlWrenchFolder.Name = "xtlWrenchFolder";
            this.xtlWrenchFolder.OptionsBehavior.Editable = false;
            this.xtlWrenchFolder.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlWrenchFolder.OptionsView.ShowColumns = false;
            this.xtlWrenchFolder.OptionsView.ShowIndicator = false;
            this.xtlWrenchFolder.OptionsView.ShowRoot = false;
            this.xtlWrenchFolder.SelectImageList = this.imlWrenchFolder;
            this.xtlWrenchFolder.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.xtlWrenchFolder_AfterFocusNode);
            // 
            // tlcWS_FOLDER_NAME
            // 
            this.tlcWS_FOLDER_NAME.FieldName = "WS_FOLDER_NAME";
            resources.ApplyResources(this.tlcWS_FOLDER_NAME, "tlcWS_FOLDER_NAME");
            this.tlcWS_FOLDER_NAME.Name = "tlcWS_FOLDER_NAME";
            // 
            // tlcGroupCountDG
            // 
            resources.ApplyResources(this.tlcGroupCountDG, "tlcGroupCountDG");
            this.tlcGroupCountDG.FieldName = "GROUP_COUNT";
            this.tlcGroupCountDG.Name = "tlcGroupCountDG";
            // 
            // tlcOBJ_Type
            // 
            this.tlcOBJ_Type.FieldName = "OBJ_TYPE";
            this.tlcOBJ_Type.Name = "tlcOBJ_Type";
            // 
            // imlWrenchFolder
            // 
            this.imlWrenchFolder.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlWrenchFolder.ImageStream")));
            this.imlWrenchFolder.TransparentColor = System.Drawing.Color.Transparent;
            this.imlWrenchFolder.Images.SetKeyName(0, "nbiPendingItems.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(1, "nbiTask.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(2, "nbiDocuments.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(3, "nbiCR.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(4, "nbiCN.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(5, "nbiMOM.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(6, "nbiMyDocs.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(7, "nbiPart.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(8, "nbiBOM.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(9, "nbiOutBox.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(10, "nbiSentItems.SmallImage.png");
            this.imlWrenchFolder.Images.SetKeyName(11, "nbiFolder.SmallImage.png");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnNewfolderAdd
            // 
            resources.ApplyResources(this.btnNewfolderAdd, "btnNewfolderAdd");
            this.btnNewfolderAdd.Name = "btnNewfolderAdd";
            this.btnNewfolderAdd.UseVisualStyleBackColor = true;
            this.btnNewfolderAdd.Click += new System.EventHandler(this.btnNewfolderAdd_Click);
            // 
            // frmAddFolder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnNewfolderAdd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.xtlWrenchFolder);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFolderName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddFolder";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAddFolder_FormClosing);
            this.Load += new System.EventHandler(this.frmShowdetails_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion

		#region Form EVENTS

		private void frmShowdetails_Load(object sender, System.EventArgs e)
		{
			FillExplorerTree();
            // Runs before the mode-specific UI setup. Purpose and ObjectType must already be set,
            // since FillExplorerTree filters by them. Focusing the node also fills iFolderId and
            // sObject_Type.
            SelectNode(SelectedFolderId);
			// If Purpose is neither mode, both controls keep their designer state.
			if(Purpose == Tools.FolderPurpose.CreateNewFolder)
			{
				txtFolderName.Enabled = true;
				this.Text = "Create New Folder";
				label2.Text = "&Select where to place the folder:";
                btnNewfolderAdd.Enabled = false;
                btnNewfolderAdd.Visible = false;
			}
			if(Purpose == Tools.FolderPurpose.SelectFolder)
			{
				txtFolderName.Enabled = false;
				this.Text = "Select Folder";
				label2.Text = "&Select the target folder:";
                btnNewfolderAdd.Enabled = true;
                btnNewfolderAdd.Visible = true;
			}

		}

		/// <summary>
		/// In CreateNewFolder mode the form closes with OK only after the insert, the reload and
		/// the reselection. Each validation failure returns early and leaves the dialog open, and
		/// any exception is shown in a message box with the dialog left open.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			System.Data.DataSet oDataSet = new System.Data.DataSet();
			try
			{
				if(Purpose == Tools.FolderPurpose.CreateNewFolder)
				{
					int iRetVal = 0;
					int iNewId = -1;
					string[] args =  null;
					string[] serverResponse = null;
					string retvalue = string.Empty;
					int iResult= -1;
                    btnNewfolderAdd.Enabled = false;
                    btnNewfolderAdd.Visible = false;
                    // A folder cannot be created under a node whose type is "WS".
                    if (sObject_Type == "WS")
                    {
                        System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_1760"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }

					if(txtFolderName.Text.Trim() == string.Empty)
					{
						System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_79"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
						return ;
					}				
				
					//Folder Name validation
					args = new string[]{"*,SELECT COUNT(WS_FOLDER_ID) "
										+ "FROM WS_FOLDER WHERE " +
										"WS_PARENT_FOLDER_ID=" + iFolderId.ToString() + 
										" AND WS_FOLDER_NAME = N'" + oTools.CompileSQL(txtFolderName.Text.ToString().Trim()) + "' AND LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'"};
					// GetData returning anything other than 1 counts as failure, and retvalue
					// carries the error text into the catch block.
					iResult = oTools.GetData(oTools.Native,args,ref oDataSet,ref retvalue);
					if(iResult!=1)
						throw new Exception(retvalue);
					// A nonzero count means this login already has a folder with the same trimmed
					// name under the same parent. For example, creating "Reports" twice under
					// folder 5 stops here on the second try.
					if(Convert.ToInt32(oDataSet.Tables[0].Rows[0][0].ToString())!=0 || Convert.ToInt32(oDataSet.Tables[0].Rows[0][0].ToString()) != 0)
					{
						System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_884"),1000010,true)   + System.Environment.NewLine + retvalue, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
						return;
					}
				
					// IF NOT EXISTS repeats the duplicate test inside the same statement. The new
					// id is the table-wide MAX(WS_FOLDER_ID) plus 1, or 1 on an empty table;
					// IS_FAVORITE is NULL and the type is copied from the focused parent node.
					args = new string[]{"IF NOT EXISTS(SELECT * FROM WS_FOLDER WHERE WS_FOLDER_NAME= N'" 
										+ oTools.CompileSQL(txtFolderName.Text.ToString().Trim()) + "' AND " 
										+ "WS_PARENT_FOLDER_ID =" + iFolderId.ToString() + " AND " +
										"LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "')" +
										"INSERT INTO WS_FOLDER(WS_FOLDER_ID ,WS_FOLDER_NAME ,WS_PARENT_FOLDER_ID ,WS_OBJECT_TYPE " +
										",IS_FAVORITE ,LOGIN_NAME) " +
										"SELECT ISNULL(MAX(WS_FOLDER_ID),0) + 1," +
										" N'" + 
									 oTools.CompileSQL(txtFolderName.Text.ToString().Trim()) + "'" + "," +
									 iFolderId.ToString()+ "," +
									 " N'" + oTools.CompileSQL(sObject_Type) + "'" +
									 ",NULL," +
									 " N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
										" FROM WS_FOLDER"};
                    // A negative result counts as failure; zero or more continues.
                    iResult = oTools.ExecuteSQL(oTools.Native, args, ref serverResponse, ref retvalue);
					if(iResult < 0)
					{
						throw new Exception(retvalue);
					}
                    System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_1762"), oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				
                    // The new id is read back by parent, name and login, because the insert
                    // statement does not return it.
                    args = new string[] { "*,SELECT WS_FOLDER_ID "
											+ "FROM WS_FOLDER WHERE " +
											"WS_PARENT_FOLDER_ID=" + iFolderId.ToString()  +
											" AND WS_FOLDER_NAME = N'" + oTools.CompileSQL(txtFolderName.Text.ToString().Trim()) + "' AND LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'" };
                    iResult = oTools.GetData(oTools.Native, args, ref oDataSet, ref retvalue);
						if(iResult!=1)
							throw new Exception(retvalue);
					// If no row comes back, iNewId stays -1.
					if(oDataSet!=null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
					{
						iNewId = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["WS_FOLDER_ID"].ToString());
					}
					
					iNewFolderId = iNewId;
                    
					//Function to TreeView
					FillExplorerTree();
					txtFolderName.Text="";
					// Reloads the tree so the new row appears, then focuses it. The focus event
					// sets iFolderId to the new folder, which FormClosing reports as
					// SelectedFolderId.
					SelectNode(iNewId);
				
		     	}
			    else
				{
					// In any other mode only the name is captured here; the id reaches the caller
					// through FormClosing.
					if(xtlWrenchFolder.Selection.Count > 0)
					{
                        sFrName = xtlWrenchFolder.Selection[0]["WS_FOLDER_NAME"].ToString();
					}
				}
				DialogResult = DialogResult.OK;
				Close();
			}
			catch(Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message.ToString());
			}
			finally
			{
				oDataSet = null;
			}
		}

        /// <summary>
        /// Finds the node whose WS_FOLDER_ID equals FolderId and makes it the only selected node,
        /// also visible, focused and expanded. An id of -1, or an id not in the tree, leaves the
        /// tree unchanged, and any exception is ignored.
        /// </summary>
        private void SelectNode(int FolderId)
        {
            try
            {
                if (FolderId != -1)
                {
                    TreeListNode FolderNode = null;
                    FolderNode = xtlWrenchFolder.FindNodeByFieldValue("WS_FOLDER_ID", FolderId);

                    if (FolderNode != null)
                    {
                        // Cleared first so only the target ends up selected, because btnOk_Click
                        // and AfterFocusNode read Selection[0].
                        xtlWrenchFolder.Selection.Clear();
                        xtlWrenchFolder.MakeNodeVisible(FolderNode);
                        xtlWrenchFolder.FocusedNode = FolderNode;
                        FolderNode.Expanded = true;
                        FolderNode.Selected = true;
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Rebuilds the tree from WS_FOLDER rows owned by the current login or with no login,
		/// leaving out ids 10, 11 and 17. On a failed query or an empty result it shows M_1419 with
		/// the error text and leaves the tree as it was.
		/// </summary>
		private void FillExplorerTree()
		{
			int iFetchStatus = -1;
			string err="";
			string[] args = new string[1];
         	string[] serverResponse = new string[1];
			System.Data.DataSet oDataSet = null;
			try
			{
				oDataSet = new System.Data.DataSet();
				//
				// Get Folders
				//
				if(Purpose == Tools.FolderPurpose.SelectFolder)
				{
                    // SelectFolder mode also limits the rows to ObjectType.
                    args[0] = "*,SELECT WS_FOLDER_ID,WS_FOLDER_NAME,WS_PARENT_FOLDER_ID,WS_OBJECT_TYPE FROM WS_FOLDER " +
						"WHERE (LOGIN_NAME IS NULL OR LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "') AND WS_FOLDER_ID NOT IN " +
						"(10,11,17) " +
                        "AND WS_OBJECT_TYPE= N'" + oTools.CompileSQL(ObjectType) + "'";
				}
				else
				{
                    args[0] = "*,SELECT WS_FOLDER_ID,WS_FOLDER_NAME,WS_PARENT_FOLDER_ID,WS_OBJECT_TYPE FROM " +
									"WS_FOLDER WHERE (LOGIN_NAME IS NULL OR LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                                    "AND WS_FOLDER_ID NOT IN (10,11,17)";
				}
				// Part and BOM folders are dropped when the matching integration setting is 0.
				if(oTools.IntegratePart == 0)
				{
					args[0] = args[0] + " AND WS_OBJECT_TYPE <> 'PRT'";
				}
				if(oTools.IntegrateBOM == 0)
				{
					args[0] = args[0] + " AND WS_OBJECT_TYPE <> 'BOM'";
				}

                iFetchStatus = oTools.GetData(oTools.Native, args, ref oDataSet, ref err);
				if(iFetchStatus != 1)
				{
					throw new Exception(err);
				}
				if(oDataSet == null || oDataSet.Tables.Count == 0 || oDataSet.Tables[0].Rows.Count == 0)
				{
					throw new Exception(err);
				}
				// IMAGE_INDEX is added empty and filled by SetFolderIcon before the table is
				// bound, so the tree reads the icons through ImageIndexFieldName.
				oDataSet.Tables[0].Columns.Add("IMAGE_INDEX", typeof(int));
				oDataSet.AcceptChanges();
                SetFolderIcon(oDataSet);
                xtlWrenchFolder.KeyFieldName = "WS_FOLDER_ID";
                xtlWrenchFolder.ParentFieldName = "WS_PARENT_FOLDER_ID";
                xtlWrenchFolder.ImageIndexFieldName = "IMAGE_INDEX";

                // Binds to the table's DefaultView, so the rows stay reachable after the local
                // reference is cleared in finally.
                xtlWrenchFolder.DataSource = oDataSet.Tables[0].DefaultView;
                if (xtlWrenchFolder.Nodes.Count > 0)
                {
                    // Only the first root node is expanded.
                    xtlWrenchFolder.Nodes.FirstNode.Expanded = true;
                }
			}
			catch(Exception err1)
			{
				System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_1419") + err1.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
				
			}
			finally
			{
				oDataSet = null;
			}
		}
     
        /// <summary>
        /// Copies the focused node's id and object type into iFolderId and sObject_Type, reading
        /// Selection[0] rather than e.Node. If the selection is empty or a value does not convert,
        /// the error is shown and logged, and both fields keep their earlier values.
        /// </summary>
        private void xtlWrenchFolder_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            string sSQL = string.Empty;
            string sErrDesc = string.Empty;
            try
            {
                string sObj_type = xtlWrenchFolder.Selection[0]["WS_OBJECT_TYPE"].ToString();
                iFolderId = Convert.ToInt32(xtlWrenchFolder.Selection[0]["WS_FOLDER_ID"].ToString());
                sObject_Type = sObj_type;
            }
            catch (Exception exp)
            {
                
                System.Windows.Forms.MessageBox.Show(exp.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                try
                {
                    // Logging failures are swallowed so a failing log call does not escape the
                    // handler.
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "WorkSpace");
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Sets IMAGE_INDEX for each row from WS_OBJECT_TYPE. "WS" gets 0. The other ten listed
        /// types get their own icon, 1 to 10, only when their parent id is 1, and 11 otherwise;
        /// unlisted types keep a null index. For example, a DOC row under parent 1 gets 2, and a
        /// DOC row under parent 7 gets 11.
        /// </summary>
        private void SetFolderIcon(System.Data.DataSet oDsFolder)
        {
            string sWS_OBJECT_TYPE = string.Empty;
            EventArgs e = null;
            string sErrDesc = string.Empty;
            int iResult = -1;
            try
            {
                foreach (System.Data.DataRow oDr in oDsFolder.Tables[0].Rows)
                {
                    switch (oDr["WS_OBJECT_TYPE"].ToString())
                    {
                        case "WS":
                            oDr["IMAGE_INDEX"] = 0;
                            break;
                        case "TSK":
                            // A parent id that does not convert to an integer, such as a null,
                            // throws. That shows the message and leaves the remaining rows
                            // unfilled.
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 1;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "DOC":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 2;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "DCR":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 3;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "DCN":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 4;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "MOM":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 5;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "MYD":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 6;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "PRT":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 7;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "BOM":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 8;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "OUT":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 9;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;
                        case "SIT":
                            if (Convert.ToInt32(oDr["WS_PARENT_FOLDER_ID"].ToString()) == 1)
                                oDr["IMAGE_INDEX"] = 10;
                            else
                                oDr["IMAGE_INDEX"] = 11;
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, "", this.Name,"WorkSpace");
                }
                catch
                {

                }
            }
            finally
            {
                oDsFolder = null;
            }
        }

		/// <summary>
		/// Closes without setting DialogResult, so in SelectFolder mode FormClosing reports -1.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
                Close();
            }
            catch
            {
            }
        }

		#endregion

        private void frmAddFolder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing copies the last focused folder id into SelectedFolderId. In SelectFolder mode
            // the caller gets the focused folder only after OK; any other close reports -1.
            if (Purpose == Tools.FolderPurpose.SelectFolder && DialogResult != DialogResult.OK)
                iFolderId = -1;
            // FormClosing runs on every close path, including OK, Cancel and the window's close
            // box.
            SelectedFolderId = iFolderId;
            NewFolderId = iNewFolderId;
        }

        /// <summary>
        /// Opens a nested instance that shares oTools. Its Purpose, ObjectType and SelectedFolderId
        /// are not set, so it runs with their initial values. The child's SelectedFolderId, written
        /// in its FormClosing, becomes iNewFolderId; the tree is then reloaded and that folder
        /// focused, while -1 leaves the selection as reloaded. Exceptions are ignored.
        /// </summary>
        private void btnNewfolderAdd_Click(object sender, EventArgs e)
        {
            try
            {
                frmAddFolder frmNewFolder = new frmAddFolder(ref oTools);
                frmNewFolder.ShowDialog();
                iNewFolderId = frmNewFolder.SelectedFolderId;
                FillExplorerTree();
                SelectNode(NewFolderId);
            }
            catch
            {
            }
        }
	}
}
