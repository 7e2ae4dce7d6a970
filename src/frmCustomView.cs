/*
 * Manages saved grid layouts ("custom views") stored in the CUSTOM_VIEWS table, shown in two tabs:
 * public views and the current login's private views. On load, ShowViews reads both lists into the
 * shared oDsViews data set, where table 0 backs the public tree and table 1 backs the private
 * tree. Save, select, replace and delete each act on the active tab's text box or selected node,
 * then bring oDsViews and the trees into step with the database. The caller must set the filter
 * properties before the form is first shown, because Load runs ShowViews with them. Afterwards the
 * caller reads OperationStatus, iFileID, iView_ID, ViewName and CurrentSearchGridViewFilePath;
 * closing only hides the form, so these values survive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.MenuAndForms;
using Shared.NucleusFunctions;
using Shared.NucleusExceptions;
using WMsg;
using Services;
using Services.Localisation;
using Services.Logger;
using Services.Constants;
using Services.Exceptions;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using Unihelper;
namespace Utilities
{
    public class frmCustomView : System.Windows.Forms.Form
    {
        int iLoadedFor;
        /// <summary>
        /// Starts at 0 and is set by the actions to the Selected, Updated or Deleted enumeration
        /// value; hiding the form does not reset it, so a value from an earlier action stays until
        /// another action overwrites it.
        /// </summary>
        int iOperationStatus = 0;
        string sFilePath = string.Empty;
        /// <summary>
        /// Path of the layout XML file that SaveView uploads and ReplaceView writes over a stored
        /// view; SelectView replaces it with the path of the copy it downloads.
        /// </summary>
        string sCurrentSearchGridViewFilePath = "";

        private Tools oTools;
        /// <summary>
        /// Filled by ShowViews with two tables, public views at index 0 and private views at index
        /// 1, each with VIEW_NAME, FILE_ID and VIEW_ID; both trees bind to these tables'
        /// DefaultView, so rows added or renamed here show up in the trees after a refresh.
        /// </summary>
        DataSet oDsViews = new DataSet();
        /// <summary>
        /// Holds the node located after SaveView adds a row, so that node can be scrolled into view
        /// and focused.
        /// </summary>
        TreeListNode oNode;
        /// <summary>
        /// Filters both lists and the duplicate-name query by OBJECT_TYPE; it is -1 until the
        /// caller sets ObjectType.
        /// </summary>
        int iObjectType = -1;
        int iCorrSource = 0;
        /// <summary>
        /// iViewType, iDocType and iControlType are only written into new rows by SaveView; they
        /// play no part in filtering the lists.
        /// </summary>
        int iViewType = -1;
        int iDocType = -1;
        int iControlType = 0;
        /// <summary>
        /// Negative values are clamped to 0 in ShowViews; a value above 0 enables the folder-root
        /// filter there, and the value is stored with each new view.
        /// </summary>
        int iFolderID = 0;
        /// <summary>
        /// The two include flags are written by both the INSERT in SaveView and the UPDATE in
        /// ReplaceView.
        /// </summary>
        int iIncludePlanningTemplate = 0;
        int iIncludeCurrentStage = 0;
        string sViewsName = string.Empty ;
        /// <summary>
        /// Folder type, sub type and criteria id together choose the folder filter built in
        /// ShowViews; all three are also stored on insert.
        /// </summary>
        int iFolder_Type=0;
        int iFolder_Sub_Type=0;
        int iFolder_Criteria_ID =0;

        /// <summary>
        /// FILE_ID of the view most recently saved, selected or replaced; it is set by SaveView,
        /// SelectView and ReplaceView for the caller to read.
        /// </summary>
        public int iFileID = 0;
        /// <summary>
        /// VIEW_ID paired with iFileID, set by the same three actions.
        /// </summary>
        public int iView_ID = 0;
        /// <summary>
        /// Stores the shared Tools instance that every query, file operation and message lookup in
        /// this form goes through.
        /// </summary>
        public frmCustomView(ref Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
        }
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcViewNamePublic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private Label label1;
        private TextBox txtPublic;
        private Button btnClose;
        private Button btnSelect;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private Button btnSave;
        private Button btnDelete;
        private TextBox txtPrivate;
        private Label label2;
        private DevExpress.XtraTreeList.TreeList xtlPrivate;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcViewName;        
        private TabPage tpPublic;
        private TabPage tpPrivate;
        private TabControl tcSearch;
        private DevExpress.XtraTreeList.TreeList xtlPublic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private Button btnReplace;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn8;

        /// <summary>
        /// Name of the view last stored by SaveView or ReplaceView; SelectView does not change it.
        /// </summary>
        public string ViewName
        {

            get
            {
                return sViewsName;
            }
            set
            {

                sViewsName = value;
            }
        }


        /// <summary>
        /// Set by the caller before Save or Replace so that those actions can find the layout file;
        /// SelectView overwrites it.
        /// </summary>
        public string CurrentSearchGridViewFilePath
        {
            get
            {
                return sCurrentSearchGridViewFilePath;
            }
            set
            {
                sCurrentSearchGridViewFilePath = value;
            }
        }
    
        public int OperationStatus
        {
            get
            {
                return iOperationStatus;
            }
            set
            {
                iOperationStatus = value;
            }
        }

        /// <summary>
        /// Restricts both lists and the duplicate-name checks to one OBJECT_TYPE.
        /// </summary>
        public int ObjectType
        {
            get
            {
                return iObjectType;
            }
            set
            {
                iObjectType = value;
            }
        }

        /// <summary>
        /// In ShowViews, a value of 1 lists rows with CORR_SOURCE 1 and any other value lists rows
        /// with 0; SaveView stores the value exactly as given.
        /// </summary>
        public int CorrSource
        {
            get
            {
                return iCorrSource;
            }
            set
            {
                iCorrSource = value;
            }
        }
        public int ViewType
        {
            get
            {
                return iViewType;
            }
            set
            {
                iViewType = value;
            }
        }

        public int DocType
        {
            get
            {
                return iDocType;
            }
            set
            {
                iDocType = value;
            }
        }
        public int ControlType
        {
            get
            {
                return iControlType;
            }
            set
            {
                iControlType = value;
            }
        }

        /// <summary>
        /// Values at or below 0 count as no folder; ShowViews turns a negative value into 0.
        /// </summary>
        public int FolderID
        {
            get
            {
                return iFolderID;
            }
            set
            {
                iFolderID = value;
            }
        }
        /// <summary>
        /// Compared with FolderType.FolderView to pick a folder filter, and always matched against
        /// FOLDER_TYPE in both list queries.
        /// </summary>
        public int FolderType
        {
            get
            {
                return iFolder_Type;
            }
            set
            {
                iFolder_Type = value;
            }
        }
        public int FolderSubType
        {
            get
            {
                return iFolder_Sub_Type;
            }
            set
            {
                iFolder_Sub_Type = value;
            }
        }
        /// <summary>
        /// A value above 0 makes ShowViews list only views stored with exactly this
        /// FOLDER_CRITERIA_ID, unless the FolderView sub-type branch has already applied.
        /// </summary>
        public int FolderCriteriaID
        {
            get
            {
                return iFolder_Criteria_ID;
            }
            set
            {
                iFolder_Criteria_ID = value;
            }
        }

        public int IncludePlanningTemplate
        {
            get
            {
                return iIncludePlanningTemplate;
            }
            set
            {
                iIncludePlanningTemplate = value;
            }
        }
        public int IncludeCurrentStage
        {
            get
            {
                return iIncludeCurrentStage;
            }
            set
            {
                iIncludeCurrentStage = value;
            }
        }
        #region Methods
        /// <summary>
        /// Builds one WHERE suffix from the folder and source settings, fetches the public and
        /// private lists in a single GetData call, binds each to its tree, and selects each tree's
        /// first node. Example: FolderType FolderView, sub type Discipline, criteria 0 gives a
        /// filter for rows with no criteria and a sub type of Project, Discipline or Tenant, so
        /// views saved under any of those three sub types appear together.
        /// </summary>
        private void ShowViews()
        {
            int iReturn = -1;
            int iRevID = (int)RevisionControlActions.Undefined;
            string sMessage = "";
            string[] sSQL = new string[2];
            string[] sSQLMessage = new string[1];
            DataSet oDsExisting = new DataSet();

            // A status text and wait cursor are set here; the Cleanup label restores both.
            oTools.Msg("Initialising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Negative ids are folded to 0 so that the comparisons below treat them as unset.
                if (iFolderID < 0)
                    iFolderID = 0;
                if (iFolder_Criteria_ID < 0)
                    iFolder_Criteria_ID = 0;
                if (iFolder_Sub_Type < 0)
                    iFolder_Sub_Type = 0;
                string sFolderFilter = string.Empty;
                // With a FolderView sub type and no criteria, sub types are matched by group:
                // Project, Discipline and Tenant share views, and so do Party, Stakeholders,
                // DocReference and Cirramethod. A sub type in neither group adds no folder
                // condition.
                if (iFolder_Type == (int)Shared.NucleusEnumerators.Document.FolderType.FolderView && iFolder_Sub_Type > 0 && iFolder_Criteria_ID <= 0)
                {
                    if (iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Project || iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Discipline || iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Tenant)
                    {
                        sFolderFilter = string.Format(" AND ISNULL(FOLDER_CRITERIA_ID,0) <=0 AND ( FOLDER_SUB_TYPE={0} OR FOLDER_SUB_TYPE={1} OR FOLDER_SUB_TYPE={2}) ", (int)Shared.NucleusEnumerators.Document.FolderSubType.Project, (int)Shared.NucleusEnumerators.Document.FolderSubType.Discipline, (int)Shared.NucleusEnumerators.Document.FolderSubType.Tenant);
                    }
                    else if (iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Party || iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Stakeholders || iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.DocReference || iFolder_Sub_Type == (int)Shared.NucleusEnumerators.Document.FolderSubType.Cirramethod)
                    {
                        sFolderFilter = string.Format(" AND ISNULL(FOLDER_CRITERIA_ID,0) <=0 AND ( FOLDER_SUB_TYPE={0} OR FOLDER_SUB_TYPE={1} OR FOLDER_SUB_TYPE={2} OR FOLDER_SUB_TYPE={3}) ", (int)Shared.NucleusEnumerators.Document.FolderSubType.Party, (int)Shared.NucleusEnumerators.Document.FolderSubType.Stakeholders, (int)Shared.NucleusEnumerators.Document.FolderSubType.DocReference, (int)Shared.NucleusEnumerators.Document.FolderSubType.Cirramethod);
                    }
                }
                else if (iFolderID > 0 && iFolder_Type == (int)Shared.NucleusEnumerators.Document.FolderType.FolderView  && iFolder_Sub_Type == 0 && iFolder_Criteria_ID <= 0)
                {
                    // Reached only for a FolderView with a folder id, no sub type and no criteria;
                    // it lists views stored with neither a sub type nor a criteria id.
                    sFolderFilter = "  AND ISNULL(FOLDER_CRITERIA_ID,0) <=0 AND  ISNULL(FOLDER_SUB_TYPE,0)=0 ";
                }
                else if(iFolder_Criteria_ID >0 ) 
                {
                    // Used whenever a criteria id is set and neither branch above applied; the
                    // result is an exact match on that id.
                    sFolderFilter = "  AND FOLDER_CRITERIA_ID=" + iFolder_Criteria_ID.ToString();
                }
        
                // The source condition is appended in every case, so the lists never mix rows with
                // CORR_SOURCE 0 and 1.
                if (iCorrSource == 1)
                {
                    sFolderFilter += " AND CORR_SOURCE =1 ";
                }
                else
                {
                    sFolderFilter += " AND CORR_SOURCE =0 ";                
                }

                // Index 0 holds the public query and index 1 the private one; the binding below
                // relies on GetData returning one table per statement in this order. The private
                // query also restricts rows to the current LOGIN_NAME.
                sSQL[0] = "*, SELECT VIEW_NAME,FILE_ID,VIEW_ID FROM CUSTOM_VIEWS WHERE IS_PUBLIC = 1 AND VIEW_OBJECT=" +
                    (int)enumView_Object.DataView + " AND OBJECT_TYPE=" + iObjectType.ToString() + " AND FOLDER_TYPE = " + iFolder_Type .ToString() + sFolderFilter;
                sSQL[1] = "*, SELECT VIEW_NAME,FILE_ID,VIEW_ID FROM CUSTOM_VIEWS WHERE IS_PUBLIC = 0 AND VIEW_OBJECT=" + (int)enumView_Object.DataView + " AND OBJECT_TYPE=" + iObjectType.ToString() + " AND LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' AND FOLDER_TYPE = " + iFolder_Type.ToString() + sFolderFilter;

               
                // GetData signals success with 1; any other value shows its message and skips the
                // binding.
                iReturn = oTools.GetData(oTools.Native, sSQL, ref oDsViews, ref sMessage);
                if (iReturn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }
                if (oDsViews == null || oDsViews.Tables.Count == 0)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1368"), 714000, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }
                // Each tree shows its table's DefaultView and uses the file id as its node key.
                xtlPublic.DataSource = oDsViews.Tables[0].DefaultView;
                xtlPublic.KeyFieldName = "FILE_Id";
                xtlPrivate.DataSource = oDsViews.Tables[1].DefaultView;
                xtlPrivate.KeyFieldName = "FILE_Id";

                // Selecting the first node of each tree gives ShowDetails a selection to copy into
                // the name text boxes.
                if (xtlPublic.Nodes.Count > 0)
                {
                    xtlPublic.Nodes.FirstNode.Selected = true;
                }
                if (xtlPrivate.Nodes.Count > 0)
                {
                    xtlPrivate.Nodes.FirstNode.Selected = true;
                }
            }
            catch (Exception errExp)
            {
                MessageBox.Show(errExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        // Every early exit in this method jumps here, and the catch block falls through to it, so
        // the status text and cursor are always restored.
        Cleanup:
            oTools.Msg();
            Cursor.Current = Cursors.Default;

        }
        /// <summary>
        /// Saves the layout file at CurrentSearchGridViewFilePath as a new view. It validates the
        /// file and the name, rejects duplicate names, uploads the file through Add_File, draws a
        /// new VIEW_ID, inserts the CUSTOM_VIEWS row, and finally adds and focuses a matching row
        /// in the active tab's cached table.
        /// </summary>
        private void SaveView()
        {
            int iReturn = -1;
            int i = 0;
            int iObject = (int)enumView_Object.DataView;
            int iIsPublic = 0;
            string sMessage = "";
            string sValue = "";
            string sFileExtension = "";
            string[] sSQL = new string[1];
            string[] sSQLMessage = new string[1];
            string[] sValues = new string[1];
            int iRevID = (int)RevisionControlActions.Undefined;
            DataRow oDataRow;
            DataSet oDsExisting = new DataSet();
            oTools.Msg("Initialising...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {

                // The layout file has to be written by the caller before saving; an empty path and
                // a missing file each stop the save with a warning.
                if(sCurrentSearchGridViewFilePath.Trim().Equals(""))
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3188"), 714001, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }
                else if(!System.IO.File.Exists(sCurrentSearchGridViewFilePath))
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3188"), 714002, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }

                // The active tab decides whether the view is public (IS_PUBLIC 1) and which text
                // box supplies the trimmed name.
                if (tcSearch.SelectedTab == tpPublic)
                {
                    if (txtPublic.Text.ToString().Trim().Equals(""))
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2535"), 714003, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtPublic.Focus();
                        goto Cleanup;
                    }
                    sValue = txtPublic.Text.ToString().Trim();
                    iIsPublic = 1;
                }
                else
                {
                    if (txtPrivate.Text.ToString().Trim().Equals(""))
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2534"), 714004, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtPrivate.Focus();
                        goto Cleanup;
                    }
                    sValue = txtPrivate.Text.ToString().Trim();
                    iIsPublic = 0;
                }
                // A result below 1 means the name holds a character FindIllegalCharacters rejects;
                // throwing sends its message to the catch block, which shows it before Cleanup
                // runs.
                iReturn = oTools.FindIllegalCharacters(sValue, ref sMessage);
                if (iReturn < 1)//illegal character found
                {
                    throw (new Exception(sMessage));
                }

                 
                DataRow[] oRows = null;
                // The name is checked against both cached lists whatever tab is active, so a
                // public save named "Weekly" is refused when a private view called "Weekly" is
                // already listed. Only rows loaded by ShowViews, and so only those matching the
                // current filters, take part in this check.
                if (oDsViews != null && oDsViews.Tables.Count != 0 && oDsViews.Tables[0].Rows.Count > 0)
                {
                    oRows = oDsViews.Tables[0].Select("VIEW_NAME='" + oTools.CompileSQL(sValue) + "'");
                    if (oRows.Length != 0)
                    {
                        i = 1;
                        sMessage = WMsg.MsgManager.GetMessage("M_1804");
                    }
                }
                if (i != 1)
                {
                    if (oDsViews != null && oDsViews.Tables.Count != 0 && oDsViews.Tables[1].Rows.Count > 0)
                    {
                        oRows = oDsViews.Tables[1].Select("VIEW_NAME='" + oTools.CompileSQL(sValue) + "'");
                        if (oRows.Length != 0)
                        {
                            i = 1;
                            sMessage = WMsg.MsgManager.GetMessage("M_9253");
                        }
                    }
                }
                // For a public save, the database is also checked for a private view of any login
                // with the same name, object type and folder type. A non-empty LOGIN_NAME result
                // marks a clash, and that login name replaces the "@#@" placeholder in the
                // message.
                if (i != 1 && tcSearch.SelectedTab == tpPublic)
                {
                    string sSQLCheck = "SELECT TOP 1 LOGIN_NAME FROM CUSTOM_VIEWS WHERE VIEW_NAME=N'" + oTools.CompileSQL(sValue) + "' AND IS_PUBLIC=0 AND VIEW_OBJECT=" + (int)enumView_Object.DataView+ " AND OBJECT_TYPE=" + iObjectType.ToString() +" AND FOLDER_TYPE=" + iFolder_Type .ToString  ();
                    string sLoginName = string.Empty;
                    iReturn = oTools.GetFieldValue(sSQLCheck, ref sLoginName, ref sMessage);
                    if (sLoginName.Trim().Length > 0)
                    {
                        i = 1;
                        sMessage = WMsg.MsgManager.GetMessage("M_9254").Replace("@#@", sLoginName.Trim());
                    }
                }
                // Any clash shows its message, puts focus back in the active name box and ends the
                // save before anything is written.
                if (i == 1)
                {
                    MessageBox.Show(oTools.GetMessage((sMessage), 714006, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (tcSearch.SelectedTab == tpPublic)
                    {
                        txtPublic.Focus();
                    }
                    else
                    {
                        txtPrivate.Focus();
                    }
                    goto Cleanup;
                }

                
                string sSysDate = string.Empty;
                // LAST_EDITED_ON is taken from the date GetDate returns. On failure the method
                // goes straight to Cleanup without showing sMessage.
                if (oTools.GetDate(ref sSysDate, ref sMessage) != 1)
                {
                    goto Cleanup;
                }
                    // This local variable hides the public iFileID field; the field is assigned
                    // from it only after the insert succeeds.
                    int iFileID =0;

                Shared.Document.DocumentTools oForm = new Shared.Document.DocumentTools(ref oTools);
                // Add_File stores the layout file as a CUSTOMVIEWS document and returns its new id
                // through iFileID; that id links the CUSTOM_VIEWS row to the file.
                iReturn = oForm.Add_File(ref iFileID, sCurrentSearchGridViewFilePath, ref sMessage, Shared.NucleusEnumerators.Document.DocumentType.CUSTOMVIEWS);
                if (iReturn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }

                int iID =0;


                // The new VIEW_ID is taken from the NEXT_VIEW_ID counter in SYS_COUNTERS.
                oTools.GetNextID("NEXT_VIEW_ID", "SYS_COUNTERS", ref iID, ref sMessage);
                // The row records the name, visibility, file id, login and every setting property.
                // The date is formatted with the en-US culture as "yyyy/MMM/dd HH:mm", so the
                // month is always an English abbreviation whatever the user's culture is.
                sSQL[0] = "INSERT INTO CUSTOM_VIEWS (VIEW_NAME, IS_PUBLIC, FILE_ID, LOGIN_NAME,VIEW_OBJECT,OBJECT_TYPE,VIEW_TYPE,  DOC_TYPE, CONTROL_TYPE, FOLDER_ID,INCLUDE_PLAN_TEMPLATE,INCLUDE_CURRENT_STAGE,FOLDER_TYPE,FOLDER_SUB_TYPE,FOLDER_CRITERIA_ID,CORR_SOURCE,VIEW_ID,LAST_EDITED_ON) VALUES" +
                               "(N'" + oTools.CompileSQL(sValue) + "', " + iIsPublic.ToString() + ", " + iFileID.ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "'," + (int)enumView_Object.DataView + "," + iObjectType.ToString() + "," + iViewType.ToString() + "," + iDocType.ToString() + "," + iControlType.ToString() + "," + iFolderID.ToString() + "," + iIncludePlanningTemplate.ToString() + "," + iIncludeCurrentStage.ToString() + "," + iFolder_Type.ToString() + "," + iFolder_Sub_Type.ToString() + "," + iFolder_Criteria_ID.ToString() + "," + iCorrSource.ToString() + "," + iID.ToString() + ",N'" + Convert.ToDateTime(sSysDate).ToString("yyyy/MMM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "')";

                iReturn = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSQLMessage, ref sMessage);
                if (iReturn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }

                // VIEW_ID is added to a cached table only when that table lacks it, so that the
                // new row can carry the id.
                if (!oDsViews.Tables[0].Columns.Contains("VIEW_ID"))
                     oDsViews.Tables[0].Columns.Add("VIEW_ID",typeof (int));
                  if (!  oDsViews.Tables[1].Columns.Contains("VIEW_ID"))
                    oDsViews.Tables[1].Columns.Add("VIEW_ID", typeof(int));
                // The new row goes into the cached table of the active tab. AcceptChanges marks it
                // unchanged, RefreshDataSource redraws the tree, and the node is then found by
                // name so it can be scrolled into view and focused.
                if (tcSearch.SelectedTab == tpPublic)
                {
                    oDataRow = oDsViews.Tables[0].NewRow();
                    oDataRow["VIEW_NAME"] = sValue;
                    oDataRow["FILE_ID"] = iFileID;
                    oDataRow["VIEW_ID"] = iID;
                    oDsViews.Tables[0].Rows.Add(oDataRow);
                    oDsViews.AcceptChanges();
                    xtlPublic.RefreshDataSource();
                    oNode = xtlPublic.FindNodeByFieldValue("VIEW_NAME", sValue);
                    if (oNode != null)
                    {
                        xtlPublic.MakeNodeVisible(oNode);
                        xtlPublic.FocusedNode  = oNode ;
                    }
                    this.iFileID = iFileID;
                    this.iView_ID = iID;
                }
                else
                {
                    oDataRow = oDsViews.Tables[1].NewRow();
                    oDataRow["VIEW_NAME"] = sValue;
                    oDataRow["FILE_ID"] = iFileID;
                    oDataRow["VIEW_ID"] = iID;
                    oDsViews.Tables[1].Rows.Add(oDataRow);
                    oDsViews.AcceptChanges();
                    xtlPrivate.RefreshDataSource();                    
                    oNode = xtlPrivate.FindNodeByFieldValue("VIEW_NAME", sValue);
                    if (oNode != null)
                    {
                        xtlPrivate.MakeNodeVisible(oNode);
                        xtlPrivate.FocusedNode = oNode;
                    }
                    this.iFileID = iFileID;
                    this.iView_ID = iID;
                }
                this.ViewName = sValue;
                // A successful save reports the Selected status, and the form is shown and brought
                // to the front again after the confirmation message.
                this.OperationStatus = (int)Shared.NucleusEnumerators.OperationStatus.Selected;
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_648"), 714007, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Show();
                this.Focus();
                this.BringToFront();
                                
            }
            catch (Exception errExp)
            {
                MessageBox.Show(errExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        
        
        Cleanup:
            oTools.Msg();
            Cursor.Current = Cursors.Default;


          
        
        }

        /// <summary>
        /// Downloads the selected view's stored layout file to CurrentSearchGridView.XML in the
        /// application folder. It then publishes its file and view ids, sets the Selected status
        /// and hides the form for the caller. It needs a non-empty list, a selected node, and a
        /// name box that still matches that node.
        /// </summary>
        private void SelectView()
        {
            int iReturn = -1;
            int iFileIDSel = 0;
            int iViewIDSel = 0;
            string sMessage = "";
            string sValue = "";
            string sFileNameTo = "";
            string[] sSQL = new string[1];
            string[] sSQLMessage = new string[1];
            int iObject = (int)enumView_Object.DataView;
            int iRevID = (int)RevisionControlActions.Undefined;
            DataSet oDsExisting = new DataSet();

            oTools.Msg("Initialise...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {

                if (tcSearch.SelectedTab == tpPublic)
                {
                    if (xtlPublic.Nodes.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2195"), 714008, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    if (xtlPublic.Selection.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2729"), 714009, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    // ShowDetails keeps the name box equal to the selected node, so a mismatch
                    // means the user has typed a different name, and selection is refused. The
                    // public check trims both sides; the private check below trims only the text
                    // box.
                    if (xtlPublic.Selection[0]["VIEW_NAME"].ToString().Trim() != txtPublic.Text.ToString().Trim())
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2728"), 714011, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    sValue = xtlPublic.Selection[0]["VIEW_NAME"].ToString();

                    // Convert.ToInt32 throws on a FILE_ID that is not numeric, which ends in the
                    // catch block; VIEW_ID goes through ConvertToInt instead.
                    iFileIDSel = Convert.ToInt32(xtlPublic.Selection[0]["FILE_ID"].ToString());
                    iViewIDSel = oTools.ConvertToInt(xtlPublic.Selection[0]["VIEW_ID"].ToString());
                }
                else
                {
                    if (xtlPrivate.Nodes.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2195"), 714010, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    if (xtlPrivate.Selection.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2729"), 714011, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    if (xtlPrivate.Selection[0]["VIEW_NAME"].ToString() != txtPrivate.Text.ToString().Trim())
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2728"), 714011, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    sValue = xtlPrivate.Selection[0]["VIEW_NAME"].ToString();
                    iFileIDSel = Convert.ToInt32(xtlPrivate.Selection[0]["FILE_ID"].ToString());
                    iViewIDSel = oTools.ConvertToInt(xtlPrivate.Selection[0]["VIEW_ID"].ToString());

                }

                // The target path is fixed to the startup folder, and any path the caller supplied
                // is replaced.
                sCurrentSearchGridViewFilePath = System.Windows.Forms.Application.StartupPath + @"\CurrentSearchGridView.XML";
                // Attributes such as read-only are cleared on an existing copy before Copy_File
                // writes to the same path.
                if (System.IO.File.Exists(sCurrentSearchGridViewFilePath))
                {
                    System.IO.File.SetAttributes(sCurrentSearchGridViewFilePath, System.IO.FileAttributes.Normal);
                }

                Shared.Document.DocumentTools oDoc = new Shared.Document.DocumentTools(ref oTools);
                // The path is passed by reference, so after Copy_File the property holds whatever
                // path the copy actually used.
                iReturn = oDoc.Copy_File(iFileIDSel, ref  sCurrentSearchGridViewFilePath, ref sMessage);
                if (iReturn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }
                this.iFileID = iFileIDSel;
                this.iView_ID = iViewIDSel;
                this.iOperationStatus = (int)Shared.NucleusEnumerators.OperationStatus.Selected;
                // The form is hidden rather than closed, so the caller can still read the ids, the
                // status and the file path.
                this.Hide();


            }
            catch (Exception errExp)
            {
                MessageBox.Show(errExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        Cleanup:
            oTools.Msg();
            Cursor.Current = Cursors.Default;
            
        }
        
        /// <summary>
        /// Deletes the selected view of the active tab after a Yes/No prompt whose default is No.
        /// It removes the CUSTOM_VIEWS row, then the stored file, then the tree node, and sets the
        /// Deleted status.
        /// </summary>
        private void DeleteView()
        {
            int iReturn = -1;
            int iFileIDSel = 0;
            string sSQL = "";
            string sMessage = "";
            string sValue = "";
            string[] sVarDescription = new string[1];
            string[] sMessages = new string[1];
            DataSet oDsExisting = new DataSet();
            oTools.Msg("Initialise...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                
                if (tcSearch.SelectedTab == tpPublic)
                {
                    if (xtlPublic.Nodes.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2196"), 714013, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    if (xtlPublic.Selection.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2729"), 714014, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    sValue = xtlPublic.Selection[0]["VIEW_NAME"].ToString();
                    iFileIDSel = Convert.ToInt32(xtlPublic.Selection[0]["FILE_ID"].ToString());
                }
                else
                {
                    if (xtlPrivate.Nodes.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2196"), 714015, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    if (xtlPrivate.Selection.Count == 0)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2729"), 714016, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        goto Cleanup;
                    }
                    sValue = xtlPrivate.Selection[0]["VIEW_NAME"].ToString();
                    iFileIDSel = Convert.ToInt32(xtlPrivate.Selection[0]["FILE_ID"].ToString());
                }
                if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_226"), 714017, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    goto Cleanup;
                }

                // The row is matched by FILE_ID alone.
                sSQL = "DELETE FROM CUSTOM_VIEWS WHERE FILE_ID = " + iFileIDSel.ToString();
                sVarDescription[0] = sSQL;
                iReturn = oTools.ExecuteSQL(oTools.Native, sVarDescription, ref sMessages, ref sMessage);
                if (iReturn != 1)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    goto Cleanup;
                }
                // The success message appears once the row delete succeeds, before the stored file
                // is removed. Remove_File's result is not inspected, so the status becomes Deleted
                // regardless of it.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4441"),2100075,false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Shared.Document.DocumentTools oDoc = new Shared.Document.DocumentTools(ref oTools);
                iReturn = oDoc.Remove_File(iFileIDSel, ref sMessage);
                this.OperationStatus = (int)Shared.NucleusEnumerators.OperationStatus.Deleted;
                if (tcSearch.SelectedTab == tpPublic)
                {
                    txtPublic.Text = "";
                    // Removing the node from the bound tree removes its row from the cached table;
                    // AcceptChanges below then commits that removal.
                    xtlPublic.Nodes.Remove(xtlPublic.Selection[0]);
                    xtlPublic.EndCurrentEdit();
                }
                else
                {
                    txtPrivate.Text = "";
                    xtlPrivate.Nodes.Remove(xtlPrivate.Selection[0]);
                    xtlPrivate.EndCurrentEdit();
                }
                oDsViews.AcceptChanges();
                
                
            }
            catch (Exception errExp)
            {
                MessageBox.Show(errExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        Cleanup:
            oTools.Msg();
            Cursor.Current = Cursors.Default;

        }

        /// <summary>
        /// Writes the current layout file over the selected view's stored file and may rename the
        /// view. Every failure is thrown and handled by the single catch block, and unlike the
        /// other actions this one sets no status text or wait cursor.
        /// </summary>
        private void ReplaceView()
        {
            int iReturn = -1;
            int iFileIDSel = 0;
            int iViewIDSel = 0;
            int iIsPublic = 0;
            string sMessage = "";
            string sValue = "";
            string sImageFileName = "";
            string[] sVarDescription = new string[2];
            string[] sMessages = new string[2];
            // The layout path is read once, at the start, and used later for the existence check
            // and Replace_File.
            string sView = CurrentSearchGridViewFilePath;
            
            Shared.Document.DocumentTools oForm = new Shared.Document.DocumentTools(ref oTools);
            try
            {
            //check for duplicate Name

                DataRow[] oRows = null;
                int i=0;
                string sSQLCheck = string.Empty;
                string sLoginName = string.Empty;
                string sNodeValue =string.Empty ;


                string sDate = string.Empty;
                // The server date for LAST_EDITED_ON is fetched first; a failure aborts before any
                // check runs.
                iReturn = oTools.GetDate(ref sDate, ref sMessage);
                if (iReturn != 1)
                {
                    throw new  Exception(sMessage);
                }
                if (tcSearch.SelectedTab == tpPublic)
                {
                    sNodeValue = txtPublic.Text;
                    // Replace needs exactly one selected node in the active tab, and its file and
                    // view ids are read here.
                    if (xtlPublic.Selection.Count != 1)
                    {
                        throw new Exception(oTools.GetMessage("Select a view to replace.", 2100072, true));
                    }
                    else
                    {
                        iFileIDSel = oTools.ConvertToInt(xtlPublic.Selection[0]["FILE_ID"].ToString());
                        iViewIDSel = oTools.ConvertToInt(xtlPublic.Selection[0]["VIEW_ID"].ToString());
                    }
                }
                else if (tcSearch.SelectedTab == tpPrivate)
                {
                    if (xtlPrivate.Selection.Count != 1)
                    {
                        throw new Exception(oTools.GetMessage("Select a view to replace.", 2100072, true));
                    }
                    sNodeValue = txtPrivate.Text;
                    iFileIDSel = oTools.ConvertToInt(xtlPrivate.Selection[0]["FILE_ID"].ToString());
                    iViewIDSel = oTools.ConvertToInt(xtlPrivate.Selection[0]["VIEW_ID"].ToString());
                }
                // These duplicate checks leave out the selected view's own FILE_ID, so keeping the
                // current name is not a clash. Example: with FILE_ID 12 named "Weekly" and
                // "Weekly" in the box, the row for 12 is excluded and nothing is found.
                if (oDsViews != null && oDsViews.Tables.Count != 0 && oDsViews.Tables[0].Rows.Count > 0)
                {
                    oRows = oDsViews.Tables[0].Select("VIEW_NAME='" + oTools.CompileSQL(sNodeValue) + "' AND FILE_ID<>" + iFileIDSel.ToString());
                    if (oRows.Length != 0)
                    {
                        i = 1;
                        sMessage = WMsg.MsgManager.GetMessage("M_1804");
                    }
                }
                if (i != 1)
                {
                    if (oDsViews != null && oDsViews.Tables.Count != 0 && oDsViews.Tables[1].Rows.Count > 0)
                    {
                        oRows = oDsViews.Tables[1].Select("VIEW_NAME='" + oTools.CompileSQL(sNodeValue) + "'  AND FILE_ID<>" + iFileIDSel.ToString());
                        if (oRows.Length != 0)
                        {
                            i = 1;
                            sMessage = WMsg.MsgManager.GetMessage("M_9253");
                        }
                    }
                }
                // For public views, the database check for other logins' private views with the
                // same name also leaves out the selected FILE_ID.
                if (i != 1 && tcSearch.SelectedTab == tpPublic)
                {
                    sSQLCheck = "SELECT TOP 1 LOGIN_NAME FROM CUSTOM_VIEWS WHERE VIEW_NAME=N'" + oTools.CompileSQL(sNodeValue) + "' AND IS_PUBLIC=0 AND VIEW_OBJECT=" + (int)enumView_Object.DataView + " AND OBJECT_TYPE=" + iObjectType.ToString() + " AND FOLDER_TYPE=" + iFolder_Type.ToString() + " AND FILE_ID<>" + iFileIDSel.ToString();
                    sLoginName = string.Empty;
                    iReturn = oTools.GetFieldValue(sSQLCheck, ref sLoginName, ref sMessage);
                    if (sLoginName.Trim().Length > 0)
                    {
                        i = 1;
                        sMessage = WMsg.MsgManager.GetMessage("M_9254").Replace("@#@", sLoginName.Trim());
                    }
                }
                // A clash shows its message, refocuses the name box and returns; nothing has been
                // changed at this point.
                if (i == 1)
                {
                    MessageBox.Show(oTools.GetMessage((sMessage), 714006, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (tcSearch.SelectedTab == tpPublic)
                    {
                        txtPublic.Focus();
                    }
                    else
                    {
                        txtPrivate.Focus();
                    }
                    return;
                }
                sLoginName = string.Empty;
                // Looks up whether the current login owns the selected file's row; an empty result
                // means it does not.
                oTools.GetFieldValue("SELECT TOP 1 LOGIN_NAME FROM CUSTOM_VIEWS WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND FILE_ID=" + iFileIDSel.ToString(), ref sLoginName, ref sMessage);
                // A public view owned by another login can still be replaced, but not renamed. If
                // the box holds a non-empty name that differs from the node's name, the replace is
                // refused.
                if (sLoginName.Trim().Length == 0 && tcSearch.SelectedTab == tpPublic && sNodeValue.Length > 0 && sNodeValue != xtlPublic.Selection[0]["VIEW_NAME"].ToString()) throw new Exception("This view was saved under another login and cannot be renamed.");





                if (tcSearch.SelectedTab == tpPublic)
                {
                    iIsPublic = 1;
                    if (xtlPublic.Selection[0] != null)
                    {
                        // If the user answers No, the method returns before the tree, the file or
                        // the database is changed.
                        if (MessageBox.Show(this, oTools.GetMessage("Are you sure you want to replace this view?", 2100075, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            return;

                        iFileIDSel = Convert.ToInt32(xtlPublic.Selection[0]["FILE_ID"].ToString());
                        if (txtPublic.Text != null && txtPublic.Text.ToString() != string.Empty)
                        {
                            sValue = txtPublic.Text.ToString();
                            if (sValue != xtlPublic.Selection[0]["VIEW_NAME"].ToString())
                            {
                                // A rename is checked again against the same tab's cached list;
                                // because the new name differs from the node's own name, any match
                                // is another view.
                                oRows = oDsViews.Tables[0].Select("VIEW_NAME='" + oTools.CompileSQL(sValue) + "'");
                                if (oRows.Length != 0) throw new Exception(oTools.GetMessage("View name already exist in the list.", 2100076, true));
                            }
                            // The node is renamed here, before the file and database updates below
                            // run. An empty name box keeps the existing name instead.
                            xtlPublic.Selection[0]["VIEW_NAME"] = sValue.ToString();
                        }
                        else
                        {
                            sValue = xtlPublic.Selection[0]["VIEW_NAME"].ToString();
                        }
                    }
                    else
                    {
                        throw new Exception(oTools.GetMessage("Select a view to replace.", 2100072, true));
                    }
                }
                else if (tcSearch.SelectedTab == tpPrivate)
                {
                    iIsPublic = 0;

                    if (xtlPrivate.Selection[0] != null)
                    {
                        if (MessageBox.Show(this, oTools.GetMessage("Are you sure you want to replace this view?", 2100075, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            return;
                        iFileIDSel = Convert.ToInt32(xtlPrivate.Selection[0]["FILE_ID"].ToString());
                        if (txtPrivate.Text != null && txtPrivate.Text.ToString() != string.Empty)
                        {
                            sValue = txtPrivate.Text.ToString();
                            if (sValue != xtlPrivate.Selection[0]["VIEW_NAME"].ToString())
                            {
                                oRows = oDsViews.Tables[1].Select("VIEW_NAME='" + oTools.CompileSQL(sValue) + "'");
                                if (oRows.Length != 0) throw new Exception(oTools.GetMessage("View name already exist in the list.", 2100076, true));
                            }
                            xtlPrivate.Selection[0]["VIEW_NAME"] = sValue.ToString();
                        }
                        else
                        {
                            sValue = xtlPrivate.Selection[0]["VIEW_NAME"].ToString();
                        }
                    }
                    else
                    {
                        throw new Exception(oTools.GetMessage("Select a view to replace.", 2100072, true));
                    }
                }

                // The ids are published to the caller before the file and database updates run.
                this.iFileID = iFileIDSel;
                this.iView_ID = iViewIDSel;

                sImageFileName = sView;
                if (! System.IO.File.Exists(sImageFileName)) throw new Exception(oTools.GetMessage("Failed to copy the view layout file.", 2100077, true));

                // Replace_File overwrites the stored document for this FILE_ID with the current
                // layout file; a result other than 1 is thrown with its message.
                iReturn = oForm.Replace_File(iFileIDSel, sImageFileName, ref sMessage);
                if (iReturn != 1) throw new Exception(sMessage);
                // The UPDATE sets the name, visibility, include flags and edit date. Its WHERE
                // clause limits it to rows whose LOGIN_NAME is the current login.
                sVarDescription[0] = "UPDATE CUSTOM_VIEWS SET  VIEW_NAME=N'" + oTools.CompileSQL(sValue) + "', IS_PUBLIC=" + iIsPublic.ToString() + " ,INCLUDE_PLAN_TEMPLATE = " + iIncludePlanningTemplate.ToString() + ",INCLUDE_CURRENT_STAGE = " + iIncludeCurrentStage .ToString ()+ " ,LAST_EDITED_ON =N'" + Convert.ToDateTime(sDate).ToString("yyyy/MMM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "' WHERE LOGIN_NAME=N'" + oTools.CompileSQL(oTools.LoginName) + "' AND FILE_ID=" + iFileIDSel.ToString();
                iReturn = oTools.ExecuteSQL(oTools.Native, sVarDescription, ref sMessages, ref sMessage);
                if (iReturn != 1) throw new Exception(sMessage);
                this.OperationStatus = (int)Shared.NucleusEnumerators.OperationStatus.Updated;
                    this.ViewName = sValue  ;

                    // The cached row is renamed only when the private table has at least one row.
                    // iIsPublic then chooses whether the public or the private table is searched
                    // by FILE_ID.
                    if (oDsViews != null && oDsViews.Tables.Count > 1 && oDsViews.Tables[1].Rows.Count > 0)
                    {
                        DataRow[] oFindRow = null;
                        if (iIsPublic == 1)
                        {
                           oFindRow = oDsViews.Tables[0].Select("FILE_ID=" + iFileIDSel.ToString());
                        }
                        else
                        {
                            oFindRow = oDsViews.Tables[1].Select("FILE_ID=" + iFileIDSel.ToString());
                        }

                        if (oFindRow.Length != 0)
                        {
                            oFindRow[0]["VIEW_NAME"] = sValue;
                        }
                        oDsViews.AcceptChanges();
                    }
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4445"), 2100071, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.BringToFront();
                    this.Show();
                    this.Focus();
                }
            catch (Exception errExp)
            {
                // Failures show the M_1517 text followed by the exception message, then are
                // written to the error log; an error raised by logging itself is ignored.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1517"),2100078,true) + "\n\n" + errExp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                oTools.ErrorLog(errExp.ToString(), errExp.Message, " ", this.Name, " CustomView");
            }
            catch
            {
            }
        }

    }
        #endregion



        #region Events

        /// <summary>
        /// Localises the form, loads both lists, switches to the private tab, fills the name boxes
        /// and runs CWEIManager initialisation. Any exception here is swallowed, and the Initialise
        /// result is not acted on.
        /// </summary>
        private void frmCustomView_Load(object sender, EventArgs e)
        {
            try
            {
                oTools.Localize(this, Shared.Enumerators.FormID.FormCustomView);

                ShowViews();
                // The private tab is active when the form opens, although the designer sets index
                // 0.
                tcSearch.SelectedTab = tpPrivate;
                ShowDetails();


                
                Shared.CWEIManager otools = null;
                object oParentForm = null;
                otools = new Shared.CWEIManager(ref oTools);
                oParentForm = this;
                string sMessage = string.Empty;
                if (otools.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oParentForm, ref sMessage) == 1)
                {
                }


            }
            catch
            {
            }

        }
        /// <summary>
        /// Selection and focus changes in either tree all route to ShowDetails, so the name boxes
        /// follow the highlighted views.
        /// </summary>
        private void xtlPublic_SelectionChanged(object sender, EventArgs e)
        {
            ShowDetails();

        }

        private void xtlPrivate_SelectionChanged(object sender, EventArgs e)
        {
            ShowDetails();
        }

        private void xtlPublic_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            ShowDetails();
        }

        private void xtlPrivate_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            ShowDetails();
        }


        /// <summary>
        /// Copies the selected node's name of each tree into that tab's text box and keeps the node
        /// scrolled into view. Each tree has its own try block, so a failure in one does not stop
        /// the other, and text the user typed is overwritten on each selection change.
        /// </summary>
        private void ShowDetails()
        {
            try
            {

                if (xtlPrivate.Nodes.Count > 0)
                {
                    if (xtlPrivate.Selection.Count > 0)
                    {
                        xtlPrivate.MakeNodeVisible(xtlPrivate.Selection[0]);
                        txtPrivate.Text = xtlPrivate.Selection[0]["VIEW_NAME"].ToString();
                        xtlPrivate.Refresh();
                    }
                }
            }
            catch
            {
            }
            try
            {
                if (xtlPublic.Nodes.Count > 0)
                {
                    if (xtlPublic.Selection.Count > 0)
                    {
                        xtlPublic.MakeNodeVisible(xtlPublic.Selection[0]);
                        txtPublic.Text = xtlPublic.Selection[0]["VIEW_NAME"].ToString();
                        xtlPublic.Refresh();
                    }
                }
            }
            catch
            {
            }
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            SelectView();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveView();
        }

          private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteView();
        }
          

        /// <summary>
        /// Close only hides the form; the lists, ids and status remain for the next Show.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
           this.Hide();
        }

        /// <summary>
        /// Cancelling the close and hiding instead means the window's close button never disposes
        /// this instance.
        /// </summary>
        private void frmCustomView_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
        #endregion

        private void btnReplace_Click(object sender, EventArgs e)
        {
            ReplaceView();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: each tree has VIEW_NAME, FILE_ID and VIEW_ID columns, is read-only and
        /// has its selection and focus events wired to ShowDetails. The five buttons call the
        /// action methods, and the form's Load and FormClosing events are hooked here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomView));
            this.tlcViewNamePublic = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPublic = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.txtPrivate = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.xtlPrivate = new DevExpress.XtraTreeList.TreeList();
            this.tlcViewName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tpPublic = new System.Windows.Forms.TabPage();
            this.xtlPublic = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tpPrivate = new System.Windows.Forms.TabPage();
            this.tcSearch = new System.Windows.Forms.TabControl();
            this.btnReplace = new System.Windows.Forms.Button();
            this.treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn7 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn8 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.xtlPrivate)).BeginInit();
            this.tpPublic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlPublic)).BeginInit();
            this.tpPrivate.SuspendLayout();
            this.tcSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlcViewNamePublic
            // 
            resources.ApplyResources(this.tlcViewNamePublic, "tlcViewNamePublic");
            this.tlcViewNamePublic.FieldName = "VIEW_NAME";
            this.tlcViewNamePublic.Name = "tlcViewNamePublic";
            this.tlcViewNamePublic.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcViewNamePublic.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "FILE_ID";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // treeListColumn4
            // 
            resources.ApplyResources(this.treeListColumn4, "treeListColumn4");
            this.treeListColumn4.FieldName = "FILE_ID";
            this.treeListColumn4.Name = "treeListColumn4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtPublic
            // 
            resources.ApplyResources(this.txtPublic, "txtPublic");
            this.txtPublic.Name = "txtPublic";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSelect
            // 
            resources.ApplyResources(this.btnSelect, "btnSelect");
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // treeListColumn5
            // 
            resources.ApplyResources(this.treeListColumn5, "treeListColumn5");
            this.treeListColumn5.FieldName = "FILE_ID";
            this.treeListColumn5.Name = "treeListColumn5";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // txtPrivate
            // 
            resources.ApplyResources(this.txtPrivate, "txtPrivate");
            this.txtPrivate.Name = "txtPrivate";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // xtlPrivate
            // 
            this.xtlPrivate.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcViewName,
            this.treeListColumn7,
            this.treeListColumn8});
            resources.ApplyResources(this.xtlPrivate, "xtlPrivate");
            this.xtlPrivate.Name = "xtlPrivate";
            this.xtlPrivate.OptionsBehavior.Editable = false;
            this.xtlPrivate.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlPrivate.OptionsView.ShowFocusedFrame = false;
            this.xtlPrivate.OptionsView.ShowRoot = false;
            this.xtlPrivate.SelectionChanged += new System.EventHandler(this.xtlPrivate_SelectionChanged);
            this.xtlPrivate.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlPrivate_FocusedNodeChanged);
            // 
            // tlcViewName
            // 
            resources.ApplyResources(this.tlcViewName, "tlcViewName");
            this.tlcViewName.FieldName = "VIEW_NAME";
            this.tlcViewName.Name = "tlcViewName";
            this.tlcViewName.OptionsColumn.AllowMoveToCustomizationForm = false;
            // 
            // tpPublic
            // 
            this.tpPublic.Controls.Add(this.xtlPublic);
            this.tpPublic.Controls.Add(this.label1);
            this.tpPublic.Controls.Add(this.txtPublic);
            resources.ApplyResources(this.tpPublic, "tpPublic");
            this.tpPublic.Name = "tpPublic";
            // 
            // xtlPublic
            // 
            this.xtlPublic.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn2,
            this.treeListColumn3,
            this.treeListColumn6});
            resources.ApplyResources(this.xtlPublic, "xtlPublic");
            this.xtlPublic.Name = "xtlPublic";
            this.xtlPublic.OptionsBehavior.Editable = false;
            this.xtlPublic.OptionsMenu.EnableColumnMenu = false;
            this.xtlPublic.OptionsMenu.EnableFooterMenu = false;
            this.xtlPublic.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlPublic.OptionsView.ShowFocusedFrame = false;
            this.xtlPublic.OptionsView.ShowRoot = false;
            this.xtlPublic.SelectionChanged += new System.EventHandler(this.xtlPublic_SelectionChanged);
            this.xtlPublic.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlPublic_FocusedNodeChanged);
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "VIEW_NAME";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn3
            // 
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            this.treeListColumn3.FieldName = "FILE_ID";
            this.treeListColumn3.Name = "treeListColumn3";
            // 
            // tpPrivate
            // 
            this.tpPrivate.Controls.Add(this.label2);
            this.tpPrivate.Controls.Add(this.txtPrivate);
            this.tpPrivate.Controls.Add(this.xtlPrivate);
            resources.ApplyResources(this.tpPrivate, "tpPrivate");
            this.tpPrivate.Name = "tpPrivate";
            // 
            // tcSearch
            // 
            resources.ApplyResources(this.tcSearch, "tcSearch");
            this.tcSearch.Controls.Add(this.tpPublic);
            this.tcSearch.Controls.Add(this.tpPrivate);
            this.tcSearch.Name = "tcSearch";
            this.tcSearch.SelectedIndex = 0;
            // 
            // btnReplace
            // 
            resources.ApplyResources(this.btnReplace, "btnReplace");
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // treeListColumn6
            // 
            this.treeListColumn6.FieldName = "VIEW_ID";
            this.treeListColumn6.Name = "treeListColumn6";
            this.treeListColumn6.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn7
            // 
            this.treeListColumn7.FieldName = "VIEW_ID";
            this.treeListColumn7.Name = "treeListColumn7";
            this.treeListColumn7.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn8
            // 
            resources.ApplyResources(this.treeListColumn8, "treeListColumn8");
            this.treeListColumn8.FieldName = "FILE_ID";
            this.treeListColumn8.Name = "treeListColumn8";
            this.treeListColumn8.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // frmCustomView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.tcSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCustomView";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCustomView_FormClosing);
            this.Load += new System.EventHandler(this.frmCustomView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtlPrivate)).EndInit();
            this.tpPublic.ResumeLayout(false);
            this.tpPublic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlPublic)).EndInit();
            this.tpPrivate.ResumeLayout(false);
            this.tpPrivate.PerformLayout();
            this.tcSearch.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion


    }
}
