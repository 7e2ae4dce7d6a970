/*
 * Lets a user create a tree of smart folders in bulk from an Excel sheet that has a Hierarchy
 * column (dotted paths such as 1, 1.1, 1.2) and a Folder Name column. On load, FillParentNames
 * builds a fixed in-memory table of folder types, binds it to the xtlWrenchFolder tree, and
 * preselects the type that matches the root folder passed to the constructor. Browse reads the
 * workbook through FetchFromExcelDocuments. That method calls ValidateFolderDetails, which numbers
 * each row, links children to parents and writes error text per row, and then shows either an
 * error list or a preview tree of the importable rows. The preview's DataSource is the hand-off to
 * btnImport_Click, which renames the columns and passes the table with the focused type node's
 * type and subtype to BulkSmartFolderCreation. The Generate Template link writes an empty workbook
 * with the two required headings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WMsg;
using System.IO;
using System.Data.SqlClient;
using System.Management;
using System.Data.OleDb;

using DevExpress.XtraTreeList.Nodes;
using WrenchEditorControl;
using Nucleus_GateWay;
using Shared;
using WBizLogics;
using FileManager;

namespace Utilities
{
    /// <summary>
    /// Dialog that holds the root folder's id, type and subtype for its whole life, and keeps its
    /// working state in the two tree controls rather than in separate fields.
    /// </summary>
    public class frmBulkImportPersonalFolder : Form
    {
        /// <summary>
        /// Folder-type selector bound to the table that FillParentNames builds; btnImport_Click
        /// reads the type and subtype of its focused node.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList xtlWrenchFolder;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcImgIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcObjType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblExcelFilePath;
        /// <summary>
        /// Path of the workbook to load; the designer makes it read-only, so it is filled by the
        /// Browse dialog and cleared whenever a load is rejected.
        /// </summary>
        private System.Windows.Forms.TextBox txtSelectedFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnFetch;
        /// <summary>
        /// Preview tree of the rows that will be imported; its DataSource stays null until a load
        /// succeeds, and btnImport_Click refuses to run while it is null.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList tlcPersonalFolderData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcFolderName;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.LinkLabel llbGenerateTemplate;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// The link's caption doubles as the state of the details pane: code compares it with "Show
        /// Details" to decide whether the pane is collapsed, so changing the caption text breaks
        /// the toggle.
        /// </summary>
        private System.Windows.Forms.LinkLabel lnlShowDetails;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Set by FillParentNames from the root folder; when checked, btnImport_Click turns on
        /// inheritance on the bulk-creation helper.
        /// </summary>
        private System.Windows.Forms.CheckBox chkInheritProperties;
        /// <summary>
        /// Images addressed by position through the IMAGE_INDEX column of the type table; indices
        /// run 0 to 39, so reordering the list changes every node's icon.
        /// </summary>
        public System.Windows.Forms.ImageList imgImages16;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riObjectIcons;

        /// <summary>
        /// Shared helper passed in by reference; used for captions, error logging, data queries,
        /// file checks and the application name in message boxes.
        /// </summary>
        Shared.Tools oTools = null;

        int iParentFolderType = 0;
        int iParentFolderSubType = 0;
        /// <summary>
        /// iParentFolderType is overwritten by btnImport_Click with the selected node's type before
        /// it is used.
        /// </summary>
        int iParentFolderId = -1;
        int iPersonalId = 0;
        /// <summary>
        /// Passed to BulkSmartFolderCreation; nothing in this class assigns it, so the call
        /// receives its initial -1.
        /// </summary>
        int iFolderId = -1;
        int iRootFolderId = -1;
        private System.ComponentModel.IContainer components = null;
        int iRootFolderType = -1;
        int iRootFolderSubType = -1;
        /// <summary>
        /// Key of the type-tree row that matches the root folder; it stays -1 until FillParentNames
        /// finds a match, and once it is set GetSeletedKeyFieldID keeps returning it.
        /// </summary>
        int iSelectedKeyField = -1;
        public int IPersonalId
        {
            get { return iPersonalId; }
        }

        /// <summary>
        /// Only stores its arguments. The root id becomes PARENT_ID of the first imported row and
        /// scopes the duplicate-name query. The root type and subtype choose the preselected node
        /// and decide whether the type tree is locked.
        /// </summary>
        public frmBulkImportPersonalFolder(ref Shared.Tools roTools, int oiRootFolderId, int oiRootFolderType, int oiRootFolderSubType)
        {
            InitializeComponent();
            this.oTools = roTools;
            this.iRootFolderId = oiRootFolderId;
            this.iRootFolderType = oiRootFolderType;
            this.iRootFolderSubType = oiRootFolderSubType;
        }

        /// <summary>
        /// Starts in compact mode at height 400 with the preview pane collapsed; the pane opens at
        /// height 632 once a load produces rows.
        /// </summary>
        private void frmBulkImportPersonalFolder_Load(object sender, EventArgs e)
        {
            try
            {
                this.Height = 400;
                splitContainer1.Panel2Collapsed = true;

                // Must run on Load rather than in the constructor because it reads oTools, which
                // the constructor sets after InitializeComponent.
                FillParentNames();


            }
            catch (Exception Ex)
            {
                // Errors from building the type tree are shown only as information; the form stays
                // open with whatever tree state was reached.
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

            }

        }

        /// <summary>
        /// Called once per type row as it is added, with that row's type, subtype and key. It
        /// returns the already-found key if there is one, the row's key if both type and subtype
        /// equal the root's, and -1 otherwise. Example: with root type 6 and subtype 0, the call
        /// for (0,0,0) gives -1, (5,0,1) gives -1, (6,0,2) gives 2, and every later call returns 2
        /// through the early exit. The first matching row wins.
        /// </summary>
        private int GetSeletedKeyFieldID(int iFtype, int iFSType, int iKeyField)
        {
            int ifieldid = -1;
            try
            {
                // This early return is what stops later rows from resetting the match, because
                // every caller assigns the result back to iSelectedKeyField.
                if (iSelectedKeyField >=0)
                {
                    return iSelectedKeyField;
                }
                // Both type and subtype must match because several rows share type 0 and differ
                // only in subtype; a root type of -1 matches no row, so the key stays -1.
                if ((iFtype == iRootFolderType) && (iFSType == this.iRootFolderSubType))
                {
                    ifieldid = iKeyField;                   
                }
                
            }
            catch (Exception ex)
            {

            }
            return ifieldid;
        }


        /// <summary>
        /// Builds the type tree in code, not from the database. Each row holds a caption, the
        /// folder type (OBJ_INDEX), subtype (OBJ_SUB_INDEX), a unique KEY_FIELD, a PARENT_KEY_FIELD
        /// used for nesting, and an icon index. After each row is added, GetSeletedKeyFieldID
        /// updates the preselection key, so rows added later cannot take over an earlier match.
        /// </summary>
        private void FillParentNames()
        {
            string sErr = "";
                
            try
            {
                DataSet oParentDataSet = new DataSet();
                DataTable oTable = new DataTable();
                // Column order matters: btnImport_Click reads the type and subtype as ItemArray[1]
                // and ItemArray[2], so inserting or moving a column here breaks the import.
                oTable.Columns.Add("OBJ_TYPE", typeof(string));
                oTable.Columns.Add("OBJ_INDEX", typeof(int));
                oTable.Columns.Add("OBJ_SUB_INDEX", typeof(int));
                oTable.Columns.Add("KEY_FIELD", typeof(int));
                oTable.Columns.Add("PARENT_KEY_FIELD", typeof(int));
                oTable.Columns.Add("IMAGE_INDEX", typeof(int));
       
                oParentDataSet.Tables.Add(oTable);

                // This first row has KEY_FIELD 0; the subtype rows further down set
                // PARENT_KEY_FIELD 0 so that the tree nests them beneath it.
                DataRow oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_574");
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 0;
                oRow["PARENT_KEY_FIELD"] = 0;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 0, 0);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_589");
                oRow["OBJ_INDEX"] = 5;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 1;
                oRow["IMAGE_INDEX"] = 1;
                oRow["PARENT_KEY_FIELD"] = 1;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(5, 0, 1);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_590");
                oRow["OBJ_INDEX"] = 6;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 2;
                oRow["IMAGE_INDEX"] = 2;
                oRow["PARENT_KEY_FIELD"] = 2;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(6, 0, 2);


                // The row with key 3 exists only when oTools.IntegratePart is non-zero; when it is
                // absent, a root of type 2 finds no row and nothing is preselected.
                if (oTools.IntegratePart != 0)
                {
                    oRow = oParentDataSet.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_577");
                    oRow["OBJ_INDEX"] = 2;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 3;
                    oRow["IMAGE_INDEX"] = 3;
                    oRow["PARENT_KEY_FIELD"] = 3;
                    oParentDataSet.Tables[0].Rows.Add(oRow);
                    iSelectedKeyField = GetSeletedKeyFieldID(2, 0, 3);
                }

                // Likewise, the row with key 4 is added only when oTools.IntegrateBOM is non-zero.
                if (oTools.IntegrateBOM != 0)
                {
                    oRow = oParentDataSet.Tables[0].NewRow();
                    oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_591");
                    oRow["OBJ_INDEX"] = 8;
                    oRow["OBJ_SUB_INDEX"] = 0;
                    oRow["KEY_FIELD"] = 4;
                    oRow["IMAGE_INDEX"] = 4;
                    oRow["PARENT_KEY_FIELD"] = 4;
                    oParentDataSet.Tables[0].Rows.Add(oRow);
                    iSelectedKeyField = GetSeletedKeyFieldID(8, 0, 4);
                }

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_576");
                oRow["OBJ_INDEX"] = 1;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 5;
                oRow["IMAGE_INDEX"] = 5;
                oRow["PARENT_KEY_FIELD"] = 5;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(1, 0, 5);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_592");
                oRow["OBJ_INDEX"] = 3;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 6;
                oRow["IMAGE_INDEX"] = 6;
                oRow["PARENT_KEY_FIELD"] = 6;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(3, 0, 6);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_593");
                oRow["OBJ_INDEX"] = 4;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 7;
                oRow["IMAGE_INDEX"] = 7;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(4, 0, 7);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_594");
                oRow["OBJ_INDEX"] = 13;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 8;
                oRow["IMAGE_INDEX"] = 8;
                oRow["PARENT_KEY_FIELD"] = 8;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(13, 0, 8);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_595");
                oRow["OBJ_INDEX"] = 16;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 9;
                oRow["IMAGE_INDEX"] = 9;
                oRow["PARENT_KEY_FIELD"] = 9;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(16, 0, 9);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_596");
                oRow["OBJ_INDEX"] = 30;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 10;
                oRow["IMAGE_INDEX"] = 10;
                oRow["PARENT_KEY_FIELD"] = 10;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(30, 0, 10);
            

                // These rows all use type 0 and are told apart by OBJ_SUB_INDEX (2, 5, 3, 4, 1, 6,
                // 8), with fixed English captions instead of message lookups.
                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Related Files";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 2;
                oRow["KEY_FIELD"] = 11;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 11;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 2, 11);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Client Comments";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 5;
                oRow["KEY_FIELD"] = 12;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 12;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 5, 12);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Comments";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 3;
                oRow["KEY_FIELD"] = 13;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 13;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 3, 13);

                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Markups";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 4;
                oRow["KEY_FIELD"] = 14;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 14;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 4, 14);

                //Specter
                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Specter";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 1;
                oRow["KEY_FIELD"] = 16;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 16;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 1, 16);


               oRow = oParentDataSet.Tables[0].NewRow();
               oRow["OBJ_TYPE"] = "Squad Check Comments";
               oRow["OBJ_INDEX"] = 0;
               oRow["OBJ_SUB_INDEX"] = 6;
               oRow["KEY_FIELD"] = 17;
               oRow["PARENT_KEY_FIELD"] = 0;
               oRow["IMAGE_INDEX"] = 17;
               oParentDataSet.Tables[0].Rows.Add(oRow);
               iSelectedKeyField = GetSeletedKeyFieldID(0, 6, 17);

                // Here IMAGE_INDEX (38) differs from KEY_FIELD (18), unlike most rows, where the
                // two are equal.
                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = WMsg.MsgManager.GetCaptions("M_8576");
                oRow["OBJ_INDEX"] = 39;
                oRow["OBJ_SUB_INDEX"] = 0;
                oRow["KEY_FIELD"] = 18;
                oRow["PARENT_KEY_FIELD"] = 18;
                oRow["IMAGE_INDEX"] = 38;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(39, 0, 18);

                // Shares type 1 with the row whose key is 5 but has subtype 1, and
                // PARENT_KEY_FIELD 5 places it under that row.
                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "Task Resources";
                oRow["OBJ_INDEX"] = 1;
                oRow["OBJ_SUB_INDEX"] = 1;
                oRow["KEY_FIELD"] = 19;
                oRow["PARENT_KEY_FIELD"] = 5;
                oRow["IMAGE_INDEX"] = 5;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(1, 1, 19);

                //RECYCLE BIN
                oRow = oParentDataSet.Tables[0].NewRow();
                oRow["OBJ_TYPE"] = "File Recycle Bin";
                oRow["OBJ_INDEX"] = 0;
                oRow["OBJ_SUB_INDEX"] = 8;
                oRow["KEY_FIELD"] = 20;
                oRow["PARENT_KEY_FIELD"] = 0;
                oRow["IMAGE_INDEX"] = 39;
                oParentDataSet.Tables[0].Rows.Add(oRow);
                iSelectedKeyField = GetSeletedKeyFieldID(0, 8, 20);

                if ((oParentDataSet == null) || (oParentDataSet.Tables.Count == 0) || (oParentDataSet.Tables[0].Rows.Count == 0))
                {
                    throw new Exception(sErr);
                }

                oParentDataSet.AcceptChanges();
                // Key, parent and image field names are set after the DataSource is assigned; the
                // tree builds its hierarchy from KEY_FIELD and PARENT_KEY_FIELD.
                xtlWrenchFolder.RootValue = null;
                xtlWrenchFolder.DataSource = oParentDataSet.Tables[0].DefaultView;
                xtlWrenchFolder.KeyFieldName = "KEY_FIELD";
                xtlWrenchFolder.ParentFieldName = "PARENT_KEY_FIELD";
                xtlWrenchFolder.ImageIndexFieldName = "IMAGE_INDEX";
                xtlWrenchFolder.SelectImageList = imgImages16;
                // Selection is attempted only when the tree produced nodes; SelectNode locates the
                // node through iSelectedKeyField rather than through its arguments.
                if (xtlWrenchFolder.Nodes.Count > 0)
                {
                    SelectNode(iRootFolderType,iRootFolderSubType);
                }

                // A root other than id 16 that comes with a type locks the selector on the
                // preselected type and forces inheritance on. Otherwise the user may pick a type,
                // and inheritance is switched off and cannot be turned on.
                if ((iRootFolderId != 16) && (iRootFolderType != -1))
                {
                    xtlWrenchFolder.Enabled = false;
                    chkInheritProperties.Checked = true;
                }
                else
                {
                    xtlWrenchFolder.Enabled = true;
                    chkInheritProperties.Checked = false;
                    chkInheritProperties.Enabled = false;
                }
               
            }
            catch(System.Exception ex)
            {
                // The message has the M_1419 text in front of it and is logged under the name "
                // FillExplorerTree"; a failure while logging is swallowed so the message box is
                // still the only visible effect.
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_1419")+ex.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error);
                try                
                {
                        oTools.ErrorLog(ex.ToString(), ex.Message, " FillExplorerTree",this.Name, "Utilities");
                }
                catch 
                { 
                }
            
            }
            finally
            {
            }
        }

        /// <summary>
        /// Focuses the type node whose KEY_FIELD equals iSelectedKeyField. It does nothing when the
        /// root type is 27 or when the key is -1, which matches no node. Any exception is
        /// swallowed, so a failed preselection just leaves no node focused, and btnImport_Click
        /// will then ask the user to choose one.
        /// </summary>
        private void SelectNode(int iFolderType,int iFolderSubType)
        {
               try
               {
                    if (iRootFolderType == 27) return;

                    TreeListNode foundNode = xtlWrenchFolder.FindNodeByFieldValue("KEY_FIELD", iSelectedKeyField);
                       if (foundNode != null)
                       {
                           // Clearing first leaves exactly one selected node; MakeNodeVisible
                           // scrolls to and expands down to the node, and FocusedNode is the value
                           // btnImport_Click reads.
                           xtlWrenchFolder.Selection.Clear(); 
                           xtlWrenchFolder.MakeNodeVisible(foundNode);
                           xtlWrenchFolder.FocusedNode = foundNode;
                           foundNode.Selected = true;

                       }

               }
               catch
               {


               }

        }

        /// <summary>
        /// Shows the M_9011 message and then closes unconditionally; nothing is imported and the
        /// preview is discarded.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            MessageBox.Show(MsgManager.GetMessage("M_9011"), oTools.ApplicationName, MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            this.Close();
        }

        /// <summary>
        /// Lets the user pick a workbook and loads it at once. Cancelling the dialog returns before
        /// anything changes, so the previous path and preview stay. A load that fails with an empty
        /// error string is silent, for example when the reader's return code alone is below 1.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();

                openFileDlg.Title = "Select File";

                openFileDlg.Multiselect = false;
                openFileDlg.CheckFileExists = true;
                openFileDlg.CheckPathExists = true;

                // Three filter entries, one each for .xls, .xlsx and .xlsm, with no combined "all
                // Excel files" choice.
                openFileDlg.Filter = "Excel Files(.xls)|*.xls| Excel Files(.xlsx)|*.xlsx| Excel Files(*.xlsm)|*.xlsm";

                if (openFileDlg.ShowDialog() == DialogResult.OK)
                {
                    txtSelectedFile.Text = openFileDlg.FileName;
                }
                else
                {
                    return;
                }

                string ssErr = string.Empty;

                if (txtSelectedFile.Text.Length == 0)
                    throw (new Exception(MsgManager.GetMessage("M_7719")));

                // FetchFromExcelDocuments reports failure through rsErr; any return other than 1
                // with a non-empty message is rethrown and shown below.
                if (FetchFromExcelDocuments(txtSelectedFile.Text,ref ssErr) != 1)
                {
                    if (ssErr.Length > 0)
                        throw (new Exception(ssErr));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnFetch_Click(object sender, EventArgs e)
        {
            // Reads the spreadsheet whose path was typed into the box, as btnBrowse does with the one it picks.
            try
            {
                string ssErr = string.Empty;

                // The designer hides this button, so this path is reached only if something makes
                // it visible; the checks mirror btnBrowse_Click.
                if (txtSelectedFile.Text.Length == 0)
                    throw (new Exception(MsgManager.GetMessage("M_7719")));

                if (FetchFromExcelDocuments(txtSelectedFile.Text, ref ssErr) != 1)
                {
                    if (ssErr.Length > 0)
                        throw (new Exception(ssErr));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

                                  
        /// <summary>
        /// Renames the three template headings to the internal column names. A non-empty first
        /// table that lacks any of the headings fails with "Selected Excel file is invalid." A null
        /// or empty data set returns 1 with nothing renamed, so callers cannot tell an empty sheet
        /// from a valid one by the return value.
        /// </summary>
        private int MapExcelColumnsToDBFields(ref DataSet oDsExclData, ref string sErr)
        {
            int iReturn = -1;
            try
            {
                if ((oDsExclData != null) && (oDsExclData.Tables.Count > 0) && (oDsExclData.Tables[0].Rows.Count > 0))
                {
                    if ((!oDsExclData.Tables[0].Columns.Contains("Parent Folder reference number")) ||
                        (!oDsExclData.Tables[0].Columns.Contains("Folder reference number")) ||
                        (!oDsExclData.Tables[0].Columns.Contains("Folder Name")))
                        throw new ApplicationException("Selected Excel file is invalid.");
                                     
                    oDsExclData.Tables[0].Columns["Parent Folder reference number"].ColumnName = "PARENT_FOLDER_ID";
                    oDsExclData.Tables[0].Columns["Folder reference number"].ColumnName = "FOLDER_ID";
                    oDsExclData.Tables[0].Columns["Folder Name"].ColumnName = "PERSONAL_FOLDER_NAME";
                }
                iReturn = 1;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message.ToString();
            }
            return iReturn;
        }

        /// <summary>
        /// Rebuilds the first table with typed columns: int PARENT_FOLDER_ID, int FOLDER_ID and
        /// string PERSONAL_FOLDER_NAME. The data is copied aside, the caller's tables are cleared,
        /// and each row is converted back in. Any other column is dropped. A DBNull or non-numeric
        /// id makes Convert.ToInt32 throw; the method then returns Failure with the message in
        /// rsErr, leaving the caller's set holding only the rows converted before that point.
        /// </summary>
        private int ConvertDataTypeOfFields(ref DataSet oDsSet, ref string rsErr)
        {
            int iReturn = (int)NucleusEnumerators.ReturnCode_Nucleus.Failure;
            DataSet oTempset = new DataSet();
            try
            {
                //Copy data in temporary table
                oTempset = oDsSet.Copy();
                oTempset.AcceptChanges();
                oDsSet.Tables.Clear();
                oDsSet.Tables.Add();

                oDsSet.Tables[0].Columns.Add("PARENT_FOLDER_ID", typeof(int));
                oDsSet.Tables[0].Columns.Add("FOLDER_ID", typeof(int));
                oDsSet.Tables[0].Columns.Add("PERSONAL_FOLDER_NAME", typeof(string));

                oDsSet.AcceptChanges();

                foreach (DataRow dr in oTempset.Tables[0].Rows)
                {
                    DataRow dRow = oDsSet.Tables[0].NewRow();
                    dRow["PARENT_FOLDER_ID"] = Convert.ToInt32(dr["PARENT_FOLDER_ID"]);
                    dRow["FOLDER_ID"] = Convert.ToInt32(dr["FOLDER_ID"]);
                    dRow["PERSONAL_FOLDER_NAME"] = dr["PERSONAL_FOLDER_NAME"].ToString();
                    oDsSet.Tables[0].Rows.Add(dRow);
                }

                iReturn = 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message.ToString();
            }
            return iReturn;
        }

        /// <summary>
        /// Loads the workbook, validates it and fills the preview. The order is: clear the preview,
        /// check the file with CanWrite, read the sheet names, read the data, check for the
        /// Hierarchy and Folder Name headings, then ValidateFolderDetails. Template and read
        /// problems return -1, the CanWrite refusal returns Failure, and a completed run returns
        /// Success even if the user then declined the partial import. Callers treat anything but 1
        /// as failure and show rsErr only when it is non-empty.
        /// </summary>
        private int FetchFromExcelDocuments(string sFileName, ref string rsErr)
        {
            int iReturn = -1;

            DataSet oDataSet = new DataSet();
            string sExcelSheetName = "";
            string sColName = string.Empty;
            AppLink.WrenchExcelLink oWrenObj = new AppLink.WrenchExcelLink();

            OleDbConnection oOldbConnection = null;

            AppLink.ExcelInterface oExcelInt=new AppLink.ExcelInterface(ref oTools);
            try
            {
                try
                {
                    // Unbinding first means that a load that fails at any later step leaves no
                    // stale preview, so btnImport_Click cannot import rows from an earlier file.
                    tlcPersonalFolderData.DataSource = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();


                }
                catch(System.Exception ex)
                {
                    try
                    {

                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Smart Folder");
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // When CanWrite returns false, the load stops with the M_3870 message; if
                    // CanWrite itself throws, the exception is only logged and loading goes on.
                    if (oTools.CanWrite(sFileName, ref sColName) == false)
                    {
                        rsErr = MsgManager.GetMessage("M_3870");
                        iReturn = (int)NucleusEnumerators.ReturnCode_Nucleus.Failure;
                        return iReturn;
                    }
                }

                catch (Exception ex)
                {
                    try
                    {

                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Smart Folder");
                    }
                    catch
                    {
                    }
                }

                sExcelSheetName = string.Empty;

                string[] sSheetNames = oWrenObj.GetExcelSheetNamesSSG(sFileName);

                // A workbook without sheets ends in the catch below, so "No sheets" becomes the
                // caller's error text.
                if (sSheetNames.Length < 1)
                {
                    throw (new Exception("No sheets"));
                }
                else
                {
                    sExcelSheetName = sSheetNames[0].ToString();
                }

                int iSelFldsReturnCode = -1;
                iSelFldsReturnCode = oExcelInt.GetExcelDataToDataSetSSG(sFileName, ref oDataSet);

                if (oDataSet == null)
                {
                    rsErr = "Invalid template for 'bulk import'.";
                    return -1;
                }
                if (oDataSet.Tables.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_4056");
                    return -1;
                }

                // DataTable column lookups by name ignore case when no two columns differ only in
                // case, so these headings and the HIERARCHY checks in ValidateFolderDetails find
                // the same columns.
                if(!oDataSet.Tables[0].Columns.Contains("Hierarchy"))
                {
                    rsErr = "Invalid template for 'bulk import'.";
                    return -1;
                }

                if (!oDataSet.Tables[0].Columns.Contains("Folder Name"))
                {
                    rsErr = "Invalid template for 'bulk import'.";
                    return -1;
                }

                // Tested only after the heading checks, so a bad template gets its message, while
                // a read failure with valid headings returns -1 with rsErr still empty.
                if (iSelFldsReturnCode < 1)
                    return -1;

                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();


                }
                catch (Exception ex)
                {
                    try
                    {

                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Document");
                    }
                    catch
                    {
                    }
                }
                if (oDataSet.Tables.Count == 0)
                {
                    rsErr = MsgManager.GetMessage("M_4056");
                    iReturn = (int)NucleusEnumerators.ReturnCode_Nucleus.Failure;
                    return iReturn;
                }

                string ssErr = string.Empty;
              

                // Replaces oDataSet through ref with a new set that holds the sorted, numbered
                // table. A false result comes only from an exception or a structural problem;
                // per-row problems are returned as ERROR_MESSAGE text instead.
                if (!ValidateFolderDetails(ref oDataSet, ref ssErr))
                {
                    throw new System.Exception(ssErr);
                }


                DataSet oDsErr = new DataSet();

                DataSet oDsSaveData = new DataSet();

                DataRow[] drErr = oDataSet.Tables[0].Select("ERROR_MESSAGE is not NULL or ERROR_MESSAGE <>''");

                if (drErr != null && drErr.Length > 0)
                {
                    DataTable oDTGroupDetails = new DataTable();
                    // Builds the error list shown to the user. The distinct copy keeps four
                    // columns, renames three of them back to user-facing headings, and keeps only
                    // rows with error text. FOLDER_ID is then removed, so the list shows
                    // Hierarchy, Folder Name and Error. FOLDER_ID is unique per row, so distinct()
                    // does not merge any rows.
                    oDTGroupDetails = new DataView(oDataSet.Tables[0]).ToTable(true, new[] { "FOLDER_ID", "HIERARCHY", "PERSONAL_FOLDER_NAME", "ERROR_MESSAGE" });


                    if (oDTGroupDetails.Columns.Contains("HIERARCHY"))
                        oDTGroupDetails.Columns["HIERARCHY"].ColumnName = "Hierarchy";
                    if (oDTGroupDetails.Columns.Contains("PERSONAL_FOLDER_NAME"))
                        oDTGroupDetails.Columns["PERSONAL_FOLDER_NAME"].ColumnName = "Folder Name";
                    if (oDTGroupDetails.Columns.Contains("ERROR_MESSAGE"))
                        oDTGroupDetails.Columns["ERROR_MESSAGE"].ColumnName = "Error";

                    DataRow[] dr = null;
                    dr = oDTGroupDetails.Select("Error is not NULL or Error <>''");
                    if (dr != null && dr.Length > 0)
                    {
                        oDsErr.Merge(dr);
                    }

                    if(oDsErr.Tables[0].Columns.Contains("FOLDER_ID"))
                        oDsErr.Tables[0].Columns.Remove("FOLDER_ID");


                }

                // Three outcomes. If some rows have errors (for example 2 of 5), the details
                // dialog offers to import the rest. If every row has errors (5 of 5), the user may
                // view the list, and the path is cleared while the preview stays empty. If there
                // are no errors, the whole validated table is previewed.
                if (oDsErr != null && oDsErr.Tables.Count > 0 && oDsErr.Tables[0].Rows.Count > 0)
                {

                    if (oDsErr.Tables[0].Rows.Count < oDataSet.Tables[0].Rows.Count)
                    {
                        frmMessageDetails fmd = new frmMessageDetails(MessageBoxIcon.Question, ref oTools);
                        fmd.sShowMessage = WMsg.MsgManager.GetMessage("M_17541");
                        fmd.sDetailedMsg = WMsg.MsgManager.GetMessage("M_17543");
                        fmd.UIFrom = "Import Smart Folders";
                        fmd.oDsDetails = oDsErr;
                        fmd.ShowDialog();
                        // The details form exposes its result as a string, so this compares text
                        // rather than the DialogResult enum.
                        if (fmd.DialogResult == "OK")
                        {
                            // Error-free rows are copied, in FOLDER_ID order (parents first, as btnImport
                            // gives the first row the root folder), into a separate DataSet. The preview
                            // therefore holds only what will be imported, and the parent/child
                            // links come from PARENT_FOLDER_ID and FOLDER_ID.
                            DataRow[] dr = oDataSet.Tables[0].Select("ERROR_MESSAGE is NULL or ERROR_MESSAGE =''", "FOLDER_ID");

                            if (dr != null && dr.Length > 0)
                            {

                                oDsSaveData.Merge(dr);
                                if (oDsSaveData != null && oDsSaveData.Tables.Count > 0 && oDsSaveData.Tables[0].Rows.Count > 0)
                                {
                                    tlcPersonalFolderData.ParentFieldName = "PARENT_FOLDER_ID";
                                    tlcPersonalFolderData.KeyFieldName = "FOLDER_ID";
                                    tlcPersonalFolderData.DataSource = oDsSaveData.Tables[0].DefaultView;
                                    this.tlcPersonalFolderData.ExpandAll();
                                    // Opens the details pane only if it is closed, using the same
                                    // caption test and height as lnlShowDetails_LinkClicked.
                                    if (lnlShowDetails.Text == "Show Details")
                                    {
                                        lnlShowDetails.Text = "Hide Details";
                                        splitContainer1.Panel2Collapsed = false;
                                        this.Height = 632;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Declining the partial import clears the path; the preview was
                            // already unbound at the start, so nothing remains to import.
                            this.txtSelectedFile.Clear();
                        }
                    }
                    else if (oDsErr.Tables[0].Rows.Count == oDataSet.Tables[0].Rows.Count)
                    {
                        if (MessageBox.Show(MsgManager.GetMessage("M_17542"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            frmHelpGrid frm = new frmHelpGrid(WMsg.MsgManager.GetMessage("M_17543"), oDsErr, "Login Name");
                            frm.ShowDialog();
                        }
                        this.txtSelectedFile.Clear();
                    }
                }
                else
                {
                    // Without errors, the preview is bound to the validated table itself, so its
                    // extra working columns (HIERARCHY, ERROR_MESSAGE and others) are carried into
                    // btnImport_Click.
                    tlcPersonalFolderData.ParentFieldName = "PARENT_FOLDER_ID";
                    tlcPersonalFolderData.KeyFieldName = "FOLDER_ID";
                    if (oDataSet != null && oDataSet.Tables.Count > 0)
                        tlcPersonalFolderData.DataSource = oDataSet.Tables[0].DefaultView;
                    this.tlcPersonalFolderData.ExpandAll();

                    if (lnlShowDetails.Text == "Show Details")
                    {
                        lnlShowDetails.Text = "Hide Details";
                        splitContainer1.Panel2Collapsed = false;
                        this.Height = 632;
                    }
                }

                iReturn = (int)NucleusEnumerators.ReturnCode_Nucleus.Success;
            }      
            catch (Exception ex)
            {
                rsErr = ex.Message;
            }
            finally
            {
                oTools.Msg();
                // Runs on every exit, including the early returns inside the try, so the cursor is
                // reset however the load ends.
                Cursor.Current = Cursors.Default;
                oDataSet = null;
                if (oOldbConnection != null)
                {
                    oOldbConnection.Close();
                }
            }
            return iReturn;
        }

        /// <summary>
        /// To get sheet name using OLEDB
        /// </summary>
        /// <param name="oOldbConnection">Oledbconnection</param>
        /// <returns>Sheet name array</returns>
        private string[] GetExcelSheetNameusingOledb(ref OleDbConnection oOldbConnection)
        {
            DataTable oDataTable = null;
            try
            {
                oDataTable = oOldbConnection.GetOleDbSchemaTable(
                    System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                if (oDataTable == null)
                {
                    return null;
                }

                String[] oExcelSheets = new String[oDataTable.Rows.Count];
                int i = 0;

                foreach (DataRow row in oDataTable.Rows)
                {
                    oExcelSheets[i] = row["TABLE_NAME"].ToString();
                    i++;
                }

                return oExcelSheets;
            }

            catch
            {
                return null;
            }

            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                }
            }
        }

        /// <summary>
        /// Imports the previewed rows under the root folder. It needs a focused type node and a
        /// bound preview, and copies the preview through DataView.ToTable, so the preview's own
        /// columns are not renamed. The form closes only after BulkSmartFolderCreation returns; an
        /// exception is shown and the form stays open for another attempt.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            DataSet dsDataset = new DataSet();
            int iRefID = -1;

            try
            {
                if (xtlWrenchFolder.FocusedNode == null)
                    throw (new Exception(WMsg.MsgManager.GetMessage("M_17552")));

                if(this.tlcPersonalFolderData.DataSource==null)
                    throw new System.Exception(WMsg.MsgManager.GetMessage("M_17553"));

                DataTable dtImportdetails = ((DataView)this.tlcPersonalFolderData.DataSource).ToTable();
                if (dtImportdetails == null || dtImportdetails.Rows.Count == 0)
                {
                    throw new System.Exception(WMsg.MsgManager.GetMessage("M_17553"));
                }
                dsDataset.Tables.Add(dtImportdetails);

                if (dsDataset != null && dsDataset.Tables.Count > 0 && dsDataset.Tables[0].Rows.Count > 0)
                {
              
                    //Map excel data table columns to the exact column names of the corresponding table.
                    
                    if (dsDataset.Tables[0].Columns.Contains("FOLDER_ID"))
                    {
                        // Renames the working columns to the names the bulk-creation call
                        // receives: FOLDER_ID to SL_NO, PARENT_FOLDER_ID to PARENT_SL_NO and
                        // PERSONAL_FOLDER_NAME to FOLDER_NAME. Any other columns go along
                        // unchanged.
                        dsDataset.Tables[0].Columns["FOLDER_ID"].ColumnName = "SL_NO";
                    }
                    if (dsDataset.Tables[0].Columns.Contains("PARENT_FOLDER_ID"))
                    {
                        dsDataset.Tables[0].Columns["PARENT_FOLDER_ID"].ColumnName = "PARENT_SL_NO";
                    }
                    if (dsDataset.Tables[0].Columns.Contains("PERSONAL_FOLDER_NAME"))
                    {
                        dsDataset.Tables[0].Columns["PERSONAL_FOLDER_NAME"].ColumnName = "FOLDER_NAME";
                    }
                    if (!dsDataset.Tables[0].Columns.Contains("PARENT_ID"))
                        dsDataset.Tables[0].Columns.Add("PARENT_ID", typeof(int));

                    // Only the first row receives PARENT_ID, set to the root folder id; in both
                    // preview paths that row has the lowest FOLDER_ID, which is the first row in
                    // Hierarchy order.
                    dsDataset.Tables[0].Rows[0]["PARENT_ID"] = iRootFolderId;

                }
                

                int iFolderType = 0;
                int iFolderSubType = 0;
                // The node Id values assigned here are immediately replaced by OBJ_INDEX and
                // OBJ_SUB_INDEX from the node's data row, read by position 1 and 2 in the column
                // order FillParentNames defines.
                iFolderType = Convert.ToInt32(xtlWrenchFolder.FocusedNode.Id);
                iParentFolderType = xtlWrenchFolder.FocusedNode.Id;
                object o = xtlWrenchFolder.GetDataRecordByNode(xtlWrenchFolder.FocusedNode);
                iFolderType = Convert.ToInt32(((DataRowView)o).Row.ItemArray[1]);
                iParentFolderType = iFolderType;
                iFolderSubType = Convert.ToInt32(((DataRowView)o).Row.ItemArray[2]);

                iRefID = 0;

                ALRAROPublicTools wbt = new ALRAROPublicTools(ref oTools);

                // Inheritance is only ever switched on here; when the box is unchecked, bInherit
                // is left at whatever the helper starts with.
                if (chkInheritProperties.Checked)
                {
                    wbt.bInherit = true;
                }               

                // Type 30 is passed to the creation call as -1, while the subtype goes through
                // unchanged.
                if (iParentFolderType == 30)
                    iParentFolderType = -1;

                Cursor.Current = Cursors.WaitCursor;

                // The leading 1, the reference id 0 and the three nulls are fixed for this dialog;
                // iFolderId is the field's initial -1.
                wbt.BulkSmartFolderCreation(1, dsDataset, iRootFolderId, iParentFolderType, iFolderSubType, iRefID, iFolderId, null, null, null);
              

                this.Close();
            }


            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Standard designer disposal: the components container is disposed only when disposing is
        /// true, and the base class runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Worth knowing: the type tree starts disabled until FillParentNames
        /// decides, the Fetch button is hidden, the path box is read-only, and the preview's only
        /// column shows PERSONAL_FOLDER_NAME. The OBJ_INDEX icon column is not visible, and the
        /// 621x593 client size is overridden by the height set on Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBulkImportPersonalFolder));
            this.riObjectIcons = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imgImages16 = new System.Windows.Forms.ImageList();
            this.xtlWrenchFolder = new DevExpress.XtraTreeList.TreeList();
            this.tlcImgIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label2 = new System.Windows.Forms.Label();
            this.lblExcelFilePath = new System.Windows.Forms.Label();
            this.txtSelectedFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnFetch = new System.Windows.Forms.Button();
            this.tlcPersonalFolderData = new DevExpress.XtraTreeList.TreeList();
            this.tlcFolderName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.llbGenerateTemplate = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.lnlShowDetails = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkInheritProperties = new System.Windows.Forms.CheckBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.riObjectIcons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlcPersonalFolderData)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // riObjectIcons
            // 
            this.riObjectIcons.AutoHeight = false;
            this.riObjectIcons.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riObjectIcons.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(0)), 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(1)), 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(2)), 2),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(3)), 3),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(4)), 4),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(5)), 5),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(6)), 6),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(8)), 8),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(30)), 30),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(9)), 9),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(10)), 10),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(11)), 11),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(12)), 12),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(13)), 13),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(14)), 14),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(15)), 15),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ((object)(16)), 22)});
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
            this.imgImages16.Images.SetKeyName(39, "RecycleBin.ico");
            // 
            // xtlWrenchFolder
            // 
            this.xtlWrenchFolder.Appearance.Row.BackColor = System.Drawing.Color.White;
            this.xtlWrenchFolder.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.xtlWrenchFolder.Appearance.Row.Options.UseBackColor = true;
            this.xtlWrenchFolder.Appearance.Row.Options.UseFont = true;
            this.xtlWrenchFolder.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcImgIndex,
            this.tlcObjType});
            this.xtlWrenchFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtlWrenchFolder.Enabled = false;
            this.xtlWrenchFolder.ImageIndexFieldName = "";
            this.xtlWrenchFolder.Location = new System.Drawing.Point(0, 0);
            this.xtlWrenchFolder.Name = "xtlWrenchFolder";
            this.xtlWrenchFolder.OptionsBehavior.Editable = false;
            this.xtlWrenchFolder.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlWrenchFolder.OptionsView.AutoWidth = false;
            this.xtlWrenchFolder.OptionsView.ShowColumns = false;
            this.xtlWrenchFolder.OptionsView.ShowIndicator = false;
            this.xtlWrenchFolder.Size = new System.Drawing.Size(512, 222);
            this.xtlWrenchFolder.TabIndex = 13;
            // 
            // tlcImgIndex
            // 
            this.tlcImgIndex.ColumnEdit = this.riObjectIcons;
            this.tlcImgIndex.FieldName = "OBJ_INDEX";
            this.tlcImgIndex.Name = "tlcImgIndex";
            this.tlcImgIndex.OptionsColumn.AllowEdit = false;
            this.tlcImgIndex.OptionsColumn.ReadOnly = true;
            this.tlcImgIndex.Width = 40;
            // 
            // tlcObjType
            // 
            this.tlcObjType.FieldName = "OBJ_TYPE";
            this.tlcObjType.Name = "tlcObjType";
            this.tlcObjType.Visible = true;
            this.tlcObjType.VisibleIndex = 0;
            this.tlcObjType.Width = 520;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(6, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "&Select Smart Folder Type";
            // 
            // lblExcelFilePath
            // 
            this.lblExcelFilePath.AutoSize = true;
            this.lblExcelFilePath.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblExcelFilePath.Location = new System.Drawing.Point(6, 10);
            this.lblExcelFilePath.Name = "lblExcelFilePath";
            this.lblExcelFilePath.Size = new System.Drawing.Size(91, 13);
            this.lblExcelFilePath.TabIndex = 14;
            this.lblExcelFilePath.Text = "Select Excel File :";
            // 
            // txtSelectedFile
            // 
            this.txtSelectedFile.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.txtSelectedFile.Location = new System.Drawing.Point(106, 7);
            this.txtSelectedFile.Name = "txtSelectedFile";
            this.txtSelectedFile.ReadOnly = true;
            this.txtSelectedFile.Size = new System.Drawing.Size(406, 20);
            this.txtSelectedFile.TabIndex = 15;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(524, 5);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 16;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnFetch
            // 
            this.btnFetch.Location = new System.Drawing.Point(433, 10);
            this.btnFetch.Name = "btnFetch";
            this.btnFetch.Size = new System.Drawing.Size(75, 23);
            this.btnFetch.TabIndex = 17;
            this.btnFetch.Text = "Fetch";
            this.btnFetch.UseVisualStyleBackColor = true;
            this.btnFetch.Visible = false;
            this.btnFetch.Click += new System.EventHandler(this.btnFetch_Click);
            // 
            // tlcPersonalFolderData
            // 
            this.tlcPersonalFolderData.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcFolderName});
            this.tlcPersonalFolderData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlcPersonalFolderData.Location = new System.Drawing.Point(3, 3);
            this.tlcPersonalFolderData.Name = "tlcPersonalFolderData";
            this.tlcPersonalFolderData.Size = new System.Drawing.Size(615, 241);
            this.tlcPersonalFolderData.TabIndex = 18;
            // 
            // tlcFolderName
            // 
            this.tlcFolderName.Caption = "Smart Folder Name";
            this.tlcFolderName.FieldName = "PERSONAL_FOLDER_NAME";
            this.tlcFolderName.Name = "tlcFolderName";
            this.tlcFolderName.OptionsColumn.ReadOnly = true;
            this.tlcFolderName.Visible = true;
            this.tlcFolderName.VisibleIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(534, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 19;
            this.btnClose.Text = "&Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(16, 38);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 20;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // llbGenerateTemplate
            // 
            this.llbGenerateTemplate.AutoSize = true;
            this.llbGenerateTemplate.Location = new System.Drawing.Point(0, 13);
            this.llbGenerateTemplate.Name = "llbGenerateTemplate";
            this.llbGenerateTemplate.Size = new System.Drawing.Size(98, 13);
            this.llbGenerateTemplate.TabIndex = 22;
            this.llbGenerateTemplate.TabStop = true;
            this.llbGenerateTemplate.Text = "Generate Template";
            this.llbGenerateTemplate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbGenerateTemplate_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel7);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.panel8);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(6);
            this.panel2.Size = new System.Drawing.Size(621, 304);
            this.panel2.TabIndex = 24;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.xtlWrenchFolder);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(6, 28);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(512, 222);
            this.panel7.TabIndex = 24;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupBox2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(518, 28);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(97, 222);
            this.panel3.TabIndex = 23;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.llbGenerateTemplate);
            this.groupBox2.Controls.Add(this.btnImport);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(97, 222);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.lnlShowDetails);
            this.panel8.Controls.Add(this.lblExcelFilePath);
            this.panel8.Controls.Add(this.btnBrowse);
            this.panel8.Controls.Add(this.txtSelectedFile);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel8.Location = new System.Drawing.Point(6, 250);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(609, 48);
            this.panel8.TabIndex = 15;
            // 
            // lnlShowDetails
            // 
            this.lnlShowDetails.AutoSize = true;
            this.lnlShowDetails.Location = new System.Drawing.Point(532, 31);
            this.lnlShowDetails.Name = "lnlShowDetails";
            this.lnlShowDetails.Size = new System.Drawing.Size(69, 13);
            this.lnlShowDetails.TabIndex = 22;
            this.lnlShowDetails.TabStop = true;
            this.lnlShowDetails.Text = "Show Details";
            this.lnlShowDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlShowDetails_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(609, 22);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkInheritProperties);
            this.groupBox1.Controls.Add(this.btnClose);
            this.groupBox1.Controls.Add(this.btnFetch);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 555);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(621, 38);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            // 
            // chkInheritProperties
            // 
            this.chkInheritProperties.AutoSize = true;
            this.chkInheritProperties.Location = new System.Drawing.Point(7, 13);
            this.chkInheritProperties.Name = "chkInheritProperties";
            this.chkInheritProperties.Size = new System.Drawing.Size(178, 17);
            this.chkInheritProperties.TabIndex = 20;
            this.chkInheritProperties.Text = "Inherit properties of parent folder";
            this.chkInheritProperties.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tlcPersonalFolderData);
            this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(3);
            this.splitContainer1.Size = new System.Drawing.Size(621, 555);
            this.splitContainer1.SplitterDistance = 304;
            this.splitContainer1.TabIndex = 26;
            // 
            // frmBulkImportPersonalFolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(621, 593);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBulkImportPersonalFolder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bulk Import Smart Folder";
            this.Load += new System.EventHandler(this.frmBulkImportPersonalFolder_Load);
            ((System.ComponentModel.ISupportInitialize)(this.riObjectIcons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlWrenchFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlcPersonalFolderData)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Shows any failure from GenerateTemplate, including the M_9011 message that
        /// GenerateTemplate raises when the save dialog is cancelled.
        /// </summary>
        private void llbGenerateTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                GenerateTemplate();

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message.ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
           
        }

        /// <summary>
        /// Decides what happens after a template is written, from the cached setting with id 10 and
        /// sync type 0. The setting's CACHE_VALUE is parsed as an ALRARO_ExportCopyOption name or
        /// number. Values 0 and unknown values show the copy-complete dialog in template mode, 1
        /// opens the file, 2 opens its folder and 3 does nothing. A missing entry counts as 0. A
        /// parse failure or any other exception is swallowed, so the user then sees nothing.
        /// </summary>
        private void OpenFile_FolderOptions(string sTargetPath)
        {
            DataSet oDataSet = new DataSet();
            int tempCopyOutputType = 0;
            int type = 0;
            string sErr = string.Empty;
            frmCopyComplete frmCC;
            string sCopyoutType = string.Empty;
            cUtilities oCutilities = new cUtilities(ref oTools);

            NucleusEnumerators.ReturnCode_Nucleus gRc = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            int iPkid = -1;
            int iSyncType = -1;
            string sRefType = string.Empty;
            try
            {
                iPkid = 10;
                iSyncType = 0;
                gRc = oCutilities.GetCacheDetails(ref oDataSet, iPkid, iSyncType, sRefType, ref sErr);

                if (gRc == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (oDataSet != null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
                    {
                        sCopyoutType = oDataSet.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        tempCopyOutputType = (int)Enum.Parse(typeof(NucleusEnumerators.Utilities.ALRARO_ExportCopyOption), sCopyoutType);
                    }
                    else
                    {
                        tempCopyOutputType = 0;
                    }
                }
                else
                {
                    tempCopyOutputType = 0;
                }



                DocumentTools oDocTools = new DocumentTools(ref oTools);
                switch (tempCopyOutputType)
                {
                    case 0:
                        frmCC = new frmCopyComplete(ref oTools, type, sTargetPath);
                        frmCC.bCalledForGenerateTemplate = true;
                        frmCC.ShowDialog();
                        break;
                    case 1:
                        oDocTools.OpenFile(sTargetPath, ref sErr);

                        break;
                    case 2:
                        oDocTools.OpenFolder(sTargetPath);
                        break;
                    case 3:
                        //Do nothing
                        break;

                    default:
                        frmCC = new frmCopyComplete(ref oTools, type, sTargetPath);
                        frmCC.bCalledForGenerateTemplate = true;
                        frmCC.ShowDialog();
                        break;
                }
            }


            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles the preview pane by its caption. The heights 400 and 632 match those used on
        /// Load and after a successful fetch, so the form changes size in step with the pane.
        /// </summary>
        private void lnlShowDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (lnlShowDetails.Text == "Show Details")
            {
                lnlShowDetails.Text = "Hide Details";
                splitContainer1.Panel2Collapsed = false;
                this.Height = 632;
            }
            else
            {
                lnlShowDetails.Text = "Show Details";
                splitContainer1.Panel2Collapsed = true;
                this.Height = 400;
            }
        }

        /// <summary>
        /// Turns raw sheet rows into a numbered tree and records every problem in ERROR_MESSAGE
        /// instead of failing. It sorts by Hierarchy, drops fully blank rows and numbers the rest.
        /// It then flags missing, over-long or duplicate values, resolves each parent from the
        /// dotted path, and checks names against siblings and the root's existing folders. Finally,
        /// it marks all descendants of a faulty row. It returns false only when an exception is
        /// thrown, with the message in sErr.
        /// </summary>
        private bool ValidateFolderDetails(ref DataSet oDsExcel, ref string sErr)
        {
            DataRow[] foundRows = null;
            DataRow foundRow = null;            
            string folderId = string.Empty;
            string pathMapId = string.Empty;
            DataRow[] foundRowsFolderId = null;
            int iParentFolderid = 0;            
            DataSet odsCache = new DataSet();
            string[] xmlString = new string[1];
            DataRow[] foundRowC = null;
            DataRow[] foundRow1 = null;
            
            try
            {


                // The name column is renamed before the empty check below, and the caller's data
                // set is replaced just after, so any failure past this point leaves the caller's
                // object in its new shape.
                if (oDsExcel != null && oDsExcel.Tables.Count > 0 && oDsExcel.Tables[0].Rows.Count > 0)
                {
                    if (!oDsExcel.Tables[0].Columns.Contains("HIERARCHY") || !oDsExcel.Tables[0].Columns.Contains("Folder Name"))
                    {
                        this.txtSelectedFile.Clear();
                        throw new System.Exception(WMsg.MsgManager.GetMessage("M_17555"));
                    }

                    oDsExcel.Tables[0].Columns["Folder Name"].ColumnName = "PERSONAL_FOLDER_NAME";
                }

                if (oDsExcel == null || oDsExcel.Tables.Count == 0 || oDsExcel.Tables[0].Rows.Count == 0)
                {
                    this.txtSelectedFile.Clear();
                    throw new System.Exception(WMsg.MsgManager.GetMessage("M_17555"));
                }
                else
                {
                    // The sort is on the Hierarchy values. When these are text, a parent's path is
                    // a prefix of its children's and sorts ahead of them; "1.10" comes before
                    // "1.2", but both come after "1". Later steps depend on parents coming before
                    // their children.
                    oDsExcel.Tables[0].DefaultView.Sort = "Hierarchy";
                    DataTable BindTwoLevelroupDetails = oDsExcel.Tables[0].DefaultView.ToTable();
                    oDsExcel = new DataSet();
                    oDsExcel.Tables.Add(BindTwoLevelroupDetails);

                    // Any working columns the sheet already contains are dropped and added again
                    // empty, so every validation run starts with no ids, parents or errors.
                    if (oDsExcel.Tables[0].Columns.Contains("FOLDER_ID"))
                        oDsExcel.Tables[0].Columns.Remove("FOLDER_ID");


                    if (oDsExcel.Tables[0].Columns.Contains("PARENT_FOLDER_ID"))
                        oDsExcel.Tables[0].Columns.Remove("PARENT_FOLDER_ID");

                    if (oDsExcel.Tables[0].Columns.Contains("ERROR_MESSAGE"))
                        oDsExcel.Tables[0].Columns.Remove("ERROR_MESSAGE");

                    if (oDsExcel.Tables[0].Columns.Contains("RULE_DESCRIPTION"))
                        oDsExcel.Tables[0].Columns.Remove("RULE_DESCRIPTION");

                    if (oDsExcel.Tables[0].Columns.Contains("ORG_CONDITION"))
                        oDsExcel.Tables[0].Columns.Remove("ORG_CONDITION");

                    if (oDsExcel.Tables[0].Columns.Contains("CRITERIA_ID"))
                        oDsExcel.Tables[0].Columns.Remove("CRITERIA_ID");

                    if (oDsExcel.Tables[0].Columns.Contains("CUSTOM_RULE_ID"))
                        oDsExcel.Tables[0].Columns.Remove("CUSTOM_RULE_ID");                    

                    if (oDsExcel.Tables[0].Columns.Contains("LEVEL_NUMBER"))
                        oDsExcel.Tables[0].Columns.Remove("LEVEL_NUMBER");

                    oDsExcel.Tables[0].Columns.Add("FOLDER_ID", typeof(int));
                    oDsExcel.Tables[0].Columns.Add("PARENT_FOLDER_ID", typeof(int));
                    oDsExcel.Tables[0].Columns.Add("ERROR_MESSAGE", typeof(string));
                    oDsExcel.Tables[0].Columns.Add("RULE_DESCRIPTION", typeof(string));
                    oDsExcel.Tables[0].Columns.Add("ORG_CONDITION", typeof(string));
                    oDsExcel.Tables[0].Columns.Add("CRITERIA_ID", typeof(int));
                    oDsExcel.Tables[0].Columns.Add("CUSTOM_RULE_ID", typeof(int));
                    oDsExcel.Tables[0].Columns.Add("LEVEL_NUMBER", typeof(int));
                    oDsExcel.Tables[0].Columns.Add("FOLDER_STRING", typeof(string));

                    DataRow[] dr = null;
                        // Rows with neither a hierarchy nor a name are removed before numbering,
                        // so they take no FOLDER_ID and leave no gaps.
                        dr = oDsExcel.Tables[0].Select("(HIERARCHY ='' OR HIERARCHY is null) AND (PERSONAL_FOLDER_NAME ='' OR  PERSONAL_FOLDER_NAME is null)");
                        if (dr.Length > 0 && dr != null)
                        {
                            for (int iDr = 0; iDr < dr.Length; iDr++)
                            {
                                oDsExcel.Tables[0].Rows.Remove(dr[iDr]);
                            }
                        }


                    for (int iIndex = 0; iIndex < oDsExcel.Tables[0].Rows.Count; iIndex++)
                    {
                        foundRow = oDsExcel.Tables[0].Rows[iIndex];

                        // FOLDER_ID is the one-based position in sorted order; for example,
                        // hierarchies 1, 1.1, 1.2 and 2 get ids 1, 2, 3 and 4.
                        foundRow["FOLDER_ID"] = (iIndex + 1);
                        
                            if ((foundRow["HIERARCHY"] == System.DBNull.Value) || (foundRow["HIERARCHY"].ToString().Trim().Length == 0))
                            {
                                // Messages are appended, not replaced, so one row can collect
                                // several; for DBNull, ToString gives an empty string, so the
                                // first append starts from nothing.
                                foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_9322");
                            }
                            if ((foundRow["PERSONAL_FOLDER_NAME"] == System.DBNull.Value) || (foundRow["PERSONAL_FOLDER_NAME"].ToString().Trim().Length == 0))
                            {
                                foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17536");
                            }

                            // The limit is 300 characters after trimming; the check also runs for
                            // empty names, which cannot exceed it.
                            if(foundRow["PERSONAL_FOLDER_NAME"].ToString().Trim().Length > 300)
                            {
                                foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_1766");
                            }


                            // Every row whose hierarchy value appears more than once gets M_17537,
                            // because each of the duplicates finds all of them, itself included.
                            foundRows = oDsExcel.Tables[0].Select("HIERARCHY='" + oTools.CompileSQL(foundRow["HIERARCHY"].ToString()) + "'");

                            if (foundRows != null)
                            {
                                if (foundRows.Length > 1)
                                {
                                    foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17537");
                                }
                            }                                            
                    }                    

                    // Only dotted paths get a parent: "1.2.3" loses its last segment and looks up
                    // the row whose hierarchy is "1.2". When no such row exists, the row gets
                    // M_17538. Rows without a dot keep a null PARENT_FOLDER_ID and become
                    // top-level folders under the root.
                    foundRows = oDsExcel.Tables[0].Select("HIERARCHY  LIKE '%.%'");

                    if (foundRows != null && foundRows.Length > 0)
                    {
                        for (int inx = 0; inx < foundRows.Length; inx++)
                        {
                            pathMapId = foundRows[inx]["HIERARCHY"].ToString();
                            folderId = pathMapId.Substring(0, pathMapId.LastIndexOf('.'));
                            foundRowsFolderId = oDsExcel.Tables[0].Select("HIERARCHY='" + oTools.CompileSQL(folderId) + "'");
                            if (foundRowsFolderId != null && foundRowsFolderId.Length > 0)
                            {
                                // With duplicate parent paths, the first match supplies the id;
                                // those duplicates are already flagged above.
                                iParentFolderid = oTools.ConvertToInt(foundRowsFolderId[0]["FOLDER_ID"].ToString());
                                foundRows[inx]["PARENT_FOLDER_ID"] = iParentFolderid;
                            }
                            else
                            {
                                foundRows[inx]["ERROR_MESSAGE"] = foundRows[inx]["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17538"); 

                            }
                        }
                    }

                    // Lists the names of folders directly under the root that were created by the
                    // current login, so that new top-level names can be checked against them.
                    xmlString[0] = "*,SELECT PF.FOLDER_NAME" +
                                  " FROM PERSONAL_FOLDER PF " +
                                  " LEFT JOIN USER_MSTR UM ON UM.USER_ID = PF.CREATED_USER_ID " +
                                  " WHERE PF.PARENT_FOLDER_ID = " + iRootFolderId.ToString() +
                                  " and UM.LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                    // A failed query ends validation through the catch with the query's error
                    // text, and no row is checked.
                    if (oTools.GetData(oTools.Native, xmlString, ref odsCache, ref sErr) != 1)
                    {
                        throw new System.Exception(sErr);
                    }

                    for (int inx = 0; inx < oDsExcel.Tables[0].Rows.Count; inx++)
                    {
                        foundRow = oDsExcel.Tables[0].Rows[inx];
                        if (foundRow != null)
                        {
                            // PARENT_FOLDER_ID holds DBNull rather than null for top-level rows,
                            // so the empty-string test is what selects them.
                            if ((foundRow["PARENT_FOLDER_ID"] == null ) || (foundRow["PARENT_FOLDER_ID"].ToString() == ""))
                            {
                                // A top-level name that already exists under the root gets
                                // M_17539, and a name used by more than one top-level row in the
                                // sheet gets M_17540 on each of them.
                                foundRow1 = odsCache.Tables[0].Select("FOLDER_NAME='" + oTools.CompileSQL(foundRow["PERSONAL_FOLDER_NAME"].ToString()) + "'");
                                if (foundRow1 != null && foundRow1.Length > 0)
                                {
                                    foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17539"); 
                                }
                                foundRowC = oDsExcel.Tables[0].Select("PARENT_FOLDER_ID is null   AND PERSONAL_FOLDER_NAME='" + oTools.CompileSQL(foundRow["PERSONAL_FOLDER_NAME"].ToString()) + "'");
                                if (foundRowC != null && foundRowC.Length > 1)
                                {
                                    foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17540"); 
                                }
                            }
                            else
                            {
                                // Within one parent, each row whose name is repeated among its
                                // siblings gets M_17540.
                                foundRowC = oDsExcel.Tables[0].Select("PARENT_FOLDER_ID='" + foundRow["PARENT_FOLDER_ID"]?.ToString() + "' AND PERSONAL_FOLDER_NAME='" + oTools.CompileSQL(foundRow["PERSONAL_FOLDER_NAME"].ToString()) + "'");
                                if (foundRowC != null && foundRowC.Length > 1) {
                                    foundRow["ERROR_MESSAGE"] = foundRow["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17540"); 
                                }
                                
                                
                            }
                        }
                    }

                    // Marks the children of every row that has an error with M_17551. Rows are
                    // visited in sorted order, so children come after their parents. A child
                    // marked by its parent is therefore itself treated as faulty when it is
                    // reached, and the mark passes down every level: an error on "1" reaches "1.1"
                    // and then "1.1.1". No error-free row is left whose parent was dropped.
                    for (int inx = 0; inx < oDsExcel.Tables[0].Rows.Count; inx++)
                    {
                        foundRow = oDsExcel.Tables[0].Rows[inx];
                        if (foundRow != null)
                        {
                            if (foundRow["ERROR_MESSAGE"].ToString() != "")
                            {
                                foundRowC = oDsExcel.Tables[0].Select("PARENT_FOLDER_ID='" + foundRow["FOLDER_ID"]?.ToString() + "'");
                                if (foundRowC != null && foundRowC.Length > 0)
                                {
                                    for (int inC = 0; inC < foundRowC.Length; inC++)
                                    {
                                        foundRowC[inC]["ERROR_MESSAGE"] = foundRowC[inC]["ERROR_MESSAGE"]?.ToString() + WMsg.MsgManager.GetMessage("M_17551");
                                    }
                                }
                            }
                        }
                    }                    
                }

                // Returns true even when rows carry errors; the caller separates good rows from
                // bad ones by ERROR_MESSAGE.
                return true;
            }
            catch (System.Exception ex)
            {
                sErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Asks where to save, then writes a workbook with exactly the Hierarchy and Folder Name
        /// headings that FetchFromExcelDocuments requires. Cancelling leaves the path empty and
        /// raises M_9011. The writer may change the path through ref, and the changed path is the
        /// one OpenFile_FolderOptions receives. All failures go up to
        /// llbGenerateTemplate_LinkClicked.
        /// </summary>
        public void GenerateTemplate()
        {
            try
            {
                SaveFileDialog SaveTemplateFile = new SaveFileDialog();

                string sTargetExcelPath = string.Empty;
                string sReturnColumnNames = string.Empty;
                string sErr = string.Empty;

                AppLink.ExcelInterface oExcelInt = new AppLink.ExcelInterface(ref oTools);

                SaveTemplateFile.Filter = "Excel Files(.xls)|*.xls| Excel Files(.xlsx)|*.xlsx| Excel Files(*.xlsm)|*.xlsm";

                if (SaveTemplateFile.ShowDialog() == DialogResult.OK)
                {
                    sTargetExcelPath = SaveTemplateFile.FileName;

                }
                if (sTargetExcelPath.Length <= 0)
                    throw new Exception(WMsg.MsgManager.GetMessage("M_9011"));

                sReturnColumnNames = "Hierarchy,Folder Name";
    
                if (oExcelInt.GenerateExcelTemplateforBulkPersonalFoldersSSG(sReturnColumnNames, ref sTargetExcelPath, ref sErr) != 1)
                    throw new Exception(sErr);

                OpenFile_FolderOptions(sTargetExcelPath);

            }catch(Exception ex)
            {
                
                throw(ex);


            }


        }
    }
}
