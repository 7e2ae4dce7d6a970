/*
 * Builds a fixed tree of object types in a dialog, preselects the node that matches the type and
 * sub type it was opened with, and hands the user's pick back through properties. On Load,
 * FillParentNames fills a DataTable with one row per type and binds its view to the DevExpress
 * tree, where KEY_FIELD and PARENT_KEY_FIELD give the hierarchy and IMAGE_INDEX the icon. It then
 * calls SelectNode and may lock the tree, after which the security manager is initialised on the
 * form. OK or a double-click on the tree calls Select, which copies the first selected row's
 * OBJ_INDEX, OBJ_SUB_INDEX and caption into the fields behind NewObjectType, NewObjectSubType and
 * NewObjectString and closes with DialogResult.OK. Cancel closes with DialogResult.Cancel and
 * leaves those fields as they were.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using WMsg;
namespace Utilities
{
    /// <summary>
    /// Callers build it with a Shared.Tools and the parent folder's id, type and sub type, and
    /// should read the New* properties only after a DialogResult.OK result.
    /// </summary>
    public class frmAddExplorerFolder : System.Windows.Forms.Form
    {
        #region Class Level Variables
        /// <summary>
        /// Passed by reference through the constructors; FillParentNames reads IntegratePart and
        /// IntegrateBOM from it, and every error path uses it for ApplicationName and ErrorLog.
        /// </summary>
        private Shared.Tools oTools;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFolderName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcOBJ_Type;
        /// <summary>
        /// Tree bound to the type table; Select reads its first selected node, and FillParentNames
        /// may disable it so that the preselected node cannot be changed.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList xtlWrenchFolder;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcObjType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcImgIndex;
        /// <summary>
        /// 16-pixel icons indexed by each row's IMAGE_INDEX, so that value must stay within the 0
        /// to 41 keys set in InitializeComponent.
        /// </summary>
        public ImageList imgImages16;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riObjectIcons;

        public int iObject_Type = 0;
        /// <summary>
        /// Holds the type table only while FillParentNames runs. Its finally sets this to null, so
        /// the table lives on only through the tree's DataSource, and FillParentNames can run once
        /// per instance: a second call throws on the null set and reports through its own catch.
        /// </summary>
        private System.Data.DataSet oDsFolder = new System.Data.DataSet();
        private int iSelectedFolderId = -1;
        /// <summary>
        /// Backs NewFolderId and starts at -1; it is a separate field from the public iNewFolderID
        /// below.
        /// </summary>
        private int iNewFolderId = -1;
        /// <summary>
        /// Parent values from the constructor: the id, together with the type, decides whether the
        /// tree stays enabled, and the type and sub type pick the preselected node.
        /// </summary>
        private int iParentFolderId = 0;
        private int iParentFolderType = 0;
        private int iParentFolderSubType = 0;
        private string oObjectType = string.Empty;
        private string sFrName = string.Empty;
        public int iSourceFolderId = 0;
        public int iNewFolderID = 0;
        /// <summary>
        /// Set by Select from the chosen row's OBJ_INDEX; it stays -1 until a row is chosen, so -1
        /// from NewObjectType means nothing was picked.
        /// </summary>
        private int iObjIndexID = -1;
        /// <summary>
        /// OBJ_SUB_INDEX of the chosen row, -1 until Select runs; alongside OBJ_INDEX 0, a value
        /// above zero marks a document sub type row.
        /// </summary>
        private int iObjSubTypeID = -1;
        /// <summary>
        /// Caption of the chosen row, with the "Document ---&gt;" prefix that Select adds for
        /// OBJ_INDEX 0 rows whose sub type is above zero.
        /// </summary>
        private string sObjectString = string.Empty;
        /// <summary>
        /// When true, FillParentNames leaves out the M_590 and M_591 rows and every row from M_592
        /// on, keeping only M_574, M_589, M_576 and, if enabled, the part row.
        /// </summary>
        private bool bFromCreateGenealogy = false;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Constructor And Methods
        /// <summary>
        /// Leaves oTools null and the parent values at their field defaults; Load reads oTools,
        /// which only the two constructors below assign.
        /// </summary>
        public frmAddExplorerFolder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same setup as the constructor below with the genealogy flag left false; the two differ
        /// only in argument order and that flag.
        /// </summary>
        public frmAddExplorerFolder(int iParentId, int iFolderType, int iFolderSubType, ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            iParentFolderId = iParentId;
            iParentFolderType = iFolderType;
            iParentFolderSubType = iFolderSubType;
        }

        /// <summary>
        /// bFromCreateGeno defaults to false; passing true trims the type list as described on
        /// bFromCreateGenealogy.
        /// </summary>
        public frmAddExplorerFolder(ref Shared.Tools roTools, int iParentId, int iFolderType, int iFolderSubType, bool bFromCreateGeno = false)
        {
            InitializeComponent();
            oTools = roTools;
            iParentFolderId = iParentId;
            iParentFolderType = iFolderType;
            iParentFolderSubType = iFolderSubType;
            bFromCreateGenealogy = bFromCreateGeno;
        }

        /// <summary>
        /// Returns the chosen row's OBJ_INDEX, or -1 before a choice; the setter lets a caller
        /// overwrite it.
        /// </summary>
        public int NewObjectType
        {
            get { return iObjIndexID; }
            set { iObjIndexID = value; }
        }

        public int NewObjectSubType
        {
            get { return iObjSubTypeID; }
            set { iObjSubTypeID = value; }
        }

        public string NewObjectString
        {
            get { return sObjectString; }
            set { sObjectString = value; }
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

        public string ObjectType
        {
            get { return oObjectType; }
            set { oObjectType = value; }
        }

        /// <summary>
        /// Order matters: the tree is filled and preselected before the security manager sees the
        /// form. Any exception that escapes either step is swallowed here, so the dialog still
        /// opens after a failed load.
        /// </summary>
        private void frmAddExplorerFolder_Load(object sender, EventArgs e)
        {
            try
            {
                // Load Parent Nodes
                FillParentNames();
                #region Security Check

                // Load & Enforce Security Manager
                Shared.CWEIManager oAET = null;
                object o = null;
                oAET = new Shared.CWEIManager(ref oTools);
                o = this;
                string sMessage = string.Empty;
                // Gives the security manager the running module's file name, this form's Name and
                // the form itself as an object reference, with sMessage passed by reference for
                // the call to fill.
                oAET.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref o, ref sMessage);
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the type table from fixed rows, some gated by the genealogy flag and the tools'
        /// integration settings, binds it to the tree, preselects a node and may lock the tree.
        /// Errors are shown with caption M_1419 and logged, and a failure while logging is ignored.
        /// </summary>
        private void FillParentNames()
        {
            int iResult = -1;
            string sMethodName = "";
            System.Data.DataTable oDataTable = null;
            DataRow oRow = null;
            try
            {
                //Wrench - Task #000022516 - Folder structure sorting Issue
                oDataTable = new DataTable();

                // The tree uses KEY_FIELD as the node key, so it must be unique per row.
                // PARENT_KEY_FIELD refers to a row's KEY_FIELD, OBJ_INDEX and OBJ_SUB_INDEX
                // identify the type for SelectNode and Select, and IMAGE_INDEX picks an icon from
                // imgImages16.
                oDataTable.Columns.Add("OBJ_TYPE", typeof(string));
                oDataTable.Columns.Add("OBJ_INDEX", typeof(int));
                oDataTable.Columns.Add("OBJ_SUB_INDEX", typeof(int));
                oDataTable.Columns.Add("KEY_FIELD", typeof(int));
                oDataTable.Columns.Add("PARENT_KEY_FIELD", typeof(int));
                oDataTable.Columns.Add("IMAGE_INDEX", typeof(int));

                oDsFolder.Tables.Add(oDataTable);

                oRow = oDsFolder.Tables[0].NewRow();

                #region "Common for all 3 tools"

                // Row with KEY_FIELD 0; the later rows whose PARENT_KEY_FIELD is 0 name this row
                // as their parent.
                oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_574");
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 0;
                oRow["PARENT_KEY_FIELD"] = 0;
                oDsFolder.Tables[0].Rows.Add(oRow);

                oRow = null;
                oRow = oDsFolder.Tables[0].NewRow();

                // From here, most type rows carry a PARENT_KEY_FIELD equal to their own KEY_FIELD
                // instead of pointing at another row.
                oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_589");//Projects
                oRow["OBJ_INDEX"] = 5;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 1;
                oRow["IMAGE_INDEX"] = 1;
                oRow["PARENT_KEY_FIELD"] = 1;
                oDsFolder.Tables[0].Rows.Add(oRow);

                // SUBMITTALS Wrench - Task #000022516 - Folder structure sorting Issue  
                if (!bFromCreateGenealogy)
                {
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_590");
                    oRow["OBJ_INDEX"] = 6;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 2;
                    oRow["IMAGE_INDEX"] = 2;
                    oRow["PARENT_KEY_FIELD"] = 2;
                    oDsFolder.Tables[0].Rows.Add(oRow);
                }
                // The part row appears only when the tools report IntegratePart as non-zero, and
                // unlike BOM it is kept in genealogy mode.
                if (oTools.IntegratePart != 0)
                {
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_577"); //"Part";

                    oRow["OBJ_INDEX"] = 2;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 3;
                    oRow["IMAGE_INDEX"] = 3;
                    oRow["PARENT_KEY_FIELD"] = 3;
                    oDsFolder.Tables[0].Rows.Add(oRow);
                }
                // The BOM row needs IntegrateBOM to be non-zero and the genealogy flag to be off.
                if (oTools.IntegrateBOM != 0)
                {
                    // Genealogy WrenchIConsUpdation Task-20688
                    if (!bFromCreateGenealogy)
                    {
                        oRow = null;
                        oRow = oDsFolder.Tables[0].NewRow();
                        oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_591"); //"BOM";
                        oRow["OBJ_INDEX"] = 8;
                        oRow["OBJ_SUB_INDEX"] = 0;
                        oRow["KEY_FIELD"] = 4;
                        oRow["IMAGE_INDEX"] = 4;
                        oRow["PARENT_KEY_FIELD"] = 4;
                        oDsFolder.Tables[0].Rows.Add(oRow);
                    }
                }
                oRow = null;
                oRow = oDsFolder.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_576"); //"Document";
                oRow["OBJ_INDEX"] = 1;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 5;
                oRow["IMAGE_INDEX"] = 5;
                oRow["PARENT_KEY_FIELD"] = 5;
                oDsFolder.Tables[0].Rows.Add(oRow);

                // CR - Wrench - Task #000022516 - Folder structure sorting Issue    
                if (!bFromCreateGenealogy)
                {
                    // Every row in this block, through Task Resources, is skipped in genealogy
                    // mode.
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();

                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_592");
                    oRow["OBJ_INDEX"] = 3;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 6;
                    oRow["IMAGE_INDEX"] = 6;
                    oRow["PARENT_KEY_FIELD"] = 6;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // CN - Wrench - Task #000022516 - Folder structure sorting Issue    
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_593");
                    oRow["OBJ_INDEX"] = 4;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 7;
                    oRow["IMAGE_INDEX"] = 7;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // CR-Task #000022668-New Task #000022677 to add Custom itemtype support
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_594");
                    oRow["OBJ_INDEX"] = 13;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 8;
                    oRow["IMAGE_INDEX"] = 8;
                    oRow["PARENT_KEY_FIELD"] = 8;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Custom Report - Wrench - Task #000022516 - Folder structure sorting Issue    
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_595");
                    oRow["OBJ_INDEX"] = 16;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 9;
                    oRow["IMAGE_INDEX"] = 9;
                    oRow["PARENT_KEY_FIELD"] = 9;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Genealogy Wrench - Task #000022516 - Folder structure sorting Issue 
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_596");
                    oRow["OBJ_INDEX"] = 30;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 10;
                    oRow["IMAGE_INDEX"] = 10;
                    oRow["PARENT_KEY_FIELD"] = 10;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Spector
                    oRow = oDsFolder.Tables[0].NewRow();
                    // The next seven rows, Specter through File Recycle Bin, share OBJ_INDEX 0 and
                    // differ only by OBJ_SUB_INDEX 1 to 6 and 8. SelectNode relies on that sub
                    // index to tell them apart, and Select prefixes their captions with "Document
                    // --->".
                    oRow["OBJ_TYPE"] = "Specter";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 1  /*Spector*/;
                    oRow["KEY_FIELD"] = 16;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 16;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Related Documetns 
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "Related Files";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 2 /*Related Documents*/;
                    oRow["KEY_FIELD"] = 11;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 11;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Comments
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "Comments";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 3 /*Comments*/;
                    oRow["KEY_FIELD"] = 13;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 13;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Markups
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "Markups";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 4 /*Markups*/;
                    oRow["KEY_FIELD"] = 14;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 14;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Client Comments
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "Client Comments";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 5 /*Client Comments*/;
                    oRow["KEY_FIELD"] = 12;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 12;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Squad Check Comments
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "Squad Check Comments";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 6 /*Squad Check Comments*/;
                    oRow["KEY_FIELD"] = 17;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    oRow["IMAGE_INDEX"] = 17;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    //WRENCH - TASK#000022688 - File Recycle Bin folder
                    oRow = oDsFolder.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = "File Recycle Bin";
                    oRow["OBJ_INDEX"] = 0;
                    oRow["OBJ_SUB_INDEX"] = 8 /*File Recycle Bin*/;
                    oRow["KEY_FIELD"] = 20;
                    oRow["PARENT_KEY_FIELD"] = 0;  // No Parent
                    // IMAGE_INDEX and KEY_FIELD differ here (41 against 20), as they do on the
                    // M_8576 row (38 against 18); only the image index has to fit imgImages16.
                    oRow["IMAGE_INDEX"] = 41;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // SUBMITTAL TRANSMITTAL
                    oRow = null;
                    oRow = oDsFolder.Tables[0].NewRow();

                    oRow["OBJ_TYPE"] = MsgManager.GetCaptions("M_8576");
                    oRow["OBJ_INDEX"] = 39;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 18;
                    oRow["IMAGE_INDEX"] = 38;
                    oRow["PARENT_KEY_FIELD"] = 18;
                    oDsFolder.Tables[0].Rows.Add(oRow);

                    // Shared Resource
                    oRow = oDsFolder.Tables[0].NewRow();
                    // PARENT_KEY_FIELD 5 places this row under the M_576 row, which also has
                    // OBJ_INDEX 1, so a lookup on OBJ_INDEX alone can return that row while the
                    // (1, 1) search in SelectNode reaches this one.
                    oRow["OBJ_TYPE"] = "Task Resources";
                    oRow["OBJ_INDEX"] = 1;
                    oRow["OBJ_SUB_INDEX"] = 1;
                    oRow["KEY_FIELD"] = 19;
                    oRow["PARENT_KEY_FIELD"] = 5;
                    oRow["IMAGE_INDEX"] = 5;
                    oDsFolder.Tables[0].Rows.Add(oRow);
                }

                #endregion
                if (oDsFolder != null && oDsFolder.Tables.Count != 0 && oDsFolder.Tables[0].Rows.Count != 0)
                {
                    oDsFolder.AcceptChanges();
                    xtlWrenchFolder.RootValue = null;
                    // The tree binds to the table's DefaultView, which keeps the table reachable
                    // after finally clears oDsFolder.
                    xtlWrenchFolder.DataSource = oDsFolder.Tables[0].DefaultView;
                    xtlWrenchFolder.KeyFieldName = "KEY_FIELD";
                    xtlWrenchFolder.ParentFieldName = "PARENT_KEY_FIELD";
                    xtlWrenchFolder.ImageIndexFieldName = "IMAGE_INDEX";
                    xtlWrenchFolder.SelectImageList = this.imgImages16;

                    // Preselection needs the nodes the binding has just created, so it runs only
                    // after DataSource and the field names are set.
                    if (xtlWrenchFolder.Nodes.Count > 0)
                    {
                        //current selection=creatw Item Type
                        SelectNode(iParentFolderType, iParentFolderSubType);
                    }
                    // Locks the tree unless the parent id is 16 or the parent type is -1. Example:
                    // id 16 with type 5 stays enabled, while id 3 with type 5 is disabled, and OK
                    // still returns the preselected node.
                    if (iParentFolderId != 16 && !(iParentFolderType == -1))
                    {
                        xtlWrenchFolder.Enabled = false;
                    }
                }
                else
                {
                    throw new Exception(sMethodName);
                }
            }
            catch (Exception Ex)
            {
                var sMsg = MsgManager.GetMessage("M_1419") + Ex.Message;
                MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    // Logs under the label " FillExplorerTree"; if ErrorLog itself fails, that
                    // failure is swallowed so the message already shown stands.
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, " FillExplorerTree", this.Name, "Utilities");
                }
                catch
                { }
            }
            finally
            {
                // Runs even after an error, so a failed fill also ends the single fill this
                // instance allows.
                oDsFolder = null;

            }
        }

        /// <summary>
        /// OK path. Select handles its own exceptions, and this catch logs and shows anything that
        /// still gets through, skipping the message box when the message is blank.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                Select();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }

                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// This private Select hides Control.Select, so the unqualified calls in btnOk_Click and
        /// the double-click handler land here. With nothing selected it does nothing and the dialog
        /// stays open.
        /// </summary>
        private void Select()
        {
            //Task#:- New Task #000022677- CR-Task #000022668 -Added Custom item type
            try
            {
                if (xtlWrenchFolder.Selection.Count > 0)
                {
                    // Only the first selected node counts. The values pass through ToString and
                    // Convert.ToInt32, so an empty cell would throw and land in the catch below.
                    iObjIndexID = Convert.ToInt32(xtlWrenchFolder.Selection[0]["OBJ_INDEX"].ToString());
                    iObjSubTypeID = Convert.ToInt32(xtlWrenchFolder.Selection[0]["OBJ_SUB_INDEX"].ToString());
                    sObjectString = xtlWrenchFolder.Selection[0]["OBJ_TYPE"].ToString();

                    // Example: the Comments row (0, 3) returns "Document --->Comments", while the
                    // M_574 row (0, 0) and Task Resources (1, 1) keep their plain captions.
                    if (iObjIndexID == 0)  // Document SubType Name
                    {
                        if (iObjSubTypeID > 0)
                        {
                            sObjectString = "Document --->" + sObjectString;
                        }
                    }

                    // The fields are set before DialogResult, so callers reading the New*
                    // properties after OK see this row.
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }

                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Preselects the node for the constructor's parent type and sub type; type 27 skips
        /// preselection, and when nothing matches the selection is left as it was. Any error is
        /// swallowed.
        /// </summary>
        private void SelectNode(int iFolderType, int iFolderSubType)
        {
            try
            {
                if (iFolderType != 27)
                {
                    DevExpress.XtraTreeList.Nodes.TreeListNode oNode;
                    // A sub type above zero is matched on OBJ_INDEX and OBJ_SUB_INDEX together,
                    // falling back to OBJ_SUB_INDEX alone. Otherwise the match is on OBJ_INDEX,
                    // where several rows share 0 and two share 1, so only one row of each group
                    // can be reached.
                    if (iFolderSubType > 0)
                    {
                        // Example: type 0 with sub type 3 finds the Comments row, and type 1 with
                        // sub type 1 finds Task Resources under the M_576 row.
                        oNode = FindNodeByTypes(xtlWrenchFolder.Nodes, iFolderType, iFolderSubType);
                        if (oNode == null)
                            oNode = xtlWrenchFolder.FindNodeByFieldValue("OBJ_SUB_INDEX", iFolderSubType);
                    }
                    else
                    {
                        oNode = xtlWrenchFolder.FindNodeByFieldValue("OBJ_INDEX", iFolderType);
                    }

                    if (oNode != null)
                    {
                        // Clearing first leaves this node as Selection[0] for Select;
                        // MakeNodeVisible brings a nested node such as Task Resources into view
                        // under its parent.
                        xtlWrenchFolder.Selection.Clear();
                        xtlWrenchFolder.MakeNodeVisible(oNode);
                        xtlWrenchFolder.FocusedNode = oNode;
                        oNode.Selected = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Depth-first search that checks each node before its children and returns the first node
        /// whose OBJ_INDEX and OBJ_SUB_INDEX both match, or null once every node has failed.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode FindNodeByTypes(DevExpress.XtraTreeList.Nodes.TreeListNodes oNodes, int iType, int iSubType)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode oChild in oNodes)
            {
                if (Convert.ToInt32(oChild["OBJ_INDEX"]) == iType && Convert.ToInt32(oChild["OBJ_SUB_INDEX"]) == iSubType)
                    return oChild;
                DevExpress.XtraTreeList.Nodes.TreeListNode oFound = FindNodeByTypes(oChild.Nodes, iType, iSubType);
                if (oFound != null)
                    return oFound;
            }
            return null;
        }

        /// <summary>
        /// Double-click makes the same pick as OK; on an empty selection it does nothing.
        /// </summary>
        private void xtlWrenchFolder_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                Select();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }

                if (ex.Message.ToString().Trim().Length > 0)
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components only on an explicit Dispose, not from
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddExplorerFolder));
            this.riObjectIcons = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imgImages16 = new System.Windows.Forms.ImageList();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFolderName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tlcOBJ_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlWrenchFolder = new DevExpress.XtraTreeList.TreeList();
            this.tlcImgIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.riObjectIcons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).BeginInit();
            this.SuspendLayout();
            // 
            // riObjectIcons
            // 
            resources.ApplyResources(this.riObjectIcons, "riObjectIcons");
            this.riObjectIcons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.riObjectIcons.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("riObjectIcons.Buttons"))))});
            this.riObjectIcons.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.riObjectIcons.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items"), resources.GetObject("riObjectIcons.Items1"), ((int)(resources.GetObject("riObjectIcons.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items3"), resources.GetObject("riObjectIcons.Items4"), ((int)(resources.GetObject("riObjectIcons.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items6"), resources.GetObject("riObjectIcons.Items7"), ((int)(resources.GetObject("riObjectIcons.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items9"), resources.GetObject("riObjectIcons.Items10"), ((int)(resources.GetObject("riObjectIcons.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items12"), resources.GetObject("riObjectIcons.Items13"), ((int)(resources.GetObject("riObjectIcons.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items15"), resources.GetObject("riObjectIcons.Items16"), ((int)(resources.GetObject("riObjectIcons.Items17")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items18"), resources.GetObject("riObjectIcons.Items19"), ((int)(resources.GetObject("riObjectIcons.Items20")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items21"), resources.GetObject("riObjectIcons.Items22"), ((int)(resources.GetObject("riObjectIcons.Items23")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items24"), resources.GetObject("riObjectIcons.Items25"), ((int)(resources.GetObject("riObjectIcons.Items26")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items27"), resources.GetObject("riObjectIcons.Items28"), ((int)(resources.GetObject("riObjectIcons.Items29")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items30"), resources.GetObject("riObjectIcons.Items31"), ((int)(resources.GetObject("riObjectIcons.Items32")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items33"), resources.GetObject("riObjectIcons.Items34"), ((int)(resources.GetObject("riObjectIcons.Items35")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items36"), resources.GetObject("riObjectIcons.Items37"), ((int)(resources.GetObject("riObjectIcons.Items38")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items39"), resources.GetObject("riObjectIcons.Items40"), ((int)(resources.GetObject("riObjectIcons.Items41")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items42"), resources.GetObject("riObjectIcons.Items43"), ((int)(resources.GetObject("riObjectIcons.Items44")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items45"), resources.GetObject("riObjectIcons.Items46"), ((int)(resources.GetObject("riObjectIcons.Items47")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("riObjectIcons.Items48"), resources.GetObject("riObjectIcons.Items49"), ((int)(resources.GetObject("riObjectIcons.Items50"))))});
            this.riObjectIcons.Name = "riObjectIcons";
            this.riObjectIcons.ReadOnly = true;
            this.riObjectIcons.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this.riObjectIcons.SmallImages = this.imgImages16;
            // 
            // imgImages16
            // 
            this.imgImages16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgImages16.ImageStream")));
            this.imgImages16.TransparentColor = System.Drawing.Color.Transparent;
            this.imgImages16.Images.SetKeyName(0, "Documents.ico");
            this.imgImages16.Images.SetKeyName(1, "Projects.ico");
            this.imgImages16.Images.SetKeyName(2, "ALRARO.ico");
            this.imgImages16.Images.SetKeyName(3, "part-16x16.png");
            this.imgImages16.Images.SetKeyName(4, "Product Structure.ico");
            this.imgImages16.Images.SetKeyName(5, "tasks-icon 16.png");
            this.imgImages16.Images.SetKeyName(6, "CR16x16.png");
            this.imgImages16.Images.SetKeyName(7, "CN-16x16.png");
            this.imgImages16.Images.SetKeyName(8, "Transmittal-icon16x16.png");
            this.imgImages16.Images.SetKeyName(9, "Custom report-16x16.png");
            this.imgImages16.Images.SetKeyName(10, "gen 16.png");
            this.imgImages16.Images.SetKeyName(11, "Attachement.png");
            this.imgImages16.Images.SetKeyName(12, "Client comments.png");
            this.imgImages16.Images.SetKeyName(13, "Comments.png");
            this.imgImages16.Images.SetKeyName(14, "Markups.png");
            this.imgImages16.Images.SetKeyName(15, "DISK042.ICO");
            this.imgImages16.Images.SetKeyName(16, "Spector.png");
            this.imgImages16.Images.SetKeyName(17, "Squad Check.png");
            this.imgImages16.Images.SetKeyName(18, "MOM.ico");
            this.imgImages16.Images.SetKeyName(19, "Open.ico");
            this.imgImages16.Images.SetKeyName(20, "close.ico");
            this.imgImages16.Images.SetKeyName(21, "Configuration settingsl.ico");
            this.imgImages16.Images.SetKeyName(22, "mail.ico");
            this.imgImages16.Images.SetKeyName(23, "Reminders.ico");
            this.imgImages16.Images.SetKeyName(24, "Search.ico");
            this.imgImages16.Images.SetKeyName(25, "Stickies-16x16.png");
            this.imgImages16.Images.SetKeyName(26, "mydocument.gif");
            this.imgImages16.Images.SetKeyName(27, "Part.ico");
            this.imgImages16.Images.SetKeyName(28, "CN.ico");
            this.imgImages16.Images.SetKeyName(29, "PART_LINK.png");
            this.imgImages16.Images.SetKeyName(30, "Custom report-16x16.png");
            this.imgImages16.Images.SetKeyName(31, "CR.ico");
            this.imgImages16.Images.SetKeyName(32, "PART_LINK.png");
            this.imgImages16.Images.SetKeyName(33, "FO-16.png");
            this.imgImages16.Images.SetKeyName(34, "Personal Folders-16.png");
            this.imgImages16.Images.SetKeyName(35, "Enquiry16x16.ico");
            this.imgImages16.Images.SetKeyName(36, "folder-yellow-icon16X16.png");
            this.imgImages16.Images.SetKeyName(37, "CheckOut.png");
            this.imgImages16.Images.SetKeyName(38, "Submittal.png");
            this.imgImages16.Images.SetKeyName(39, "mail (1).png");
            this.imgImages16.Images.SetKeyName(40, "notification-.png");
            this.imgImages16.Images.SetKeyName(41, "RecycleBin.bmp");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFolderName
            // 
            resources.ApplyResources(this.txtFolderName, "txtFolderName");
            this.txtFolderName.Name = "txtFolderName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tlcOBJ_Type
            // 
            this.tlcOBJ_Type.FieldName = "OBJ_TYPE";
            this.tlcOBJ_Type.Name = "tlcOBJ_Type";
            // 
            // xtlWrenchFolder
            // 
            resources.ApplyResources(this.xtlWrenchFolder, "xtlWrenchFolder");
            this.xtlWrenchFolder.Appearance.Row.BackColor = ((System.Drawing.Color)(resources.GetObject("xtlWrenchFolder.Appearance.Row.BackColor")));
            this.xtlWrenchFolder.Appearance.Row.Font = ((System.Drawing.Font)(resources.GetObject("xtlWrenchFolder.Appearance.Row.Font")));
            this.xtlWrenchFolder.Appearance.Row.Options.UseBackColor = true;
            this.xtlWrenchFolder.Appearance.Row.Options.UseFont = true;
            this.xtlWrenchFolder.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcImgIndex,
            this.tlcObjType,
            this.treeListColumn1});
            this.xtlWrenchFolder.ImageIndexFieldName = "";
            this.xtlWrenchFolder.Name = "xtlWrenchFolder";
            this.xtlWrenchFolder.OptionsBehavior.Editable = false;
            this.xtlWrenchFolder.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlWrenchFolder.OptionsView.AutoWidth = false;
            this.xtlWrenchFolder.OptionsView.ShowColumns = false;
            this.xtlWrenchFolder.OptionsView.ShowIndicator = false;
            this.xtlWrenchFolder.DoubleClick += new System.EventHandler(this.xtlWrenchFolder_DoubleClick);
            // 
            // tlcImgIndex
            // 
            this.tlcImgIndex.ColumnEdit = this.riObjectIcons;
            this.tlcImgIndex.FieldName = "OBJ_INDEX";
            this.tlcImgIndex.Name = "tlcImgIndex";
            this.tlcImgIndex.OptionsColumn.AllowEdit = false;
            this.tlcImgIndex.OptionsColumn.ReadOnly = true;
            this.tlcImgIndex.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedRow;
            resources.ApplyResources(this.tlcImgIndex, "tlcImgIndex");
            // 
            // tlcObjType
            // 
            this.tlcObjType.FieldName = "OBJ_TYPE";
            this.tlcObjType.Name = "tlcObjType";
            resources.ApplyResources(this.tlcObjType, "tlcObjType");
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "KEY_FIELD";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // frmAddExplorerFolder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtlWrenchFolder);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFolderName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddExplorerFolder";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAddExplorerFolder_Load);
            ((System.ComponentModel.ISupportInitialize)(this.riObjectIcons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
